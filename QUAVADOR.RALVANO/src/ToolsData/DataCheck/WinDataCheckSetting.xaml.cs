/*
 * A modal dialog that collects what a data check run needs. It lists the supplied check items,
 * selects the first project tree node and proposes a desktop .xlsx path built from the current
 * project and the check type's display text. OK is accepted only when a building is selected in
 * the shared project tree and at least one item is checked. The caller then calls GetCheckContext
 * to get the building id, save path and template path. Check items are toggled in place, so the
 * caller's list objects reflect what the user chose.
 */
using QUAVADOR.DotNetUtils.Extend;
using static WelraTec.SystemExtensions.EnumExtensions;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using static QUAVADOR.RALVANO.Common.RALVANOControl;

namespace QUAVADOR.RALVANO.ToolsData.DataCheck
{
    /// <summary>
    /// WinDataCheckSetting.xaml 的交互逻辑
    /// </summary>
    public partial class WinDataCheckSetting : Window, INotifyPropertyChanged
    {
        private CheckType m_CheckType;
        /// <summary>
        /// 项目名称集合
        /// </summary>
        private ObservableCollection<TreeNodeItem> m_ProjectList;
        private string m_SavePath;
        private string m_OFImage;

        public WinDataCheckSetting(List<ICheckBase> checkItems, CheckType checkType)
        {       
            InitializeComponent();
            // This must be stored before Init, which uses it to build the default file name.
            m_CheckType = checkType;
            myListbox.ItemsSource = checkItems;
            Init();
            // It is assigned after Init, so bindings first read the finished values; OFImage
            // raises no change notification and relies on this.
            this.DataContext = this;
        }

        private void Init()
        {
            // This is the shared tree's own Children collection, so selecting a node here also
            // changes the tree's selection.
            this.ProjectList = Common.RALVANOControl.ProjectTree.Children;
            if (this.ProjectList.FirstOrDefault() != null)
                this.ProjectList.FirstOrDefault().IsSelected = true;

            // For example, with ProjectCur "P1" and display text "X", the default is
            // Desktop\P1X检查结果.xlsx.
            SavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
            string.Format("{0}{1}检查结果.xlsx", ProjectCur,this.m_CheckType.GetDisplay()));
            OFImage = Common.CommonTool.GetBtnImagePath(SavePath);

        }

        /// <summary>
        /// 项目集合
        /// </summary>
        public ObservableCollection<TreeNodeItem> ProjectList
        {
            get { return this.m_ProjectList; }
            set { this.m_ProjectList = value; }
        }

        public string SavePath
        {
            get { return m_SavePath; }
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
        private void SelectFile_Click(object sender, RoutedEventArgs e)
        {
            // The current path is passed as the starting point, and the returned value replaces
            // it; the setter notifies the bound text.
            SavePath = DCRExport.GetExportPath(SavePath);
        }

        private void ButtonNext_OnClick(object sender, RoutedEventArgs e)
        {
            if (this.CanExecute())
            {
                // When validation fails, DialogResult is left unset, so the dialog stays open.
                this.DialogResult = true;
            }
        }

        private bool CanExecute()
        {
            // 1、建筑id不可以为空
            bool re = DataArrange.DalProjectTree.GetSelectedBuilding()?.Id != null;
            // Both a missing selected building and a null Id fail this check.
            if (!re)
            {
                MessageBox.Show("请选择需要检查的建筑");
                // Reselecting the first project steers the user back to the tree.
                if (this.ProjectList.FirstOrDefault() != null)
                    this.ProjectList.FirstOrDefault().IsSelected = true;
                return false;
            }
            // 2、至少选择一项

            var checkItems = this.myListbox.ItemsSource as List<ICheckBase>;
            // Any returns false for an empty list, so with no items the dialog cannot be accepted.
            re = checkItems.Any(t => t.RIsChecked);
            if (!re)
            {
                MessageBox.Show("请至少选择一个检查项");
            }
            return re;
        }

        public CheckContext GetCheckContext()
        {
            CheckContext checkContext = new CheckContext();
            // The building id is read again at call time, so it reflects the selection when this
            // method runs.
            checkContext.BuildingId = DataArrange.DalProjectTree.GetSelectedBuilding()?.Id;
            checkContext.SavePath = this.SavePath;
            checkContext.TemplatePath = CheckOperation.GetSaveTemplatePath(m_CheckType);

            return checkContext;
        }

        private void CheckItemInverse_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var checkItems = this.myListbox.ItemsSource as List<ICheckBase>;
            if(checkItems != null)
                foreach(var item in checkItems)
                {
                    // Read-only items keep their state, while the rest flip. For example, checked
                    // A, unchecked B and checked read-only C become unchecked A, checked B and
                    // checked C.
                    if (!item.RIsReadOnly)
                    {
                        item.RIsChecked = !item.RIsChecked;
                    }
                }
        }
    }
}
