/*
 * Drives the forum site through Site requests against its seeded data and checks the rendered HTML
 * of the index page, the keyword search and the signed-in greeting. Each test builds its own Site,
 * so sign-in state and the last Status and Location do not carry over between tests.
 */
using System.Collections.Generic;
using System.Net;
using System.Web;
using Xunit;

namespace SpaceBuilder.Forums.Tests
{
    public class CoreTests
    {
        [Fact]
        public void IndexListsEachClubWithForumsAndTheirCounts()
        {
            string html = new Site().Get("/Default.aspx");

            Assert.Contains(">摄影俱乐部</a>", html);
            Assert.Contains(">读书会</a>", html);
            Assert.DoesNotContain("户外运动", html);
            Assert.Contains("href=\"/ShowForum.aspx?ForumID=1\">器材讨论</a>", html);
            // The lazy [\s\S]*? gaps require these values to appear in this order after the forum
            // link: its thread count 2, post count 5, latest subject and latest author.
            Assert.Matches("器材讨论</a>[\\s\\S]*?totalThreads\">2<[\\s\\S]*?totalPosts\">5<[\\s\\S]*?Re:入门单反推荐[\\s\\S]*?版主老王", html);
            Assert.DoesNotContain(">数码相机</a>", html);
        }

        [Fact]
        public void IndexPageHasBreadCrumbTitleViewAndFooter()
        {
            string html = new Site().Get("/Default.aspx");

            Assert.Contains("<div class=\"breadCrumb\"><a href=\"/Default.aspx\">论坛</a></div>", html);
            Assert.Matches("<title>\\s*社区\\s*</title>", html);
            Assert.Contains("Skins/Forums/Skin-ListGroups.ascx", html);
            Assert.Contains("<div class=\"forumFooter\">", html);
        }

        [Fact]
        public void SearchBoxLeadsToThreadsContainingTheKeyword()
        {
            Site site = new Site();
            string html = site.Get("/Default.aspx");

            // The search form is posted back with the keyword and button fields on the page just
            // loaded, and the answer is a redirect rather than the results.
            site.PostBack("/Default.aspx", html, new Dictionary<string, string> { { "PostKeyword", "光圈" }, { "SearchButton", "搜索" } });
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.Contains("/ForumSearch.ashx?SearchType=Forum&Keyword=" + HttpUtility.UrlEncode("光圈"), site.Location);

            string results = site.Get(site.Location);
            Assert.Contains("<a href=\"/ShowThread.aspx?ThreadID=1\">入门单反推荐</a>", results);
            Assert.Contains("1 个主题", results);
        }

        [Fact]
        public void SearchMatchesRepliesAndTakesQuotesAsText()
        {
            Site site = new Site();

            Assert.Contains("ThreadID=5\">推荐几本历史书", site.Get("/ForumSearch.ashx?Keyword=" + HttpUtility.UrlEncode("万历")));
            // A keyword built from quotes and OR is matched as literal text, so it finds no
            // thread.
            Assert.Contains("0 个主题", site.Get("/ForumSearch.ashx?Keyword=" + HttpUtility.UrlEncode("' OR '1'='1")));
        }

        [Fact]
        public void SignedInUserSeesNameAndOwnTabUntilSigningOut()
        {
            Site site = new Site();
            string anonymous = site.Get("/Default.aspx");
            Assert.Contains("您好，游客", anonymous);
            Assert.DoesNotContain("我参与的主题", anonymous);

            site.SignIn("zhangsan");
            string signedIn = site.Get("/Default.aspx");
            Assert.Contains("您好，张三", signedIn);
            Assert.Contains("ListThreads.aspx?mode=6\">我参与的主题</a>", signedIn);

            // Signing out uses the same handler with action=signout, and the greeting then falls
            // back to the guest text.
            site.Get("/SignIn.ashx?action=signout");
            Assert.Contains("您好，游客", site.Get("/Default.aspx"));
        }
    }
}
