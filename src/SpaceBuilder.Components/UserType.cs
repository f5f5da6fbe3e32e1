namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户在俱乐部中的身份（club_members.user_type）
    /// </summary>
    public enum UserType
    {
        /// <summary>圈主</summary>
        ClubOwner = 1,
        /// <summary>管理员</summary>
        ClubAssistant = 2,
        /// <summary>成员</summary>
        ClubMember = 3
    }
}
