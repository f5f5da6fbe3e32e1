/*
 * Resolves the club named by the query string's ClubDomainName once per control, and fails with an
 * SBException when no such club exists. The resolved club is cached in a field, and the
 * child-control and load steps touch it so the failure surfaces early.
 */
using System;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 俱乐部频道里带皮肤的控件：当前俱乐部取自地址中的俱乐部域名；俱乐部不存在时显示错误页
    /// </summary>
    public abstract class ClubDomainThemedControl : TemplatedWebControl
    {
        /// <summary>
        /// Filled on the first access to CurrentClub and reused for the control's lifetime, so the
        /// database is queried at most once when the club exists.
        /// </summary>
        Club currentClub;

        public string CurrentClubDomainName
        {
            get { return SBContext.Current.ClubDomainName; }
        }

        public Club CurrentClub
        {
            get
            {
                if (currentClub == null)
                {
                    currentClub = SpaceBuilder.Clubs.Components.Clubs.GetClub(CurrentClubDomainName);
                    if (currentClub == null)
                        throw new SBException(SBExceptionType.SBClubNotFound, "您访问的俱乐部不存在");
                }
                return currentClub;
            }
        }

        // 子类可能不调用 base.OnInit，所以在建皮肤和载入时检查俱乐部
        protected override void CreateChildControls()
        {
            // The discard only forces the getter, which throws before any template is built if the
            // club is missing.
            _ = CurrentClub;
            base.CreateChildControls();
        }

        protected override void OnLoad(EventArgs e)
        {
            _ = CurrentClub;
            base.OnLoad(e);
        }
    }
}
