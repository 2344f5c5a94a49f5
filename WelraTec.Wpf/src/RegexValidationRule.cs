/*
 * Regex-based validation rules. Null or whitespace values always pass, so these rules do not
 * enforce a required field. A null pattern also passes. Otherwise the whole text must match
 * m_Match, and a failure reports ErrorMessage or a default message. The subclasses differ only in
 * the pattern they set in their constructors, and CustomRegexValidationRule exposes it as Match.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;


namespace WelraTec.Wpf
{
    /// <summary>
    /// 正则表达式控制类
    /// </summary>
    public class RegexValidationRule : TValidationRule
    {
        protected string m_Match;
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
                return new ValidationResult(true, null);
            if (m_Match == null) return new ValidationResult(true, null);
            if (!string.IsNullOrWhiteSpace(value.ToString()))
            {
                // The pattern is compiled on every call to Validate.
                Regex reg = new Regex(m_Match);
                if (!reg.IsMatch(value.ToString()))
                {                    
                    return new ValidationResult(false, ErrorMessage ?? "信息错误");
                }
            }
            return new ValidationResult(true, null);
        }
    }

    public class EMailValidationRule : RegexValidationRule
    {
        public EMailValidationRule()
        {
            m_Match = @"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$";
        }
    }

    public class FaxValidationRule : RegexValidationRule
    {
        public FaxValidationRule()
        {
            // Same pattern as PhoneValidationRule: an optional 3–4 digit prefix with an optional
            // hyphen, then 7 or 8 digits. "010-12345678" matches.
            m_Match = @"^(\d{3,4}-?)?\d{7,8}$";
        }
    }

    public class PhoneValidationRule : RegexValidationRule
    {
        public PhoneValidationRule()
        {
            m_Match = @"^(\d{3,4}-?)?\d{7,8}$";
        }
    }

    /// <summary>
    /// 自定义检查规则
    /// </summary>
    public class CustomRegexValidationRule : RegexValidationRule
    {
        public CustomRegexValidationRule()
        {
        }
        /// <summary>
        /// Settable from XAML; leaving it null makes every value pass.
        /// </summary>
        public string Match { get { return m_Match; } set { m_Match = value; } }
    }
}
