/*
 * Serves a verification-code image. ProcessRequest reads the length, font size and character set
 * from the query string and picks random characters. It stores them in an encrypted
 * forms-authentication ticket cookie and then writes the picture. WritePng draws a PNG; if that
 * throws, an SVG with the same code is written instead. ReadCode gets the code back from that
 * cookie on a later request.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Security;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 验证码图片（VerifyCode.ashx）：生成随机验证码，加密写入 Cookie，输出 PNG 图片（画图不可用时输出 SVG）
    /// </summary>
    public class VerifyCodeHandler : IHttpHandler
    {
        const string CookieName = "VerifyCode";

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Both values are clamped. Length=12 gives 8, Length=1 gives 3, and a missing or
            // non-numeric value gives 4. Font size likewise stays within 10–30 and defaults to 15.
            int length = Math.Max(3, Math.Min(8, ParseInt(context.Request.QueryString["Length"], 4)));
            int fontSize = Math.Max(10, Math.Min(30, ParseInt(context.Request.QueryString["FontSize"], 15)));
            // Letters=True with Numbers=False gives letters only. Letters=True with anything else
            // gives letters and digits. Any other Letters value gives digits only.
            string chars = context.Request.QueryString["Letters"] == "True"
                ? (context.Request.QueryString["Numbers"] == "False" ? "ABCDEFGHJKMNPRSTUVWXY" : "ABCDEFGHJKMNPRSTUVWXY23456789")
                : "0123456789";

            // Each cryptographically random byte picks one character by remainder. The same bytes
            // later set the vertical jitter and the noise lines in WritePng.
            byte[] random = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(random);
            StringBuilder code = new StringBuilder();
            foreach (byte b in random)
                code.Append(chars[b % chars.Length]);

            // The ticket lasts 20 minutes and carries the code as its user data. Each request
            // replaces the cookie, so only the latest image's code can be read back.
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, CookieName, DateTime.Now, DateTime.Now.AddMinutes(20), false, code.ToString());
            context.Response.Cookies.Add(new HttpCookie(CookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true, Path = "/" });
            // Every request makes a new code and cookie, so a cached image would show a code that
            // no longer matches the cookie.
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            context.Response.Cache.SetNoStore();

            try
            {
                WritePng(context, code.ToString(), fontSize, random);
            }
            catch (Exception e)
            {
                // A thread abort is passed on unchanged instead of being answered with the SVG.
                if (e is System.Threading.ThreadAbortException)
                    throw;
                context.Response.ClearContent();
                context.Response.ContentType = "image/svg+xml";
                context.Response.Write(string.Format("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\"><rect width=\"100%\" height=\"100%\" fill=\"#eef\"/><text x=\"4\" y=\"{2}\" font-size=\"{3}\" font-family=\"monospace\" fill=\"#236\">{4}</text></svg>",
                    code.Length * fontSize + 8, fontSize * 2, fontSize * 3 / 2, fontSize, code));
            }
        }

        static void WritePng(HttpContext context, string code, int fontSize, byte[] random)
        {
            using (Bitmap bitmap = new Bitmap(code.Length * fontSize + 10, fontSize * 2))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericMonospace, fontSize, FontStyle.Bold, GraphicsUnit.Pixel))
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                g.Clear(Color.FromArgb(238, 238, 255));
                for (int i = 0; i < code.Length; i++)
                    g.DrawString(code[i].ToString(), font, Brushes.DarkSlateBlue, 4 + i * fontSize, fontSize / 3 + random[i] % 5 - 2);
                for (int i = 0; i < random.Length; i++)
                    g.DrawLine(Pens.Silver, 0, random[i] % bitmap.Height, bitmap.Width, random[(i + 1) % random.Length] % bitmap.Height);
                bitmap.Save(stream, ImageFormat.Png);
                context.Response.ContentType = "image/png";
                context.Response.BinaryWrite(stream.ToArray());
            }
        }

        static int ParseInt(string s, int defaultValue)
        {
            int value;
            return int.TryParse(s, out value) ? value : defaultValue;
        }

        /// <summary>
        /// 从 Cookie 解出验证码；没有、被改动或过期时为 null
        /// </summary>
        public static string ReadCode(HttpContext context)
        {
            HttpCookie cookie = context.Request.Cookies[CookieName];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
                return null;
            try
            {
                FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
                // A ticket that fails to decrypt either throws or comes back null; both give null
                // here, as do an expired ticket and one issued under another name.
                return ticket == null || ticket.Expired || ticket.Name != CookieName ? null : ticket.UserData;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
