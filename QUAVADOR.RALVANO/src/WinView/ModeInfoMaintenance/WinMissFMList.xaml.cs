// C#:WinMissFMList.xaml.cs

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using QUAVADOR.DotNetUtils.Others;
using static WelraTec.Wpf.FrameworkElementExtend;
using static WelraTec.Wpf.DependencyObjectExtensions;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// WinMissFMList.xaml 的交互逻辑
    /// </summary>
    public partial class WinMissFMList
    {
        private string m_FloorId;
        private ObservableCollection<MMissFMEquip> m_MissFMEquips;
        private string m_FloorLocaltion;
        public WinMissFMList()
        {
            InitializeComponent();
            Loaded += WinMissFMList_Loaded;
        }
        /// <summary>
        /// Loads the floor's missing-FM equipment and its full floor name, then binds the window to
        /// itself. Neither property raises change notifications, so both are filled before
        /// DataContext is set.
        /// </summary>
        public WinMissFMList(string floorId):this()
        {
            m_FloorId = floorId;
            var list = DalMatchFM.GetMissFmEquips(m_FloorId);
            MissFMEquips = new ObservableCollection<MMissFMEquip>(list);
            FloorLocaltion = DalProjectTree.GetFloorFullName(m_FloorId);
            DataContext = this;
        }

        /// <summary>
        /// The handler is attached in the parameterless constructor but currently does nothing.
        /// </summary>
        private void WinMissFMList_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #region Common Proc
        public ObservableCollection<MMissFMEquip> MissFMEquips
        {
            get { return m_MissFMEquips; }
            set
            {
                m_MissFMEquips = value;
            }
        }
        public string FloorLocaltion
        {
            get { return m_FloorLocaltion; }
            set { m_FloorLocaltion = value; }
        }
        #endregion

        #region 点击事件

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // ToList takes a snapshot so that items can be removed from MissFMEquips inside
                // the loop without breaking the enumeration. If AutoCreate throws, items already
                // handled stay removed and the rest stay listed.
                var matchedlist = MissFMEquips.Where(t => t.IsChecked).ToList();
                foreach (var item in matchedlist)
                {
                    // Each item is created and then removed from the list, so it no longer appears
                    // as missing.
                    item.AutoCreate(null);
                    MissFMEquips.Remove(item);
                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }
        #endregion

        /// <summary>
        /// A group header checkbox sets every item in its group to the header's state. It also
        /// expands the group when checked and collapses it when unchecked, then recolours the
        /// header from the items' new states.
        /// </summary>
        private void ChkGroupItem_OnClick(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk != null)
            {
                var group = chk.DataContext as CollectionViewGroup;
                foreach (MMissFMEquip item in group.Items)
                {
                    item.IsChecked = chk.IsChecked == true;
                }
                var expander=chk.GetParentType<Expander>();
                if (expander != null)
                {
                    expander.IsExpanded = chk.IsChecked == true;
                    expander.Foreground = SetExpendForeground(group.Items);
                }
            }
        }

        /// <summary>
        /// An item checkbox recolours its group header. It also sets the header checkbox to true if
        /// any item in the group is checked and false if none is, never to the indeterminate state.
        /// The header is expected to be a DockPanel whose first CheckBox is the group checkbox.
        /// </summary>
        private void ChkFmItem_OnClick(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk != null)
            {
                var expander=chk.GetParentType<Expander>();
                if (expander != null)
                {
                    var group=expander.DataContext as CollectionViewGroup;
                    if (group != null)
                    {
                        expander.Foreground = SetExpendForeground(group.Items);

                        var header = expander.Header as DockPanel;
                        var list = header.GetSpecifyTypeChildren<CheckBox>();
                        var first = list.FirstOrDefault();
                        bool? isChk = false;
                        if (first != null)
                        {
                            foreach (MMissFMEquip item in group.Items)
                            {
                                if (item.IsChecked)
                                {
                                    isChk = true;
                                    break;
                                }
                            }
                            first.IsChecked = isChk;
                        }

                    }

                }
                
            }
        }

        /// <summary>
        /// Reuses the XAML converter so headers recoloured from code match those coloured by
        /// binding.
        /// </summary>
        private SolidColorBrush SetExpendForeground(System.Collections.IEnumerable list)
        {
            var converter = new GroupHeaderForegroundConverter();
            var brush = converter.Convert(list, null, null, null);
            return brush as SolidColorBrush;
        }
    }
    public class GroupHeaderForegroundConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Returns red if any MMissFMEquip in the sequence is checked and black otherwise,
        /// including for null or empty input. Every element must be an MMissFMEquip, or the cast in
        /// the loop throws.
        /// </summary>
        public Object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var brush = new SolidColorBrush(Colors.Black);
            var mList = value as System.Collections.IEnumerable; ;
            if (mList != null)
            {
                foreach (MMissFMEquip item in mList)
                {
                    if (item.IsChecked)
                    {
                        brush = new SolidColorBrush(Colors.Red);
                        break;
                    }
                }
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way, so it is only used for display.
            throw new NotSupportedException();
        }
    }
}
