/*
 * HTTP handler that turns special forum URLs into redirects. It reads EspecialUrlType from the
 * query string and returns without output for a missing or non-positive value. For PermLink it
 * loads the thread from the context and works out the last page from the reply count. It then
 * redirects to that page, anchored at a post when one is given, and uses club channel URLs when a
 * club domain is present.
 */
using System;

using System.Web;

using SpaceBuilder.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class ForumUrlHandler : IHttpHandler
    {
        #region System.Web.IHttpHandler 成员

        /// <summary>
        /// 获取一个值，该值通过实现 System.Web.IHttpHandler 接口的自定义 HttpHandler 指示其他请求是否可以使用 System.Web.IHttpHandler 实例。
        /// </summary>
        /// <returns>如果 System.Web.IHttpHandler 实例可再次使用，则为 true；否则为 false。</returns>
        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>
        /// 通过实现 System.Web.IHttpHandler 接口的自定义 HttpHandler 启用对
        /// HTTP Web 请求的处理。
        /// </summary>
        /// <param name="context">一个 System.Web.HttpContext 对象，提供对用于为 HTTP
        /// 请求提供服务的内部服务器对象（如 Request、Response、Session 和 Server）的引用。
        /// </param>
        public void ProcessRequest(HttpContext context)
        {
            SBContext wlContext = SBContext.Current;
            if (wlContext.GetIntFromQueryString("EspecialUrlType", -1) <= 0)
            {
                return;
            }
            else
            {
                ForumUrls.EspecialUrlType urlType =(ForumUrls.EspecialUrlType)wlContext.GetIntFromQueryString("EspecialUrlType", -1);
                string redirectUrl = string.Empty;
                switch (urlType)
                {
                    case ForumUrls.EspecialUrlType.PermLink:
                        int postID = wlContext.GetIntFromQueryString("PermPostID", -1);
                        String clubDomain = wlContext.ClubDomainName;

                        ForumThread thread = ForumPosts.GetThread(wlContext.ThreadID);

                        if ( thread != null)
                        {                            
                            // The page is the ceiling of (ReplyCount + 1) / PostsPerPage, where
                            // the +1 counts the starter post. With 24 replies and 20 per page, 25
                            // / 20 = 1 and the remainder of 5 bumps it to 2. With 19 replies there
                            // are exactly 20 posts, so the page stays at 1.
                            int pageIndex = 1;
                            //计算pageIndex
                            if ((thread.ReplyCount + 1) > ForumConfiguration.Instance().PostsPerPage)
                            {
                                pageIndex = (thread.ReplyCount + 1) / ForumConfiguration.Instance().PostsPerPage;
                                if ((thread.ReplyCount + 1) % ForumConfiguration.Instance().PostsPerPage > 0)
                                    pageIndex++;
                            }
                            // An empty club domain selects the plain forum URLs, and a present one
                            // selects the club channel URLs. A positive PermPostID picks the
                            // perm-link variant that points at that post.
                            if (MiroVel.Utils.ValueHelper.IsNullOrEmpty(clubDomain))
                            {
                                if (postID > 0)
                                    redirectUrl = ForumUrls.Instance().ShowThreadPagedPermLink(thread.ThreadID, pageIndex, postID);
                                else
                                    redirectUrl = ForumUrls.Instance().ShowThreadPaged(thread.ThreadID, pageIndex);
                            }
                            else
                            {
                                if (postID > 0)
                                    redirectUrl = ForumUrls.Instance().ClubChannelShowThreadPagedPermLink(clubDomain, thread.ThreadID,  pageIndex, postID);
                                else
                                    redirectUrl = ForumUrls.Instance().ClubChannelShowThreadPaged(clubDomain, thread.ThreadID, pageIndex);

                            }
                        }
                        break;
                    default:
                        break; 
                }

                // redirectUrl is still empty here when the thread was not found or the type was
                // not PermLink. Passing true ends the response.
                context.Response.Redirect(redirectUrl, true);
            }            
        }

        #endregion
    }
}
