/*
 * Manages the project's model file tree, rooted at the shared RALVANOControl.ProjectTree.
 * Selecting a node swaps that item's upper and lower user controls into the detail grids and binds
 * the item as their data context. The Save and Cancel buttons, a building-level add button and a
 * right-click floor menu all act on tv.SelectedItem. The floor's ModifyType records pending work
 * (ParentAdd, ItemAddUp, ItemAddDown, ItemChange, ItemDel), and the save path follows it. State
 * marks unsaved edits, so leaving a node by left-click asks for confirmation first. Closing the
 * window triggers the download check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using QUAVADOR.DotNetUtils.Logger;
using static WelraTec.Wpf.FrameworkElementExtend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.Login
{
    /// <summary>
    /// WinModeFileManage.xaml 的交互逻辑
    /// </summary>
    public partial class WinModeFileManage : WinBase
    {
        /// <summary>
        /// This is the backing field for Items, which is the collection the TreeView binds to
        /// through DataContext.
        /// </summary>
        public ObservableCollection<TreeNodeItem> m_Items;

        public WinModeFileManage()
        {
            InitializeComponent();
            // The collection holds a single root, the shared project tree, so the TreeView shows
            // it as its only top-level node.
            Items = new ObservableCollection<TreeNodeItem>
            {
                LoadData()
            };
            Loaded += WinModeFileManage_Loaded;
            DataContext = this;
            Closed += WinModeFileManage_Closed;
        }

        private void WinModeFileManage_Closed(object sender, EventArgs e)
        {
            DalUploadFloor.CheckAndBeginDownLoadFile();
            // Clearing DataContext after the download check drops this window's bindings to the
            // shared tree items.
            DataContext = null;
        }

        private TreeNodeItem LoadData()
        {
            return RALVANOControl.ProjectTree;
        }
        private void WinModeFileManage_Loaded(object sender, RoutedEventArgs e)
        {
            var child = Items.FirstOrDefault();
            // The container can be null if the generator has not yet created it; in that case
            // nothing is preselected and no detail panel is shown.
            var container = (TreeViewItem)tv.ItemContainerGenerator.ContainerFromItem(child);
            if (container != null)
                container.IsSelected = true;
        }

        public ObservableCollection<TreeNodeItem> Items
        {
            get => m_Items;
            set => m_Items = value;
        }

        private void Tv_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                var selectObj = tv.SelectedItem;
                if (selectObj == null)
                    return;

                // The panel swap is queued at Background priority, so it runs after the TreeView
                // finishes handling the selection change.
                Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new ArgDelegate(TvSelected), selectObj);
            }
            catch (Exception exception)
            {
                // Exceptions are logged at debug level and swallowed, so a failed selection leaves
                // the previous panels in place.
                Log4Net.Debug(exception.StackTrace);
            }
        }

        private delegate void ArgDelegate(object selectedObj);

        private void TvSelected(object selectedObj)
        {
            if (!(selectedObj is TreeNodeItem tItem))
                return;
            Log4Net.Debug("Start Switch");
            var mFileBase = tItem.Item;
            // State is cleared first, then set again for a floor that still has a pending
            // ModifyType. A newly added floor therefore counts as unsaved, and
            // Tv_OnPreviewMouseLeftButtonDown warns before leaving it.
            mFileBase.State = false;
            if (mFileBase is MFloor mFloor)
            {
                mFloor.State = mFloor.ModifyType != FloorModifyType.None;
            }
            else
            {
                // Path.Combine with a single argument returns it unchanged, so PathDisplay becomes
                // LocalPath.
                mFileBase.PathDisplay = Path.Combine(mFileBase.LocalPath);
            }

            Log4Net.Debug("GetFloor");
            GridUp.Children.Clear();
            ((Grid)mFileBase.UserControlUp.Parent)?.Children.Clear();
            GridUp.Children.Add(mFileBase.UserControlUp);

            GridDown.Children.Clear();
            ((Grid)mFileBase.UserControlDown.Parent)?.Children.Clear();
            GridDown.Children.Add(mFileBase.UserControlDown);

            GridParent.DataContext = tItem.Item;
            Log4Net.Debug("SwitchWindow");
            mFileBase.Clone();
            Log4Net.Debug("Clone");
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(tv.SelectedItem is TreeNodeItem item))
                return;

            var mFileBase = item.Item;
            if (mFileBase is MFloor mf)
            {
                // ModifyType None is an already saved floor. Its edits are cancelled and its upper
                // control is rebuilt. Selecting the parent and then the item again raises the
                // selection change twice, so TvSelected places the fresh control.
                if (mf.ModifyType == FloorModifyType.None)
                {
                    mFileBase.Cancel();
                    mFileBase.UserControlUp = new UcMFMFloorUp();
                    item.Parent.IsSelected = true;
                    item.IsSelected = true;

                }
                else
                {
                    // Any other ModifyType is a floor that has not been created yet. Confirming
                    // marks it ItemDel, saves that state and removes the node.
                    if (MessageBox.Show(@"你未保存，是否放弃创建的楼层？", @"确认提示",
                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        mf.ModifyType = FloorModifyType.ItemDel;
                        mf.Save();
                        item.Parent.Children.Remove(item);
                        item.Parent.IsSelected = true;
                    }
                }
            }
            else
            {
                mFileBase.Cancel();
                item.IsSelected = true;
            }
            // Assigning TvItemName to itself runs its setter again with the current value.
            mFileBase.TvItemName = mFileBase.TvItemName;
        }

        private void BtnSaveChange_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(tv.SelectedItem is TreeNodeItem item))
                return;

            var result = false;
            var mFileBase = item.Item;

            if (mFileBase is MFloor mFloor)
            {
                // Floors added above or below an existing one need their siblings renumbered, so
                // they go through AddFloorItem. Other floors save against their parent node.
                if (mFloor.ModifyType == FloorModifyType.ItemAddDown || mFloor.ModifyType == FloorModifyType.ItemAddUp)
                    //处于向上或向下添加楼层状态
                    result = AddFloorItem(item);
                else
                {
                    result = mFloor.Save(item.Parent);
                }
            }
            else
            {
                result = mFileBase.Save();
            }

            if (result)
            {
                mFileBase.TvItemName = mFileBase.TvItemName;
                if (item.Parent?.Item is MBuilding)
                {
                    //保存之后如果是楼栋的子节点，重置排序
                    DalModeFileManange.SortTreeItem(item.Parent);
                }
            }
        }

        /// <summary>
        ///     向上添加了楼层或向下添加楼层，重新保存楼层序号
        ///     * 排序没有保存的当前节点和所有同序号的节点
        /// </summary>
        private bool AddFloorItem(TreeNodeItem item)
        {
            var mFloor = (MFloor)item.Item;
            var sequence = mFloor.Sequence;
            var brotherItems = item.Parent.Children;
            // Renumbering walks upward from the new floor's sequence. Each unchanged sibling that
            // holds nextSequence moves to the next sequence and is marked ItemChange, which keeps
            // it from matching again. For example, with the new floor at 3 and siblings at 3 and
            // 4, if GetNextSequence gives 4 and then 5, the old 3 becomes 4 and the old 4 becomes
            // 5. The loop stops at the first free sequence.
            var nextSequence = sequence;
            var changeItems = new List<TreeNodeItem> { item };
            while (true)
            {
                var brotherItem = brotherItems.FirstOrDefault(t =>
                    ((MFloor)t.Item).Sequence == nextSequence && ((MFloor)t.Item).ModifyType == FloorModifyType.None);
                if (brotherItem == null)
                {
                    //说明节点已排序
                    break;
                }
                else
                {
                    changeItems.Add(brotherItem);
                    nextSequence = CommonTool.GetNextSequence(nextSequence);
                    ((MFloor)brotherItem.Item).Sequence = nextSequence;
                    ((MFloor)brotherItem.Item).ModifyType = FloorModifyType.ItemChange;
                }
            }
            var result = false;
            //重新保存序号 
            changeItems.Reverse();
            foreach (var i in changeItems)
            {
                // changeItems always holds at least the new floor, so the loop saves at least
                // once. It stops at the first failed save and returns false, and floors already
                // saved stay saved.
                result = ((MFloor)i.Item).Save();
                if (!result)
                    break;
            }

            return result;
        }

        private void Tv_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(tv.SelectedItem is TreeNodeItem tItem))
                return;

            var mFileBase = tItem.Item;
            // The prompt appears only when the click lands on a node's TextBlock. Confirming
            // cancels the current item and selects the clicked node; otherwise the click is marked
            // handled, so the selection stays put.
            if (mFileBase.State)
            {
                var win = new WinTreeLeftMouseTip();
                if (e.OriginalSource is TextBlock tb)
                {
                    if (win.ShowDialog() == true)
                    {
                        //未保存离开
                        BtnCancel_OnClick(null, null);
                        ((TreeNodeItem)tb.DataContext).IsSelected = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The right-clicked element is walked up to its TreeViewItem. Focusing that item
            // selects it, so tv.SelectedItem below is the node that was clicked.
            if ((e.OriginalSource as System.Windows.Media.Visual)?.GetParrentTypeSelf<TreeViewItem>() is TreeViewItem item)
            {
                item.Focus();
                e.Handled = true;

                if (!(tv.SelectedItem is TreeNodeItem sItem))
                    return;

                var mFileBase = sItem.Item;
                if (mFileBase is MFloor)
                {
                    var contextMenu = new ContextMenu();
                    var miAddUp = new MenuItem { Header = @"上面新建楼层" };
                    miAddUp.Click += AddUp_Click;
                    contextMenu.Items.Add(miAddUp);

                    var miAddDown = new MenuItem { Header = @"下面新建楼层" };
                    miAddDown.Click += AddDown_Click;
                    contextMenu.Items.Add(miAddDown);

                    var miDel = new MenuItem { Header = @"删除选中楼层" };
                    miDel.Click += Del_Click;
                    contextMenu.Items.Add(miDel);

                    // The menu is attached during the preview, so the right-click that follows
                    // opens it; only floor nodes get one.
                    item.ContextMenu = contextMenu;
                }
            }
        }

        /// <summary>
        /// 右键删除
        /// </summary>
        private void Del_Click(object sender, RoutedEventArgs e)
        {
            var msgBoxResult = MessageBox.Show(@"确定要删除楼层吗？", @"提示", MessageBoxButton.OKCancel,
                MessageBoxImage.Warning, MessageBoxResult.Cancel);
            if (msgBoxResult == MessageBoxResult.OK)
            {
                var treeItem = tv.SelectedItem as TreeNodeItem;
                if (treeItem.Item is MFloor floor)
                {
                    floor.ModifyType = FloorModifyType.ItemDel;
                    // The tree node is removed only after the ItemDel save succeeds; a failed save
                    // leaves the tree unchanged.
                    if (!floor.Save())
                        return;
                }
                var parent = treeItem.Parent;
                parent.Children.Remove(treeItem);
                parent.IsSelected = true;
            }
        }

        /// <summary>
        /// 添加楼栋楼层
        /// </summary>
        private void BtnAddBuildingFloor_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(tv.SelectedItem is TreeNodeItem item))
                return;

            var buildingMFile = item.Item;
            if (buildingMFile is MBuilding building)
            {
                var mFloor = new MFloor
                {
                    BuildingId = building.Id,
                    RelativePath = building.RelativePath,
                    ModifyType = FloorModifyType.ParentAdd,
                    BeCopyPath = RALVANOConst.EmptyFilePath
                };
                // The new floor is appended as the building's last child and marked ParentAdd, and
                // BeCopyPath points at the empty file path constant.
                mFloor.GetNewFloor();
                var treeItem = new TreeNodeItem(mFloor)
                {
                    ImageStr = RALVANOConst.RALVANOImagePath + "/page.png"
                };
                item.AddChild(treeItem);
                treeItem.IsSelected = true;
                tv.Focus();
                // Focusing the tree and updating its layout generates the new node's container, so
                // the selection set above takes effect.
                tv.UpdateLayout();
            }
        }

        private void AddDown_Click(object sender, RoutedEventArgs e)
        {
            var sItem = tv.SelectedItem as TreeNodeItem;
            var bItem = sItem.Parent;
            var index = bItem.Children.IndexOf(sItem);
            if (sItem.Item is MFloor uMFloor)
            {
                var sSequence = uMFloor.Sequence;
                var nSequence = CommonTool.GetNewSequence(sSequence, -1);
                var newFloor = new MFloor
                {
                    ModifyType = FloorModifyType.ItemAddDown,
                    RelativePath = bItem.Item.RelativePath,
                    BuildingId = bItem.Item.Id,
                    Sequence = nSequence,
                    LocalName = CommonTool.GetFloorRevitFileName(nSequence),
                    BeCopyPath = RALVANOConst.EmptyFilePath
                };
                newFloor.GetNewFloor();
                var floorItem = new TreeNodeItem(newFloor)
                {
                    ImageStr = RALVANOConst.RALVANOImagePath + "/page.png"
                };
                // A floor added below is inserted after the selected one, and a floor added above
                // is inserted at its index. The building's children are therefore ordered with
                // higher floors first.
                bItem.InsertChild(index + 1, floorItem);
                floorItem.IsSelected = true;
            }
        }

        private void AddUp_Click(object sender, RoutedEventArgs e)
        {
            var sItem = tv.SelectedItem as TreeNodeItem;
            var bItem = sItem.Parent;
            var index = bItem.Children.IndexOf(sItem);
            if (sItem.Item is MFloor uMFloor)
            {
                var sSequence = uMFloor.Sequence;
                var nSequence = CommonTool.GetNewSequence(sSequence, 1);
                var newFloor = new MFloor
                {
                    ModifyType = FloorModifyType.ItemAddUp,
                    RelativePath = bItem.Item.RelativePath,
                    BuildingId = bItem.Item.Id,
                    Sequence = nSequence,
                    LocalName = CommonTool.GetFloorRevitFileName(nSequence),
                    BeCopyPath = RALVANOConst.EmptyFilePath
                };
                newFloor.GetNewFloor();
                var floorItem = new TreeNodeItem(newFloor)
                {
                    ImageStr = RALVANOConst.RALVANOImagePath + "/page.png"
                };
                bItem.InsertChild(index, floorItem);
                floorItem.IsSelected = true;
            }
        }
    }
}
