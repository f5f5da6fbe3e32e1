/*
 * Holds display names for stored values behind one shared instance. ForumTypes maps the int of
 * ForumType.NormalForum to its name and has no other entries.
 */
using System.Collections.Generic;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 各种取值的显示名称
    /// </summary>
    public class Wordbook
    {
        static readonly Wordbook instance = new Wordbook();

        public static Wordbook Instance()
        {
            return instance;
        }

        /// <summary>
        /// 论坛类型的名称，键为 ForumType 的值
        /// </summary>
        public IDictionary<int, string> ForumTypes { get; } = new Dictionary<int, string> { { (int)ForumType.NormalForum, "普通论坛" } };
    }
}
