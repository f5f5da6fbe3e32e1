/*
 * Read-only holder for a built feed's XML, last-modified time and optional ETag, as cached and
 * written by the RSS handler base; null XML is stored as an empty string.
 */
using System;

namespace SpaceBuilder.Rss.Controls
{
    /// <summary>
    /// 生成好的源：XML 文本与最后修改时间
    /// </summary>
    public class CachedFeed
    {
        public CachedFeed(DateTime lastModified, string etag, string xml)
        {
            LastModified = lastModified;
            ETag = etag;
            Xml = xml ?? string.Empty;
        }

        public DateTime LastModified { get; private set; }

        public string ETag { get; private set; }

        public string Xml { get; private set; }
    }
}
