/*
 * Builds an RSS 2.0 feed as an XML string. A caller fills an RssChannel with RssItem entries,
 * assigns it to RssDocument.Channel and calls ToXml, which walks the channel and then its items
 * once, in list order. UseExternalNamespaces declares the dc and slash namespaces on the root,
 * writes the author as dc:creator and adds a slash:comments reply count to every item. Optional
 * item fields that are null or empty are left out, while titles and descriptions are always
 * written, empty if unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace MiroVel.Rss.Components
{
    /// <summary>
    /// RSS 2.0 文档
    /// </summary>
    public class RssDocument
    {
        const string DcNamespace = "http://purl.org/dc/elements/1.1/";
        const string SlashNamespace = "http://purl.org/rss/1.0/modules/slash/";

        /// <summary>
        /// 使用 dc:creator 与 slash:comments 扩展
        /// </summary>
        public bool UseExternalNamespaces { get; set; }

        public string StyleSheet { get; set; }

        public RssChannel Channel { get; set; }

        /// <summary>
        /// StringWriter reports UTF-16 as its encoding, and an XmlWriter over a TextWriter takes
        /// the declaration's encoding from that writer rather than from its settings. Overriding
        /// the property makes the declaration say utf-8, which matches the settings.
        /// </summary>
        class Utf8Writer : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        public string ToXml()
        {
            StringWriter text = new Utf8Writer();
            using (XmlWriter w = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 }))
            {
                w.WriteStartDocument();
                if (!string.IsNullOrEmpty(StyleSheet))
                    w.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + StyleSheet.Replace("\"", "&quot;") + "\"");
                w.WriteStartElement("rss");
                w.WriteAttributeString("version", "2.0");
                if (UseExternalNamespaces)
                {
                    // The prefixes are declared once on the root, so the namespaced item elements
                    // below reuse dc and slash instead of each carrying its own declaration.
                    w.WriteAttributeString("xmlns", "dc", null, DcNamespace);
                    w.WriteAttributeString("xmlns", "slash", null, SlashNamespace);
                }
                // A null channel still produces a well-formed feed with an empty title, link and
                // description and no items.
                RssChannel c = Channel ?? new RssChannel();
                w.WriteStartElement("channel");
                w.WriteElementString("title", c.Title ?? string.Empty);
                w.WriteElementString("link", c.Link ?? string.Empty);
                w.WriteElementString("description", c.Description ?? string.Empty);
                if (!string.IsNullOrEmpty(c.Generator))
                    w.WriteElementString("generator", c.Generator);
                foreach (RssItem item in c.Items)
                {
                    w.WriteStartElement("item");
                    w.WriteElementString("title", item.Title ?? string.Empty);
                    if (!string.IsNullOrEmpty(item.Link))
                        w.WriteElementString("link", item.Link);
                    if (!string.IsNullOrEmpty(item.Comments))
                        w.WriteElementString("comments", item.Comments);
                    if (!string.IsNullOrEmpty(item.Author))
                    {
                        // With the extensions on, the author goes only into dc:creator, so an item
                        // never carries both author elements.
                        if (UseExternalNamespaces)
                            w.WriteElementString("creator", DcNamespace, item.Author);
                        else
                            w.WriteElementString("author", item.Author);
                    }
                    // DateTime.MinValue marks an unset date, which is also what SqlHelper.GetDate
                    // returns for a NULL column. The "r" format labels the value GMT without
                    // converting it, so it is converted first; a value of Unspecified kind is
                    // treated as local time.
                    if (item.PubDate != DateTime.MinValue)
                        w.WriteElementString("pubDate", item.PubDate.ToUniversalTime().ToString("r"));
                    if (item.Guid != null)
                    {
                        w.WriteStartElement("guid");
                        // isPermaLink is always written explicitly, because a guid without it is
                        // read as a permalink.
                        w.WriteAttributeString("isPermaLink", item.Guid.IsPermaLink ? "true" : "false");
                        w.WriteString(item.Guid.Text ?? string.Empty);
                        w.WriteEndElement();
                    }
                    w.WriteElementString("description", item.Description ?? string.Empty);
                    // The reply count is written for every item whenever the extensions are on,
                    // zero included.
                    if (UseExternalNamespaces)
                        w.WriteElementString("comments", SlashNamespace, item.ReplyCount.ToString());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            // The text is read only after the using block, whose dispose flushes the XmlWriter
            // into the StringWriter; reading earlier could return a cut-off document.
            return text.ToString();
        }
    }

    public class RssChannel
    {
        public string Title { get; set; }

        public string Link { get; set; }

        public string Description { get; set; }

        public string Generator { get; set; }

        /// <summary>
        /// The list starts empty, so a new channel can be filled with Add and still renders as a
        /// feed with no items.
        /// </summary>
        public IList<RssItem> Items { get; set; } = new List<RssItem>();
    }

    public class RssItem
    {
        public string Title { get; set; }

        public string Link { get; set; }

        /// <summary>
        /// 回复的地址
        /// </summary>
        public string Comments { get; set; }

        public string Author { get; set; }

        public DateTime PubDate { get; set; }

        public RssGuid Guid { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// This is emitted, as slash:comments, only when the document uses the external namespaces.
        /// </summary>
        public int ReplyCount { get; set; }
    }

    public class RssGuid
    {
        public bool IsPermaLink { get; set; }

        public string Text { get; set; }
    }
}
