/*
 * Lets a user upload a file as a temporary forum post attachment from a page hosted inside another
 * window's editor. A skin template supplies the child controls, AttachChildControls finds them by
 * ID and wires the two buttons, and OnLoad reads the post mode from the query string before click
 * handlers run. The upload handler checks presence, extension and size, saves a
 * TempPostAttachment, then emits a script that inserts a link or image into the parent window's
 * HTML editor plus a zero-second refresh back to the attachment list. Cancel goes to that list
 * directly.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using MiroVel.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;


namespace SpaceBuilder.Forums.Controls
{
    public class UploadAttachment : TemplatedWebControl
    {
        SBContext sbContext = SBContext.Current;
        private CreateEditPostMode postMode = CreateEditPostMode.New;

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Forums/Skin-UploadAttachment.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        private Literal tips;
        private FileUpload attachmentFile;
        private CustomValidator attachmentFileCustomValidator;
        private TextBox attachmentSaveAsFileName;
        private Button uploadAttachmentButton;
        private Button cancelButton;
        private StatusMessage statusMessage;

        /// <summary>
        /// Each control is looked up by ID in the loaded skin; an ID missing from the skin leaves
        /// the field null, and for the two buttons the event subscription then throws
        /// NullReferenceException.
        /// </summary>
        protected override void AttachChildControls()
        {
            tips = this.FindControl("Tips") as Literal;
            attachmentFile = this.FindControl("AttachmentFile") as FileUpload;
            attachmentFileCustomValidator = this.FindControl("AttachmentFileCustomValidator") as CustomValidator;
            attachmentSaveAsFileName = this.FindControl("AttachmentSaveAsFileName") as TextBox;
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;

            uploadAttachmentButton = this.FindControl("UploadAttachmentButton") as Button;
            uploadAttachmentButton.Click += new EventHandler(uploadAttachmentButton_Click);

            cancelButton = this.FindControl("CancelButton") as Button;
            cancelButton.Click += new EventHandler(cancelButton_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Makes sure the child controls and button handlers exist before postback events fire,
            // since ASP.NET raises click events after Load.
            this.EnsureChildControls();

            // Reads PostMode from the query string, defaulting to New; both button handlers pass
            // it into the attachment list URL.
            PostMode = (CreateEditPostMode)sbContext.GetIntFromQueryString("PostMode", (int)CreateEditPostMode.New);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Runs on every request, so the hint always shows the current size limit in K and the
            // allowed extensions from ForumConfiguration.
            tips.Text = string.Format("请将您上传附件的大小限制在 {0} K， 支持上传的文件类型：{1}", 
                ForumConfiguration.Instance().AttachmentSettings.MaxAttachmentSize, 
                ForumConfiguration.Instance().AttachmentSettings.Extensions);
        }

        void uploadAttachmentButton_Click(object sender, EventArgs e)
        {
            // With no file selected, the validator and status message both show an error and
            // nothing is saved.
            if (!attachmentFile.HasFile)
            {
                attachmentFileCustomValidator.IsValid = false;
                attachmentFileCustomValidator.ErrorMessage = "没有选择要上传的文件";
                statusMessage.Visible = true;
                statusMessage.Text = "没有选择要上传的文件";
                statusMessage.MessageType = StatusMessageType.Error;
            }
            else
            {
                AttachmentSettings attachmentSetting = ForumConfiguration.Instance().AttachmentSettings;

                // The extension check applies only when the settings enable it, and file or club
                // administrators skip it; on a failed match the allowed list is shown with
                // semicolons turned into commas and the handler returns early.
                if (attachmentSetting.ValidateExtensions && !sbContext.User.IsFileAdministrator && !sbContext.User.IsClubAdministrator)
                {
                    if (!attachmentSetting.ValidationRegex.IsMatch(attachmentFile.FileName))
                    {
                        string message = string.Format("只允许上传以下文件类型: {0}.", attachmentSetting.Extensions.Replace(";", ","));
                        attachmentFileCustomValidator.ErrorMessage = message;
                        statusMessage.Visible = true;
                        statusMessage.MessageType = StatusMessageType.Error; 
                        statusMessage.Text = message;

                        return;
                    }
                }

                // Size is compared in whole kilobytes using integer division and a strict
                // less-than: with a 500 K limit, 511,999 bytes gives 499 and passes, while 512,000
                // bytes gives 500 and is rejected.
                if (attachmentFile.FileContent.Length / 1024 < ForumConfiguration.Instance().AttachmentSettings.MaxAttachmentSize)
                {
                    // The attachment is tagged with the current user, forum and a fresh GUID; the
                    // download URL below is built from that GUID.
                    TempPostAttachment newAttachment = new TempPostAttachment(attachmentFile.PostedFile);

                    // A non-blank save-as name is trimmed and HTML-encoded before replacing
                    // FriendlyFileName.
                    if (!ValueHelper.IsNullOrEmpty(attachmentSaveAsFileName.Text))
                        newAttachment.FriendlyFileName = WebUtils.HtmlEncode(attachmentSaveAsFileName.Text.Trim());

                    newAttachment.CreateDate = DateTime.Now;
                    newAttachment.UserID = sbContext.User.UserID;
                    newAttachment.SectionID = sbContext.ForumID;
                    newAttachment.ApplicationType = ApplicationType.Forums;
                    newAttachment.AttachmentGuid = Guid.NewGuid();

                    PostAttachments.AddTemporaryPostAttachment(newAttachment);

                    string content = string.Empty;

                    if (newAttachment.IsImage)
                    {
                        // A limit of -1 disables that dimension. Width is checked first, so an
                        // 800x1000 image with both limits at 600 gets only width="600" and the
                        // browser scales the height to match.
                        if (ForumConfiguration.Instance().InlinedImageWidth != -1 && newAttachment.Width > ForumConfiguration.Instance().InlinedImageWidth)
                            content = string.Format("<a href=\"{0}\" target=\"_blank\"><img src=\"{0}\" alt=\"{1}\" border=\"0\" width=\"{2}\" /></a>", ForumUrls.Instance().DownloadTempPostAttachment(newAttachment.AttachmentGuid), newAttachment.FriendlyFileName, ForumConfiguration.Instance().InlinedImageWidth);
                        else if (ForumConfiguration.Instance().InlinedImageHeight != -1 && newAttachment.Height > ForumConfiguration.Instance().InlinedImageHeight)
                            content = string.Format("<a href=\"{0}\" target=\"_blank\"><img src=\"{0}\" alt=\"{1}\" border=\"0\" height=\"{2}\" /></a>", ForumUrls.Instance().DownloadTempPostAttachment(newAttachment.AttachmentGuid), newAttachment.FriendlyFileName, ForumConfiguration.Instance().InlinedImageHeight);
                        else
                            content = string.Format("<a href=\"{0}\" target=\"_blank\"><img src=\"{0}\" alt=\"{1}\" border=\"0\" /></a>", ForumUrls.Instance().DownloadTempPostAttachment(newAttachment.AttachmentGuid), newAttachment.FriendlyFileName);
                    }
                    else
                        content = string.Format("<a href=\"{0}\" target=\"_blank\">附件：{1}</a>", ForumUrls.Instance().DownloadTempPostAttachment(newAttachment.AttachmentGuid), newAttachment.FriendlyFileName);

                    // The HTML is escaped for a single-quoted JavaScript string and passed to
                    // window.parent.InsertContentToHtmlEditor, so this page must be loaded in a
                    // frame whose parent defines that function; registering under the type's full
                    // name keeps the script from being added twice.
                    Page.ClientScript.RegisterStartupScript(GetType(), GetType().FullName, string.Format("window.parent.InsertContentToHtmlEditor('{0}');", EscapeJavaScriptString(content)), true); 

                    // A meta refresh with zero delay sends the frame to the attachment list for
                    // the same mode, forum and post.
                    Header.AddRawContent(string.Format("<meta http-equiv=\"refresh\" content=\"{0}; url={1}\" />",
                        0,
                        ForumUrls.Instance().ListAttachmentsForPost(PostMode, sbContext.ForumID, sbContext.PostID)), Context);
                }
                else
                {
                    attachmentFileCustomValidator.ErrorMessage = string.Format("上传附件不能超过{0}K", ForumConfiguration.Instance().AttachmentSettings.MaxAttachmentSize);

                    statusMessage.Visible = true;
                    statusMessage.MessageType = StatusMessageType.Error;
                    statusMessage.Text = string.Format("上传附件不能超过{0}K", ForumConfiguration.Instance().AttachmentSettings.MaxAttachmentSize);
                }
            }
        }

        private static string EscapeJavaScriptString(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '<': sb.Append("\\u003c"); break;
                    case '>': sb.Append("\\u003e"); break;
                    default:
                        if (c < ' ' || c == '\u2028' || c == '\u2029')
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        void cancelButton_Click(object sender, EventArgs e)
        {
            // Redirect with true ends the current response, so nothing after this call runs.
            Context.Response.Redirect(ForumUrls.Instance().ListAttachmentsForPost(PostMode, sbContext.ForumID, sbContext.PostID), true);
        }

        public CreateEditPostMode PostMode
        {
            get
            {
                return postMode;
            }
            set
            {
                postMode = value;
            }
        }
    }
}
