/*
 * A window that shows two fixed lists of strings (equipment names and equipment flags) for an
 * equipment passed to its constructor. The equipment constructor first runs the parameterless one
 * for InitializeComponent, then fills both lists, then makes the window its own DataContext so
 * XAML bindings resolve to EqNames and EqFlags. Setting either property raises PropertyChanged.
 */
using System.Windows;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// WinConfigRunParam.xaml 的交互逻辑
    /// </summary>
    public partial class WinConfigRunParam : Window, System.ComponentModel.INotifyPropertyChanged, INotifyPGUpdate
    {
        /// <summary>
        /// Set only by the equipment constructor; it stays null when the parameterless constructor
        /// is used, and UpdateWPG then returns at once.
        /// </summary>
        private Model.MEquipment m_MEquipment;

        public WinConfigRunParam()
        {
            this.InitializeComponent();
        }

        public WinConfigRunParam(Model.MEquipment equipment)
            : this()
        {
            this.m_MEquipment = equipment;
            // InitData runs before DataContext is assigned, so the first binding pass already sees
            // both filled collections.
            this.InitData();
            this.DataContext = this;
        }

        
        public void UpdateWPG(object obj)
        {
            if (this.m_MEquipment == null)
                return;
            WPG.Data.CompositeItem item = this.m_MEquipment.CompositeItem;
        }



        private System.Collections.ObjectModel.ObservableCollection<string> m_EqNames;
        private System.Collections.ObjectModel.ObservableCollection<string> m_EqFlags;

        private void InitData()
        {
            // Each call builds new collections instead of clearing the old ones, and the setters
            // raise PropertyChanged so bound controls switch to the new instances. EqNames gets
            // six entries and EqFlags seven, so the lists are not paired one-to-one by index.
            this.EqNames = new System.Collections.ObjectModel.ObservableCollection<string>();
            this.EqNames.Add("卧式风盘");
            this.EqNames.Add("新风机组");
            this.EqNames.Add("潜污泵");
            this.EqNames.Add("空调吊柜");
            this.EqNames.Add("空调吊柜-B");
            this.EqNames.Add("CO2传感器");

            this.EqFlags = new System.Collections.ObjectModel.ObservableCollection<string>();
            this.EqFlags.Add("F4-E-001");
            this.EqFlags.Add("F4-E-003");
            this.EqFlags.Add("F4-W-002");
            this.EqFlags.Add("F3-E-043");
            this.EqFlags.Add("F3-W-005");
            this.EqFlags.Add("B1-0345");
            this.EqFlags.Add("B1-W-043");
        }

        public System.Collections.ObjectModel.ObservableCollection<string> EqNames
        {
            get
            {
                return this.m_EqNames;
            }
            set
            {
                this.m_EqNames = value;
                this.RaiseChanged("EqNames");
            }
        }
        /// <summary>
        /// 设备标识
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> EqFlags
        {
            get
            {
                return this.m_EqFlags;
            }
            set
            {
                this.m_EqFlags = value;
                this.RaiseChanged("EqFlags");
            }
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        { 
            // Closes without setting DialogResult.
            this.Close();
        }

        private void Button_Ensure(object sender, RoutedEventArgs e)
        {
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name, the default, tells WPF bindings that all properties of this object
        /// changed.
        /// </summary>
        protected void RaiseChanged(string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
