/*
 * Validator that passes when the edited text has as many opening quote tags, with an optional user
 * attribute whose quotes may be HTML-encoded, as closing ones. For example,
 * "[quote]a[/quote][/quote]" fails with one against two. Only counts are compared, not nesting
 * order.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Forums.Controls
{
    public class QuoteValidator : BaseValidator
    {
        protected override bool EvaluateIsValid()
        {
            SpaceBuilder.Controls.Editor editor = this.FindControl(ControlToValidate) as SpaceBuilder.Controls.Editor;

            if (editor != null)
            {
                System.Text.RegularExpressions.MatchCollection startQuote = System.Text.RegularExpressions.Regex.Matches(editor.Text, @"\[quote((?:\s*)user=(?:""|&quot;|&#34;).*?(?:""|&quot;|&#34;))?\]");
                System.Text.RegularExpressions.MatchCollection endQuote = System.Text.RegularExpressions.Regex.Matches(editor.Text, @"\[\/quote(?:\s*)\]");

                return startQuote.Count == endQuote.Count;
            }

            // No matching editor means nothing to check, so validation passes.
            return true;
        }
    
    }
}
