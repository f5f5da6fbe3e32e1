/*
 * Writes Text, HTML-encoded, in a div whose second class is the lower-case MessageType name. Text
 * defaults to empty and MessageType to Info, and both are kept in ViewState.
 */
using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 状态消息：以消息类型为样式输出一段文字
    /// </summary>
    public class StatusMessage : Control
    {
        public string Text
        {
            get { return ViewState["Text"] as string ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        public StatusMessageType MessageType
        {
            get { object o = ViewState["MessageType"]; return o == null ? StatusMessageType.Info : (StatusMessageType)o; }
            set { ViewState["MessageType"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // For example, MessageType Error gives the class "statusMessage error".
            writer.Write("<div class=\"statusMessage {0}\">{1}</div>", MessageType.ToString().ToLowerInvariant(), HttpUtility.HtmlEncode(Text));
        }
    }

    public enum StatusMessageType
    {
        Info = 0,
        Success = 1,
        Error = 2
    }
}
