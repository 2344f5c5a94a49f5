/*
 * Loading window that uses itself as its binding source and exposes an operation text and a
 * progress text; each setter raises PropertyChanged, so bound labels update as soon as callers
 * assign new strings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;


namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// WinLoading.xaml 的交互逻辑
    /// </summary>
    public partial class WinLoading : Window, INotifyPropertyChanged
    {
        private string m_OperationStr;
        private string m_ProgressStr;

        public WinLoading()
        {
            InitializeComponent();
            // Binding to itself is what lets the XAML read OperationStr and ProgressStr directly.
            this.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string OperationStr
        {
            get { return m_OperationStr; }
            set
            {
                m_OperationStr = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OperationStr"));
            }
        }

        public string ProgressStr
        {
            get { return m_ProgressStr; }
            set
            {
                m_ProgressStr = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProgressStr"));
            }
        }
    }
}
