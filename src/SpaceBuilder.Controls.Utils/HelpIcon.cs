/*
 * Writes its Text as a small bracketed span that also shows the text as a tooltip. It writes
 * nothing when Text is null or empty.
 */
using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 带说明文字的小图标；没有文字时不输出
    /// </summary>
    public class HelpIcon : Control
    {
        public string Text
        {
            get { return ViewState["Text"] as string; }
            set { ViewState["Text"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(Text))
                return;
            // One attribute-encoded value fills both the title attribute and the visible text.
            writer.Write("<span class=\"helpIcon\" title=\"{0}\">[{0}]</span>", HttpUtility.HtmlAttributeEncode(Text));
        }
    }
}
