/*
 * Markup extension that returns the target element's inherited LocalName.BaseName, with an
 * optional qualifier appended to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace WelraTec.Wpf
{
    public class LocalNameExtension : MarkupExtension
    {
        public LocalNameExtension() { }
        public LocalNameExtension(string qualifier)
        {
            m_Qualifier = qualifier;
        }

        private string m_Qualifier;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            var element = target.TargetObject as FrameworkElement;
            // Returns itself when the target isn't a FrameworkElement, leaving the value
            // unresolved.
            if (element == null)
                return this;
            string str = LocalName.GetBaseName(element);
            if (m_Qualifier != null)
            {
                // BaseName "Order" with qualifier "Grid" gives "OrderGrid"; with BaseName unset,
                // the null concatenates away and the result is just "Grid".
                str = str + m_Qualifier;
            }
            return str;
        }
    }
}
