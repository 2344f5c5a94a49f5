/*
 * Markup extension that returns, as a one-character string, the char held by the CharAttribute on
 * the FontIconDescription field that Icon names. CharAttribute can only be applied to fields and
 * just stores that char.
 */
using System;
using System.Windows.Markup;
using System.Reflection;

namespace WelraTec.Wpf
{
    public class FontIconExtension : MarkupExtension
    {
        public FontIconDescription Icon { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The field is found by the name ToString gives, so Icon must be a single named member
            // that carries a CharAttribute.
            var charValue = typeof(FontIconDescription).GetField(Icon.ToString()).GetCustomAttribute<CharAttribute>().Value;
            return charValue.ToString();
        }
    }


    [AttributeUsage(AttributeTargets.Field)]
    sealed class CharAttribute : Attribute
    {
        public char Value { get; private set; }

        public CharAttribute(char value)
        {
            this.Value = value;
        }


    }
}
