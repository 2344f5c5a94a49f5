/*
 * A dialog that offers two bindable strings, ReferenceFilePath and RevitDirs, by serving as its
 * own DataContext and raising PropertyChanged from each setter. Its button handler sets
 * DialogResult to true, so a caller that opened it with ShowDialog can then read both properties.
 */
using QUAVADOR.RevitUtils.Windows;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.RALVANO.Test
{
    /// <summary>
    /// WinRenameConfig.xaml 的交互逻辑
    /// </summary>
    public partial class WinRenameConfig : WinBase, INotifyPropertyChanged
    {
        private string m_ReferenceFilePath;
        private string m_RevitDirs;
        public WinRenameConfig()
        {
            InitializeComponent();
            // Binding against the window itself lets the XAML bind straight to ReferenceFilePath
            // and RevitDirs.
            this.DataContext = this;
        }

        public string ReferenceFilePath
        {
            get { return m_ReferenceFilePath; }
            set
            {
                m_ReferenceFilePath = value;
                // The event name must match the property name exactly, or bound controls will not
                // refresh.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReferenceFilePath"));
            }
        }

        public string RevitDirs
        {
            get { return m_RevitDirs; }
            set
            {
                m_RevitDirs = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RevitDirs"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            // On a modal WPF window, setting DialogResult closes it and makes ShowDialog return
            // true.
            this.DialogResult = true;
        }
    }
}
