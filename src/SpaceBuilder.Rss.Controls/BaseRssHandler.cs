/*
 * Base for RSS handlers. ProcessRequest stores the context, then ProcessFeed looks for the feed in
 * the ASP.NET cache under CacheKey. On a miss it builds the feed through the subclass's BuildFeed
 * and caches it for CacheTime seconds when that is positive. It then writes the XML with
 * Last-Modified and ETag headers. FormatUrl prefixes site-relative links with BaseUrl.
 */
using System;
using System.Web;
using System.Web.Caching;
using MiroVel.Utils;

namespace SpaceBuilder.Rss.Controls
{
    /// <summary>
    /// 输出 RSS 的处理程序：ProcessFeed 读取请求，BuildFeed 生成的源按 CacheKey 缓存 CacheTime 秒
    /// </summary>
    public abstract class BaseRssHandler : IHttpHandler
    {
        public bool IsReusable
        {
            // Context is stored on the instance, so each request needs its own handler.
            get { return false; }
        }

        public HttpContext Context { get; private set; }

        /// <summary>
        /// 源中链接的主机部分（如 http://host:port）
        /// </summary>
        protected virtual string BaseUrl
        {
            get { return WebUtils.HostPath(Context.Request.Url); }
        }

        /// <summary>
        /// 缓存的秒数，0 为不缓存
        /// </summary>
        protected virtual int CacheTime
        {
            get { return 0; }
        }

        protected virtual string CacheKey
        {
            // The query string is part of the key, so ?SectionID=1 and ?SectionID=2 are cached
            // separately; the handler's type name keeps different feeds apart.
            get { return GetType().FullName + ":" + Context.Request.Url.Query; }
        }

        /// <summary>
        /// 源的 XSL 样式表（虚拟路径），没有时为 null
        /// </summary>
        protected virtual string StyleSheet
        {
            get { return null; }
        }

        protected abstract CachedFeed BuildFeed();

        public void ProcessRequest(HttpContext context)
        {
            // Must be set before ProcessFeed, because BaseUrl and CacheKey read it.
            Context = context;
            ProcessFeed();
        }

        protected virtual void ProcessFeed()
        {
            string key = CacheKey;
            CachedFeed feed = HttpRuntime.Cache[key] as CachedFeed;
            // With the default CacheTime of 0, the feed is rebuilt on every request and never
            // stored.
            if (feed == null)
            {
                feed = BuildFeed();
                // The expiry is absolute, so a cached feed is rebuilt CacheTime seconds after it
                // was built, however often it is read.
                if (CacheTime > 0)
                    HttpRuntime.Cache.Insert(key, feed, null, DateTime.UtcNow.AddSeconds(CacheTime), Cache.NoSlidingExpiration);
            }

            HttpResponse response = Context.Response;
            response.ContentType = "text/xml";
            response.ContentEncoding = System.Text.Encoding.UTF8;
            // The Last-Modified header is only set for times that are not in the future.
            if (feed.LastModified <= DateTime.Now)
                response.Cache.SetLastModified(feed.LastModified);
            if (!string.IsNullOrEmpty(feed.ETag))
                response.Cache.SetETag(feed.ETag);
            response.Write(feed.Xml);
        }

        /// <summary>
        /// 站内地址加上主机部分
        /// </summary>
        protected string FormatUrl(string url)
        {
            // Empty values and absolute http or https URLs pass through unchanged; "/rss.aspx"
            // becomes the host part followed by "/rss.aspx".
            if (string.IsNullOrEmpty(url) || url.StartsWith("http://") || url.StartsWith("https://"))
                return url;
            return BaseUrl + url;
        }
    }
}
