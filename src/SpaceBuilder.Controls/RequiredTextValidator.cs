/*
 * A required-field check that trims both the value and InitialValue before comparing them.
 */
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 必填验证：只有空白的值也算没有填（Mono 的 RequiredFieldValidator 不去掉空白）
    /// </summary>
    public class RequiredTextValidator : RequiredFieldValidator
    {
        protected override bool EvaluateIsValid()
        {
            string value = GetControlValidationValue(ControlToValidate);
            // For example, "   " fails, and with InitialValue "x" the value " x " fails too.
            return value != null && value.Trim().Length > 0 && value.Trim() != InitialValue.Trim();
        }
    }
}
