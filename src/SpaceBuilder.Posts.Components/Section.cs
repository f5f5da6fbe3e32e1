/*
 * A plain data holder for a section's ID and name, with no behaviour of its own.
 */
namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 版块：论坛等应用的帖子容器
    /// </summary>
    public class Section
    {
        public int SectionID { get; set; }

        public string SectionName { get; set; }
    }
}
