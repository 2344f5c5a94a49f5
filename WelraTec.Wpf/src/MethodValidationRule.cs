/*
 * Validation rule whose result comes from the assignable Method delegate; if no delegate is set,
 * every value is valid.
 */
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf
{
    public  class MethodValidationRule: TValidationRule
    {
        public Func<object,ValidationResult> Method { get; set; }
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (Method != null) return Method?.Invoke(value);
            return new ValidationResult(true, null);
        }
    }
}
