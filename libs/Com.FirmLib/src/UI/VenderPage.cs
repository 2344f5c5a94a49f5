/*
 * Lays out a vendor grid above a tab control and ties them together. Selecting a vendor runs every
 * registered tab loader with it, and each tab's save writes its rows for that vendor, then reloads
 * them. Subclasses add tabs and buttons in their constructors. The first Loaded event fills the
 * shared project list, loads the vendors, and selects the vendor and tab given to Open. Every
 * button action and the initial load run through Run, which turns exceptions into message boxes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Com.FirmLib.Bll;
using Com.FirmLib.Entity;
using WelraTec.DataFramework;

namespace Com.FirmLib.UI
{
    /// <summary>
    /// The management page of one kind of vendor: the vendors in an editable grid (new rows at
    /// the bottom; 保存 stores every row), and below it tabs with the selected vendor's records,
    /// each an editable grid with its own 保存. A project column is a choice among the vendor
    /// library's projects. Errors of a load or a save are shown in a message box.
    /// </summary>
    public abstract class VenderPage : UserControl
    {
        private readonly VenderBll m_Bll;
        private readonly DataGrid m_Venders;
        private readonly TabControl m_Tabs = new TabControl();
        /// <summary>
        /// Holds one loader per tab, called in tab order with the selected vendor. A null vendor
        /// clears that tab's grid.
        /// </summary>
        private readonly List<Action<VenderItem>> m_Loaders = new List<Action<VenderItem>>();
        /// <summary>
        /// Every project combo column shares this collection; items are added to it rather than
        /// replacing it, so columns built before Load still see the projects.
        /// </summary>
        private readonly ObservableCollection<ProjectItem> m_Projects = new ObservableCollection<ProjectItem>();
        /// <summary>
        /// Loaded can fire again each time the control re-enters a visual tree; this flag keeps
        /// Load to a single run.
        /// </summary>
        private bool m_Loaded;
        private string m_OpenId;
        private string m_OpenTab;

        protected VenderPage(VenderBll bll, string idKey)
        {
            m_Bll = bll;
            IdKey = idKey;

            m_Venders = CreateGrid(("VenderName", "名称"), ("Website", "网址"));
            m_Venders.SelectionChanged += (s, e) =>
            {
                // SelectionChanged is a bubbling routed event, so this check keeps selection
                // changes raised inside the grid from reloading the tabs.
                if (e.OriginalSource == m_Venders)
                    Run(() => m_Loaders.ForEach(load => load(Current)));
            };
            var venders = WithToolbar(m_Venders, out var toolbar);
            AddButton(toolbar, "保存", SaveVenders);

            var layout = new Grid();
            // Two equal star rows: vendors on top and tabs below; the vendor panel stays in row 0
            // by default.
            layout.RowDefinitions.Add(new RowDefinition());
            layout.RowDefinitions.Add(new RowDefinition());
            layout.Children.Add(venders);
            Grid.SetRow(m_Tabs, 1);
            layout.Children.Add(m_Tabs);
            Content = layout;

            // Loading waits for the first display rather than running in the constructor. By then
            // the subclass has added its tabs and Open has set the vendor and tab to show.
            Loaded += (s, e) =>
            {
                if (m_Loaded) return;
                m_Loaded = true;
                Run(Load);
            };
        }

        /// <summary>
        /// The key of FirmLibPost.StartWindow's args that holds the vendor to open at.
        /// </summary>
        public string IdKey { get; }

        /// <summary>
        /// Null when nothing is selected, and also when the new-row placeholder is selected, since
        /// that placeholder is not a VenderItem.
        /// </summary>
        protected VenderItem Current => m_Venders.SelectedItem as VenderItem;

        internal void Open(string venderId, string tab)
        {
            m_OpenId = venderId;
            m_OpenTab = tab;
        }

        private void Load()
        {
            foreach (var project in BllFactory<ProjectBll>.Instance.GetItems())
                m_Projects.Add(project);
            LoadVenders();
            var tabs = m_Tabs.Items.OfType<TabItem>().ToList();
            // Tags come from AddTab's tag argument. With no match, such as a path naming only the
            // page, the first tab is chosen.
            m_Tabs.SelectedItem = tabs.FirstOrDefault(t => (string)t.Tag == m_OpenTab) ?? tabs.FirstOrDefault();
        }

        /// <summary>
        /// Selecting the vendor m_OpenId loads the tabs.
        /// </summary>
        private void LoadVenders()
        {
            var items = new ObservableCollection<VenderItem>(m_Bll.GetItems());
            m_Venders.ItemsSource = items;
            // Selecting a vendor raises SelectionChanged and so runs the tab loaders. When no
            // vendor has m_OpenId, nothing is selected.
            m_Venders.SelectedItem = items.FirstOrDefault(v => v.VenderId == m_OpenId);
        }

        private void SaveVenders()
        {
            m_Venders.CommitEdit(DataGridEditingUnit.Row, true);
            // Every row is saved, whether changed or not. If a save throws partway through, Run
            // stops the loop: earlier rows are stored, later ones are not, and no reload happens.
            foreach (var item in (IEnumerable<VenderItem>)m_Venders.ItemsSource)
                m_Bll.Save(item);
            // The selection is carried across the reload by id, because the reload builds new
            // VenderItem objects.
            m_OpenId = Current?.VenderId;
            LoadVenders();
        }

        /// <summary>
        /// Adds a tab of the selected vendor's records: load reads them, save stores one row for
        /// the vendor. tag names the sub-page StartWindow opens at.
        /// </summary>
        protected DataGrid AddTab<T>(string header, string tag, Func<VenderItem, IEnumerable<T>> load,
            Action<VenderItem, T> save, out Panel toolbar, params (string path, string header)[] columns)
        {
            var grid = CreateGrid(columns);
            // Load's result is wrapped in a fresh ObservableCollection so the grid can add rows to
            // it; load is never called with a null vendor.
            m_Loaders.Add(vender => grid.ItemsSource = vender == null ? null : new ObservableCollection<T>(load(vender)));
            var content = WithToolbar(grid, out toolbar);
            AddButton(toolbar, "保存", () =>
            {
                var vender = Current;
                // A vendor without an id has not been stored yet. The check also refuses a grid
                // that was never loaded.
                if (string.IsNullOrEmpty(vender?.VenderId) || grid.ItemsSource == null)
                    throw new InvalidOperationException("请先选择已保存的厂商");
                grid.CommitEdit(DataGridEditingUnit.Row, true);
                foreach (var row in (IEnumerable<T>)grid.ItemsSource)
                    save(vender, row);
                // Reloads after saving so the grid shows the stored records rather than the edited
                // objects.
                grid.ItemsSource = new ObservableCollection<T>(load(vender));
            });
            m_Tabs.Items.Add(new TabItem { Header = header, Tag = tag, Content = content });
            return grid;
        }

        /// <summary>
        /// The tab of the vendor's contact person in each project.
        /// </summary>
        protected void AddLinkerTab(string tag)
        {
            // Each contact row is stamped with the vendor's id and name. m_Bll is the
            // kind-specific VenderBll the subclass passed in.
            AddTab<VenderLinkItem>("项目联系人", tag, v => m_Bll.GetLinkerItems(v.VenderId), (v, row) =>
            {
                row.VenderId = v.VenderId;
                row.VenderName = v.VenderName;
                m_Bll.SaveLinker(row);
            }, out _, ("ProjectId", "项目"), ("LinkerName", "联系人"), ("LinkerPhone", "电话"));
        }

        protected static void AddButton(Panel toolbar, string text, Action click)
        {
            var button = new Button { Content = text, Padding = new Thickness(8, 2, 8, 2), Margin = new Thickness(0, 0, 4, 0) };
            // Clicks go through Run, so any exception from the action, including this class's own
            // validation throws, becomes a message box.
            button.Click += (s, e) => Run(click);
            toolbar.Children.Add(button);
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "厂商库");
            }
        }

        private DataGrid CreateGrid(params (string path, string header)[] columns)
        {
            var grid = new DataGrid
            {
                AutoGenerateColumns = false,
                CanUserAddRows = true,
                CanUserDeleteRows = false,
                SelectionMode = DataGridSelectionMode.Single
            };
            // A column bound to ProjectId becomes a combo box over m_Projects that shows
            // ProjectName and writes ProjectId into the row. Every other column is a text column,
            // and these share the width equally.
            foreach (var (path, header) in columns)
            {
                grid.Columns.Add(path == nameof(ProjectItem.ProjectId)
                    ? new DataGridComboBoxColumn
                    {
                        Header = header,
                        ItemsSource = m_Projects,
                        DisplayMemberPath = nameof(ProjectItem.ProjectName),
                        SelectedValuePath = nameof(ProjectItem.ProjectId),
                        SelectedValueBinding = new Binding(path)
                    }
                    : (DataGridColumn)new DataGridTextColumn
                    {
                        Header = header,
                        Binding = new Binding(path),
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star)
                    });
            }
            return grid;
        }

        private static FrameworkElement WithToolbar(DataGrid grid, out Panel toolbar)
        {
            toolbar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
            // DockPanel's last child fills the remaining space by default, so the grid takes
            // everything below the toolbar.
            DockPanel.SetDock(toolbar, Dock.Top);
            var panel = new DockPanel();
            panel.Children.Add(toolbar);
            panel.Children.Add(grid);
            return panel;
        }
    }
}
