/*
 * Gives per-request access to query-string values and the current user. Current creates one
 * SBContext per HTTP request and stores it in HttpContext.Items, so every caller within a request
 * shares the same instance and its cached user. The typed getters fall back to a default when a
 * value is missing or cannot be parsed.
 */
using System;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 当前请求的上下文：查询字符串中的各项值与当前用户
    /// </summary>
    public class SBContext
    {
        HttpContext context;
        /// <summary>
        /// This caches the resolved user for the rest of the request, anonymous included.
        /// </summary>
        User user;

        SBContext(HttpContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// 当前请求的上下文，每个请求一个
        /// </summary>
        public static SBContext Current
        {
            get
            {
                HttpContext httpContext = HttpContext.Current;
                // Items lives only as long as the request, so no context leaks into the next
                // request.
                SBContext sbContext = httpContext.Items["SBContext"] as SBContext;
                if (sbContext == null)
                {
                    sbContext = new SBContext(httpContext);
                    httpContext.Items["SBContext"] = sbContext;
                }
                return sbContext;
            }
        }

        public HttpContext Context
        {
            get { return context; }
        }

        /// <summary>
        /// 当前用户；未登录时为匿名用户
        /// </summary>
        public User User
        {
            get
            {
                if (user == null)
                {
                    if (context.Request.IsAuthenticated)
                        user = SpaceBuilder.Forums.Users.GetUser(context.User.Identity.Name);
                    if (user == null)
                        user = SpaceBuilder.Forums.Users.GetAnonymousUser();
                }
                return user;
            }
        }

        public int ForumID
        {
            // Missing or non-numeric values give -1; for example "?ForumID=abc" gives -1.
            get { return GetIntFromQueryString("ForumID", -1); }
        }

        public int ThreadID
        {
            get { return GetIntFromQueryString("ThreadID", -1); }
        }

        public int PostID
        {
            get { return GetIntFromQueryString("PostID", -1); }
        }

        public string ClubDomainName
        {
            get { return GetStringFromQueryString("ClubDomainName", string.Empty); }
        }

        public string UserDomainName
        {
            get { return GetStringFromQueryString("UserDomainName", string.Empty); }
        }

        /// <summary>
        /// 返回地址，没有时为 null
        /// </summary>
        public string ReturnUrl
        {
            get { return GetStringFromQueryString("ReturnUrl", null); }
        }

        public string RawUrl
        {
            get { return context.Request.RawUrl; }
        }

        /// <summary>
        /// 取查询字符串的值，键名不区分大小写
        /// </summary>
        public string GetStringFromQueryString(string key, string defaultValue)
        {
            string value = context.Request.QueryString[key];
            // An empty value counts as missing, so "?ReturnUrl=" gives null.
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public int GetIntFromQueryString(string key, int defaultValue)
        {
            int value;
            // A missing key passes null to TryParse, which fails and yields the default.
            return int.TryParse(context.Request.QueryString[key], out value) ? value : defaultValue;
        }

        public bool GetBoolFromQueryString(string key, bool defaultValue)
        {
            bool value;
            // bool.TryParse accepts "true" or "False" in any case, but not "1" or "yes", which
            // give the default.
            return bool.TryParse(context.Request.QueryString[key], out value) ? value : defaultValue;
        }
    }
}
