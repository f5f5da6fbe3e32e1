/*
 * Drives the forum web site over HTTP for tests and reads the test database directly. Each Site
 * instance keeps its own cookie jar, so after SignIn every later Get, Post or PostBack on that
 * instance runs as that user. Every request goes through Send, which overwrites Status and
 * Location with the last response's values for the caller to check. PostBack rebuilds a WebForms
 * postback from the HTML of a page fetched earlier, and Scalar opens a new PostgreSQL connection
 * on each call to seed or check rows.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Npgsql;
using Xunit;

// 各测试共用一个数据库：依次运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpaceBuilder.Forums.Tests
{
    /// <summary>
    /// 浏览站点的一个用户：保留 Cookie，取页面、提交回发
    /// </summary>
    public class Site
    {
        /// <summary>
        /// The trailing slash is trimmed so that a path beginning with "/" joins without a doubled
        /// slash.
        /// </summary>
        public static readonly string BaseUrl = (Environment.GetEnvironmentVariable("FORUM_BASE_URL") ?? "http://127.0.0.1:8080/").TrimEnd('/');

        readonly HttpClient client;

        public Site()
        {
            // Redirects are not followed, so tests see the 302 and its Location themselves; the
            // cookie container carries the session and sign-in cookies across this instance's
            // requests.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        }

        /// <summary>
        /// 最后一次响应的状态与跳转地址
        /// </summary>
        public HttpStatusCode Status { get; private set; }

        /// <summary>
        /// Null when the last response had no Location header; otherwise the header as sent, which
        /// may be relative such as "/ShowThread.aspx?ThreadID=5".
        /// </summary>
        public string Location { get; private set; }

        public string Get(string path)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, Absolute(path)));
        }

        public string Post(string path, IDictionary<string, string> fields)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, Absolute(path)) { Content = new FormUrlEncodedContent(fields) });
        }

        /// <summary>
        /// 以任意内容提交（如上传文件的 multipart/form-data）
        /// </summary>
        public string PostContent(string path, HttpContent content)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, Absolute(path)) { Content = content });
        }

        /// <summary>
        /// 以页面的隐藏字段回发；fields 的键是控件 ID 的结尾（如 "PostKeyword"），在页面中找到完整的 name
        /// </summary>
        public string PostBack(string path, string html, IDictionary<string, string> fields, string eventTarget = null, string eventArgument = null)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Only hidden inputs whose attributes come exactly in the order type, name, id, value
            // are collected; values are HTML-decoded because the page encodes them.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            // Caller fields are applied after the hidden ones, so they win on a clash; each key is
            // turned into its full name, and a key missing from the page throws.
            foreach (KeyValuePair<string, string> field in fields)
                form[FieldName(html, field.Key)] = field.Value;
            // With no event target the post is a plain form submit, where a button's own field,
            // such as MoveButton, picks the action.
            if (eventTarget != null)
            {
                form["__EVENTTARGET"] = eventTarget;
                form["__EVENTARGUMENT"] = eventArgument ?? string.Empty;
            }
            return Post(path, form);
        }

        /// <summary>
        /// 页面中以 id 结尾的表单字段的 name
        /// </summary>
        public static string FieldName(string html, string id)
        {
            // Finds a name ending in "$" plus the id, so "PostKeyword" matches a name like
            // "ctl00$Main$PostKeyword"; the first match on the page wins.
            Match m = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            if (!m.Success)
                throw new InvalidOperationException("no field " + id);
            return m.Groups[1].Value;
        }

        public void SignIn(string userName)
        {
            Post("/SignIn.ashx", new Dictionary<string, string> { { "UserName", userName }, { "ReturnUrl", "/Default.aspx" } });
            // Sign-in counts as done only on a 302; since redirects are not followed, the cookie
            // comes from that response.
            if (Status != HttpStatusCode.Found)
                throw new InvalidOperationException("sign-in failed for " + userName);
        }

        string Send(HttpRequestMessage request)
        {
            // Blocks on the async calls with .Result and reads the whole body before the response
            // is disposed.
            using (HttpResponseMessage response = client.SendAsync(request).Result)
            {
                Status = response.StatusCode;
                Location = response.Headers.Location == null ? null : response.Headers.Location.ToString();
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        static string Absolute(string path)
        {
            // Any path starting with "http" is taken as absolute and sent unchanged.
            return path.StartsWith("http") ? path : BaseUrl + path;
        }

        /// <summary>
        /// 测试数据库上的查询
        /// </summary>
        public static object Scalar(string sql, params object[] args)
        {
            string connection = Environment.GetEnvironmentVariable("FORUM_CONNECTION") ?? "Host=127.0.0.1;Port=5432;Database=spacebuilder_forums;Username=forum;Password=forum";
            using (NpgsqlConnection c = new NpgsqlConnection(connection))
            {
                c.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, c))
                {
                    // Arguments bind by position: args[0] to @p0, args[1] to @p1. ExecuteScalar
                    // returns the first column of the first row, or null when there are no rows.
                    for (int i = 0; i < args.Length; i++)
                        command.Parameters.AddWithValue("p" + i, args[i]);
                    return command.ExecuteScalar();
                }
            }
        }
    }
}
