/*
 * Represents a site user read from one data row. The IDataRecord constructor fills the id, names,
 * four administrator flags, web address, weblog and forum signature by column name. PersonUser
 * runs that constructor first and then adds gender. DisplayName is worked out on each read rather
 * than stored.
 */
using System.Data;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点用户
    /// </summary>
    public class User
    {
        public User() { }

        public User(IDataRecord record)
        {
            UserID = record.GetInt("user_id");
            UserName = record.GetString("user_name");
            NickName = record.GetString("nick_name");
            IsAdministrator = record.GetBool("is_administrator");
            IsForumAdministrator = record.GetBool("is_forum_administrator");
            IsClubAdministrator = record.GetBool("is_club_administrator");
            IsFileAdministrator = record.GetBool("is_file_administrator");
            WebAddress = record.GetString("web_address");
            Weblog = record.GetString("weblog");
            SignatureForForum = record.GetString("signature");
        }

        public int UserID { get; set; }

        public string UserName { get; set; }

        public string NickName { get; set; }

        /// <summary>
        /// 显示名：有昵称时为昵称，否则为用户名
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(NickName) ? UserName : NickName; }
        }

        /// <summary>
        /// This is not read from any column, so a user built from a record has false here until a
        /// caller sets it.
        /// </summary>
        public bool IsAnonymous { get; set; }

        /// <summary>
        /// 站点管理员
        /// </summary>
        public bool IsAdministrator { get; set; }

        public bool IsForumAdministrator { get; set; }

        public bool IsClubAdministrator { get; set; }

        public bool IsFileAdministrator { get; set; }

        /// <summary>
        /// These empty-string defaults only hold for users made with the parameterless constructor;
        /// the record constructor assigns all three from their columns.
        /// </summary>
        public string WebAddress { get; set; } = string.Empty;

        public string Weblog { get; set; } = string.Empty;

        public string SignatureForForum { get; set; } = string.Empty;
    }

    /// <summary>
    /// 个人用户
    /// </summary>
    public class PersonUser : User
    {
        public PersonUser(IDataRecord record) : base(record)
        {
            // The stored number is cast straight to Gender: 1 gives Male, 2 gives Female and 0
            // gives Unknow.
            Gender = (Gender)record.GetInt("gender");
        }

        public Gender Gender { get; set; }
    }

    public enum Gender
    {
        Unknow = 0,
        Male = 1,
        Female = 2
    }
}
