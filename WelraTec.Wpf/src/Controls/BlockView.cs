/*
 * A ListView view whose DefaultStyleKey is null, so it supplies no style key of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf.Controls
{
    public class BlockView : ViewBase
    {
        protected override object DefaultStyleKey
        {
            get
            {
                return null;
            }
        }
    }
}
