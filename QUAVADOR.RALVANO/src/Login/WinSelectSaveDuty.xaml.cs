/*
 * Window based on WinBase that only loads its XAML and sets its title.
 */
using System.Windows.Controls;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.Login
{
    public partial class WinSelectSaveDuty : WinBase
    {
        public WinSelectSaveDuty()
        {
            InitializeComponent();
            Title = "提示";
        }
    }
}
