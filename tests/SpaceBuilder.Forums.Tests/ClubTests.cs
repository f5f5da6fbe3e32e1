/*
 * End-to-end tests that drive club forum pages through a Site helper. Each test signs in by user
 * name, fetches pages, posts forms back with an event target, then checks status codes, redirect
 * locations, HTML fragments and database rows read with Site.Scalar. Tests that change data build
 * their own forums, threads and replies with NewForum, NewThread and NewReply, mostly in one
 * shared inactive forum, so the seeded clubs the read-only tests depend on stay unchanged. Pages
 * are probed with regular expressions, so changes to markup, control IDs or attribute order break
 * these tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace SpaceBuilder.Forums.Tests
{
    /// <summary>
    /// 俱乐部的论坛：主题列表、论坛管理、面包屑、快速回复、删帖、评分
    /// 改动数据的测试只动自己建的论坛与主题（读书会里一个未激活的测试论坛，不出现在各列表中）
    /// </summary>
    public class ClubTests
    {
        /// <summary>
        /// The book club's ID; the create test confirms this by finding a forum made through
        /// ClubDomainName=books under club_id 2.
        /// </summary>
        const int Books = 2;
        /// <summary>
        /// Created on first use and then shared by every test that uses it. Lazy's default
        /// thread-safe mode inserts only one forum even if two tests reach it at once.
        /// </summary>
        static readonly Lazy<int> testForum = new Lazy<int>(() => NewForum(Books, 0, "俱乐部测试区", false));

        static int NewForum(int clubID, int parentID, string name, bool active)
        {
            // The sort order is always 90; the tree test expects <td>90</td> in its child forum's
            // row.
            return Convert.ToInt32(Site.Scalar("INSERT INTO forums (club_id, parent_id, section_name, is_active, sort_order) VALUES (@p0, @p1, @p2, @p3, 90) RETURNING section_id",
                clubID, parentID, name, active));
        }

        /// <summary>
        /// 在论坛里建一个主题，返回主题 ID
        /// </summary>
        static int NewThread(int forumID, int userID, string author)
        {
            // Data-modifying CTEs insert the thread and its root post in one statement, so the
            // post gets the new thread ID. parent_id is not set here; NewReply and the deletion
            // tests find this post by parent_id = 0.
            return Convert.ToInt32(Site.Scalar(
                "WITH t AS (INSERT INTO forum_threads (section_id) VALUES (@p0) RETURNING thread_id), "
                + "p AS (INSERT INTO forum_posts (thread_id, section_id, user_id, author, subject, body) SELECT thread_id, @p0, @p1, @p2, '测试主题', '测试内容' FROM t RETURNING thread_id) "
                + "SELECT thread_id FROM p", forumID, userID, author));
        }

        static int NewReply(int threadID, int userID, string author)
        {
            // The reply's parent is the thread's root post, and the thread and section IDs are
            // copied from it; the subject gets a Re: prefix like the quick reply form's.
            return Convert.ToInt32(Site.Scalar(
                "INSERT INTO forum_posts (thread_id, parent_id, section_id, user_id, author, subject, body) "
                + "SELECT thread_id, post_id, section_id, @p1, @p2, 'Re:测试主题', '测试回复' FROM forum_posts WHERE thread_id = @p0 AND parent_id = 0 RETURNING post_id",
                threadID, userID, author));
        }

        /// <summary>
        /// count(*) comes back as a 64-bit value, so results are widened to long and compared with
        /// literals such as 0L.
        /// </summary>
        static long Count(string sql, params object[] args)
        {
            return Convert.ToInt64(Site.Scalar(sql, args));
        }

        static Site SignedIn(string userName)
        {
            Site site = new Site();
            site.SignIn(userName);
            return site;
        }

        /// <summary>
        /// 页面中以 idSuffix 结尾的控件的 UniqueID（回发的 __EVENTTARGET）
        /// </summary>
        static string Target(string html, string idSuffix)
        {
            return Site.FieldName(html, idSuffix);
        }

        static string LinkTarget(string html, string idSuffix)
        {
            // Link postbacks are rendered HTML-encoded, as __doPostBack(&#39;...$Suffix&#39;. The
            // capture is the full UniqueID ending in $ and the suffix, for example the RateFour
            // link's ID.
            Match m = Regex.Match(html, "__doPostBack\\(&#39;([^&]*\\$" + Regex.Escape(idSuffix) + ")&#39;");
            Assert.True(m.Success, "no link " + idSuffix);
            return m.Groups[1].Value;
        }

        static MatchCollection ThreadIDs(string html)
        {
            // Captures thread IDs from subject links in page order, so match 0 is the first thread
            // listed.
            return Regex.Matches(html, "class=\"subject\">\\s*<a [^>]*ThreadID=(\\d+)\"");
        }

        static string ClubThreadPage(int threadID)
        {
            return "/Club/ShowThread.aspx?ClubDomainName=books&ThreadID=" + threadID;
        }

        // ---- 各项功能，经由页面 ----

        [Fact]
        public void ClubForumPageListsThreadsByModeAndKeepsThemWhenSorting()
        {
            Site site = SignedIn("zhangsan");
            string path = "/Club/Forums.aspx?ClubDomainName=photo&ForumID=1";
            string html = site.Get(path);

            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("<h2>器材讨论</h2>", html);
            // By default, thread 1 is listed before thread 2 in photo club forum 1.
            Assert.Equal(new[] { "1", "2" }, new[] { ThreadIDs(html)[0].Groups[1].Value, ThreadIDs(html)[1].Groups[1].Value });
            Assert.Contains(">数码相机</a>", html);
            // 页头与页脚都有发表新主题的链接
            Assert.Equal(2, Regex.Matches(html, "href=\"/Club/CreatePost.aspx\\?ClubDomainName=photo&amp;ForumID=1&amp;ReturnUrl=").Count);

            // mode=3 is the featured view. It lists only thread 2 and marks its toolbar button as
            // selected.
            string essential = site.Get("/Club/Forums.aspx?ClubDomainName=photo&mode=3");
            Assert.Contains("<h2>精华主题</h2>", essential);
            Assert.Single(ThreadIDs(essential));
            Assert.Equal("2", ThreadIDs(essential)[0].Groups[1].Value);
            Assert.Matches("class=\"selectedToolbarButton\" href=\"[^\"]*mode=3\">精华主题", essential);

            // The sort choice is sent as form fields, with the remember-settings link as event
            // target. Value 4 sorts by reply count and 0 is ascending, as the selected options
            // show afterwards.
            string sorted = site.PostBack(path, html, new Dictionary<string, string> { { "SortThreads", "4" }, { "SortOrder", "0" } }, LinkTarget(html, "RememberSettingsButton"));
            Assert.Equal(HttpStatusCode.OK, site.Status);
            // 按回复数升序：主题 2（1 个回复）在主题 1（2 个回复）之前
            Assert.Equal(new[] { "2", "1" }, new[] { ThreadIDs(sorted)[0].Groups[1].Value, ThreadIDs(sorted)[1].Groups[1].Value });
            Assert.Contains("<option selected=\"selected\" value=\"4\">回复数</option>", sorted);
            Assert.Contains("<option selected=\"selected\" value=\"0\">升序</option>", sorted);
        }

        [Fact]
        public void ClubAdministratorCreatesEditsAndDeletesAForum()
        {
            Site site = SignedIn("lisi");
            string manage = "/Club/ManageForums.aspx?ClubDomainName=books";
            // ForumID=-1 opens the edit page as a create form.
            Assert.Contains("href=\"/Club/EditForum.aspx?ClubDomainName=books&amp;ForumID=-1\">创建论坛</a>", site.Get(manage));

            string create = "/Club/EditForum.aspx?ClubDomainName=books&ForumID=-1";
            string form = site.Get(create);
            Assert.Contains("<h2>创建论坛</h2>", form);
            // The dropdown preselects option 2, the book club itself.
            Assert.Matches("<option selected=\"selected\" value=\"2\">读书会</option>", form);
            site.PostBack(create, form, new Dictionary<string, string> { { "SectionName", "诗歌" }, { "Description", "读诗" }, { "SortOrder", "7" } }, LinkTarget(form, "SaveButton"));
            // A successful save answers 302 and points back to the manage list.
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Equal(manage, site.Location);
            // The redirect does not carry the new ID, so it is looked up by club and name.
            int id = Convert.ToInt32(Site.Scalar("SELECT section_id FROM forums WHERE club_id = 2 AND section_name = '诗歌'"));
            Assert.Matches("ForumID=" + id + "\">诗歌</a>", site.Get(manage));
            Assert.Contains("ForumID=" + id + "\">诗歌</a>", site.Get("/Club/Forums.aspx?ClubDomainName=books&ForumID=" + id));

            string edit = "/Club/EditForum.aspx?ClubDomainName=books&ForumID=" + id;
            form = site.Get(edit);
            Assert.Contains("value=\"诗歌\"", form);
            // Saving IsActive False makes the list mark the row with the inactive title checked
            // below; the description is checked directly in the database.
            site.PostBack(edit, form, new Dictionary<string, string> { { "SectionName", "现代诗" }, { "Description", "读诗" }, { "SortOrder", "8" }, { "IsSearchable", "True" }, { "IsActive", "False" }, { "IsAllowAnonymousPosting", "True" } }, LinkTarget(form, "SaveButton"));
            Assert.Equal(HttpStatusCode.Found, site.Status);
            string list = site.Get(manage);
            Assert.Matches("<td>8</td>\\s*<td class=\"sectionName\"><a [^>]*ForumID=" + id + "\">现代诗</a>[\\s\\S]*?title=\"此版块未激活\"", list);
            Assert.Equal("读诗", Site.Scalar("SELECT description FROM forums WHERE section_id = @p0", id));

            // The lazy [\s\S]*? stops at the first DeleteButton after the forum's link, which is
            // the button in that forum's row.
            string delete = Regex.Match(list, "ForumID=" + id + "\">现代诗</a>[\\s\\S]*?name=\"([^\"]*DeleteButton)\"").Groups[1].Value;
            site.PostBack(manage, list, new Dictionary<string, string>(), delete);
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Equal(0L, Count("SELECT count(*) FROM forums WHERE section_id = @p0", id));
            Assert.DoesNotContain("现代诗", site.Get(manage));
        }

        [Fact]
        public void ClubBreadCrumbLeadsFromTheClubForumHomeThroughTheForumTree()
        {
            // A guest Site, which shows the breadcrumb and title need no sign-in.
            Site site = new Site();
            string html = site.Get("/Club/Forums.aspx?ClubDomainName=photo&ForumID=3&mode=3");

            // Forum 3 sits under forum 1, so the trail runs from the club's forum home through the
            // parent and the forum to the mode.
            Assert.Contains("<div class=\"breadCrumb\"><a href=\"/Club/Forums.aspx?ClubDomainName=photo\">论坛</a> &rsaquo; "
                + "<a href=\"/Club/Forums.aspx?ClubDomainName=photo&amp;ForumID=1\">器材讨论</a> &rsaquo; "
                + "<a href=\"/Club/Forums.aspx?ClubDomainName=photo&amp;ForumID=3\">数码相机</a> &rsaquo; "
                + "<a href=\"/Club/Forums.aspx?ClubDomainName=photo&amp;mode=3\">精华主题</a></div>", html);
            Assert.Matches("<title>\\s*精华主题 - 数码相机 - 论坛 - 摄影俱乐部 - 社区", html);
            // Exactly one breadcrumb block may be rendered.
            Assert.Single(Regex.Matches(html, "class=\"breadCrumb\""));
        }

        [Fact]
        public void QuickReplyAddsAReplyToTheClubThread()
        {
            // The thread is started by user 3, and a different account replies.
            int thread = NewThread(testForum.Value, 3, "张三");
            Site site = SignedIn("zhaoliu");
            string html = site.Get(ClubThreadPage(thread));
            // The quick reply form prefills the subject with Re: and the thread's subject.
            Assert.Contains("value=\"Re:测试主题\"", html);

            site.PostBack(ClubThreadPage(thread), html, new Dictionary<string, string> { { "PostBody", "说得好" } }, LinkTarget(html, "FeedbackSaveButton"));

            Assert.Equal(HttpStatusCode.Found, site.Status);
            int post = Convert.ToInt32(Site.Scalar("SELECT max(post_id) FROM forum_posts WHERE thread_id = @p0", thread));
            // The redirect goes to the permalink of the new post; max(post_id) finds it because it
            // is the newest post in the thread.
            Assert.Equal("/PermLink.ashx?EspecialUrlType=1&ClubDomainName=books&ThreadID=" + thread + "&PermPostID=" + post, site.Location);
            // The reply must hang off the root post and be stored under the signed-in account
            // (user 6) with its display name and body.
            Assert.Equal(1L, Count("SELECT count(*) FROM forum_posts p JOIN forum_posts r ON r.post_id = p.parent_id AND r.parent_id = 0 "
                + "WHERE p.post_id = @p0 AND p.user_id = 6 AND p.author = '赵六' AND p.subject = 'Re:测试主题' AND p.body = '说得好'", post));

            // 超长的回复不保存，留在页面上并给出提示
            html = site.Get(ClubThreadPage(thread));
            // 10001 characters is one over the limit. The page returns 200 with the message, keeps
            // the text, and the thread still holds only the root post and the first reply.
            string refused = site.PostBack(ClubThreadPage(thread), html, new Dictionary<string, string> { { "PostBody", new string('长', 10001) } }, LinkTarget(html, "FeedbackSaveButton"));
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Contains("<li>请您将字数限制在 10000 以内</li>", refused);
            Assert.Contains(new string('长', 10001), refused);
            Assert.Equal(2L, Count("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", thread));
        }

        [Fact]
        public void AuthorDeletesOwnReplyAndReturns()
        {
            int thread = NewThread(testForum.Value, 3, "张三");
            int reply = NewReply(thread, 6, "赵六");
            string back = ClubThreadPage(thread);
            // ReturnUrl is URL-encoded so its own query string stays one parameter; after
            // deletion, the redirect must go back to it exactly.
            string path = "/Club/DeletePost.aspx?ClubDomainName=books&PostID=" + reply + "&ReturnUrl=" + HttpUtility.UrlEncode(back);
            Site site = SignedIn("zhaoliu");
            string html = site.Get(path);
            Assert.Contains(">测试回复</span>", html);

            // The delete control is found with Target, from a field name in the page, rather than
            // from a __doPostBack link.
            site.PostBack(path, html, new Dictionary<string, string>(), Target(html, "DeletePost"));

            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Equal(back, site.Location);
            Assert.Equal(0L, Count("SELECT count(*) FROM forum_posts WHERE post_id = @p0", reply));
            // Only the reply is removed; the root post remains.
            Assert.Equal(1L, Count("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", thread));
        }

        [Fact]
        public void MemberRatesAThreadOnceAndTheRatingShows()
        {
            int thread = NewThread(testForum.Value, 3, "张三");
            Site site = SignedIn("wangwu");
            string html = site.Get(ClubThreadPage(thread));
            // With no ratings, the page shows the not-yet-rated text instead of 0.0.
            Assert.Contains("评分：还没有人评分", html);

            // The RateFour link posts back a score of 4, giving average 4.0 from one rating.
            string rated = site.PostBack(ClubThreadPage(thread), html, new Dictionary<string, string>(), LinkTarget(html, "RateFour"));
            Assert.Contains("评分：4.0（1 人评分）", rated);

            // 再评不计
            rated = site.PostBack(ClubThreadPage(thread), rated, new Dictionary<string, string>(), LinkTarget(rated, "RateZero"));
            // ON CONFLICT DO NOTHING keeps the first score, so the display stays at 4.0 and 1, and
            // the row for user 5 still holds 4.
            Assert.Contains("评分：4.0（1 人评分）", rated);
            Assert.Equal(4, Convert.ToInt32(Site.Scalar("SELECT rate FROM ratings WHERE thread_id = @p0 AND user_id = 5", thread)));
        }

        // ---- 规则 ----

        [Fact]
        public void OnlyTheClubOwnerAssistantOrSiteAdministratorManageItsForums()
        {
            string manage = "/Club/ManageForums.aspx?ClubDomainName=books";
            string edit = "/Club/EditForum.aspx?ClubDomainName=books&ForumID=4";

            Site anonymous = new Site();
            anonymous.Get(manage);
            // Guests get a 302 to the sign-in handler instead of the error page.
            Assert.Equal(HttpStatusCode.Found, anonymous.Status);
            Assert.StartsWith("/SignIn.ashx", anonymous.Location);

            // 读书会的普通成员
            foreach (string path in new[] { manage, edit })
            {
                Site member = SignedIn("wangwu");
                string refused = member.Get(path);
                // A member without rights gets 400, the club-management message, and none of the
                // forum data.
                Assert.Equal(HttpStatusCode.BadRequest, member.Status);
                Assert.Contains("只有俱乐部的圈主和管理员可以管理俱乐部", refused);
                Assert.DoesNotContain("新书推荐", refused);
            }

            // 摄影俱乐部的管理员（王五）、圈主（张三）与站点管理员
            foreach (string user in new[] { "wangwu", "zhangsan", "admin" })
            {
                // The same first account that was refused in the book club is accepted in the
                // photo club, so rights are checked per club.
                Site site = SignedIn(user);
                string html = site.Get("/Club/ManageForums.aspx?ClubDomainName=photo");
                Assert.Equal(HttpStatusCode.OK, site.Status);
                Assert.Contains(">作品欣赏</a>", html);
            }

            // 读书会的圈主不能经由读书会编辑摄影俱乐部的论坛
            Site books = SignedIn("lisi");
            // The owner's own edit form is fetched only to be posted back against another club's
            // forum ID.
            string own = books.Get(edit);
            string foreign = "/Club/EditForum.aspx?ClubDomainName=books&ForumID=1";
            Assert.DoesNotContain("器材讨论", books.Get(foreign));
            Assert.Equal(HttpStatusCode.BadRequest, books.Status);
            // Posting that form to ForumID=1 must also fail and leave the name unchanged, which
            // shows the check runs on postback and not only on GET.
            books.PostBack(foreign, own, new Dictionary<string, string> { { "SectionName", "被改名" }, { "SortOrder", "1" } }, LinkTarget(own, "SaveButton"));
            Assert.Equal(HttpStatusCode.BadRequest, books.Status);
            Assert.Equal("器材讨论", Site.Scalar("SELECT section_name FROM forums WHERE section_id = 1"));

            Site unknown = SignedIn("admin");
            // An unknown club domain gives the not-found message with status 400, even for a site
            // administrator.
            Assert.Contains("您访问的俱乐部不存在", unknown.Get("/Club/ManageForums.aspx?ClubDomainName=nosuchclub"));
            Assert.Equal(HttpStatusCode.BadRequest, unknown.Status);
        }

        [Fact]
        public void ForumEditorRefusesAnEmptyNameOrABadSortOrder()
        {
            Site site = SignedIn("lisi");
            string create = "/Club/EditForum.aspx?ClubDomainName=books&ForumID=-1";
            // All forums are counted first, so neither invalid save may insert a row.
            long before = Count("SELECT count(*) FROM forums");

            string form = site.Get(create);
            // Validation failures re-render with 200 and the validator's message instead of
            // redirecting.
            string html = site.PostBack(create, form, new Dictionary<string, string> { { "SectionName", "" }, { "SortOrder", "1" } }, LinkTarget(form, "SaveButton"));
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Matches("<span [^>]*SectionNameRequired[^>]*>请填写论坛名称</span>", html);

            // The original form is posted again rather than the re-rendered one; only the field
            // values differ.
            html = site.PostBack(create, form, new Dictionary<string, string> { { "SectionName", "小说" }, { "SortOrder", "abc" } }, LinkTarget(form, "SaveButton"));
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.Matches("<span [^>]*SortOrderNumber[^>]*>排序号须为整数</span>", html);

            Assert.Equal(before, Count("SELECT count(*) FROM forums"));
        }

        [Fact]
        public void ManageListShowsTheForumTreeAndDeletingAForumRemovesItsThreadsAndLiftsItsChildren()
        {
            // The test builds its own parent and child forums, plus a thread and a rating, so the
            // effects of deleting the parent can be checked.
            int parent = NewForum(Books, 0, "旧书交换", false);
            int child = NewForum(Books, parent, "旧书交换-教材", false);
            int thread = NewThread(parent, 6, "赵六");
            // The rating (user 4, score 5) is inserted directly, so deleting the parent forum must
            // also remove it.
            Site.Scalar("INSERT INTO ratings (thread_id, user_id, rate) VALUES (@p0, 4, 5)", thread);

            Site site = SignedIn("lisi");
            string manage = "/Club/ManageForums.aspx?ClubDomainName=books";
            // The child's row must follow the parent's, show sort order 90, and be indented by two
            // full-width spaces.
            string list = site.Get(manage);
            // 子论坛紧跟在上级之后，缩进一级
            Assert.Matches("ForumID=" + parent + "\">旧书交换</a>[\\s\\S]*?</tr>\\s*<tr class=\"forum\">\\s*<td>90</td>\\s*<td class=\"sectionName\">　　<a [^>]*ForumID=" + child + "\"", list);

            // The first DeleteButton after the parent's link is in the parent's row, before the
            // child's row.
            string delete = Regex.Match(list, "ForumID=" + parent + "\">旧书交换</a>[\\s\\S]*?name=\"([^\"]*DeleteButton)\"").Groups[1].Value;
            site.PostBack(manage, list, new Dictionary<string, string>(), delete);

            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Equal(0L, Count("SELECT count(*) FROM forums WHERE section_id = @p0", parent));
            Assert.Equal(0L, Count("SELECT count(*) FROM forum_threads WHERE thread_id = @p0", thread));
            Assert.Equal(0L, Count("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", thread));
            Assert.Equal(0L, Count("SELECT count(*) FROM ratings WHERE thread_id = @p0", thread));
            // The child is moved to the top level (parent_id 0) rather than deleted, and then
            // shows without indentation.
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT parent_id FROM forums WHERE section_id = @p0", child)));
            Assert.Matches("<td class=\"sectionName\"><a [^>]*ForumID=" + child + "\"", site.Get(manage));
        }

        [Fact]
        public void DeletingPostsNeedsTheAuthorOrAModeratorAndARootPostTakesItsThread()
        {
            // The thread is by user 6, with a reply by user 3.
            int thread = NewThread(testForum.Value, 6, "赵六");
            int reply = NewReply(thread, 3, "张三");
            Func<int, string> path = post => "/Club/DeletePost.aspx?ClubDomainName=books&PostID=" + post + "&ReturnUrl=%2FDefault.aspx";

            // 既不是作者也不是版主
            Site other = SignedIn("wangwu");
            // Neither author nor moderator, so the delete page itself is refused with 400 rather
            // than a redirect.
            Assert.Contains("您没有权限进行此操作", other.Get(path(reply)));
            Assert.Equal(HttpStatusCode.BadRequest, other.Status);

            // 读书会的圈主删别人的回复
            Site owner = SignedIn("lisi");
            string html = owner.Get(path(reply));
            owner.PostBack(path(reply), html, new Dictionary<string, string>(), Target(html, "DeletePost"));
            Assert.Equal(HttpStatusCode.Found, owner.Status);
            Assert.Equal(0L, Count("SELECT count(*) FROM forum_posts WHERE post_id = @p0", reply));

            // 作者删主题帖：整个主题删除
            int root = Convert.ToInt32(Site.Scalar("SELECT post_id FROM forum_posts WHERE thread_id = @p0 AND parent_id = 0", thread));
            // Another reply is added so that deleting the root post must also remove posts other
            // than itself.
            NewReply(thread, 4, "李四");
            Site author = SignedIn("zhaoliu");
            html = author.Get(path(root));
            author.PostBack(path(root), html, new Dictionary<string, string>(), Target(html, "DeletePost"));
            Assert.Equal(HttpStatusCode.Found, author.Status);
            // ReturnUrl=%2FDefault.aspx decodes to /Default.aspx, which the redirect follows.
            Assert.Equal("/Default.aspx", author.Location);
            Assert.Equal(0L, Count("SELECT count(*) FROM forum_threads WHERE thread_id = @p0", thread));
            Assert.Equal(0L, Count("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", thread));
        }

        [Fact]
        public void EachMemberRatesOnceTheAuthorAndGuestsCannotRateAndGuestsCannotReply()
        {
            int thread = NewThread(testForum.Value, 3, "张三");

            // Two members rate 5 and 2: (5 + 2) / 2 = 3.5, shown with one decimal and a count of
            // 2.
            foreach (string user in new[] { "lisi", "zhaoliu" })
            {
                Site site = SignedIn(user);
                string html = site.Get(ClubThreadPage(thread));
                site.PostBack(ClubThreadPage(thread), html, new Dictionary<string, string>(), LinkTarget(html, user == "lisi" ? "RateFive" : "RateTwo"));
            }
            Assert.Contains("评分：3.5（2 人评分）", new Site().Get(ClubThreadPage(thread)));

            // The thread's author sees no rating links but still gets the quick reply box.
            string byAuthor = SignedIn("zhangsan").Get(ClubThreadPage(thread));
            Assert.DoesNotContain("RateFive", byAuthor);
            Assert.Contains("id=\"QuickFeedBack\"", byAuthor);

            // A guest sees neither rating links nor the reply box, and only the two member ratings
            // were stored.
            string byGuest = new Site().Get(ClubThreadPage(thread));
            Assert.DoesNotContain("RateFive", byGuest);
            Assert.DoesNotContain("QuickFeedBack", byGuest);
            Assert.Equal(2L, Count("SELECT count(*) FROM ratings WHERE thread_id = @p0", thread));
        }

        [Fact]
        public void MyThreadsModeAsksGuestsToSignInAndUnknownClubsShowAnError()
        {
            Site site = new Site();
            // mode=6 lists the user's own threads, so guests are sent to sign in.
            site.Get("/Club/Forums.aspx?ClubDomainName=photo&mode=6");
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.StartsWith("/SignIn.ashx", site.Location);

            string mine = SignedIn("lisi").Get("/Club/Forums.aspx?ClubDomainName=photo&mode=6");
            Assert.Contains("<h2>我参与的主题</h2>", mine);
            // The signed-in user took part in photo club thread 1 but not thread 2.
            Assert.Contains(ThreadIDs(mine).Cast<Match>(), m => m.Groups[1].Value == "1");
            Assert.DoesNotContain(ThreadIDs(mine).Cast<Match>(), m => m.Groups[1].Value == "2");

            // The same guest Site gets the not-found message and 400 for an unknown club domain.
            Assert.Contains("您访问的俱乐部不存在", site.Get("/Club/Forums.aspx?ClubDomainName=nosuchclub"));
            Assert.Equal(HttpStatusCode.BadRequest, site.Status);
        }
    }
}
