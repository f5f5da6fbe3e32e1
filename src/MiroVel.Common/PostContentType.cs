namespace MiroVel.Common
{
    /// <summary>
    /// 帖子内容的格式；Html 即原样显示的内容
    /// </summary>
    public enum PostContentType
    {
        Html = 0,
        Markdown = 1,
        Question = 2
    }
}
