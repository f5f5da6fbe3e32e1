/*
 * Builds throwaway clubs, forums, threads and replies directly in the database through Board, then
 * requests list pages and RSS feeds and checks which thread titles come back and in what order.
 * Board gives each test a random eight-character name, so rows left by other tests never match its
 * asserts. It also backdates each post by a set number of hours, so sort orders can be predicted.
 * Titles and Selected pull thread titles and the highlighted tab out of the HTML, and Feed and
 * Items do the same for RSS XML. Paging is exercised by posting back the pager controls found in
 * the previous response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace SpaceBuilder.Forums.Tests
{
    /// <summary>
    /// 每个测试自己的俱乐部与论坛：主题的时间、点击、状态都由测试给定
    /// </summary>
    class Board
    {
        /// <summary>
        /// Both are set once in the constructor; later inserts go into this club, and ForumID is
        /// the default forum for Thread.
        /// </summary>
        public readonly int ClubID, ForumID;
        /// <summary>
        /// Eight hex digits of a new GUID. Prefixed with c or f, it becomes the club's name and
        /// domain and the root forum's name, and the tests match titles by it.
        /// </summary>
        public readonly string Name = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// displayLocation：1 俱乐部频道，2 站点论坛；俱乐部的圈主是 owner
        /// </summary>
        public Board(int displayLocation = 2, int owner = 3, int groupOption = 0)
        {
            // The same value fills club_name and domain_name, so the club's domain is c plus Name;
            // RETURNING hands back the new id in the same statement.
            ClubID = Convert.ToInt32(Site.Scalar("INSERT INTO clubs (club_name, domain_name, forum_group_option) VALUES (@p0, @p0, @p1) RETURNING club_id", "c" + Name, groupOption));
            // user_type 1 marks the owner's membership, which the lists later show as the club's
            // sponsor through isSponsor=true links.
            Site.Scalar("INSERT INTO club_members (club_id, user_id, user_type) VALUES (@p0, @p1, 1)", ClubID, owner);
            // The root forum has parent 0, so it counts as a top-level forum of the club.
            ForumID = AddForum("f" + Name, 0, displayLocation);
        }

        /// <summary>
        /// parentID 0 makes a top-level forum; any other value nests the new forum under that one,
        /// which keeps it off the club page but lists it on the parent forum's page.
        /// </summary>
        public int AddForum(string name, int parentID, int displayLocation = 2)
        {
            return Convert.ToInt32(Site.Scalar("INSERT INTO forums (club_id, parent_id, section_name, display_location) VALUES (@p0, @p1, @p2, @p3) RETURNING section_id",
                ClubID, parentID, name, displayLocation));
        }

        /// <summary>
        /// 新主题，hoursAgo 小时前由 userID 发表
        /// </summary>
        public int Thread(string subject, int userID, int hoursAgo, int hits = 0, int status = 1, bool essential = false, bool sticky = false, int forumID = 0)
        {
            // A forumID of 0 or less means the board's own root forum.
            forumID = forumID > 0 ? forumID : ForumID;
            // For a sticky thread, sticky_date is set one day ahead of now, which puts it first in
            // the sorted lists checked below; otherwise the CASE yields null.
            int threadID = Convert.ToInt32(Site.Scalar("INSERT INTO forum_threads (section_id, status, is_essential, hit_times, is_sticky, sticky_date) VALUES (@p0, @p1, @p2, @p3, @p4, CASE WHEN @p4 THEN now() + interval '1 day' END) RETURNING thread_id",
                forumID, status, essential, hits, sticky));
            // The thread row carries no subject or author; those come from its root post, inserted
            // here with parent 0.
            Post(threadID, 0, forumID, userID, subject, hoursAgo);
            return threadID;
        }

        public void Reply(int threadID, int userID, int hoursAgo)
        {
            // The root post is the thread's post with parent_id 0, and replies hang under it.
            int root = Convert.ToInt32(Site.Scalar("SELECT post_id FROM forum_posts WHERE thread_id = @p0 AND parent_id = 0", threadID));
            int forumID = Convert.ToInt32(Site.Scalar("SELECT section_id FROM forum_threads WHERE thread_id = @p0", threadID));
            // Every reply gets the subject Re, so only the root post decides the thread's title.
            Post(threadID, root, forumID, userID, "Re", hoursAgo);
        }

        /// <summary>
        /// Copies user_id and nick_name from the users row, so an unknown userID inserts nothing.
        /// The body wraps the subject in a paragraph, and post_date is now minus hoursAgo hours:
        /// hoursAgo 10 dates a post ten hours back, older than one with hoursAgo 1.
        /// </summary>
        static void Post(int threadID, int parentID, int forumID, int userID, string subject, int hoursAgo)
        {
            Site.Scalar("INSERT INTO forum_posts (thread_id, parent_id, section_id, user_id, author, subject, body, post_date) SELECT @p0, @p1, @p2, user_id, nick_name, @p3, '<p>' || @p3 || '</p>', now() - make_interval(hours => @p4) FROM users WHERE user_id = @p5",
                threadID, parentID, forumID, subject, hoursAgo, userID);
        }
    }

    public class ListsTests
    {
        /// <summary>
        /// User ids of the seeded accounts that sign in below as zhangsan, lisi, wangwu and
        /// zhaoliu.
        /// </summary>
        const int Zhangsan = 3, Lisi = 4, Wangwu = 5, Zhaoliu = 6;

        /// <summary>
        /// 列表中主题标题的顺序
        /// </summary>
        static List<string> Titles(string html)
        {
            // Captures the text between the threadTitle link's opening tag and the next <, so
            // titles come back still HTML-encoded and in page order.
            return Regex.Matches(html, "class=\"threadTitle\" href=\"[^\"]*\"[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        static string Selected(string html)
        {
            Match m = Regex.Match(html, "class=\"currentSelect\" href=\"[^\"]*\">([^<]*)<");
            // Null when no tab carries currentSelect.
            return m.Success ? m.Groups[1].Value : null;
        }

        [Fact]
        public void ForumPageShowsChildrenCountsModeratorsAndPagesThroughThreads()
        {
            Board b = new Board();
            b.AddForum("子" + b.Name, b.ForumID);
            Site.Scalar("INSERT INTO forum_moderators (section_id, user_id) VALUES (@p0, 2)", b.ForumID);
            // Thread i is posted 100 - i hours ago, so subject 01 is the oldest at 99 hours and
            // subject 23 the newest at 77.
            for (int i = 1; i <= 23; i++)
                b.Thread("主题" + i.ToString("00"), Zhangsan, 100 - i);
            int first = Convert.ToInt32(Site.Scalar("SELECT thread_id FROM v_forum_threads WHERE section_id = @p0 AND subject = '主题01'", b.ForumID));
            // Ten replies to the oldest thread, posted 10 down to 1 hours ago, make it the most
            // recently active thread and give it 11 posts.
            for (int i = 10; i >= 1; i--)
                b.Reply(first, Lisi, i);

            Site site = new Site();
            string path = "/ShowForum.aspx?ForumID=" + b.ForumID;
            string html = site.Get(path);
            Assert.Contains(">子" + b.Name + "</a>", html);
            // The forum holds 23 threads; its post count is 23 root posts plus 10 replies, which
            // makes 33.
            Assert.Contains("themeCount\">23<", html);
            Assert.Contains("replayCount\">33<", html);
            // Only the thread with 11 posts spans more than one thread page, so it alone gets a
            // two-link pager.
            Assert.Contains("<span class=\"threadPager\"><a href=\"/ShowThread.aspx?ThreadID=" + first + "&amp;PageIndex=1\">1</a> <a href=\"/ShowThread.aspx?ThreadID=" + first + "&amp;PageIndex=2\">2</a> </span>", html);
            Assert.Single(Regex.Matches(html, "class=\"threadPager\"").Cast<Match>());
            Assert.Contains("href=\"/ForumRss.ashx?ForumID=" + b.ForumID + "&amp;Mode=0\"", html);
            // Anonymous visitors get neither the new-thread link nor the participated-threads tab.
            Assert.DoesNotContain("createThread", html);
            Assert.DoesNotContain(">我参与的主题<", html);
            Assert.Contains("href=\"/ShowForum.aspx?ForumID=" + b.ForumID + "&amp;mode=5\">未解决的主题<", html);
            List<string> page1 = Titles(html);
            // With 20 per page, the replied thread leads by latest activity and subjects 23 down
            // to 05 fill the rest of the page, which leaves 04, 03 and 02 for page 2.
            Assert.Equal(20, page1.Count);
            Assert.Equal("主题01", page1[0]);
            Assert.Equal("主题23", page1[1]);
            Assert.Contains("共 23 条 第 1/2 页", html);

            // The pager renders __doPostBack links; the captured control name is posted back as
            // the event target with argument 1, the zero-based index of page 2.
            string target = Regex.Match(html, "__doPostBack\\('([^']*FootPager)'").Groups[1].Value;
            string page2Html = site.PostBack(path, html, new Dictionary<string, string>(), target, "1");
            Assert.Equal(new[] { "主题04", "主题03", "主题02" }, Titles(page2Html));
            Assert.Contains("共 23 条 第 2/2 页", page2Html);
            // The moderator added above, user 2, is still linked exactly once on page 2.
            Assert.Single(Regex.Matches(page2Html, "title='查看该版主'>版主老王</a>").Cast<Match>());
            // HeadePager is the pager above the list; posting index 0 to it returns to page 1,
            // after which both pagers show 1/2.
            string back = site.PostBack(path, page2Html, new Dictionary<string, string>(), Regex.Match(page2Html, "__doPostBack\\('([^']*HeadePager)'").Groups[1].Value, "0");
            Assert.Equal(page1, Titles(back));
            Assert.Equal(2, Regex.Matches(back, "共 23 条 第 1/2 页").Count);

            // A signed-in user gets the new-thread link with a ReturnUrl and the participated tab.
            site.SignIn("zhaoliu");
            html = site.Get(path);
            Assert.Contains("href=\"/CreatePost.aspx?ForumID=" + b.ForumID + "&amp;ReturnUrl=", html);
            Assert.Contains(">我参与的主题<", html);
        }

        [Fact]
        public void ForumModesFilterAndSortTheirOwnThreads()
        {
            // Ages, hits and flags are chosen so that each mode gives a different order: 旧帖 was
            // started first of the unpinned threads (50 hours ago) but has the newest activity
            // through a reply 10 hours ago, and 置顶 is sticky.
            Board b = new Board();
            int old = b.Thread("旧帖", Zhangsan, 50, hits: 9);
            b.Thread("精华", Wangwu, 40, hits: 1, essential: true, status: 2);
            b.Thread("未解决", Wangwu, 30, hits: 5, status: 3);
            b.Thread("置顶", Zhangsan, 60, sticky: true);
            b.Thread("新帖", Zhangsan, 20, hits: 3);
            b.Reply(old, Lisi, 10);
            b.Thread("她发的", Lisi, 25);
            Site site = new Site();
            string path = "/ShowForum.aspx?ForumID=" + b.ForumID + "&mode=";

            string html = site.Get(path + 0);
            // In mode 0 the sticky thread comes first, then the rest by latest post: 10, 20, 25,
            // 30 and 40 hours ago.
            Assert.Equal(new[] { "置顶", "旧帖", "新帖", "她发的", "未解决", "精华" }, Titles(html));
            Assert.Single(Regex.Matches(html, "icon_IsEssential.gif").Cast<Match>());
            Assert.Matches(">未解决</a>\\s*<img [^>]*status_NotAnswered.gif\" alt=\"设置状态：未解决\"", html);
            // Mode 2 orders by when each thread was started, so 旧帖, started 50 hours ago, drops to
            // last.
            Assert.Equal(new[] { "置顶", "新帖", "她发的", "未解决", "精华", "旧帖" }, Titles(site.Get(path + 2)));
            // Mode 4 orders by hits after the sticky thread: 9, 5, 3, 1, 0.
            Assert.Equal(new[] { "置顶", "旧帖", "未解决", "新帖", "精华", "她发的" }, Titles(site.Get(path + 4)));
            // Mode 3 keeps essential threads only, and mode 5 keeps only threads with status 3.
            Assert.Equal(new[] { "精华" }, Titles(site.Get(path + 3)));
            html = site.Get(path + 5);
            Assert.Equal(new[] { "未解决" }, Titles(html));
            Assert.Equal("未解决的主题", Selected(html));

            // Mode 6 needs a signed-in user and redirects anonymous visitors to sign in.
            site.Get(path + 6);
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Contains("/SignIn.ashx", site.Location);
            site.SignIn("lisi");
            html = site.Get(path + 6);
            // For lisi, mode 6 lists the thread lisi replied to, not 她发的, which lisi started.
            Assert.Equal(new[] { "旧帖" }, Titles(html));
            Assert.Equal("我参与的主题", Selected(html));
        }

        [Fact]
        public void UnknownForumShowsTheErrorPage()
        {
            Site site = new Site();
            string html = site.Get("/ShowForum.aspx?ForumID=987654");
            // Both the forum page and the feed answer 400 for a forum id with no row.
            Assert.Equal(HttpStatusCode.BadRequest, site.Status);
            Assert.Contains("出错了", html);
            site.Get("/ForumRss.ashx?ForumID=987654&Mode=0");
            Assert.Equal(HttpStatusCode.BadRequest, site.Status);
        }

        [Fact]
        public void SubjectsWithMarkupShowAsTextInListsAndOnTheThreadPage()
        {
            Board board = new Board();
            int thread = board.Thread("<i>斜体</i>", Zhangsan, 1);
            // Only the body is replaced, so the markup remains in the subject alone.
            Site.Scalar("UPDATE forum_posts SET body = '<p>正文</p>' WHERE thread_id = @p0", thread);

            // The club page, forum page, thread page and the user's forum page must each show the
            // subject HTML-encoded.
            foreach (string path in new[] { "/ShowForumGroup.aspx?ClubID=" + board.ClubID, "/ShowForum.aspx?ForumID=" + board.ForumID, "/ShowThread.aspx?ThreadID=" + thread, "/User/Forums.aspx?UserDomainName=zhangsan" })
            {
                string html = new Site().Get(path);
                Assert.Contains("&lt;i&gt;斜体&lt;/i&gt;", html);
                Assert.DoesNotContain("<i>斜体", html);
            }
        }

        [Fact]
        public void ThreadListsAcrossForumsAndForOneClub()
        {
            // Club b is owned by Lisi, and the club-filtered list shows that user as sponsor.
            Board a = new Board(), b = new Board(owner: Lisi);
            a.Thread("甲" + a.Name, Zhangsan, 5, hits: 900000, essential: true);
            b.Thread("乙" + b.Name, Wangwu, 6, hits: 800000);
            Site site = new Site();

            string html = site.Get("/ListThreads.aspx?mode=4");
            // Other tests' threads share the site-wide hot list, so only these two boards' titles
            // are compared; 900000 hits rank above 800000.
            Assert.Equal(new[] { "甲" + a.Name, "乙" + b.Name }, Titles(html).Where(t => t.EndsWith(a.Name) || t.EndsWith(b.Name)));
            Assert.Equal("热门主题", Selected(html));
            Assert.Contains("href=\"/ShowForum.aspx?ForumID=" + b.ForumID + "\">f" + b.Name + "</a>", html);
            Assert.Contains("href=\"/ListThreads.aspx?mode=3\">精华主题<", html);

            html = site.Get("/ListThreads.aspx?clubID=" + b.ClubID);
            Assert.Equal(new[] { "乙" + b.Name }, Titles(html));
            Assert.Contains("title=\"李四\" href=\"/User/Forums.aspx?UserDomainName=lisi&amp;isSponsor=true\">李四<", html);

            site.SignIn("zhaoliu");
            // zhaoliu took part in nothing in club a, so mode 6 lists no thread; with a clubID,
            // the tabs link to the club's group page.
            html = site.Get("/ListThreads.aspx?clubID=" + a.ClubID + "&mode=6");
            Assert.Empty(Titles(html));
            Assert.Contains("href=\"/ShowForumGroup.aspx?ClubID=" + a.ClubID + "&amp;mode=0\">全部主题<", html);
            Assert.Contains("href=\"/ShowForumGroup.aspx?ClubID=" + a.ClubID + "&amp;mode=6\">我参与的主题<", html);
        }

        [Fact]
        public void ForumGroupShowsClubOwnerTopForumsAndTabsThatLandOnTheirMode()
        {
            Board b = new Board(owner: Zhaoliu);
            b.AddForum("下级" + b.Name, b.ForumID);
            b.AddForum("第二" + b.Name, 0);
            b.Thread("精华" + b.Name, Zhangsan, 3, essential: true);
            b.Thread("普通" + b.Name, Zhangsan, 2, status: 3);
            Site site = new Site();

            string html = site.Get("/ShowForumGroup.aspx?ClubID=" + b.ClubID);
            Assert.Contains(">c" + b.Name + "</a>", html);
            Assert.Contains("title=\"赵六\" href=\"/User/Forums.aspx?UserDomainName=zhaoliu&amp;isSponsor=true\">赵六<", html);
            Assert.Contains(">f" + b.Name + "</a>", html);
            Assert.Contains(">第二" + b.Name + "</a>", html);
            // Only forums with parent 0 appear on the group page, so the nested forum is absent.
            Assert.DoesNotContain(">下级" + b.Name + "</a>", html);
            Assert.Contains("breadCrumb\"><a href=\"/Default.aspx\">论坛</a> &rsaquo; <a href=\"/ShowForumGroup.aspx?ClubID=" + b.ClubID + "\">c" + b.Name, html);
            Assert.DoesNotContain(">我参与的主题<", html);

            // The expected titles for each tab; 普通, started 2 hours ago, lists ahead of 精华,
            // started 3 hours ago.
            var tabs = new Dictionary<string, string[]>
            {
                { "全部主题", new[] { "普通" + b.Name, "精华" + b.Name } },
                { "精华主题", new[] { "精华" + b.Name } },
                { "最新主题", new[] { "普通" + b.Name, "精华" + b.Name } },
                { "未解决的主题", new[] { "普通" + b.Name } },
            };
            foreach (var tab in tabs)
            {
                // The tab URL is read from the page and HTML-decoded, which turns &amp; back into
                // &, so the test follows the links the page actually renders.
                string url = WebUtility.HtmlDecode(Regex.Match(html, "href=\"([^\"]*)\">" + tab.Key + "<").Groups[1].Value);
                string list = site.Get(url);
                Assert.Contains("modeName\">" + tab.Key + "<", list);
                Assert.Equal(tab.Value, Titles(list));
            }
        }

        [Fact]
        public void UserForumsListStartedOrRepliedThreadsForOwnerAndVisitor()
        {
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The new user has gender 2, and visitors see 她 in the page titles checked below.
            int user = Convert.ToInt32(Site.Scalar("INSERT INTO users (user_name, nick_name, gender) VALUES (@p0, @p0, 2) RETURNING user_id", name));
            // site1 is a site forum, while club shows threads in the club channel, which changes
            // their links to /Club/ShowThread.aspx.
            Board site1 = new Board(), club = new Board(displayLocation: 1);
            for (int i = 1; i <= 21; i++)
                site1.Thread("发起" + i.ToString("00"), user, 100 - i);
            int other = club.Thread("别人的", Zhangsan, 50);
            club.Reply(other, user, 3);
            // This thread was started 200 hours ago and has a reply by the same user only 1 hour
            // old.
            site1.Reply(site1.Thread("自己回复的", user, 200), user, 1);

            Site site = new Site();
            string html = site.Get("/User/Forums.aspx?UserDomainName=" + name);
            Assert.Contains("pageTitle\">她的足迹 > 论坛<", html);
            Assert.Contains(">她发起的主题<", html);
            // Started threads sort by start time, newest first: 发起21 (79 hours ago) leads, and
            // 自己回复的 (200 hours ago) lands on page 2 after 发起01 despite its recent reply.
            Assert.Equal("发起21", Titles(html)[0]);
            Assert.Equal(20, Titles(html).Count);
            Assert.Contains("共 22 条 第 1/2 页", html);
            // The generated client id of the started-threads tab; its class marks that tab as
            // selected.
            Assert.Contains("id=\"ctl00_Main_ctl00_ctl00_ForumsOwnerLi\" class=\"selected\"", html);
            string page2 = site.PostBack("/User/Forums.aspx?UserDomainName=" + name, html, new Dictionary<string, string>(), Regex.Match(html, "__doPostBack\\('([^']*Pager)'").Groups[1].Value, "1");
            Assert.Equal(new[] { "发起01", "自己回复的" }, Titles(page2));

            html = site.Get("/User/Forums.aspx?UserDomainName=" + name + "&isSponsor=false");
            // isSponsor=false lists threads the user replied to: 别人的, started 50 hours ago, comes
            // before 自己回复的, started 200 hours ago.
            Assert.Equal(new[] { "别人的", "自己回复的" }, Titles(html));
            Assert.Contains("href=\"/Club/ShowThread.aspx?ClubDomainName=c" + club.Name + "&amp;ThreadID=" + other + "\"", html);

            Site owner = new Site();
            owner.SignIn(name);
            // Signed in as the page's owner, the user sees first-person titles and the
            // participated tab.
            html = owner.Get("/User/Forums.aspx?UserDomainName=" + name + "&isSponsor=false");
            Assert.Contains("pageTitle\">我的足迹 > 我的论坛<", html);
            Assert.Contains("我参与的论坛主题", html);
            Assert.Contains(">我参与的主题<", html);
        }

        /// <summary>
        /// Parses the handler's response as XML, so a body that is not XML throws; it then checks
        /// for RSS version 2.0.
        /// </summary>
        static XmlDocument Feed(Site site, string query)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(site.Get("/ForumRss.ashx?" + query));
            Assert.Equal("2.0", doc.DocumentElement.GetAttribute("version"));
            return doc;
        }

        static string[] Items(XmlDocument doc, string element = "title")
        {
            // Returns the text of each item's child element, title by default, in feed order.
            return doc.SelectNodes("/rss/channel/item/" + element).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        [Fact]
        public void FeedsHoldTheThreadsOfTheirMode()
        {
            // 旧帖 gets the newest reply (1 hour ago), 精华 one from 20 hours ago, and 没人回 none.
            Board b = new Board();
            int old = b.Thread("旧帖", Zhangsan, 50);
            int essential = b.Thread("精华", Wangwu, 40, essential: true);
            int quiet = b.Thread("没人回", Wangwu, 30);
            b.Reply(old, Lisi, 1);
            b.Reply(essential, Lisi, 20);
            Site site = new Site();

            XmlDocument doc = Feed(site, "ForumID=" + b.ForumID + "&Mode=0");
            Assert.Equal("f" + b.Name, doc.SelectSingleNode("/rss/channel/title").InnerText);
            Assert.EndsWith("/ShowForum.aspx?ForumID=" + b.ForumID, doc.SelectSingleNode("/rss/channel/link").InnerText);
            // Mode 0 orders by latest activity: 1, 20 and 30 hours ago.
            Assert.Equal(new[] { "旧帖", "精华", "没人回" }, Items(doc));
            Assert.EndsWith("/ShowThread.aspx?ThreadID=" + old, Items(doc, "link")[0]);
            // Mode 8 keeps only threads without replies.
            Assert.Equal(new[] { "没人回" }, Items(Feed(site, "ForumID=" + b.ForumID + "&Mode=8")));
            Assert.Equal(new[] { "精华" }, Items(Feed(site, "ForumID=" + b.ForumID + "&Mode=3")));
            // All three threads have 0 hits, and mode 4 returns them newest thread first.
            Assert.Equal(new[] { "没人回", "精华", "旧帖" }, Items(Feed(site, "ForumID=" + b.ForumID + "&Mode=4")));

            // A club with forum group option 1 and a club-channel forum: its ClubID feed is titled
            // after the club and links threads through the club path.
            Board c = new Board(displayLocation: 1, groupOption: 1);
            int t = c.Thread("俱乐部的", Zhangsan, 5);
            doc = Feed(site, "ClubID=" + c.ClubID);
            Assert.Equal("c" + c.Name, doc.SelectSingleNode("/rss/channel/title").InnerText);
            Assert.EndsWith("/ShowForumGroup.aspx?ClubID=" + c.ClubID, doc.SelectSingleNode("/rss/channel/link").InnerText);
            Assert.Equal(new[] { "俱乐部的" }, Items(doc));
            Assert.EndsWith("/Club/ShowThread.aspx?ClubDomainName=c" + c.Name + "&ThreadID=" + t, Items(doc, "link")[0]);

            // With neither ForumID nor ClubID, the handler returns an empty body with status 200,
            // unlike the 400 it gives for an unknown forum.
            Assert.Equal(string.Empty, site.Get("/ForumRss.ashx"));
            Assert.Equal(HttpStatusCode.OK, site.Status);
        }
    }
}
