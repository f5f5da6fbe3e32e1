/*
 * Serves an attachment chosen by the AttachmentGuid query value. A missing or malformed GUID
 * leaves the attachment null, so HandleHttpRequest answers 404. No forum is passed. The handler
 * keeps no state of its own.
 */
using System;
using System.Web;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 按 GUID 下载附件（Attachment.ashx?AttachmentGuid=）：上传时插入帖子的地址，附件保存到帖子后仍然有效
    /// </summary>
    public class TempAttachmentHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            Guid guid;
            PostAttachmentMetaData attachment = Guid.TryParse(context.Request.QueryString["AttachmentGuid"], out guid) ? PostAttachments.GetAttachment(guid) : null;
            ForumConfiguration.Instance().AttachmentSettings.HandleHttpRequest(context, null, attachment);
        }
    }
}
