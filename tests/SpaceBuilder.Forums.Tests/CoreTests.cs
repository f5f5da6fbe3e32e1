using System.Collections.Generic;
using System.Net;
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
            Assert.Matches("器材讨论</a>[\\s\\S]*?totalThreads\">2<[\\s\\S]*?totalPosts\">5<", html);
            Assert.DoesNotContain(">数码相机</a>", html);
        }
    }
}
