/*
 * Modal prompt telling the user that an equipment item's duty or function match has changed. The
 * constructor shows the item's display name, and each button stores a choice in State before
 * closing. Delay and discard set DialogResult to true and cancel sets it to false, so the caller
 * reads State after ShowDialog. The hyperlink opens the item's detail view and reports any failure
 * instead of letting it propagate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using WelraTec.Wpf;


namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// 职责功能发生匹配变化的界面
    /// WinMatchFMTip_DutyMatched.xaml 的交互逻辑
    /// </summary>
    public partial class WinMatchFMTip_DutyMatched : System.Windows.Window
    {
        /// <summary>
        /// The constructor is private and used only for chaining, so callers must always supply an
        /// equipment item.
        /// </summary>
        private WinMatchFMTip_DutyMatched()
        {
            InitializeComponent();
        }

        private MEquipFM m_EquipFM { get; set; }

        public WinMatchFMTip_DutyMatched(MEquipFM fmid)
            : this()
        {
            this.m_EquipFM = fmid;
            // fmid is used without a null check, so passing null throws here.
            var localName = m_EquipFM.LocalName;
            var fmName = m_EquipFM.Name;
            // For example, LocalName "A1" with Name "Pump" gives "A1-Pump"; when LocalName fails
            // IsNotNullEmpty, only "Pump" is shown.
            var name = "";
            if (localName.IsNotNullEmpty())
            {
                name = $"{localName}-{fmName}";
            }
            else
            {
                name = fmName;
            }

            this.txtName.Text = name;
        }


        /// <summary>
        /// 点击后的动作状态变量:0 取消，1 延时，2 丢弃
        /// </summary>
        public int State { get; set; }

        private void BtnDelay_OnClick(object sender, RoutedEventArgs e)
        {
            this.State = 1;
            this.DialogResult = true;
        }

        private void BtnGarbage_OnClick(object sender, RoutedEventArgs e)
        {
            this.State = 2;
            this.DialogResult = true;
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.State = 0;
            this.DialogResult = false;
        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // When no item is held, the call is skipped; any exception from ShowDetail is
                // shown to the user through the Show extension.
                m_EquipFM?.ShowDetail(null);
            }
            catch (Exception exception)
            {
                exception.Show();
            }
        }
    }
}
