/*
 * Subclasses queue ready-made HTML fragments during OnLoad. Render writes them in queue order
 * inside one div, joined by a › separator.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 面包屑导航：依次输出 CreateCrumbNodes 放入的节点
    /// </summary>
    public abstract class BreadCrumbBase : Control
    {
        Queue<string> crumbNodes = new Queue<string>();

        protected Queue<string> CrumbNodes
        {
            get { return crumbNodes; }
        }

        protected abstract void CreateCrumbNodes();

        protected string GetAnchor(string text, string url)
        {
            // The URL and text are encoded here, so nodes built with GetAnchor are escaped.
            // Strings queued directly are written as given.
            return string.Format("<a href=\"{0}\">{1}</a>", HttpUtility.HtmlAttributeEncode(url), HttpUtility.HtmlEncode(text));
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            CreateCrumbNodes();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"breadCrumb\">");
            // An empty queue still writes an empty div.
            writer.Write(string.Join(" &rsaquo; ", crumbNodes));
            writer.Write("</div>");
        }
    }
}
