/*
 * A TextBox that starts as an eight-row multi-line box, with Text as the value validators check.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 帖子内容的编辑框（多行文本）
    /// </summary>
    [ValidationProperty("Text")]
    public class Editor : TextBox
    {
        public Editor()
        {
            TextMode = TextBoxMode.MultiLine;
            Rows = 8;
        }
    }
}
