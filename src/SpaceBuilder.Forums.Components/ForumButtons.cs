/*
 * Lists the forum button kinds and the two page kinds a button can sit on. Each member has an
 * explicit number, so the values stay fixed whatever the member order.
 */
namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛按钮的种类；名称即按钮背景图的文件名
    /// </summary>
    public enum WLButtonType
    {
        NewPost = 0,
        Reply = 1,
        Quote = 2,
        Delete = 3,
        Edit = 4,
        Search = 5,
        RateTopic = 6,
        PreviousTopic = 7,
        NextTopic = 8,
        ForumSettings = 9,
        RatePost = 10
    }

    /// <summary>
    /// 按钮所在的页面：俱乐部频道或站点论坛
    /// </summary>
    public enum UsedIn
    {
        Club = 0,
        Forum = 1
    }
}
