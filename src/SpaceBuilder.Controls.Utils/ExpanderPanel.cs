/*
 * A Panel that writes a clickable title div before its contents and wraps the contents in a body
 * div. The title's inline script shows or hides that body, which starts out visible.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 可折叠的面板：标题行之下是面板中的控件，点标题展开或收起
    /// </summary>
    public class ExpanderPanel : Panel
    {
        public string Text
        {
            get { return ViewState["Text"] as string; }
            set { ViewState["Text"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "expanderPanel");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The script toggles this.nextSibling, so the body div must follow the title div with
            // no text or whitespace between them.
            writer.Write("<div class=\"expanderTitle\" onclick=\"var b=this.nextSibling;b.style.display=b.style.display=='none'?'':'none';\">{0}</div><div class=\"expanderBody\">",
                HttpUtility.HtmlEncode(Text));
            base.RenderContents(writer);
            writer.Write("</div>");
        }
    }
}
