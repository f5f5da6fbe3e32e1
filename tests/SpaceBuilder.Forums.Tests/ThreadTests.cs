/*
 * Checks the thread page end to end. Each test seeds its own club, forum and thread through
 * Site.Scalar, then browses anonymously or as signed-in users and asserts on the HTML, status
 * codes, redirect targets and database rows. NewForum and NewThread create the data and make user
 * 2 a moderator of the new forum. PostID maps a post's position to its ID, Item cuts one post's
 * markup out of a page so that checks on buttons apply to that post alone, and Target and Moderate
 * find and fire a post's postback link. All tests share one database and depend on the assembly
 * setting that runs them one after another.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace SpaceBuilder.Forums.Tests
{
    /// <summary>
    /// 主题页：按页阅读、帖子按钮、版主操作、移动主题、固定链接
    /// </summary>
    public class ThreadTests
    {
        // 每个测试在一个不列入论坛组的新俱乐部里建自己的论坛与主题；版主老王（2）管理这些论坛
        static int NewForum(string name)
        {
            // A random 12-hex-digit suffix keeps club domain names unique across runs.
            int clubID = Convert.ToInt32(Site.Scalar("INSERT INTO clubs (club_name, domain_name, forum_group_option) VALUES (@p0, @p1, 0) RETURNING club_id",
                name + "俱乐部", "t" + Guid.NewGuid().ToString("N").Substring(0, 12)));
            return NewForum(clubID, name);
        }

        static int NewForum(int clubID, string name)
        {
            // Registering user 2 as moderator is what gives the "moderator" sign-in its rights
            // here; the rights test deletes this row to take them away.
            int forumID = Convert.ToInt32(Site.Scalar("INSERT INTO forums (club_id, section_name) VALUES (@p0, @p1) RETURNING section_id", clubID, name));
            Site.Scalar("INSERT INTO forum_moderators (section_id, user_id) VALUES (@p0, 2)", forumID);
            return forumID;
        }

        static int ClubOf(int forumID)
        {
            return Convert.ToInt32(Site.Scalar("SELECT club_id FROM forums WHERE section_id = @p0", forumID));
        }

        /// <summary>
        /// 赵六（6）发的主题，李四（4）的 replies 个回复；hoursAgo 是主题帖的时间
        /// </summary>
        static int NewThread(int forumID, string subject, int replies, int hoursAgo = 1)
        {
            // The thread row comes first because the root post, with parent_id 0, needs its ID;
            // the root is dated hoursAgo hours back.
            int threadID = Convert.ToInt32(Site.Scalar("INSERT INTO forum_threads (section_id) VALUES (@p0) RETURNING thread_id", forumID));
            Site.Scalar("INSERT INTO forum_posts (thread_id, parent_id, section_id, user_id, author, subject, body, post_date) VALUES (@p0, 0, @p1, 6, '赵六', @p2, '<p>主题正文</p>', now() - make_interval(hours => @p3))",
                threadID, forumID, subject, hoursAgo);
            // All replies go in one statement: reply g hangs under the root and is dated g minutes
            // after it, so replies sort in order. For example replies 2 and hoursAgo 1 give the
            // root at now minus 60 minutes and replies at minus 59 and minus 58. With replies 0
            // generate_series yields no rows and only the root exists.
            Site.Scalar("INSERT INTO forum_posts (thread_id, parent_id, section_id, user_id, author, subject, body, post_date) "
                + "SELECT @p0, (SELECT post_id FROM forum_posts WHERE thread_id = @p0 AND parent_id = 0), @p1, 4, '李四', 'Re:' || @p2, '<p>第' || g || '个回复</p>', now() - make_interval(hours => @p3) + g * interval '1 minute' "
                + "FROM generate_series(1, @p4) g", threadID, forumID, subject, hoursAgo, replies);
            return threadID;
        }

        static int PostID(int threadID, int n)
        {
            // "parent_id <> 0" is false for the root, and false sorts first, so n 0 is the root
            // and n 1 the first reply; in a thread with 10 replies, n 10 is the last reply.
            return Convert.ToInt32(Site.Scalar("SELECT post_id FROM forum_posts WHERE thread_id = @p0 ORDER BY parent_id <> 0, post_date, post_id OFFSET @p1 LIMIT 1", threadID, n));
        }

        static int Count(string sql, params object[] args)
        {
            return Convert.ToInt32(Site.Scalar(sql, args));
        }

        static string Url(int threadID)
        {
            return "/ShowThread.aspx?ThreadID=" + threadID;
        }

        /// <summary>
        /// 页面中一个帖子的部分：从它的锚点到下一个帖子
        /// </summary>
        static string Item(string html, int postID)
        {
            // Fails the test at once if the post is not on this page.
            int start = html.IndexOf("<a name=\"" + postID + "\"></a>", StringComparison.Ordinal);
            Assert.True(start >= 0, "post " + postID + " not on page");
            // The slice runs to the next post's div, or to the end of the page for the last post,
            // so that slice also holds the trailing page markup.
            int end = html.IndexOf("<div class=\"post\">", start, StringComparison.Ordinal);
            return end < 0 ? html.Substring(start) : html.Substring(start, end - start);
        }

        /// <summary>
        /// 帖子里某个回发链接的控件名，如 DeletePost
        /// </summary>
        static string Target(string html, int postID, string control)
        {
            // The page HTML-encodes the quotes in the link as &#39;; the capture is the full
            // control name ending in "$" plus control, which is put into the pattern unescaped.
            Match m = Regex.Match(Item(html, postID), "__doPostBack\\(&#39;([^&]+\\$" + control + ")&#39;");
            Assert.True(m.Success, control + " not shown on post " + postID);
            return m.Groups[1].Value;
        }

        static string Moderate(Site site, int threadID, int postID, string control)
        {
            // A fresh page is fetched each time so the postback carries the current hidden fields;
            // no other fields are posted.
            string html = site.Get(Url(threadID));
            return site.PostBack(Url(threadID), html, new Dictionary<string, string>(), Target(html, postID, control));
        }

        static Site SignedIn(string userName)
        {
            Site site = new Site();
            site.SignIn(userName);
            return site;
        }

        [Fact]
        public void ReadsAThreadPageByPageWithFloorsAuthorsAndPager()
        {
            int forumID = NewForum("阅读测试");
            int threadID = NewThread(forumID, "十一楼的主题", 10);
            int authorID = Count("INSERT INTO users (user_name, nick_name, web_address, signature) VALUES (@p0, '读者甲', 'http://example.com/reader', '一页一页地读') RETURNING user_id",
                "reader" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // The root post is given to a newly created user so that user's nick name, web address
            // and signature can be checked on the page.
            Site.Scalar("UPDATE forum_posts SET user_id = @p1, author = '读者甲' WHERE thread_id = @p0 AND parent_id = 0", threadID, authorID);
            Site site = SignedIn("lisi");

            // 11 posts at 10 per page: page 1 holds the root's floor label and floors 2 to 10, and
            // page 2 holds floor 11, the tenth reply.
            string page1 = site.Get(Url(threadID));
            Assert.Contains("<h2 class=\"threadSubject\">十一楼的主题</h2>", page1);
            Assert.Contains("class=\"replyCount\">10<", page1);
            Assert.Contains("共 11 条 第 1/2 页", page1);
            string root = Item(page1, PostID(threadID, 0));
            Assert.Contains("<span class=\"floor\">楼主</span>", page1);
            Assert.Contains("<p>主题正文</p>", root);
            Assert.Contains("alt=\"读者甲\"", page1);
            Assert.Contains("<div class=\"username\">读者甲</div>", page1);
            Assert.Contains("http://example.com/reader", page1);
            // The signature is checked inside the root's slice only, so a match from some other
            // post does not count.
            Assert.Contains("<div class=\"signature\">一页一页地读</div>", root);
            Assert.Contains("<span class=\"floor\">10楼</span>", page1);
            Assert.DoesNotContain("11楼", page1);
            // The replies' author block must show the online marker and then a numeric post count;
            // the lazy matches keep the three in order.
            Assert.Matches("<div class=\"username\">李四</div>[\\s\\S]*?在线[\\s\\S]*?帖子：\\d+", page1);

            string page2 = site.Get(Url(threadID) + "&PageIndex=2");
            Assert.Contains("<span class=\"floor\">11楼</span>", page2);
            Assert.Contains("<p>第10个回复</p>", page2);
            Assert.DoesNotContain("楼主", page2);

            // The pager's argument is zero-based, so "1" opens page 2 of 2, while the PageIndex
            // query string above is one-based.
            Match pager = Regex.Match(page1, "__doPostBack\\('([^']+FootPager)','1'\\)");
            Assert.True(pager.Success);
            string paged = site.PostBack(Url(threadID), page1, new Dictionary<string, string>(), pager.Groups[1].Value, "1");
            Assert.Contains("<span class=\"floor\">11楼</span>", paged);
            Assert.Contains("共 11 条 第 2/2 页", paged);
        }

        [Fact]
        public void EachViewCountsOneHitAndMissingThreadIsAnError()
        {
            int threadID = NewThread(NewForum("计数测试"), "计数", 0);
            Site site = new Site();
            // Views are anonymous. Each adds one hit, and the page shows the count from before its
            // own hit is stored: after the second view the stored count is one higher than the
            // number shown.
            int first = int.Parse(Regex.Match(site.Get(Url(threadID)), "hitTimes\">(\\d+)<").Groups[1].Value);
            int second = int.Parse(Regex.Match(site.Get(Url(threadID)), "hitTimes\">(\\d+)<").Groups[1].Value);
            Assert.Equal(first + 1, second);
            Assert.Equal(second + 1, Count("SELECT hit_times FROM forum_threads WHERE thread_id = @p0", threadID));

            // Assumes no thread with this ID exists; a missing thread answers 400 with an error
            // message.
            string missing = site.Get("/ShowThread.aspx?ThreadID=999999");
            Assert.Equal(HttpStatusCode.BadRequest, site.Status);
            Assert.Contains("主题不存在", missing);
        }

        [Fact]
        public void PreviousAndNextStayInTheSameForum()
        {
            int forumID = NewForum("前后测试");
            int older = NewThread(forumID, "较早的主题", 0, 3);
            int newer = NewThread(forumID, "较新的主题", 0, 2);
            // This thread is the newest of the three but sits in another forum, so it must not
            // show up as a neighbour: the older thread's next link points to the newer one in its
            // own forum.
            NewThread(NewForum("别的论坛"), "别处更新的主题", 0, 1);

            string html = new Site().Get(Url(older));
            Assert.Matches("href=\"/ShowThread.aspx\\?ThreadID=" + newer + "\">[^<]*下一主题", html);
            Assert.DoesNotContain("上一主题", html);
            html = new Site().Get(Url(newer));
            Assert.Matches("href=\"/ShowThread.aspx\\?ThreadID=" + older + "\">[^<]*上一主题", html);
            Assert.DoesNotContain("下一主题", html);
        }

        [Fact]
        public void EachUserSeesOnlyTheButtonsTheyMayUse()
        {
            int forumID = NewForum("按钮测试");
            int threadID = NewThread(forumID, "按钮", 1);
            int root = PostID(threadID, 0), reply = PostID(threadID, 1);

            // Anonymous visitors get no reply, quote or edit links.
            string anonymous = new Site().Get(Url(threadID));
            Assert.DoesNotContain(">回复</a>", anonymous);
            Assert.DoesNotContain(">引用</a>", anonymous);
            Assert.DoesNotContain("编辑", anonymous);

            // The thread author sees the quick-reply anchor and quote link on a reply, a reply
            // link on the root, and an edit link only on the post they wrote; delete, essential
            // and IP stay hidden.
            string author = SignedIn("zhaoliu").Get(Url(threadID));
            Assert.Contains("href=\"#QuickFeedBack\"", Item(author, reply));
            Assert.Contains("href=\"/CreatePost.aspx?PostID=" + reply + "&amp;Quote=true\"", Item(author, reply));
            Assert.Contains("href=\"/CreatePost.aspx?PostID=" + root + "\">回复</a>", author);
            Assert.Contains("href=\"/EditPost.aspx?PostID=" + root + "&amp;ReturnUrl=", Item(author, root));
            Assert.DoesNotContain("编辑", Item(author, reply));
            Assert.DoesNotContain("删除", author);
            Assert.DoesNotContain("精华", author);
            Assert.DoesNotContain("IP：", author);

            // A signed-in user who does not moderate this forum still sees no delete links.
            string assistantOfAnotherClub = SignedIn("wangwu").Get(Url(threadID));
            Assert.DoesNotContain("删除", assistantOfAnotherClub);

            // The moderator gets thread actions (delete thread, essential, move) on the root only,
            // and delete or edit on replies, plus the poster's IP.
            string moderator = SignedIn("moderator").Get(Url(threadID));
            Assert.Contains(">删除主题</a>", Item(moderator, root));
            Assert.Contains(">设为精华</a>", Item(moderator, root));
            Assert.Contains("href=\"/MoveThread.aspx?ThreadID=" + threadID + "\">移动主题</a>", Item(moderator, root));
            Assert.Contains(">删除帖子</a>", Item(moderator, reply));
            Assert.Contains(">编辑帖子</a>", Item(moderator, reply));
            Assert.DoesNotContain("移动主题", Item(moderator, reply));
            Assert.Contains("IP：", moderator);

            string domain = (string)Site.Scalar("SELECT c.domain_name FROM clubs c JOIN forums f ON f.club_id = c.club_id WHERE f.section_id = @p0", forumID);
            // The club version of the page keeps ClubDomainName in every link it builds.
            string club = SignedIn("moderator").Get("/Club/ShowThread.aspx?ClubDomainName=" + domain + "&ThreadID=" + threadID);
            Assert.Contains("href=\"/Club/CreatePost.aspx?ClubDomainName=" + domain + "&amp;PostID=" + reply + "&amp;Quote=true\"", club);
            Assert.Contains("href=\"/Club/MoveThread.aspx?ClubDomainName=" + domain + "&amp;ThreadID=" + threadID + "&amp;ReturnUrl=", club);

            // Locking the thread in the database replaces the author's reply and quote links with
            // the locked-button image.
            Site.Scalar("UPDATE forum_threads SET is_locked = true WHERE thread_id = @p0", threadID);
            string locked = SignedIn("zhaoliu").Get(Url(threadID));
            Assert.Contains("post_button_locked.gif", Item(locked, reply));
            Assert.DoesNotContain(">引用</a>", locked);
            Assert.DoesNotContain(">回复</a>", locked);
        }

        [Fact]
        public void ModeratorDeletesAReplyAndAMemberCannot()
        {
            int threadID = NewThread(NewForum("删帖测试"), "删回复", 2);
            int reply = PostID(threadID, 1);
            string html = SignedIn("moderator").Get(Url(threadID));
            string target = Target(html, reply, "DeletePost");

            Site member = SignedIn("lisi");
            // A member replays the postback target taken from the moderator's page; the thread
            // still has all 3 posts afterwards.
            member.PostBack(Url(threadID), member.Get(Url(threadID)), new Dictionary<string, string>(), target);
            Assert.Equal(3, Count("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", threadID));

            Site moderator = SignedIn("moderator");
            // A deleted reply redirects back to the thread, and the reply count drops from 2 to 1.
            Moderate(moderator, threadID, reply, "DeletePost");
            Assert.Equal(HttpStatusCode.Found, moderator.Status);
            Assert.Equal(Url(threadID), moderator.Location);
            Assert.Equal(0, Count("SELECT count(*) FROM forum_posts WHERE post_id = @p0", reply));
            string after = moderator.Get(Url(threadID));
            Assert.Contains("class=\"replyCount\">1<", after);
            Assert.DoesNotContain("<a name=\"" + reply + "\">", after);
        }

        [Fact]
        public void ModeratorDeletesAThreadWithItsReplies()
        {
            int forumID = NewForum("删主题测试");
            NewThread(forumID, "留下的主题", 1);
            int threadID = NewThread(forumID, "要删的主题", 2);
            Site moderator = SignedIn("moderator");
            // Deleting the root post removes the whole thread and redirects to its forum. The
            // forum then counts only the other thread: 1 thread and 2 posts, its root plus 1
            // reply.
            Moderate(moderator, threadID, PostID(threadID, 0), "DeletePost");

            Assert.Equal(HttpStatusCode.Found, moderator.Status);
            Assert.Equal("/ShowForum.aspx?ForumID=" + forumID, moderator.Location);
            Assert.Equal(0, Count("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", threadID));
            Assert.Equal(1, Count("SELECT total_threads FROM v_forums WHERE section_id = @p0", forumID));
            Assert.Equal(2, Count("SELECT total_posts FROM v_forums WHERE section_id = @p0", forumID));
            moderator.Get(Url(threadID));
            Assert.Equal(HttpStatusCode.BadRequest, moderator.Status);
        }

        [Fact]
        public void ModeratorSetsAndUnsetsEssential()
        {
            int threadID = NewThread(NewForum("精华测试"), "精华", 0);
            int root = PostID(threadID, 0);
            Site moderator = SignedIn("moderator");

            // SetEssential toggles the flag: the first click sets it and the same link clicked
            // again clears it.
            Moderate(moderator, threadID, root, "SetEssential");
            Assert.Equal(Url(threadID), moderator.Location);
            Assert.Equal(1, Count("SELECT count(*) FROM forum_threads WHERE thread_id = @p0 AND is_essential", threadID));
            Assert.Contains(">取消精华</a>", moderator.Get(Url(threadID)));

            Moderate(moderator, threadID, root, "SetEssential");
            Assert.Equal(0, Count("SELECT count(*) FROM forum_threads WHERE thread_id = @p0 AND is_essential", threadID));
        }

        [Fact]
        public void ModerationClicksNeedTheRightsAtTheTimeOfTheClick()
        {
            int forumID = NewForum("撤销版主");
            int threadID = NewThread(forumID, "撤销", 1);
            int root = PostID(threadID, 0), reply = PostID(threadID, 1);
            // The reply is made unapproved so that its ApproveEdit link is rendered.
            Site.Scalar("UPDATE forum_posts SET is_approved = false WHERE post_id = @p0", reply);
            Site moderator = SignedIn("moderator");
            string html = moderator.Get(Url(threadID));
            string[] targets = { Target(html, reply, "DeletePost"), Target(html, root, "SetEssential"), Target(html, reply, "ApproveEdit") };

            // 页面打开之后，老王不再是这个论坛的版主
            Site.Scalar("DELETE FROM forum_moderators WHERE section_id = @p0", forumID);
            // All three targets come from a page rendered while the rights were held, yet each
            // click now returns 400, and the checks below show that nothing changed.
            foreach (string target in targets)
            {
                moderator.PostBack(Url(threadID), html, new Dictionary<string, string>(), target);
                Assert.Equal(HttpStatusCode.BadRequest, moderator.Status);
            }
            Assert.Equal(2, Count("SELECT count(*) FROM forum_posts WHERE thread_id = @p0", threadID));
            Assert.Equal(0, Count("SELECT count(*) FROM forum_threads WHERE thread_id = @p0 AND is_essential", threadID));
            Assert.Equal(0, Count("SELECT count(*) FROM forum_posts WHERE post_id = @p0 AND is_approved", reply));
        }

        [Fact]
        public void PendingReplyShowsToItsAuthorAndModeratorsUntilApproved()
        {
            int threadID = NewThread(NewForum("审核测试"), "审核", 1);
            // The pending reply is inserted with is_approved false under the root post.
            int pending = Count("INSERT INTO forum_posts (thread_id, parent_id, section_id, user_id, author, subject, body, is_approved) "
                + "SELECT thread_id, post_id, section_id, 5, '王五', 'Re:审核', '<p>等待审核</p>', false FROM forum_posts WHERE thread_id = @p0 AND parent_id = 0 RETURNING post_id", threadID);

            // Another member does not see it; its author sees it marked as awaiting approval but
            // gets no approve link.
            Assert.DoesNotContain("等待审核", SignedIn("lisi").Get(Url(threadID)));
            string author = SignedIn("wangwu").Get(Url(threadID));
            Assert.Contains("awaitingApproval\">待审核", Item(author, pending));
            Assert.DoesNotContain("批准", author);

            Site moderator = SignedIn("moderator");
            string html = moderator.Get(Url(threadID));
            // For the moderator the pending post shows as floor 3 while the reply count still
            // counts only the approved reply.
            Assert.Contains("class=\"replyCount\">1<", html);
            Assert.Matches("floor\">3楼</span>\\s*<span class=\"postSubject\">[^<]*<a name=\"" + pending + "\">", html);
            Moderate(moderator, threadID, pending, "ApproveEdit");

            Assert.Equal(1, Count("SELECT count(*) FROM forum_posts WHERE post_id = @p0 AND is_approved", pending));
            string anonymous = new Site().Get(Url(threadID));
            Assert.Contains("<p>等待审核</p>", anonymous);
            // Once approved, the reply is shown to anonymous users and the count rises to 2.
            Assert.Contains("class=\"replyCount\">2<", anonymous);
            Assert.DoesNotContain("awaitingApproval", anonymous);
        }

        [Fact]
        public void ModeratorMovesAThreadToAnotherForumOfTheClub()
        {
            int from = NewForum("移出论坛");
            // ClubOf puts the target forum in the same club, so it is offered in the move form.
            int to = NewForum(ClubOf(from), "移入论坛");
            int threadID = NewThread(from, "要移动的主题", 2);
            string path = "/MoveThread.aspx?ThreadID=" + threadID;

            Site member = SignedIn("lisi");
            // A member gets the no-permission message instead of the form.
            Assert.Contains("您没有权限进行此操作", member.Get(path));

            Site moderator = SignedIn("moderator");
            string form = moderator.Get(path);
            Assert.Contains("<option selected=\"selected\" value=\"" + from + "\">移出论坛</option>", form);
            Assert.Contains("value=\"" + to + "\">移入论坛</option>", form);
            Assert.DoesNotContain(">器材讨论</option>", form);
            Assert.Contains("要移动的主题", form);

            // No event target is given, so the MoveButton field picks the action; both keys are
            // turned into full control names by PostBack. After the move the source forum has 0
            // threads and the target has 1 thread with 3 posts.
            moderator.PostBack(path, form, new Dictionary<string, string> { { "ForumSections", to.ToString() }, { "MoveButton", "移动" } });
            Assert.Equal(Url(threadID), moderator.Location);
            Assert.Equal(0, Count("SELECT total_threads FROM v_forums WHERE section_id = @p0", from));
            Assert.Equal(1, Count("SELECT total_threads FROM v_forums WHERE section_id = @p0", to));
            Assert.Equal(3, Count("SELECT total_posts FROM v_forums WHERE section_id = @p0", to));
            Assert.Contains("href=\"/ShowForum.aspx?ForumID=" + to + "\">移入论坛</a>", moderator.Get(Url(threadID)));
        }

        [Fact]
        public void PermalinkLandsOnThePageThatHoldsTheLastPost()
        {
            int forumID = NewForum("链接测试");
            int full = NewThread(forumID, "正好一页", 9);
            int over = NewThread(forumID, "多出一帖", 10);
            Site site = new Site();

            // 10 posts fill exactly one page, so the last post's permalink redirects to page 1
            // with the post ID as the fragment.
            site.Get("/PermLink.ashx?EspecialUrlType=1&ThreadID=" + full + "&PermPostID=" + PostID(full, 9));
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Equal(Url(full) + "&PageIndex=1#" + PostID(full, 9), site.Location);

            // 11 posts spill onto a second page, so post 11 lands on page 2.
            int last = PostID(over, 10);
            site.Get("/PermLink.ashx?EspecialUrlType=1&ThreadID=" + over + "&PermPostID=" + last);
            Assert.Equal(Url(over) + "&PageIndex=2#" + last, site.Location);
            // The fragment is cut off before fetching, and the anchor must be on the page that
            // comes back.
            Assert.Contains("<a name=\"" + last + "\"></a>", site.Get(site.Location.Split('#')[0]));
        }
    }
}
