/*
 * Dialog that asks for the date a named item was actually replaced, with the date picker preset to
 * now. OK closes with a true DialogResult only when a date is selected.
 */
using System;
using System.Windows;
using QUAVADOR.RevitUtils;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    ///     WinRealityUpdateTime.xaml 的交互逻辑
    /// </summary>
    public partial class WinRealityUpdateTime : Window
    {
        private string m_Host;

        public WinRealityUpdateTime()
        {
            InitializeComponent();
            // Fully qualified because the DateTime property of this class would otherwise take the
            // name.
            DatePicker.SelectedDate = System.DateTime.Now;
        }

        public string Host
        {
            get => m_Host;

            set
            {
                m_Host = value;
                // Assigning Host relabels the title and the OK button at once.
                UpdateHostInfo();
            }
        }

        public DateTime? DateTime => DatePicker.SelectedDate;

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (!DateTime.HasValue)
            {
                MessageShow.Infomation("请选择输入正确的时间格式");
                return;
            }

            // Setting DialogResult closes a dialog opened with ShowDialog; Cancel just closes, so
            // the result is not true.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void UpdateHostInfo()
        {
            btnOk.Content = $"确认更换{Host}";
            Title = $"明确实际更换{Host}的时间";
        }
    }
}
