/*
 * Test window for the property grid. On Loaded it fills InfoGrid with grouped properties that
 * EquipmentCombineUtil builds from two hard-coded equipment identifiers, and it keeps the
 * ungrouped list in m_Items. The button turns m_Items into a JSON object keyed by each
 * EquipmentCombineItem's CodeName and shows it in a message box. CreateDatas builds a synthetic
 * three-level tree with alternatives instead. TestExtend and NameValueItem supply the sample
 * extension data attached to those items.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WPfPointInfo.InfoProperty;

namespace QUAVADOR.RALVANO.ModeInfoEdit
{
    public partial class WinPointInfoTest : Window
    {
        public WinPointInfoTest()
        {
            InitializeComponent();
            // Filling the grid is deferred to Loaded, so InfoGrid exists before its ItemsSource is
            // set.
            this.Loaded += MainWindow_Loaded;
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from building the data propagates unchanged out of the Loaded
                // handler.
                this.InfoGrid.ItemsSource = CreateDatas2();
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Stays null until Loaded has run, and the click handler returns early while it is null.
        /// </summary>
        private List<ItemProperty> m_Items = null;
        private ObservableCollection<ItemProperty> CreateDatas2()
        {
            List<ItemProperty> origins = EquipmentCombineUtil.GetOriginProperties("Eq1101010001e81332ca963711e89c43d5e454f844d7", 
                                                                                  "Eq1101010001e85b5f5b963711e89c435bdbbb608620");
            // The button reads values from this flat origin list rather than from the grouped
            // collection shown in the grid.
            m_Items = origins;

            return new ObservableCollection<ItemProperty>(EquipmentCombineUtil.GetGroupProperties(origins));
        }

        private ObservableCollection<ItemProperty> CreateDatas()
        {
            // Builds 3 top categories with 4 subcategories each and 5 assignment items per
            // subcategory, each item with 2 alternatives: 12 subcategories, 60 items and 120
            // alternatives in all.
            ObservableCollection<ItemProperty> newItems = new ObservableCollection<ItemProperty>();
            //分类
            for (int i = 0; i < 3; i++)
            {
                ItemProperty citem = new ItemProperty()
                {
                    Definition = PropertyDefinition.CreateCagetoryDefinition()
                };
                citem.Value = "分类" + (i + 1);
                //分类
                for (int j = 0; j < 4; j++)
                {
                    ItemProperty citem2 = new ItemProperty()
                    {
                        Definition = PropertyDefinition.CreateCagetoryDefinition()
                    };
                    // Subcategory names restart at 1 under every top category, so the same names
                    // repeat three times.
                    citem2.Value = "分类" + (j + 1);
                    //信息点
                    for (int k = 0; k < 5; k++)
                    {
                        PropertyDefinition definition = new PropertyDefinition()
                        {
                            EditId = "Enum_D1"
                        };
                        AssigmentItemProperty item = new AssigmentItemProperty()
                        {
                            Definition = definition
                        };
                        item.Definition.DisplayName = "信息点" + (k + 1);
                        // Each item's value is its index, so it runs from 0 to 4 within a
                        // subcategory.
                        item.Value = k;
                        item.ExtendObject = new TestExtend();
                        //备选选项
                        for (int n = 0; n < 2; n++)
                        {
                            var pdef = definition.Clone();
                            // Alternatives are made read-only and disabled through their own
                            // definition object pdef.
                            pdef.ReadOnly = true;
                            pdef.Enabled = false;
                            ItemProperty adItem = new ItemProperty()
                            {
                                Definition = pdef,
                            };

                            // n % 2 + 1 yields 1 for n = 0 and 2 for n = 1.
                            adItem.Value = n % 2 + 1;
                            adItem.ExtendObject = new TestExtend();
                            item.AlternativeProperties.Add(adItem);
                        }

                        citem2.Children.Add(item);
                    }

                    citem.Children.Add(citem2);
                }

                newItems.Add(citem);
            }
            return newItems;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            if (m_Items == null)
            {
                return;
            }

            JObject json = new JObject();
            foreach (var item in m_Items)
            {
                // Items without a value are left out of the JSON entirely.
                if (item.Value == null)
                {
                    continue;
                }

                EquipmentCombineItem assing;
                // Only items whose Instance is an EquipmentCombineItem contribute. JObject.Add
                // throws if two of them share a CodeName.
                if ((assing = item.Instance as EquipmentCombineItem) != null)
                {
                    json.Add(assing.Definition.CodeName, item.Value.ToString());
                }
            }
            MessageBox.Show(json.ToString());
        }

        /// <summary>
        /// Sample extension object that defaults to the unit "m" and two named enum choices with
        /// values "1" and "2".
        /// </summary>
        public class TestExtend
        {
            public string Unit { get; set; }
            public List<NameValueItem> EnumItems { get; set; }

            public TestExtend()
            {
                this.Unit = "m";
                this.EnumItems = new List<NameValueItem>()
                {
                    new NameValueItem() {Name = "第一项", Value="1"},
                    new NameValueItem() {Name = "第二项", Value="2"},
                };
            }
        }

        public class NameValueItem 
        {
            /// <summary>
            /// Lets list controls display the item by its Name, which is null when Name is unset.
            /// </summary>
            public override string ToString()
            {
                return this.Name?.ToString();
            }

            public string Name { get; set; }
            public string Value { get; set; }
        }
    }
}
