/*
 * Window whose two buttons forward clicks to the VMBeModeDutyList in its DataContext; a click does
 * nothing when DataContext holds anything else.
 */
using System.Windows;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.BeModingDutyList
{
    /// <summary>
    /// WinBeModeDutyList.xaml 的交互逻辑; DataContext is a VMBeModeDutyList.
    /// </summary>
    public partial class WinBeModeDutyList : WinBase
    {
        public WinBeModeDutyList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CreateMode acts on NoModeDutyCur and refuses a row that already has a model.
        /// </summary>
        private void BtnCreateMode_OnClick(object sender, RoutedEventArgs e)
        {
            (DataContext as VMBeModeDutyList)?.CreateMode();
        }

        private void BtnLinkMode_OnClick(object sender, RoutedEventArgs e)
        {
            (DataContext as VMBeModeDutyList)?.LinkMode();
        }
    }
}
