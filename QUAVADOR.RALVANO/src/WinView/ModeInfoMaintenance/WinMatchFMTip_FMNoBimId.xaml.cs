/*
 * A confirmation dialog shown when two components, identified by id1 and id2, are being matched.
 * The constructor sets Operate to FMHasDutyNoBim1 before calling LoadData, so LoadData collapses
 * InfoGrid here. The FMHasDutyNoBim3 branch instead loads both components' properties into m_Items
 * and shows the groups whose children all have values. GetCombineInfos fills empty group values
 * from their children. In the FMHasDutyNoBim3 mode, the confirm button counts empty assignment
 * items in the grid and asks through WinPointMergeTip before closing.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.ModeInfoEdit;
using QUAVADOR.RevitUtils.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WPfPointInfo.InfoProperty;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// WinMatchFMTip_FMNoBimId.xaml 的交互逻辑
    /// </summary>
    public partial class WinMatchFMTip_FMNoBimId : Window, INotifyPropertyChanged
    {
        #region  成员变量

        string m_Id1, m_Id2;
        private MatchOperateType m_Operate;

        /// <summary>
        /// Stays empty unless the FMHasDutyNoBim3 branch of LoadData runs; in that case
        /// GetCombineInfos returns an empty list.
        /// </summary>
        List<ItemProperty> m_Items = new List<ItemProperty>();

        #endregion

        /// <summary>
        /// Private, so the window can only be created with the two ids.
        /// </summary>
        private WinMatchFMTip_FMNoBimId()
        {
            InitializeComponent();
        }

        public WinMatchFMTip_FMNoBimId(string id1, string id2):this()
        {
            m_Id1 = id1;
            m_Id2 = id2;

            //一个构件 有FM设施编号 无BIM唯一编码的情况
            Operate = MatchOperateType.FMHasDutyNoBim1;

            // LoadData branches on Operate, so Operate must be set before this call.
            LoadData(id1, id2);
            this.DataContext = this;
        }
        
        
        void LoadData(string id1, string id2)
        {
            //两个独立构件 有FM设施编号 无BIM唯一编码 一方有另一方无
            if (Operate == MatchOperateType.FMHasDutyNoBim3)
            {
                InfoGrid.Visibility = Visibility.Visible;

                var items = EquipmentCombineUtil.GetOriginProperties(id1, id2);
                m_Items = items;
                // The grid lists only the groups in which every child has a value; m_Items keeps
                // all groups.
                if (items.Count > 0)
                {
                    InfoGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ItemProperty>(
                                 EquipmentCombineUtil.GetGroupProperties(items).Where(t =>
                                     ((BasePropertyItem)t).Children.All(tt => tt.Value.IsNotNullEmpty())));
                }
            }
            else
            {
                InfoGrid.Visibility = Visibility.Collapsed;
            }
        }

        public List<ItemProperty> GetCombineInfos()
        {
            // Select is lazy, and ToList runs it. Items in m_Items are changed in place: an empty
            // group whose children are not all filled takes its first non-empty child's value, or
            // null if none has one. For example, children "" and "X" give the group "X". A group
            // whose children are all filled stays empty.
            var retItems = this.m_Items.Select(t =>
            {
                if (((BasePropertyItem)t).Value.IsNullOrEmpty())
                {
                    //赋值
                    var tag = ((BasePropertyItem)t).Children.All(tt => tt.Value.IsNotNullEmpty());
                    if (tag)
                    {
                    }
                    else
                    {
                        ((BasePropertyItem)t).Value =
                            ((BasePropertyItem)t).Children.FirstOrDefault(tt => tt.Value.IsNotNullEmpty())?.Value;
                    }
                }
                return t;
            });
            return retItems.ToList();
        }

        public MatchOperateType Operate
        {
            get { return m_Operate; }
            set
            {
                m_Operate = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Operate"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #region　按钮事件

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            if (Operate == MatchOperateType.FMHasDutyNoBim3)
            {
                // A positive count asks for confirmation first; if Show returns false, the window
                // stays open.
                var count = GetNullItemsCount();
                if (count > 0)
                {
                    var winMergeTip = new WinPointMergeTip();
                    if (winMergeTip.Show(count))
                    {
                        this.DialogResult = true;
                    }
                }
                else
                {
                    this.DialogResult = true;
                }
            }
            else
            {
                this.DialogResult = true;
            }
        }

        private int GetNullItemsCount()
        {
            var humbers = InfoGrid.ItemsSource;
            if (humbers == null)
                return 0;
            List<ItemProperty> allItems = new List<ItemProperty>();
            foreach (var item in humbers)
            {
                GetAssigmentItems(item, allItems);
            }
            // Counts assignment items whose value is null or turns into an empty string.
            return allItems.Where(t => string.IsNullOrEmpty(((BasePropertyItem)t).Value?.ToString())).GetCount();
        }
        /// <summary>
        /// Depth-first walk that collects only AssigmentItemProperty nodes. The children of every
        /// node are visited, whether or not the node itself is collected.
        /// </summary>
        void GetAssigmentItems(ItemProperty item, List<ItemProperty> items)
        {
            if (item is AssigmentItemProperty)
            {
                items.Add(item);
            }
            foreach (ItemProperty child in ((BasePropertyItem)item).Children)
            {
                GetAssigmentItems(child, items);
            }
        }
        #endregion
    }
}
