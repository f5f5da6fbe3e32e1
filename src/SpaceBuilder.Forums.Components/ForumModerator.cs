/*
 * Holds one moderator assignment read from a data row. The display name is the nickname, or the
 * account's user name when the nickname column comes back empty.
 */
using System.Data;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 版主
    /// </summary>
    public class ForumModerator
    {
        public ForumModerator(IDataRecord record)
        {
            SectionID = record.GetInt("section_id");
            UserID = record.GetInt("user_id");
            NickName = record.GetString("nick_name");
            if (NickName.Length == 0)
                NickName = record.GetString("user_name");
        }

        public int SectionID { get; set; }

        public int UserID { get; set; }

        public string NickName { get; set; }

        public string DisplayName
        {
            get { return NickName; }
        }
    }
}
