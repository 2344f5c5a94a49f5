/*
 * Each instance creates a GUID as 32 hex digits ("N" format) when constructed and returns that
 * same string on every ProvideValue call.
 */
using System;
using System.Windows.Markup;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 绑定路径时候产生一个绑定名称
    /// </summary>
    public class UniqueNameExtension : MarkupExtension
    {
        public UniqueNameExtension()
        {
            m_Name = Guid.NewGuid().ToString("N");
        }

        private string m_Name;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            return m_Name;
        }
    }
}
