/*
 * Exercises posting through the real pages: new threads, replies, quotes, quick replies, edits,
 * attachments and the post-to-blog option, mostly while signed in as seeded users. Each form post
 * reuses the page fetched just before it, so the postback state matches. Results are checked both
 * in the responses and by querying the tables. Forums A and B are created once by the lazy forums
 * field, using statements that skip rows already present, so the tests can run again on the same
 * database. Where shared rows could differ between runs, tests compare counts read before and
 * after an action.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace SpaceBuilder.Forums.Tests
{
    public class PostingTests
    {
        /// <summary>
        /// 这些测试自己的俱乐部（不是论坛组）与两个论坛：A 由版主老王管理，B 没有版主；别的测试所数的论坛因此不变
        /// </summary>
        static readonly Lazy<int[]> forums = new Lazy<int[]>(() =>
        {
            // ON CONFLICT on domain_name leaves an existing club untouched, and the id is then
            // read by domain, so a second run gets the same club.
            Site.Scalar("INSERT INTO clubs (club_name, domain_name, forum_group_option) VALUES ('发帖测试', 'posting-tests', 0) ON CONFLICT (domain_name) DO NOTHING");
            int club = Int("SELECT club_id FROM clubs WHERE domain_name = 'posting-tests'");
            int[] ids = new int[2];
            for (int i = 0; i < 2; i++)
            {
                // "AB"[i] appends the letter A or B to the name.
                string name = "发帖测试" + "AB"[i];
                // The NOT EXISTS guard inserts the forum only when no forum of that name exists,
                // and the lookup below returns its id either way.
                Site.Scalar("INSERT INTO forums (club_id, section_name, display_location) SELECT @p0, @p1, 1 WHERE NOT EXISTS (SELECT 1 FROM forums WHERE section_name = @p1)", club, name);
                ids[i] = Int("SELECT section_id FROM forums WHERE section_name = @p0", name);
            }
            // User 2 moderates A only, and B has no moderator; the edit test relies on this split.
            Site.Scalar("INSERT INTO forum_moderators (section_id, user_id) VALUES (@p0, 2) ON CONFLICT DO NOTHING", ids[0]);
            return ids;
        });

        /// <summary>
        /// Reading A or B first runs the setup above, and Lazy runs it at most once per process.
        /// </summary>
        static int A { get { return forums.Value[0]; } }

        static int B { get { return forums.Value[1]; } }

        /// <summary>
        /// Builds form fields from name and value pairs: F("a", "1", "b", "2") gives two entries. A
        /// repeated name keeps its last value, and an odd count throws on the missing value.
        /// </summary>
        static Dictionary<string, string> F(params string[] pairs)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                d[pairs[i]] = pairs[i + 1];
            return d;
        }

        static int Int(string sql, params object[] args)
        {
            return Convert.ToInt32(Site.Scalar(sql, args));
        }

        static string Text(string sql, params object[] args)
        {
            return Convert.ToString(Site.Scalar(sql, args));
        }

        /// <summary>
        /// 在论坛中发布主题，返回主题 ID
        /// </summary>
        static int NewThread(Site site, int forumID, string subject, params string[] more)
        {
            string path = "/CreatePost.aspx?ForumID=" + forumID;
            // These are the default subject, body and publish button; the pairs in more add or
            // override fields such as ThreadStatusDDL or IsLocked.
            Dictionary<string, string> fields = F("PostSubject", subject, "PostBody", "<p>" + subject + " 的内容</p>", "PostButton", "发 表");
            for (int i = 0; i < more.Length; i += 2)
                fields[more[i]] = more[i + 1];
            // The GET supplies the form state that the postback needs, so it comes right before
            // the post.
            site.PostBack(path, site.Get(path), fields);
            Assert.Equal(HttpStatusCode.Found, site.Status);
            // A successful post redirects to the new thread. The $ anchor requires the location to
            // end with the thread id, and int.Parse throws on the empty group when it does not.
            return int.Parse(Regex.Match(site.Location, "ShowThread.aspx\\?ThreadID=(\\d+)$").Groups[1].Value);
        }

        static int RootPost(int threadID)
        {
            // A thread's root post has parent_id 0; the reply, quote and edit pages are addressed
            // by this post id.
            return Int("SELECT post_id FROM forum_posts WHERE thread_id = @p0 AND parent_id = 0", threadID);
        }

        static string Upload(Site site, string path, string fileName, string content, string contentType = "text/plain", string saveAs = "")
        {
            string html = site.Get(path);
            MultipartFormDataContent form = new MultipartFormDataContent();
            // Copies every hidden input, HTML-decoded, so the multipart post carries the page's
            // postback state.
            foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form.Add(new StringContent(HttpUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            // Field names are looked up in the fetched page rather than written out, because the
            // rendered names carry their container prefixes.
            form.Add(new StringContent("上 传"), Site.FieldName(html, "UploadAttachmentButton"));
            form.Add(new StringContent(saveAs), Site.FieldName(html, "AttachmentSaveAsFileName"));
            ByteArrayContent file = new ByteArrayContent(Encoding.UTF8.GetBytes(content));
            // TryAddWithoutValidation lets the test send a content type that is not a valid media
            // type, such as one containing markup.
            file.Headers.TryAddWithoutValidation("Content-Type", contentType);
            form.Add(file, Site.FieldName(html, "AttachmentFile"), fileName);
            // Returns the body of the upload response.
            return site.PostContent(path, form);
        }

        [Fact]
        public void NewThreadIsSavedWithItsStatusAndOpens()
        {
            Site site = new Site();
            site.SignIn("zhangsan");
            // Status 3 is the one the forum lists show as unsolved.
            int threadID = NewThread(site, A, "新主题：求推荐三脚架", "ThreadStatusDDL", "3");

            Assert.Equal("/ShowThread.aspx?ThreadID=" + threadID, site.Location);
            Assert.Equal(A, Int("SELECT section_id FROM v_forum_threads WHERE thread_id = @p0", threadID));
            Assert.Equal(3, Int("SELECT status FROM v_forum_threads WHERE thread_id = @p0", threadID));
            Assert.Equal("张三", Text("SELECT author FROM v_forum_threads WHERE thread_id = @p0", threadID));
        }

        [Fact]
        public void ReplyUpdatesThreadAndForumCountsAndLatestPost()
        {
            Site author = new Site();
            author.SignIn("zhangsan");
            int threadID = NewThread(author, A, "回复计数");
            // Read before replying, so the later check compares against this value plus 1 rather
            // than a fixed total.
            int forumPosts = Int("SELECT total_posts FROM v_forums WHERE section_id = @p0", A);

            Site replier = new Site();
            replier.SignIn("lisi");
            string path = "/CreatePost.aspx?PostID=" + RootPost(threadID);
            string html = replier.GetAndAssertOk(path);
            // The reply form starts with the thread subject prefixed by 回复：.
            Assert.Contains("value=\"回复：回复计数\"", html);
            replier.PostBack(path, html, F("PostBody", "<p>我来回复</p>", "PostButton", "发 表"));

            // The highest post id in the thread belongs to the reply just made.
            int replyID = Int("SELECT max(post_id) FROM forum_posts WHERE thread_id = @p0", threadID);
            Assert.Equal(HttpStatusCode.Found, replier.Status);
            // The redirect points at the reply through PermPostID.
            Assert.Contains("ThreadID=" + threadID + "&PermPostID=" + replyID, replier.Location);
            Assert.Equal(1, Int("SELECT reply_count FROM v_forum_threads WHERE thread_id = @p0", threadID));
            Assert.Equal(replyID, Int("SELECT most_recent_post_id FROM v_forum_threads WHERE thread_id = @p0", threadID));
            Assert.Equal("李四", Text("SELECT most_recent_post_author FROM v_forum_threads WHERE thread_id = @p0", threadID));
            Assert.Equal(forumPosts + 1, Int("SELECT total_posts FROM v_forums WHERE section_id = @p0", A));
            Assert.Equal(replyID, Int("SELECT most_recent_post_id FROM v_forums WHERE section_id = @p0", A));
        }

        [Fact]
        public void ALockedThreadTakesRepliesOnlyFromModerators()
        {
            Site author = new Site();
            author.SignIn("zhangsan");
            // IsLocked on locks the thread when it is created.
            int threadID = NewThread(author, A, "锁定的主题", "IsLocked", "on");
            string path = "/CreatePost.aspx?PostID=" + RootPost(threadID);

            Site member = new Site();
            member.SignIn("lisi");
            member.PostBack(path, member.GetAndAssertOk(path), F("PostBody", "<p>想回复</p>", "PostButton", "发 表"));
            // A member's reply to the locked thread gets 400, and the thread page then offers that
            // member no quick-reply button.
            Assert.Equal(HttpStatusCode.BadRequest, member.Status);
            Assert.DoesNotContain("FeedbackSaveButton", member.Get("/ShowThread.aspx?ThreadID=" + threadID));

            Site moderator = new Site();
            moderator.SignIn("moderator");
            // User 2 moderates A and may still reply, so the reply count becomes 1.
            moderator.PostBack(path, moderator.GetAndAssertOk(path), F("PostBody", "<p>版主回复</p>", "PostButton", "发 表"));
            Assert.Equal(HttpStatusCode.Found, moderator.Status);
            Assert.Equal(1, Int("SELECT reply_count FROM v_forum_threads WHERE thread_id = @p0", threadID));
        }

        [Fact]
        public void QuoteFillsTheEditorAndUnbalancedQuoteTagsAreRefused()
        {
            Site site = new Site();
            site.SignIn("lisi");
            Site author = new Site();
            author.SignIn("zhangsan");
            int threadID = NewThread(author, A, "被引用的主题");
            string path = "/CreatePost.aspx?Quote=true&PostID=" + RootPost(threadID);
            string html = site.GetAndAssertOk(path);
            // The editor is prefilled with the quoted body inside [quote user=...], HTML-encoded
            // in the page.
            Assert.Contains("[quote user=&quot;张三&quot;]&lt;p&gt;被引用的主题 的内容&lt;/p&gt;[/quote]", html);
            int before = Int("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", threadID);

            // Two opening tags with one closing tag are refused: the page is redrawn with 200 and
            // the message, and nothing is saved.
            string refused = site.PostBack(path, html, F("PostBody", "[quote user=\"张三\"]预算[/quote][quote]多余的开始标签", "PostButton", "发 表"));
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("引用标签 [quote] 与 [/quote] 不配对", refused);
            Assert.Equal(before, Int("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", threadID));

            // With balanced tags, the post is accepted and the thread's post count goes up by one.
            site.PostBack(path, html, F("PostBody", "[quote user=\"张三\"]预算[/quote]同意", "PostButton", "发 表"));
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Equal(before + 1, Int("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", threadID));
        }

        [Fact]
        public void OwnerAndModeratorEditButOtherMembersAndOtherForumsModeratorsCannot()
        {
            Site owner = new Site();
            owner.SignIn("wangwu");
            int postID = RootPost(NewThread(owner, A, "待修改的主题"));
            // ReturnUrl is URL-encoded, and after saving the editor redirects to its decoded form.
            string path = "/EditPost.aspx?PostID=" + postID + "&ReturnUrl=%2fShowForum.aspx%3fForumID%3d" + A;

            owner.PostBack(path, owner.GetAndAssertOk(path), F("PostSubject", "作者改过的主题", "PostButton", "发 表"));
            Assert.Equal("/ShowForum.aspx?ForumID=" + A, owner.Location);
            Assert.Equal("作者改过的主题", Text("SELECT subject FROM forum_posts WHERE post_id = @p0", postID));

            Site moderator = new Site();
            moderator.SignIn("moderator");
            // Only the body field is set here; the moderator of A may edit a post in A.
            moderator.PostBack(path, moderator.GetAndAssertOk(path), F("PostBody", "<p>版主修改</p>", "PostButton", "发 表"));
            Assert.Equal(HttpStatusCode.Found, moderator.Status);
            Assert.Equal("<p>版主修改</p>", Text("SELECT body FROM forum_posts WHERE post_id = @p0", postID));

            Site member = new Site();
            member.SignIn("zhaoliu");
            // Any other member gets the no-permission page with status 400.
            Assert.Contains("您没有权限进行此操作", member.Get(path));
            Assert.Equal(HttpStatusCode.BadRequest, member.Status);

            // 版主老王不管理论坛 B
            moderator.Get("/EditPost.aspx?ReturnUrl=%2f&PostID=" + RootPost(NewThread(owner, B, "别的论坛的主题")));
            // The same moderator account is refused with 400 for a post in B.
            Assert.Equal(HttpStatusCode.BadRequest, moderator.Status);
        }

        [Fact]
        public void QuickReplyKeepsTheSubjectAndRefusesATooLongReply()
        {
            Site author = new Site();
            author.SignIn("zhangsan");
            int threadID = NewThread(author, B, "快速回复的主题");
            string path = "/ShowThread.aspx?ThreadID=" + threadID;

            Site site = new Site();
            site.SignIn("lisi");
            string html = site.GetAndAssertOk(path);
            // The quick-reply form on the thread page prefills the subject with Re: followed by
            // the thread subject.
            Assert.Contains("value=\"Re:快速回复的主题\"", html);
            // The save button's name is derived from the body field's name, since both sit in the
            // same container.
            string button = Site.FieldName(html, "PostBody").Replace("PostBody", "FeedbackSaveButton");
            // The button name is posted as the event target; a subject given here is stored
            // instead of the prefilled one.
            site.PostBack(path, html, F("PostSubject", "我的标题", "PostBody", "快速回复"), button);
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Equal("我的标题", Text("SELECT subject FROM forum_posts WHERE thread_id = @p0 AND parent_id <> 0", threadID));

            html = site.Get(path);
            // 10001 characters is one over the limit: the page returns 200 with the error, keeps
            // the typed text, and the reply count stays at 1.
            string refused = site.PostBack(path, html, F("PostBody", new string('长', 10001)), button);
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("<li>请您将字数限制在 10000 以内</li>", refused);
            Assert.Contains(new string('长', 10001), refused);
            Assert.Equal(1, Int("SELECT reply_count FROM v_forum_threads WHERE thread_id = @p0", threadID));

            // An anonymous visitor gets no quick-reply form.
            Assert.DoesNotContain("FeedbackSaveButton", new Site().Get(path));
        }

        [Fact]
        public void UploadedFilesAreListedDeletedBoundToThePostAndEachLinkServesItsOwnFile()
        {
            Site site = new Site();
            site.SignIn("wangwu");
            // PostMode 0 with PostID -1 addresses files for a post not yet written; PostMode 2
            // later addresses an existing post.
            string list = "/Attachments.aspx?PostMode=0&ForumID=" + A + "&PostID=-1";
            // At this point the list page answers with a redirect to the upload page for the same
            // post.
            site.Get(list);
            Assert.Equal("/UploadAttachment.aspx?PostMode=0&ForumID=" + A + "&PostID=-1", site.Location);

            string upload = site.Location;
            // The content type contains markup and the save-as name contains a backslash, so the
            // test can check how both are displayed.
            string uploaded = Upload(site, upload, "first.txt", "first bytes", "text/plain<b>x</b>", "first\\new.txt");
            Assert.Contains("window.parent.InsertContentToHtmlEditor('\\u003ca href=\\\"/Attachment.ashx?AttachmentGuid=", uploaded);
            Assert.Contains("url=" + list, uploaded);
            Upload(site, upload, "second.txt", "second bytes");
            Upload(site, upload, "third.txt", "third bytes");

            string html = site.GetAndAssertOk(list);
            Assert.Contains(">first\\new.txt</a>", html);
            // Inside the script text, the same name is backslash-escaped and < is HTML-encoded.
            Assert.Contains("附件：first\\\\new.txt&lt;/a>", html);
            Assert.Contains("<td>text/plain&lt;b&gt;x&lt;/b&gt;</td>", html);
            Assert.Contains(">second.txt</a>", html);
            // ctl00 is the first repeater row, the first file, and posting back its delete button
            // removes that file.
            string delete = Regex.Match(html, "__doPostBack\\(&#39;([^&]*TempAttachmentsRepeater\\$ctl00\\$DeleteButton)").Groups[1].Value;
            html = site.PostBack(list, html, F(), delete);
            Assert.DoesNotContain(">first\\new.txt</a>", html);
            Assert.Contains(">third.txt</a>", html);

            // Creating the thread binds the two remaining uploads to its root post.
            int postID = RootPost(NewThread(site, A, "带附件的主题"));
            html = site.GetAndAssertOk("/Attachments.aspx?PostMode=2&ForumID=" + A + "&PostID=" + postID);
            MatchCollection links = Regex.Matches(html, "href=\"(/DownloadAttachment.aspx[^\"]*)\"[^>]*>([^<]*)</a>");
            Assert.Equal(2, links.Count);
            foreach (Match link in links)
            {
                string name = link.Groups[2].Value;
                // Each link, fetched without signing in, must return the bytes of its own file;
                // for example, second.txt serves second bytes.
                Assert.Equal(name.Replace(".txt", " bytes"), new Site().Get(HttpUtility.HtmlDecode(link.Groups[1].Value)));
            }
            // User 5, wangwu, is left with no attachments still on post 0.
            Assert.Equal(0, Int("SELECT count(*) FROM post_attachments WHERE user_id = 5 AND post_id = 0"));
        }

        [Fact]
        public void AttachmentsBelongToTheirUploader()
        {
            Site owner = new Site();
            owner.SignIn("zhangsan");
            string fileName = Guid.NewGuid().ToString("N") + ".txt";
            // A random file name identifies this upload in the table.
            Upload(owner, "/UploadAttachment.aspx?PostMode=0&ForumID=" + B + "&PostID=-1", fileName, "owner bytes");
            string guid = Text("SELECT attachment_guid FROM post_attachments WHERE file_name = @p0", fileName);

            Site other = new Site();
            other.SignIn("lisi");
            // lisi is sent to the upload page as well, and lisi's next thread binds no attachment.
            other.Get("/Attachments.aspx?PostMode=0&ForumID=" + B + "&PostID=-1");
            Assert.Contains("/UploadAttachment.aspx", other.Location);
            int otherPost = RootPost(NewThread(other, B, "别人的附件不会跟来"));
            Assert.Equal(0, Int("SELECT count(*) FROM post_attachments WHERE post_id = @p0", otherPost));

            int postID = RootPost(NewThread(owner, B, "附件的主人"));
            // The pending file is bound to its uploader's next post in B.
            Assert.Equal(postID, Int("SELECT post_id FROM post_attachments WHERE attachment_guid::text = @p0", guid));
            // Attachment.ashx serves the file by its guid even to a visitor who is not signed in.
            Assert.Equal("owner bytes", new Site().Get("/Attachment.ashx?AttachmentGuid=" + guid));

            string list = "/Attachments.aspx?PostMode=2&ForumID=" + B + "&PostID=" + postID;
            string html = other.GetAndAssertOk(list);
            // The delete postback by a user other than the uploader is refused with 400, and the
            // file stays bound.
            string delete = Regex.Match(html, "__doPostBack\\(&#39;([^&]*AttachmentsRepeater\\$ctl00\\$DeleteButton)").Groups[1].Value;
            other.PostBack(list, html, F(), delete);
            Assert.Equal(HttpStatusCode.BadRequest, other.Status);
            Assert.Equal(1, Int("SELECT count(*) FROM post_attachments WHERE post_id = @p0", postID));

            Site anonymous = new Site();
            anonymous.Get("/UploadAttachment.aspx?PostMode=0&ForumID=" + B + "&PostID=-1");
            // An anonymous upload is redirected to sign-in and adds no row with that file name.
            Upload(anonymous, "/UploadAttachment.aspx?PostMode=0&ForumID=" + B + "&PostID=-1", fileName, "x");
            Assert.Contains("/SignIn.ashx", anonymous.Location);
            Assert.Equal(1, Int("SELECT count(*) FROM post_attachments WHERE file_name = @p0", fileName));
        }

        [Fact]
        public void PostToMyBlogStoresABlogPostLinkedBothWays()
        {
            Site site = new Site();
            site.SignIn("zhaoliu");
            // PostToMyBlog on also creates a blog post and links the two posts.
            int threadID = NewThread(site, B, "也发到博客的笔记", "PostToMyBlog", "on");

            string body = Text("SELECT body FROM forum_posts WHERE thread_id = @p0 AND parent_id = 0", threadID);
            // The root post body gets a link to the blog post, and the blog post links back to the
            // thread.
            string blogUrl = Regex.Match(body, "<a href='([^']+)' target='_blank'>本主题同时发布在博客</a>").Groups[1].Value;
            Assert.StartsWith("/BlogPost.ashx?PostID=", blogUrl);
            string blog = new Site().Get(blogUrl);
            Assert.Contains("也发到博客的笔记", blog);
            Assert.Contains("<a href='/ShowThread.aspx?ThreadID=" + threadID + "' target='_blank'>本文章同时发布到论坛</a>", blog);
            // The blog post belongs to user 6, the signed-in zhaoliu.
            Assert.Equal(6, Int("SELECT user_id FROM blog_posts WHERE post_id = @p0", int.Parse(blogUrl.Substring(blogUrl.IndexOf('=') + 1))));
        }

        [Fact]
        public void EmptySubjectOrBodyIsRefusedAndAnonymousUsersAreSentToSignIn()
        {
            Site site = new Site();
            site.SignIn("lisi");
            string path = "/CreatePost.aspx?ForumID=" + A;
            string html = site.GetAndAssertOk(path);
            int before = Int("SELECT count(*) FROM forum_threads");
            // A subject of a single space counts as empty, so both messages show and no thread is
            // added.
            string refused = site.PostBack(path, html, F("PostSubject", " ", "PostBody", "", "PostButton", "发 表"));
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("请填写标题", refused);
            Assert.Contains("请填写内容", refused);
            Assert.Equal(before, Int("SELECT count(*) FROM forum_threads"));

            Site anonymous = new Site();
            anonymous.Get(path);
            Assert.Equal(HttpStatusCode.Found, anonymous.Status);
            // Anonymous visitors are redirected to sign in, both for a new thread and for a reply.
            Assert.StartsWith("/SignIn.ashx", anonymous.Location);
            anonymous.Get("/CreatePost.aspx?PostID=1");
            Assert.StartsWith("/SignIn.ashx", anonymous.Location);
        }
    }

    static class PostingSiteExtensions
    {
        /// <summary>
        /// Requests a page and fails the test unless the status is 200.
        /// </summary>
        public static string GetAndAssertOk(this Site site, string path)
        {
            string html = site.Get(path);
            Assert.Equal(HttpStatusCode.OK, site.Status);
            return html;
        }
    }
}
