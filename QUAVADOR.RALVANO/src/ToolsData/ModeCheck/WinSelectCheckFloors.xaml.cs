/*
 * Drives a modal dialog that lets the user select a building from the shared project tree and
 * confirms only once one is selected. It uses the same cascading selection as the output-settings
 * dialog: a click sets the node and its direct children, updates each ancestor to whether any
 * child is selected, and clears sibling branches under a project node. Unlike that dialog, it
 * starts by deselecting the first top-level node and has no check items, output path or context to
 * return.
 */
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    /// <summary>
    /// 选择检查楼层
    /// </summary>
    public partial class WinSelectCheckFloors : Window, INotifyPropertyChanged
    {
        private CheckBase.CheckType m_CheckType;
        private ObservableCollection<TreeNodeItem> m_ProjectList;//工程结构树数据

        /// <summary>
        /// Init deselects the first top-level node and assigns ProjectList before DataContext is
        /// set, so bindings see the list even though it raises no change notification.
        /// </summary>
        public WinSelectCheckFloors()
        {
            InitializeComponent();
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
            //默认不选中第一项
            if (ProjectList.FirstOrDefault() != null) SetTreeItemState(ProjectList.FirstOrDefault(), false);
        }

        public ObservableCollection<TreeNodeItem> ProjectList
        {
            get { return m_ProjectList; }
            set { m_ProjectList = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 下一步
        /// </summary>
        private void ButtonNext_OnClick(object sender, RoutedEventArgs e)
        {
            if (CanExecute())
            {
                // Setting DialogResult closes a ShowDialog window with a true result; no context
                // object is built here.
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
                // The fallback selects the first top-level node, but the method still returns
                // false, so the user must press Next again.
                System.Windows.MessageBox.Show("请选择需要检查的建筑");
                if (ProjectList.FirstOrDefault() != null) SetTreeItemState(ProjectList.FirstOrDefault(), true);
                return false;
            }
            return true;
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
            // No check-item pruning follows, since this window holds no check items.
            node.IsSelected = state;
            SetChildrenState(node, state);
            SetParentState(node, state);
        }

        /// <summary>
        /// 设置子节点状态
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        private void SetChildrenState(TreeNodeItem node, bool state)
        {
            foreach (var child in node.Children)
            {
                // Only one level down; deeper descendants keep their state.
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
                // A selected child of a project node clears its siblings and their direct
                // children; a deselection clears nothing else.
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
                // Each ancestor becomes selected exactly when any of its children is, and the
                // recursion carries the state upward so a deep selection can clear sibling
                // branches at the project level.
                node.Parent.IsSelected = node.Parent.Children.Any(t => t.IsSelected);
                SetParentState(node.Parent, state);
            }
        }
    }
}
