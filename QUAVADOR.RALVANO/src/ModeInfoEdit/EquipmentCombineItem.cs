/*
 * Builds the list of properties whose values differ between two equipment objects, so that one
 * value can be chosen per property. GetCombineItem loads both objects and the property definitions
 * for the first object's class. It keeps each shown property whose two values differ, together
 * with both candidate values. ConvertItemProperty turns each kept item into an editable property
 * with its candidates as read-only alternatives; the property's change event writes the chosen
 * value back to the item. EquipmentCombineUtil runs these two steps, then nests the flat list
 * under category nodes by walking each definition's category path.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using WPfPointInfo.InfoProperty;

namespace QUAVADOR.RALVANO.ModeInfoEdit
{
    /// <summary>
    /// 表示对话框的值
    /// </summary>
    public class EquipmentValueItem
    {
        /// <summary>
        /// 实例
        /// </summary>
        public MRevitEquipBase Instance { get; internal set; }

        /// <summary>
        /// 对话框的值
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// 表示单属性对话框，用于显示和辨别属性是枚举还是文本输入等
    /// </summary>
    public class DefineExtend
    {
        /// <summary>
        /// 初始化<see cref="DefineExtend"/>的新实例
        /// </summary>
        public DefineExtend()
        {
            // Default unit only; GetDefineExtend overwrites it with the definition's unit, even
            // when that unit is null.
            this.Unit = "m";
            this.EnumItems = new List<NameValueItem>();
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 枚举选项
        /// </summary>
        public List<NameValueItem> EnumItems { get;private set; }

        /// <summary>
        /// Copies the unit, and fills EnumItems only when the edit code is Enum_D1, reading the
        /// EnumSource JSON array of code/name objects. Example: [{"code":1,"name":"Open"}] gives
        /// one item with Name "Open" and Value "1".
        /// </summary>
        public static DefineExtend GetDefineExtend(PropertyDefineItem define)
        {
            DefineExtend result = new DefineExtend();
            result.Unit = define.Unit;

            //如果是:Enum_D1
            if (define.CollectionCmptCode == "Enum_D1")
            {
                // Any exception here is swallowed, such as bad JSON, a non-object element, or a
                // duplicate code rejected by Dictionary.Add. Items are copied only after the whole
                // array is read, so EnumItems then stays empty rather than half filled.
                try
                {
                    //取选项数据
                    var arr = Newtonsoft.Json.Linq.JArray.Parse(define.EnumSource);
                    Dictionary<int, string> dict = new Dictionary<int, string>();

                    foreach (Newtonsoft.Json.Linq.JObject item in arr)
                    {
                        int code = item["code"].ToInt();
                        string name = (string)item["name"];
                        dict.Add(code, name);
                    }

                    foreach (var item in dict)
                    {
                        result.EnumItems.Add(new NameValueItem
                        {
                            Name = item.Value,
                            Value = item.Key.ToString()
                        });
                    }
                    
                }
                catch (Exception)
                {
                }

            }
            return result;
        }
    }

    public class NameValueItem
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            // The display text is the name alone, or null when Name is unset.
            return this.Name?.ToString();
        }
    }

    /// <summary>
    /// 表示设备属性的单个值项目
    /// </summary>
    public class EquipmentCombineItem
    {
        public EquipmentCombineItem()
        {
            this.TobeSelectedValues = new List<EquipmentValueItem>();
        }

        /// <summary>
        /// 获取或是设置属性定义
        /// </summary>
        public PropertyDefineItem Definition { get; set; }

        /// <summary>
        /// 选中值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 获取待选取值
        /// </summary>
        public List<EquipmentValueItem> TobeSelectedValues { get; private set; }

        /// <summary>
        /// 用于把class属性值转换为项目属性
        /// </summary>
        /// <returns></returns>
        public ItemProperty ConvertItemProperty()
        {
            // Builds one editable property from Definition plus one read-only alternative per
            // candidate. Definition must be set, or the first line throws.
            try
            {
                //获取属性定义
                PropertyDefinition definition = new PropertyDefinition
                {
                    EditId = this.Definition.CollectionCmptCode,
                    ID = this.Definition.CodeName,
                };
                definition.DisplayName = this.Definition.Name;
                var category = Definition.Category;
                // The category path gets a single entry: the Category alone, or
                // "Category-SubCategory" when there is a subcategory, so "Basic" and "Size" give
                // "Basic-Size". GetGroupProperties groups on these entries.
                if (!string.IsNullOrEmpty(Definition.SubCategory))
                {
                    category = category + "-" + Definition.SubCategory;
                }
                definition.Categories.Add(category);

                AssigmentItemProperty property = new AssigmentItemProperty();
                property.Definition = definition;
                // The handler finds its target through property.Instance, which is set just below,
                // and stores each new value in this item's Value, so Value holds the chosen
                // result.
                property.PropertyValueChanged += (pro, args) =>
                {
                    if(property.Instance is EquipmentCombineItem combine)
                    {
                        combine.Value = args.NewValue;
                    }
                };
                property.Instance = this;
                property.Value = "";
                // The unit and the enum options travel in ExtendObject; each alternative below
                // gets its own DefineExtend, built the same way.
                property.ExtendObject = DefineExtend.GetDefineExtend(this.Definition); 


                for (int i = 0; i < this.TobeSelectedValues.Count; i++)
                {
                    var selectedValue = this.TobeSelectedValues[i];

                    //这是用来显示的属性
                    PropertyDefinition tempDefinition = definition.Clone();
                    tempDefinition.ReadOnly = true;
                    tempDefinition.Enabled = false;
                    ItemProperty tempProperty = new ItemProperty();
                    tempProperty.Definition = tempDefinition;
                    tempProperty.Value = selectedValue.Value;
                    tempProperty.ExtendObject = DefineExtend.GetDefineExtend(this.Definition);

                    property.AlternativeProperties.Add(tempProperty);
                }
                return property;
            }
            catch (Exception)
            {
                throw;
            }
           
        }

        /// <summary>
        /// 获取属性合并项
        /// </summary>
        /// <param name="id1">id1</param>
        /// <param name="id2">id2</param>
        /// <returns>属性合并项</returns>
        public static List<EquipmentCombineItem> GetCombineItem(string id1, string id2)
        {
            // Returns one item per shown property whose values differ between the two objects.
            // Each item has exactly two candidates, in the order id1, id2.
            List<EquipmentCombineItem> itemProperties = new List<EquipmentCombineItem>();
            MRevitEquipBase instance1 = CommonConvert.QueryObjectById(id1);
            MRevitEquipBase instance2 = CommonConvert.QueryObjectById(id2);
            // The definition table is picked by the first object's class code and is applied to
            // both objects.
            string className = instance1.EquipClassCode;//类库
            PropertyDefineTb definitions = PEPCodeConvert.GetPropertyDefineTb(className);

            foreach (PropertyDefineItem definition in definitions.PropertyDefineItems)
            {
                if (!definition.IsShow)
                {
                    continue;
                }

                // Properties of classification "2" are kept only in the "现场&安装" subcategory;
                // properties of other classifications pass whatever their subcategory.
                if (definition.SubCategory != "现场&安装"
                    && definition.Classification == "2")
                {
                    continue;
                }
                string key = definition?.CodeName;
                if (key == null)
                {
                    continue;
                }
                var value1 = instance1.CloundJObject.GetValueEx(key);
                var value2 = instance2.CloundJObject.GetValueEx(key);

                // Equal values need no choice and are skipped, so two objects with identical
                // values yield an empty list.
                if (Equals(value1, value2))
                {
                    continue;
                }

                EquipmentCombineItem itemProperty = new EquipmentCombineItem();
                itemProperty.Definition = definition;
                itemProperty.TobeSelectedValues.Add(new EquipmentValueItem { Instance = instance1, Value = value1 });
                itemProperty.TobeSelectedValues.Add(new EquipmentValueItem { Instance = instance2, Value = value2 });

                itemProperties.Add(itemProperty);
            }

            return itemProperties;
        }
    }

    /// <summary>
    /// 表示设备属性的合并项工具
    /// </summary>
    public static class EquipmentCombineUtil
    {
        /// <summary>
        /// 获取组合属性列表
        /// </summary>
        /// <param name="items">属性项列表，应当是<see cref="EquipmentCombineItem"/>类型</param>
        /// <returns>属性列表</returns>
        public static List<ItemProperty> GetGroupProperties(List<ItemProperty> items)
        {
            //聚合出来的properties
            List<ItemProperty> properties = new List<ItemProperty>();

            //取有子数据的
            var hasItems = items.Where(i => i.Definition.CurrentIndex < i.Definition.Level)
                .ToList();

            //按照方法把items聚合
            var groups = hasItems.GroupBy(item =>
            {
                // The key selector both reads the category at CurrentIndex and advances it with
                // MoveNext. GroupBy calls it once per item, so each pass uses up one level of the
                // path. Items that were already at Level were filtered out above and are dropped.
                var category = item.Definition.Categories[item.Definition.CurrentIndex];
                item.Definition.MoveNext();
                return category;
            })
                .ToList();

            //创建聚合
            foreach (var group in groups)
            {

                ItemProperty property = new ItemProperty { Definition = PropertyDefinition.CreateCagetoryDefinition() };
                // Each group becomes a category node whose value is the category text its members
                // share.
                property.Definition.EditId = "Category_2";
                property.Value = group.Key;

                List<ItemProperty> childItems = new List<ItemProperty>();
                foreach (ItemProperty child in group.ToList())
                {
                    // After the advance, items that reached Level become leaves of this node.
                    // Items still below Level are grouped again under this node by the recursive
                    // call.
                    if (child.Definition.CurrentIndex == child.Definition.Level)
                    {
                        property.Children.Add(child);
                    }

                    if (child.Definition.CurrentIndex < child.Definition.Level)
                    {
                        childItems.Add(child);
                    }
                }

                if (childItems.Any())
                {
                    property.Children.AddRange(GetGroupProperties(childItems));
                }

                properties.Add(property);
            }
            return properties;
        }

        /// <summary>
        /// 获取属性列表
        /// </summary>
        /// <param name="id1">id1</param>
        /// <param name="id2">id2</param>
        /// <returns>属性合并项列表</returns>
        public static List<ItemProperty> GetOriginProperties(string id1, string id2)
        {
            // A flat list with one editable property per differing attribute, not yet nested.
            List<EquipmentCombineItem> itemProperties = EquipmentCombineItem.GetCombineItem(id1, id2);
            var ps = (from c in itemProperties select c.ConvertItemProperty()).ToList();
            return ps;
        }



        /// <summary>
        /// 获取属性列表
        /// </summary>
        /// <param name="id1">id1</param>
        /// <param name="id2">id2</param>
        /// <returns>属性合并项列表</returns>
        public static List<ItemProperty> GetProperties(string id1, string id2)
        {
            // Grouping advances CurrentIndex on the definitions of this flat list, so the list is
            // built fresh for each call.
            var itemProperties = GetOriginProperties(id1, id2);
            return GetGroupProperties(itemProperties);
        }
    }
}
