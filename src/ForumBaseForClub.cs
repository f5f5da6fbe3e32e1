/*
 * Abstract club-themed base control whose AttachChildControls is empty for subclasses to override.
 */
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Controls;

namespace SpaceBuilder.Forums.Controls
{
    public abstract class ForumBaseForClub : ClubDomainThemedControl
    {
        protected override void AttachChildControls()
        {
        }

    }
}
