/*
 * An empty UserControl subclass; its constructor adds nothing to the base.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf
{
    public class BaseUserControl : UserControl
    {
        public BaseUserControl()
        {
        }
    }
}
