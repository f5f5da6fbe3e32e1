/*
 * Lists attachments beside a post editor: the current user's temporary uploads for the forum, plus
 * the post's committed attachments when editing. Bind loads both sets, redirects to the upload
 * page when there are none, and shows the upload button only while the total is under the per-post
 * limit. Each row's ItemDataBound builds an HTML snippet that an onclick script inserts into the
 * parent window's editor. Each Delete command removes an item and rebinds. PostMode is read from
 * the query string on every load, so Bind and the handlers always see the current mode.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Controls.BaseClasses;

namespace SpaceBuilder.Forums.Controls { 
	/// <summary>
	/// 和编辑器配套使用的附件列表控件
	/// </summary>
	public class ListAttachmentsForPost : TemplatedWebControl {
		SBContext sbContext = SBContext.Current;
        /// <summary>
        /// Defaults to New; OnLoad overwrites it from the PostMode query value before any binding
        /// happens.
        /// </summary>
        CreateEditPostMode postMode=CreateEditPostMode.New;//发帖类型
 
        /// <summary>
        /// 把html内容插入到编辑器中的脚本模板
        /// </summary>
        const string InsertIntoHtmlEditorPattern = "window.parent.InsertContentToHtmlEditor('{0}');";
        Repeater tempAttachmentsRepeater, attachmentsRepeater;//temp未提交的附件，attachments已提交的附件
		Button uploadAttachmentLink; //上传链接

		/// <summary>
		/// Without an explicit SkinName the forum default skin file is used; the choice has to be
		/// made before base.OnInit runs.
		/// </summary>
		protected override void OnInit(System.EventArgs e)	{
			if (SkinName == null)
				ExternalSkinFileName =  "Forums/Skin-ListAttachmentsForPost.ascx";
			else
				ExternalSkinFileName =  SkinName;

			base.OnInit(e);
		}

		/// <summary>
		/// The skin must provide both repeaters, because their events are subscribed directly on
		/// the found controls; UploadAttachmentLink is only looked up here.
		/// </summary>
		protected override void AttachChildControls()	{
			tempAttachmentsRepeater = FindControl("TempAttachmentsRepeater") as Repeater;
			tempAttachmentsRepeater.ItemDataBound += new RepeaterItemEventHandler(TempAttachmentsRepeater_ItemDataBound);
			tempAttachmentsRepeater.ItemCommand += new RepeaterCommandEventHandler(TempAttachmentsRepeater_ItemCommand);

			attachmentsRepeater = FindControl("AttachmentsRepeater") as Repeater;
			attachmentsRepeater.ItemDataBound += new RepeaterItemEventHandler(AttachmentsRepeater_ItemDataBound);
			attachmentsRepeater.ItemCommand += new RepeaterCommandEventHandler(AttachmentsRepeater_ItemCommand);

			uploadAttachmentLink = FindControl("UploadAttachmentLink") as Button;
		}

		protected override void OnLoad(System.EventArgs e) {
			base.OnLoad(e);
			// EnsureChildControls guarantees the repeaters and button are attached before Bind
			// uses them.
			EnsureChildControls();
            //文章类型（编辑，正式)
            PostMode = (CreateEditPostMode)sbContext.GetIntFromQueryString("PostMode", (int)CreateEditPostMode.New);
			// Binding happens only on first load; on postbacks the Delete handlers call Bind
			// themselves.
			if(!Page.IsPostBack) {
				Bind();
			}
		}

		void Bind() {
            // count sums committed and temporary attachments and drives both the redirect and the
            // upload-limit check.
            int count=0;
            
            if(PostMode==CreateEditPostMode.Edit){
                //编辑帖子时绑定已有的附件
                List<PostAttachment> attachments = PostAttachments.GetPostAttachtmentMetaDatas(sbContext.PostID, ApplicationType.Forums);
                if(attachments!=null && attachments.Count>0)
                    count += attachments.Count;
                attachmentsRepeater.DataSource =attachments;
                attachmentsRepeater.DataBind();

            }else{
                // New posts have no committed attachments, so only temporary ones are listed.
                attachmentsRepeater.Visible=false;
            }
           
            List<TempPostAttachment> tempList = PostAttachments.GetTemporaryPostAttachments(sbContext.ForumID, sbContext.User.UserID);
            if (tempList != null && tempList.Count > 0)
                count += tempList.Count;
            if(count==0){//附件为0则直接跳转到上传
				
                // Response.Redirect with endResponse true ends the request here, so nothing below
                // runs when there are no attachments.
                Context.Response.Redirect(ForumUrls.Instance().UploadAttachment(PostMode,sbContext.ForumID,sbContext.PostID), true);
			}
            tempAttachmentsRepeater.DataSource = tempList;
            tempAttachmentsRepeater.DataBind();
            
            // At or above the configured maximum the upload button is hidden. With a limit of 5,
            // for example, three committed plus two temporary files hide it, while four in total
            // leave it visible with a PostBackUrl to the upload page.
            if(count>= ForumConfiguration.Instance().MaxAttachmentsPerPost)
                uploadAttachmentLink.Visible = false;
            else{
                uploadAttachmentLink.PostBackUrl =ForumUrls.Instance().UploadAttachment(PostMode,sbContext.ForumID,sbContext.PostID);
                uploadAttachmentLink.Text="上传附件";
			}
		}
		#region  temp附件的显示，删除，添加到编辑器
		/// <summary>
		/// Fills one temporary-attachment row: a download link by Guid, encoded content type, size,
		/// date, the insert-into-editor script and the Delete command. Header, footer and separator
		/// rows are ignored.
		/// </summary>
		private void TempAttachmentsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e) {		
			switch(e.Item.ItemType) {
				case ListItemType.Item:
				case ListItemType.AlternatingItem:
					TempPostAttachment attachment = e.Item.DataItem as TempPostAttachment;
					if(attachment != null) {
						HyperLink fileNameLink = e.Item.FindControl("FileName") as HyperLink;
						if(fileNameLink != null) {
							fileNameLink.Text = attachment.FriendlyFileName; 
							fileNameLink.NavigateUrl = ForumUrls.Instance().DownloadTempPostAttachment(attachment.AttachmentGuid);
							fileNameLink.Target ="_blank";
						}
						Literal contentType = e.Item.FindControl("ContentType") as Literal;
						if(contentType != null)
							contentType.Text = System.Web.HttpUtility.HtmlEncode(attachment.ContentType);

						Literal contentLength = e.Item.FindControl("ContentSize") as Literal;
						if(contentLength != null)
							contentLength.Text = attachment.Friendlylength;

						Literal createDate = e.Item.FindControl("CreateDate") as Literal;
						if(createDate != null)
							createDate.Text = Utils.Formatter.FormatDate(attachment.CreateDate);

                        string htmlContent;
                        // The name is JavaScript-string encoded, and the markup's quotes are
                        // written as backslash-escaped quotes. Both are needed because the snippet
                        // ends up inside the single-quoted string of InsertIntoHtmlEditorPattern.
                        string scriptFileName = System.Web.HttpUtility.JavaScriptStringEncode(attachment.FriendlyFileName);
                        //当temp附件是图片时
						if(attachment.IsImage)	{
							//根据图片大小的配置文件，设置显示大小
							if(ForumConfiguration.Instance().InlinedImageWidth!=-1 && attachment.Width > ForumConfiguration.Instance().InlinedImageWidth)	{
								// Width is checked first, and -1 disables a limit. With
								// InlinedImageWidth 600 and an 800-pixel-wide image, the tag gets
								// width 600 and height is not considered. Temporary images are
								// wrapped in a link to the full file.
								htmlContent = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\"><img src=\\\"{0}\\\" alt=\\\"{1}\\\" border=\\\"0\\\" width=\\\"{2}\\\" /></a>",
									ForumUrls.Instance().DownloadTempPostAttachment(attachment.AttachmentGuid),
									scriptFileName,
									ForumConfiguration.Instance().InlinedImageWidth);
							}else if(ForumConfiguration.Instance().InlinedImageHeight!=-1 && attachment.Height>ForumConfiguration.Instance().InlinedImageHeight){
								// Only reached when the width is within limits or unlimited; a
								// too-tall image is then scaled by height instead.
								htmlContent = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\"><img src=\\\"{0}\\\" alt=\\\"{1}\\\" border=\\\"0\\\" height=\\\"{2}\\\" /></a>",
									ForumUrls.Instance().DownloadTempPostAttachment(attachment.AttachmentGuid),
									scriptFileName,
									ForumConfiguration.Instance().InlinedImageHeight);
							}else			
								htmlContent = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\"><img src=\\\"{0}\\\" alt=\\\"{1}\\\" border=\\\"0\\\" /></a>",
									ForumUrls.Instance().DownloadTempPostAttachment(attachment.AttachmentGuid),
									scriptFileName);
						}else{
							// Non-image files become a text link labelled with the file name.
							htmlContent = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\">附件：{1}</a>", 
								ForumUrls.Instance().DownloadTempPostAttachment(attachment.AttachmentGuid), 
								scriptFileName);
						}

						HyperLink insertLink = e.Item.FindControl("InsertIntoHtmlEditor") as HyperLink;
						if(insertLink != null)	{
							// The URL does nothing; clicking runs the onclick, which calls
							// InsertContentToHtmlEditor in the parent window with the built
							// snippet.
							insertLink.NavigateUrl = "javascript:void(0);";
							insertLink.Attributes["onclick"] = string.Format(InsertIntoHtmlEditorPattern, htmlContent);
						}

						LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
						if(deleteButton != null)	{
							deleteButton.CommandName = "Delete";
							// The Guid travels as the command argument so
							// TempAttachmentsRepeater_ItemCommand can rebuild it.
							deleteButton.CommandArgument = attachment.AttachmentGuid.ToString();
						}
					}
				break;
			}
		}

		/// <summary>
		/// Parses the Guid from the command argument and passes it to
		/// PostAttachments.ToggleTemporary for forums. It then reruns Bind so the lists and the
		/// upload button update; if no attachments remain, Bind redirects.
		/// </summary>
		private void TempAttachmentsRepeater_ItemCommand(object source, RepeaterCommandEventArgs e) {
			if(e.CommandName == "Delete") {
				Guid attachmentGuid = new Guid(e.CommandArgument.ToString());
				PostAttachments.ToggleTemporary(ApplicationType.Forums, attachmentGuid, string.Empty, true, -1);
				Bind();
			}
		}
		#endregion
        #region 已提交附件的显示，删除，添加到编辑器
		/// <summary>
		/// Same row layout as the temporary list, but links use the attachment's numeric ID and
		/// images are inserted as bare img tags without a surrounding link.
		/// </summary>
		private void AttachmentsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e) {
			switch(e.Item.ItemType) {
				case ListItemType.Item:
				case ListItemType.AlternatingItem:
					PostAttachment attachment = e.Item.DataItem as PostAttachment;
					if(attachment != null) {
						HyperLink fileNameLink = e.Item.FindControl("FileName") as HyperLink;
						if(fileNameLink != null) {
							fileNameLink.Text = attachment.FriendlyFileName; 
							fileNameLink.NavigateUrl = ForumUrls.Instance().DownloadPostAttachment(attachment.AttachmentID);
							fileNameLink.Target ="_blank";
						}
						Literal contentType = e.Item.FindControl("ContentType") as Literal;
						if(contentType != null)
							contentType.Text = System.Web.HttpUtility.HtmlEncode(attachment.ContentType);

						Literal contentLength = e.Item.FindControl("ContentSize") as Literal;
						if(contentLength != null)
							contentLength.Text = attachment.Friendlylength;

						Literal createDate = e.Item.FindControl("CreateDate") as Literal;
						if(createDate != null)
							createDate.Text = Utils.Formatter.FormatDate(attachment.CreateDate);

                        string htmlContent;
                        string scriptFileName = System.Web.HttpUtility.JavaScriptStringEncode(attachment.FriendlyFileName);
                        //当附件是图片时
						if(attachment.IsImage)	{
							//根据图片大小的配置文件，设置显示大小
							if(ForumConfiguration.Instance().InlinedImageWidth!=-1 && attachment.Width > ForumConfiguration.Instance().InlinedImageWidth)	{
								// Same width-then-height sizing rule as for temporary images.
								htmlContent = string.Format("<img src=\\\"{0}\\\" alt=\\\"{1}\\\" border=\\\"0\\\" width=\\\"{2}\\\" />", 
									ForumUrls.Instance().DownloadPostAttachment(attachment.AttachmentID), 
									scriptFileName,
									ForumConfiguration.Instance().InlinedImageWidth );
							}else if(ForumConfiguration.Instance().InlinedImageHeight!=-1 && attachment.Height>ForumConfiguration.Instance().InlinedImageHeight){
								htmlContent = string.Format("<img src=\\\"{0}\\\" alt=\\\"{1}\\\" border=\\\"0\\\" height=\\\"{2}\\\" />", 
									ForumUrls.Instance().DownloadPostAttachment(attachment.AttachmentID),
									scriptFileName,
									ForumConfiguration.Instance().InlinedImageHeight );
							}else			
								htmlContent = string.Format("<img src=\\\"{0}\\\" alt=\\\"{1}\\\" border=\\\"0\\\" />", 
									ForumUrls.Instance().DownloadPostAttachment(attachment.AttachmentID),
									scriptFileName);
						}else{
							htmlContent = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\">附件：{1}</a>", 
								ForumUrls.Instance().DownloadPostAttachment(attachment.AttachmentID), 
								scriptFileName);
						}

						HyperLink insertLink = e.Item.FindControl("InsertIntoHtmlEditor") as HyperLink;
						if(insertLink != null)	{
							insertLink.NavigateUrl = "javascript:void(0);";
							insertLink.Attributes["onclick"] = string.Format(InsertIntoHtmlEditorPattern, htmlContent);
						}

						LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
						if(deleteButton != null)	{
							deleteButton.CommandName = "Delete";
							// The numeric ID becomes the command argument that
							// AttachmentsRepeater_ItemCommand parses back.
							deleteButton.CommandArgument = attachment.AttachmentID.ToString();
						}
					}
				break;
			}
		}

		/// <summary>
		/// Deletes the committed attachment by ID through PostAttachments.Delete and rebinds, which
		/// redirects to upload if none remain.
		/// </summary>
		private void AttachmentsRepeater_ItemCommand(object source, RepeaterCommandEventArgs e) {
			if(e.CommandName == "Delete") {
				int attachmentID = int.Parse(e.CommandArgument.ToString());
                PostAttachments.Delete(attachmentID, ApplicationType.Forums);
				Bind();
			}
		}
		#endregion
        
        #region 接口
        /// <summary>
        /// A value set before OnLoad is replaced by the query-string value during OnLoad.
        /// </summary>
        public CreateEditPostMode PostMode{
            get{
                return postMode;
            }set{
                postMode=value;
            }
        }
        #endregion
	}
}
