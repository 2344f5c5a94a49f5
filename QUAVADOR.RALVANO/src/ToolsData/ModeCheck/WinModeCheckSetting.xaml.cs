/*
 * Drives a modal dialog where the user picks a building from the shared project tree, ticks the
 * check items to run and chooses where the result workbook goes, then confirms. Each tree click
 * goes through SetTreeItemState. It sets the node and its direct children, updates every ancestor,
 * and clears sibling branches under a project node. Last, it unticks items that need two or more
 * floors when one or fewer are selected. Next only closes the dialog once a building and at least
 * one item are chosen, and GetCheckContext then packages the building id, save path and template
 * path for the caller.
 */
using QUAVADOR.DotNetUtils.Extend;
using static WelraTec.SystemExtensions.EnumExtensions;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    /// <summary>
    /// 模型检查输出设置
    /// </summary>
    public partial class WinModeCheckSetting : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Picks the default file name in Init and the template path in GetCheckContext.
        /// </summary>
        private CheckBase.CheckType m_CheckType;
        private ObservableCollection<TreeNodeItem> m_ProjectList;//工程结构树数据
        private string m_SavePath;//文件保存路径
        /// <summary>
        /// Derived from the default save path once in Init and never raises a change notification,
        /// so a path chosen later does not update it.
        /// </summary>
        private string m_OFImage;//是否查看文件图片路径

        /// <summary>
        /// checkItems becomes the list box source as is, so ticking items here changes the caller's
        /// own objects. Init runs before DataContext is set, so bindings first read ProjectList and
        /// OFImage, which raise no change notifications, with their final values.
        /// </summary>
        public WinModeCheckSetting(List<ICheckBase> checkItems, CheckBase.CheckType checkType)
        {
            InitializeComponent();
            m_CheckType = checkType;
            myListbox.ItemsSource = checkItems;//检查内容
            Init();
            this.DataContext = this;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            //树结构初始化
            ProjectList = RALVANOControl.ProjectTree.Children;
            //默认选中第一项
            if (ProjectList.FirstOrDefault() != null) SetTreeItemState(ProjectList.FirstOrDefault(), true);

            //保存路径初始化
            SavePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), $"{RALVANOControl.ProjectCur}{m_CheckType.GetDisplay()}检查结果.xlsx");

            //输出文件图片初始化
            OFImage = CommonTool.GetBtnImagePath(SavePath);
        }

        /// <summary>
        /// Holds the same collection as RALVANOControl.ProjectTree.Children, so selection changes made
        /// here act on that tree.
        /// </summary>
        public ObservableCollection<TreeNodeItem> ProjectList
        {
            get { return m_ProjectList; }
            // No PropertyChanged is raised here, so reassigning after DataContext is set would not
            // reach bindings.
            set { m_ProjectList = value; }
        }

        public string SavePath
        {
            get { return m_SavePath; }
            // Raising PropertyChanged lets bindings follow both the default from Init and the path
            // returned by the picker.
            set
            {
                m_SavePath = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SavePath"));
            }
        }

        public string OFImage
        {
            get { return m_OFImage; }
            set { m_OFImage = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 选择导出路径点击事件
        /// </summary>
        private void SelectFile_Click(object sender, RoutedEventArgs e)
        {
            // Whatever GetExportPath returns replaces SavePath through the setter so bindings
            // refresh; OFImage is not recomputed.
            SavePath = DCRExport.GetExportPath(SavePath);
        }

        /// <summary>
        /// 下一步
        /// </summary>
        private void ButtonNext_OnClick(object sender, RoutedEventArgs e)
        {
            if (CanExecute())
            {
                // For a window opened with ShowDialog, setting DialogResult closes it and makes
                // ShowDialog return true; when validation fails the window stays open.
                DialogResult = true;
            }
        }

        /// <summary>
        /// 验证项
        /// </summary>
        /// <returns></returns>
        private bool CanExecute()
        {
            //1.是否选中建筑
            if (DalProjectTree.GetSelectedBuilding()?.Id == null)
            {
                // The fallback reselects the first top-level node, which also cascades and reruns
                // CheckCheckItem, but validation still fails so the user must press Next again.
                System.Windows.MessageBox.Show("请选择需要检查的建筑");
                if (ProjectList.FirstOrDefault() != null) SetTreeItemState(ProjectList.FirstOrDefault(), true);
                return false;
            }
            //2.是否选中项
            var list = myListbox.ItemsSource as List<ICheckBase>;
            // Any ticked item passes, read-only ones included; the cast works because the
            // constructor set ItemsSource to a List<ICheckBase>.
            if (!list.Any(t => t.RIsChecked)) { MessageBox.Show("请至少选择一个检查项"); return false; }
            return true;
        }

        /// <summary>
        /// 获取检查上下文
        /// </summary>
        public CheckContext GetCheckContext()
        {
            // Values are read at call time, so the result reflects the tree and SavePath as they
            // stand when called; BuildingId is null when no building is selected.
            CheckContext context = new CheckContext();
            context.BuildingId = DalProjectTree.GetSelectedBuilding()?.Id;
            context.SavePath = SavePath;
            context.TemplatePath = CheckOperation.GetSaveTemplatePath(m_CheckType);
            return context;
        }

        /// <summary>
        /// 选择需要检查的建筑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox cb)
            {
                // An indeterminate (null) IsChecked counts as unticked.
                var isChecked = cb.IsChecked == true ? true : false;
                if (cb.DataContext is TreeNodeItem item)
                {
                    SetTreeItemState(item, isChecked);
                }
            }
        }

        /// <summary>
        /// 树结构状态设置
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        private void SetTreeItemState(TreeNodeItem node, bool state)
        {
            // Children and ancestors are updated before CheckCheckItem counts floors, so that
            // count sees the final selection.
            node.IsSelected = state;
            SetChildrenState(node, state);
            SetParentState(node, state);
            CheckCheckItem();
        }

        /// <summary>
        /// 不同建筑选中时 去勾选两层及以上楼层检查
        /// </summary>
        private void CheckCheckItem()
        {
            // Pruning only goes one way: with zero or one floor every ModeCheckBase flagged
            // RIsNeedTwoMoreFloors is cleared, while a larger count leaves items as they are.
            // Example: a selection yielding one floor gives 1 <= 1 and clears those items; two
            // floors leave them untouched.
            var floors = DalProjectTree.GetSelectedFloors(false);
            if (floors.Count <= 1)
            {
                var check = myListbox.ItemsSource as List<ICheckBase>;
                check?.ForEach(t =>
                {
                    if (t is ModeCheckBase modeCheck)
                        if (modeCheck.RIsNeedTwoMoreFloors)
                            t.RIsChecked = false;
                });
            }
        }

        /// <summary>
        /// 设置子节点状态
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        private void SetChildrenState(TreeNodeItem node, bool state)
        {
            // Only direct children are set; grandchildren keep their previous state.
            foreach (var child in node.Children)
            {
                child.IsSelected = state;
            }
        }

        /// <summary>
        /// 设置父节点状态
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        private void SetParentState(TreeNodeItem node, bool state)
        {
            if (node.Parent != null)
            { 
                // Selecting a child of a project node clears its siblings and their direct
                // children, so one branch below a project stays selected; deselecting clears
                // nothing else.
                if (node.Parent.Item is MProject)
                {
                    if (state)
                    {
                        foreach (var item in node.Parent.Children)
                        {
                            if (item != node)
                            {
                                item.IsSelected = false;
                                SetChildrenState(item, false);
                            }
                        }
                    }
                }
                // A parent is selected exactly when any child is. Recursing upward with the same
                // state lets a deep selection reach the project level. Example: ticking a node
                // under a project's second child marks that child selected, and the next step
                // clears the first child's branch.
                node.Parent.IsSelected = node.Parent.Children.Any(t => t.IsSelected);
                SetParentState(node.Parent, state);
            }
        }

        /// <summary>
        /// 检查选中项改变
        /// </summary>
        /// <param name="e"></param>
        private void CheckItem_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox cb)
            {
                var isChecked = cb.IsChecked == true ? true : false;
                if (isChecked)
                {
                    var item = cb.DataContext as ModeCheckBase;
                    if (item == null) return;
                    var floors = DalProjectTree.GetSelectedFloors(false);
                    // Only warns: the item stays ticked even with fewer than two floors until the
                    // next tree click runs CheckCheckItem.
                    if(item.RIsNeedTwoMoreFloors && floors.Count < 2)
                    {
                        MessageBox.Show("请选择两个及以上楼层再检查此项");
                    }
                }
            }
        }

        /// <summary>
        /// 检查项反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckItemInverse_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var list = myListbox.ItemsSource as List<ICheckBase>;
            if (list != null)
            {
                foreach (var item in list)
                {
                    // Read-only items are skipped, so their state survives the inversion; every
                    // other item flips.
                    if (!item.RIsReadOnly)
                    {
                        item.RIsChecked = !item.RIsChecked;
                    }
                }
            }
        }
    }
}
