// 登录服务的替身：站点的登录由另一个程序提供，这里只是一页按用户名登录的表单
// （不校验密码），写入表单身份验证的 Cookie；?action=signout 退出。
using System.Web;
using System.Web.Security;
using SpaceBuilder.Components;

namespace SpaceBuilder.Stubs
{
    public class SignInHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string returnUrl = context.Request["ReturnUrl"];
            if (string.IsNullOrEmpty(returnUrl) || !returnUrl.StartsWith("/"))
                returnUrl = FormsAuthentication.DefaultUrl;

            if (context.Request["action"] == "signout")
            {
                FormsAuthentication.SignOut();
                context.Response.Redirect(returnUrl, false);
                return;
            }

            string message = string.Empty;
            string userName = context.Request.Form["UserName"];
            if (context.Request.HttpMethod == "POST")
            {
                if (!string.IsNullOrEmpty(userName) && SpaceBuilder.Forums.Users.GetUser(userName) != null)
                {
                    FormsAuthentication.SetAuthCookie(userName, false);
                    context.Response.Redirect(returnUrl, false);
                    return;
                }
                message = "<p class=\"error\">没有这个用户</p>";
            }

            context.Response.ContentType = "text/html";
            context.Response.Write("<html><head><meta charset=\"utf-8\" /><title>登录</title></head><body><h2>登录</h2>" + message
                + "<form method=\"post\"><input type=\"hidden\" name=\"ReturnUrl\" value=\"" + HttpUtility.HtmlAttributeEncode(returnUrl) + "\" />"
                + "用户名：<input type=\"text\" name=\"UserName\" /> <input type=\"submit\" value=\"登录\" /></form></body></html>");
        }
    }
}
