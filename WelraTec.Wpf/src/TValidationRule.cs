/*
 * Binding validation rules that reject null values and strings made only of whitespace.
 * ErrorMessage, if set, replaces the default messages.
 */
using System.Windows.Controls;

namespace WelraTec.Wpf
{
    public class TValidationRule : ValidationRule
    {
        public string ErrorMessage { get; set; }
        public override ValidationResult Validate(object value,
            System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null) return new ValidationResult(false, (ErrorMessage ?? "不能为空值！"));
            // The test is on value.ToString(), so a non-string value passes unless its text is
            // blank.
            if (string.IsNullOrWhiteSpace(value.ToString())) return new ValidationResult(false, (ErrorMessage ?? "不能为空字符串！"));
            return new ValidationResult(true, null);
        }
    }

    public class RequireValidationRule : TValidationRule
    {
        /// <summary>
        /// These are the same checks as the base rule, so both classes give the same results.
        /// </summary>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null) return new ValidationResult(false, (ErrorMessage ?? "不能为空值！"));
            if (string.IsNullOrWhiteSpace(value.ToString())) return new ValidationResult(false, (ErrorMessage ?? "不能为空字符串！"));
            return new ValidationResult(true, null);
        }
    }
}
