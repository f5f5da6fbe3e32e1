/*
 * Streams a stored attachment file into an HTTP response. The single Instance passes the
 * "Forum.Attachments." key prefix to the base settings class, whose GetFilePath gives the file
 * location from the attachment GUID. HandleHttpRequest writes either a 404 page or the file, then
 * ends the request.
 */
using System;
using System.IO;
using System.Web;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;

namespace SpaceBuilder.Forums.Configuration
{
    /// <summary>
    /// 论坛附件的设置（键名以 Forum.Attachments. 开头）与附件的下载
    /// </summary>
    public class ForumAttachmentSettings : AttachmentSettings
    {
        public static readonly ForumAttachmentSettings Instance = new ForumAttachmentSettings();

        /// <summary>
        /// The private constructor leaves Instance as the only object.
        /// </summary>
        ForumAttachmentSettings() : base("Forum.Attachments.") { }

        /// <summary>
        /// 把附件文件连同文件名与类型写入响应；附件或文件不存在时 404
        /// </summary>
        public void HandleHttpRequest(HttpContext context, Forum forum, PostAttachmentMetaData attachment)
        {
            string path = attachment == null ? null : GetFilePath(attachment.AttachmentGuid);
            HttpResponse response = context.Response;
            // Clear drops any output already buffered, so the body holds only the file or the
            // error page.
            response.Clear();
            if (path == null || !File.Exists(path))
            {
                response.StatusCode = 404;
                response.ContentType = "text/html";
                response.Write("<html><head><meta charset=\"utf-8\" /><title>附件不存在</title></head><body><p>附件不存在</p></body></html>");
            }
            else
                WriteFile(response, attachment, path);
            // Flush sends the body, CompleteRequest skips the remaining pipeline events, and
            // SuppressContent keeps later writes from reaching the client.
            response.Flush();
            context.ApplicationInstance.CompleteRequest();
            response.SuppressContent = true;
        }

        static void WriteFile(HttpResponse response, PostAttachmentMetaData attachment, string path)
        {
            // FriendlyFileName is stored HTML-encoded, so it is decoded before being
            // percent-encoded for the header. For example, "a&amp;b.txt" becomes "a&b.txt" and
            // then "a%26b.txt".
            string fileName = HttpUtility.HtmlDecode(attachment.FriendlyFileName);
            response.ContentType = string.IsNullOrEmpty(attachment.ContentType) ? "application/octet-stream" : attachment.ContentType;
            // Images are sent inline so the browser shows them; other files are sent as downloads.
            // The same escaped name fills both filename and filename*.
            response.AddHeader("Content-Disposition", string.Format("{0}; filename=\"{1}\"; filename*=UTF-8''{1}",
                attachment.IsImage ? "inline" : "attachment", Uri.EscapeDataString(fileName)));
            response.AddHeader("X-Content-Type-Options", "nosniff");
            response.WriteFile(path);
        }
    }
}
