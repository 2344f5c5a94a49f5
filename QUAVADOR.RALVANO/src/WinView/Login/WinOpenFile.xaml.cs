/*
 * Lists floor model files in a tree and opens the chosen floor's file in Revit. ShowWindow fills
 * Items from DalModeFileManange.GetMissFileFloors(false). It then shows the dialog modally, or, if
 * the list is empty, offers WinModeFileManage instead. The open button and a double-click both go
 * to DoSomething, and only nodes whose Item is an MFloor get there.
 */
using QUAVADOR.RALVANO.Login;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Extends;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static WelraTec.Wpf.FrameworkElementExtend;
using QUAVADOR.RevitUtils.Windows;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using QUAVADOR.RALVANO.DataArrange;

namespace QUAVADOR.RALVANO.WinView.Login
{
    /// <summary>
    /// WinOpenFile.xaml 的交互逻辑
    /// </summary>
    public partial class WinOpenFile : WinBase
    {
        public WinOpenFile()
        {
            InitializeComponent();
            Title = "打开楼层模型文件"+$"({Common.RALVANOControl.ProjectCur})";
            // The window is its own binding source, so the tree reads Items from here.
            DataContext = this;
        }

        private void BtnToSolve_OnClick(object sender, RoutedEventArgs e)
        {
            if (tv.SelectedItem is TreeNodeItem item)
            {
                if (item.Item is MFloor floor)
                {
                    DoSomething(floor);
                }
            }
        }

        public void DoSomething(MFloor floor)
        {
            if (ChkReDownload.IsChecked == true)
            {
                // Runs only when the box is ticked, and before the dialog closes and the document
                // at FullPath is opened.
                floor.ReDownLoad(true);
            }
            Close();
            ExternalDataWrapper.Current.UiApp.OpenAndActivateDocument(floor.FullPath);
        }

        public ObservableCollection<TreeNodeItem> Items { get; set; }

        /// <summary>
        /// Items is filled before ShowDialog, and the data context is set again so the tree binding picks it up.
        /// </summary>
        public void ShowWindow()
        {
            Items = new ObservableCollection<TreeNodeItem>(DalModeFileManange.GetMissFileFloors(false));
            // Clearing the DataContext first is needed, because assigning the object that is
            // already the DataContext would not count as a change.
            DataContext = null;
            DataContext = this;
            if (Items.Count == 0)
            {
                if (MessageBox.Show("当前项目没有匹配楼层文件，是否到模型文件管理进行维护？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // The window closes without ever being shown. Answering No leaves nothing on
                    // screen.
                    Close();
                    WinModeFileManage win = new WinModeFileManage();
                    win.ShowDialog();
                }
               
            }
            else
            {
                ShowDialog();
            }
          
        }

        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 找到触发了事件的 TreeViewItem 
            TreeViewItem treeViewItem = (e.OriginalSource as System.Windows.Media.Visual)?.GetParrentTypeSelf<TreeViewItem>();
            if(treeViewItem!=null)
            {
                // 设置为选中状态
                treeViewItem.Focus();
                // The event is marked handled only when an item was found, so right-clicks
                // elsewhere route on as usual.
                e.Handled = true;
            }
        }

        private void Tv_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if(tv.SelectedItem is TreeNodeItem item)
            {
                // Enables opening only for floor nodes. When the selection is not a TreeNodeItem,
                // such as null, the button keeps its previous state.
                BtnToSolve.IsEnabled = item.Item is MFloor;
            }
        }

        private void Tv_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Takes the same path as the open button, so double-clicking a non-floor node does
            // nothing.
            if (tv.SelectedItem is TreeNodeItem item)
            {
                if (item.Item is MFloor floor)
                {
                    DoSomething(floor);
                }
            }
        }
    }
}
