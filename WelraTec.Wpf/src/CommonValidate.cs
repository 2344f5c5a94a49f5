/*
 * Wraps a delegate as a WPF ValidationRule. Validate passes the bound value to the delegate given
 * at construction and returns its result. When no delegate was supplied, every value is reported
 * as valid.
 */
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 自定义方式初始化
    /// </summary>
    public class CommonValidate : ValidationRule
    {
        Func<object, ValidationResult> m_ValidateFun;
        /// <param name="validateFun">验证方法</param>
        public CommonValidate( Func<object, ValidationResult> validateFun)
        {            
            m_ValidateFun = validateFun;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if(m_ValidateFun!=null)
            {
                return m_ValidateFun(value);
            }
            return new ValidationResult(true, null);
        }
    }
}
