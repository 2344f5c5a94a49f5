/*
 * Turns a CompositeItem into an editing form that is rebuilt from scratch each time. A new
 * Instance and any change to its Items collection both lead to Build, which replaces the whole
 * panel in the template's PART_Host. Nothing is drawn until OnApplyTemplate has found that host,
 * and it then builds once itself. Each editor gets its Property as DataContext, so edits travel
 * through bindings, not through the grid.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using WPG.Data;
using WPG.UserControls;

namespace WPG
{
    /// <summary>
    /// Lists the Property items of the CompositeItem set as Instance, grouped by Category (groups
    /// and rows in the order they were added), one row each: the name, then the editor chosen by
    /// PropertyType. Edits go into Property.Value. The rows are rebuilt when Instance changes or
    /// items are added to or removed from it.
    /// </summary>
    public class PropertyGrid : Control
    {
        public static readonly DependencyProperty InstanceProperty = DependencyProperty.Register(
            nameof(Instance), typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, OnInstanceChanged));

        /// <summary>
        /// Null until the template is applied, or when the template has no ContentControl named
        /// PART_Host; Build does nothing while it is null.
        /// </summary>
        private ContentControl m_Host;

        static PropertyGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyGrid), new FrameworkPropertyMetadata(typeof(PropertyGrid)));
        }

        public object Instance
        {
            get { return GetValue(InstanceProperty); }
            set { SetValue(InstanceProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_Host = GetTemplateChild("PART_Host") as ContentControl;
            Build();
        }

        private static void OnInstanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (PropertyGrid)d;
            // Detaches from the previous item so that its later collection changes no longer
            // rebuild this grid.
            if (e.OldValue is CompositeItem oldItem)
                oldItem.Items.CollectionChanged -= grid.Items_CollectionChanged;
            if (e.NewValue is CompositeItem newItem)
                newItem.Items.CollectionChanged += grid.Items_CollectionChanged;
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
            // Anything other than a CompositeItem gives an empty panel; entries of Items that are
            // not Property, such as nested composites, are skipped.
            var properties = (Instance as CompositeItem)?.Items.OfType<Property>() ?? Enumerable.Empty<Property>();

            // Properties without a Category are grouped under an empty header.
            foreach (var group in properties.GroupBy(p => p.Category ?? string.Empty))
            {
                var rows = new Grid();
                rows.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
                rows.ColumnDefinitions.Add(new ColumnDefinition());

                foreach (var property in group)
                {
                    rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // The row just added: 0 for the group's first property, 1 for the next.
                    var row = rows.RowDefinitions.Count - 1;

                    // The name is copied, not bound, so renaming a Property shows only after the
                    // next rebuild.
                    var name = new TextBlock
                    {
                        Text = property.Name,
                        Margin = new Thickness(4, 2, 4, 2),
                        VerticalAlignment = VerticalAlignment.Center,
                        TextWrapping = TextWrapping.Wrap
                    };
                    Grid.SetRow(name, row);
                    rows.Children.Add(name);

                    var editor = CreateEditor(property);
                    // Makes the bindings made in CreateEditor and in the PropertyEditor controls
                    // resolve against this Property.
                    editor.DataContext = property;
                    editor.Margin = new Thickness(0, 1, 2, 1);
                    Grid.SetRow(editor, row);
                    Grid.SetColumn(editor, 1);
                    rows.Children.Add(editor);
                }

                panel.Children.Add(new Expander { Header = group.Key, IsExpanded = true, Content = rows });
            }

            m_Host.Content = panel;
        }

        private static FrameworkElement CreateEditor(Property property)
        {
            switch (property.PropertyType)
            {
                // Checked before the enum case; the type is created through its public
                // parameterless constructor, and the grid does not apply IsReadOnly to it.
                case Type type when typeof(FrameworkElement).IsAssignableFrom(type):
                    return (FrameworkElement)Activator.CreateInstance(type);

                case Type type when type.IsEnum:
                    // Read-only disables the whole list; the selection matches only when Value
                    // holds a value of this enum type.
                    var combo = new ComboBox { ItemsSource = Enum.GetValues(type), IsEnabled = !property.IsReadOnly };
                    combo.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(Property.Value)));
                    return combo;

                // Link text for ItemClickAction plus a button for ExtendClickAction.
                case "All_HyperLink":
                    return new PropertyEditor(link: true, button: true);

                default:
                    // Text edits reach Value as a string, by default once the box loses focus.
                    var text = new TextBox { IsReadOnly = property.IsReadOnly };
                    text.SetBinding(TextBox.TextProperty, new Binding(nameof(Property.Value)));
                    return text;
            }
        }
    }
}
