/*
 * Serves a forum post attachment download. It finds the forum from the context's post ID, loads
 * that post's attachment metadata, and passes the entry whose ID matches the AttachmentID query
 * value to the forum attachment settings, which answer the request.
 */
using System.Collections.Generic;
using System.Web.UI;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;


using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Controls{

	public class DownloadPostAttachment : Control{

		SBContext sbContext = SBContext.Current;

		protected override void OnLoad(System.EventArgs e)
		{
			Forum forum = SpaceBuilder.Forums.Components.Forums.GetForumByPostID(sbContext.PostID);
			// A post that resolves to no forum stops the request with a NullPost exception.
			if(forum==null)
			{
                throw new SBException(SBExceptionType.NullPost);
			}
			List<PostAttachment> attachments = PostAttachments.GetPostAttachtmentMetaDatas(sbContext.PostID, ApplicationType.Forums);
			if(attachments!=null && attachments.Count>0)
			{
				ForumAttachmentSettings attachmentSettings = ForumConfiguration.Instance().AttachmentSettings;
				attachmentSettings.HandleHttpRequest(Context,forum, attachments.Find(a => a.AttachmentID == sbContext.GetIntFromQueryString("AttachmentID", -1)));
			}
		}

	}
}
