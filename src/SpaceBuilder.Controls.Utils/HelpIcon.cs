using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 一小段提示文字
    /// </summary>
    public class HelpIcon : Control
    {
        public string Text { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<span class=\"helpIcon\">{0}</span>", HttpUtility.HtmlEncode(Text));
        }
    }
}
