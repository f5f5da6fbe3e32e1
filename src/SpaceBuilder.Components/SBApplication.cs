/*
 * Replaces the default error output with a short HTML page that shows the exception message.
 * Not-found errors are left to ASP.NET.
 */
using System;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点应用：未处理的异常显示为错误页，只给出消息
    /// </summary>
    public class SBApplication : HttpApplication
    {
        protected void Application_Error(object sender, EventArgs e)
        {
            Exception exception = Server.GetLastError();
            // Page errors arrive wrapped in HttpUnhandledException; unwrapping exposes the real
            // exception, including a 404 thrown inside a page.
            while (exception is HttpUnhandledException && exception.InnerException != null)
                exception = exception.InnerException;
            // Returning without ClearError leaves 404s to ASP.NET's normal handling.
            if (exception is HttpException httpException && httpException.GetHttpCode() == 404)
                return;

            Console.Error.WriteLine(exception);
            Server.ClearError();
            Response.Clear();
            // SBException marks a request problem and gets 400; anything else gets 500.
            Response.StatusCode = exception is SBException ? 400 : 500;
            Response.ContentType = "text/html";
            Response.Write("<html><head><meta charset=\"utf-8\" /><title>出错了</title></head><body><div class=\"error\"><h2>出错了</h2><p>"
                + HttpUtility.HtmlEncode(exception.Message) + "</p><p><a href=\"" + MiroVel.Utils.WebUtils.ApplicationPath + "/\">返回论坛首页</a></p></div></body></html>");
            // This skips the rest of the pipeline, so nothing else is written after the error
            // page.
            CompleteRequest();
        }
    }
}
