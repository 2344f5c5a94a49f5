/*
 * Validation rule that limits the text length of a bound value, with ErrorMessage overriding the
 * default messages.
 */
using System.Windows.Controls;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 长度检查
    /// </summary>
    public class LengthValidationRule : TValidationRule
    {
        public int MaxLength { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A MaxLength of zero or less turns the check off, and even null passes.
            if (MaxLength<=0)
            {
                return new ValidationResult(true, null);
            }
            if (value == null) return new ValidationResult(false, ErrorMessage??"不能为空值！");
            string content = value.ToString();
            // The length is measured on ToString. With MaxLength 5, "abcde" passes and "abcdef" (6
            // characters) fails.
            if (content.Length > MaxLength) return new ValidationResult(false, ErrorMessage ?? $"字符不能多于{MaxLength}个");
            return new ValidationResult(true, null);
        }
    }
}
