namespace MiroVel.Common
{
    /// <summary>
    /// 帖子内容的格式；Html 即原样显示的内容
    /// </summary>
    public enum PostContentType
    {
        Original = 0,
        Html = Original,
        Markdown = 1,
        Question = 2
    }
}
