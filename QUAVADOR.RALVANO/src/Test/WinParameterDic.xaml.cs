/*
 * A WPF dialog for editing a list of name/value pairs, binding to itself as DataContext. Each
 * property setter raises PropertyChanged so bindings refresh when a value is replaced. The add
 * button reuses an existing blank row rather than appending another, delete removes the selected
 * row, and confirming closes the dialog with a true result.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.Test
{
    /// <inheritdoc />
    /// <summary>
    /// WinParameterDic.xaml 的交互逻辑
    /// </summary>
    public partial class WinParameterDic : WinBase, INotifyPropertyChanged
    {
        #region 实体属性

        /// <summary>
        /// Replacing the collection raises ParameterDic, while adding or removing rows is reported
        /// by the ObservableCollection itself.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PropertyItem> m_ParameterDic;

        /// <summary>
        /// 参数字典
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PropertyItem> ParameterDic
        {
            get { return this.m_ParameterDic; }
            set
            {
                this.m_ParameterDic = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ParameterDic"));
            }
        }
        private PropertyItem m_SelectItem;

        /// <summary>
        ///  当前选项
        /// </summary>
        public PropertyItem SelectItem
        {
            get { return this.m_SelectItem; }
            set
            {
                this.m_SelectItem = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectItem"));
            }
        }

        private string m_CopyRange;

        /// <summary>
        /// 复制的范围
        /// </summary>
        public string CopyRange
        {
            get { return this.m_CopyRange; }
            set
            {
                this.m_CopyRange = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CopyRange"));
            }
        }
        #endregion 实体属性


        public WinParameterDic()
        {
            this.InitializeComponent();
            // The properties are filled before DataContext is set, so bindings read the initial
            // values when they attach.
            this.CopyRange = CopyParameterValue.AllStr;
            this.ParameterDic = new System.Collections.ObjectModel.ObservableCollection<PropertyItem>();
            this.ParameterDic.Add(new PropertyItem() { Name = "车位编号", Value = "设备本地编码" });
            this.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog.
            this.DialogResult = true;
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            // A row counts as blank only when both Name and Value are null, so a row holding empty
            // strings is not reused.
            PropertyItem item = this.ParameterDic.FirstOrDefault(t => t.Name == null && t.Value == null);
            if (item == null)
            {
                item = new PropertyItem();
                this.ParameterDic.Add(item);
            }
            // Selecting the row lets the bound list move to it for editing.
            this.SelectItem = item;
        }

        private void BtnDel_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectItem still holds the removed row afterwards, so a repeated click calls Remove
            // again.
            if (SelectItem != null) this.ParameterDic.Remove(SelectItem);
        }
    }
}
