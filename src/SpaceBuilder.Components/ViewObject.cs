namespace SpaceBuilder.Components
{
    /// <summary>
    /// 计数的对象
    /// </summary>
    public enum ViewObject
    {
        Thread = 1
    }
}
