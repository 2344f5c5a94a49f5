/*
 * Draws an indented tree of info points and lets the user set each value directly or by taking one
 * of its merged alternatives. Build recurses through categories with AddRows and makes one row per
 * point with CreatePointRow, whose cells come from CreateEditor. Each editor panel has its item as
 * DataContext, so typing, choosing or taking an alternative all write ItemProperty.Value, whose
 * setter then updates the other bindings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace WPfPointInfo.InfoProperty
{
    /// <summary>
    /// The info-point tree of a merge: each category row opens onto its children; each info point
    /// shows its name, its editable value (a text box, or a choice for "Enum_D1") with the unit,
    /// and its alternatives read-only, each on a button that copies that value into the editable
    /// one. Without a value set in code, ItemsSource follows the DataContext. The rows are
    /// rebuilt when ItemsSource changes or items are added to or removed from it.
    /// </summary>
    public class PointInfoGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(ObservableCollection<ItemProperty>), typeof(PointInfoGrid),
            new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Null until OnApplyTemplate finds a ContentControl named PART_Host; Build does nothing
        /// until then.
        /// </summary>
        private ContentControl m_Host;

        static PointInfoGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PointInfoGrid), new FrameworkPropertyMetadata(typeof(PointInfoGrid)));
        }

        public PointInfoGrid()
        {
            // An empty binding path takes the DataContext itself; if that is not an
            // ObservableCollection<ItemProperty>, the grid shows no rows.
            SetBinding(ItemsSourceProperty, new Binding());
        }

        public ObservableCollection<ItemProperty> ItemsSource
        {
            get { return (ObservableCollection<ItemProperty>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_Host = GetTemplateChild("PART_Host") as ContentControl;
            Build();
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (PointInfoGrid)d;
            // Unhooks the previous collection so that it no longer rebuilds this grid.
            if (e.OldValue is ObservableCollection<ItemProperty> oldItems)
                oldItems.CollectionChanged -= grid.Items_CollectionChanged;
            if (e.NewValue is ObservableCollection<ItemProperty> newItems)
                newItems.CollectionChanged += grid.Items_CollectionChanged;
            grid.Build();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Build();
        }

        private void Build()
        {
            if (m_Host == null)
                return;
            var panel = new StackPanel();
            if (ItemsSource != null)
                AddRows(panel, ItemsSource);
            m_Host.Content = panel;
        }

        private static void AddRows(Panel panel, IEnumerable<ItemProperty> items)
        {
            foreach (var item in items)
            {
                // Items without a Definition are drawn as points. A category's Children list is
                // not observed, so additions to it show only after a rebuild.
                if (item.Definition != null && item.Definition.IsCategory)
                {
                    var children = new StackPanel { Margin = new Thickness(12, 0, 0, 0) };
                    AddRows(children, item.Children);
                    // A category's header is its Value, its text.
                    panel.Children.Add(new Expander { Header = item.Value, IsExpanded = true, Content = children });
                }
                else
                {
                    panel.Children.Add(CreatePointRow(item));
                }
            }
        }

        private static FrameworkElement CreatePointRow(ItemProperty item)
        {
            // Plain ItemProperty items have no alternatives, so their value cell holds just the
            // editor.
            var alternatives = (item as AssigmentItemProperty)?.AlternativeProperties ?? new List<ItemProperty>();

            var row = new Grid { Margin = new Thickness(0, 1, 0, 1) };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140) });
            row.ColumnDefinitions.Add(new ColumnDefinition());

            var name = new TextBlock
            {
                Text = item.Definition?.DisplayName,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            row.Children.Add(name);

            // One equal-width column per value: with two alternatives there are three columns, the
            // editable value first.
            var values = new UniformGrid { Rows = 1, Columns = 1 + alternatives.Count };
            values.Children.Add(CreateEditor(item));
            foreach (var alternative in alternatives)
            {
                var take = new Button
                {
                    Content = CreateEditor(alternative),
                    ToolTip = "采用此值",
                    Margin = new Thickness(4, 0, 0, 0),
                    HorizontalContentAlignment = HorizontalAlignment.Stretch
                };
                // The lambda keeps this iteration's item and alternative. The setter ignores an
                // equal value; otherwise it notifies the bindings and, for an
                // AssigmentItemProperty, raises PropertyValueChanged.
                take.Click += (s, e) => item.Value = alternative.Value;
                values.Children.Add(take);
            }
            Grid.SetColumn(values, 1);
            row.Children.Add(values);
            return row;
        }

        private static FrameworkElement CreateEditor(ItemProperty item)
        {
            // A missing Definition is replaced by a fresh default one, so the flags below can
            // still be read.
            var definition = item.Definition ?? new PropertyDefinition();
            Control editor;
            // A choice list filled from ExtendObject.EnumItems that shows each entry's Name and
            // stores the chosen entry's Value; it is disabled when the point is disabled or
            // read-only.
            if (definition.EditId == "Enum_D1")
            {
                var combo = new ComboBox
                {
                    DisplayMemberPath = "Name",
                    SelectedValuePath = "Value",
                    IsEnabled = definition.Enabled && !definition.ReadOnly
                };
                combo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ExtendObject.EnumItems"));
                combo.SetBinding(Selector.SelectedValueProperty, new Binding(nameof(ItemProperty.Value)));
                editor = combo;
            }
            else
            {
                var text = new TextBox { IsReadOnly = definition.ReadOnly, IsEnabled = definition.Enabled };
                // Writes Value on every keystroke, so each keystroke can raise
                // PropertyValueChanged.
                text.SetBinding(TextBox.TextProperty,
                    new Binding(nameof(ItemProperty.Value)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                editor = text;
            }

            var unit = new TextBlock { Margin = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            unit.SetBinding(TextBlock.TextProperty, new Binding("ExtendObject.Unit"));
            DockPanel.SetDock(unit, Dock.Right);

            // With the item as DataContext, both the editor and the unit bind relative to it; a
            // null ExtendObject leaves the unit empty.
            var panel = new DockPanel { DataContext = item };
            panel.Children.Add(unit);
            // Added last, the editor fills the space the docked unit leaves.
            panel.Children.Add(editor);
            return panel;
        }
    }
}
