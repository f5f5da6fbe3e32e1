/*
 * Adds the owner of the space and whether the signed-in viewer is that owner. The owner is looked
 * up by the UserDomainName of the current SBContext.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 用户空间里的带皮肤控件：空间的主人由地址中的 UserDomainName 给出
    /// </summary>
    public abstract class UserDomainThemedControl : TemplatedWebControl
    {
        User currentDomainUser;

        /// <summary>
        /// 空间的主人；用户不存在时显示错误
        /// </summary>
        public User CurrentDomainUser
        {
            get
            {
                // Only a found user is kept, so after a failed lookup each access tries again and
                // throws again.
                if (currentDomainUser == null)
                {
                    string userName = SBContext.Current.UserDomainName;
                    currentDomainUser = string.IsNullOrEmpty(userName) ? null : SpaceBuilder.Forums.Users.GetUser(userName);
                    if (currentDomainUser == null)
                        throw new SBException(SBExceptionType.SBDataNotFind, "用户不存在");
                }
                return currentDomainUser;
            }
        }

        /// <summary>
        /// 当前用户是否是空间的主人
        /// </summary>
        public bool IsUserDomainOwner
        {
            get
            {
                User user = SBContext.Current.User;
                // An anonymous viewer stops at the first test and never reaches CurrentDomainUser.
                // It therefore gets false without the lookup's exception.
                return !user.IsAnonymous && user.UserID == CurrentDomainUser.UserID;
            }
        }
    }
}
