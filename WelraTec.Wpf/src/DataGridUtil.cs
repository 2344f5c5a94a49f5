/*
 * Builds DataGrid columns from a list of PropertyDefinition objects. Each visible definition
 * becomes a DataGridContentColumn. The column's binding reaches into a named property collection
 * by the definition's Id and is checked by the definition's ValiateValue, and its content template
 * comes from a CommonTemplateProvider. Each column is both added to the grid and collected into
 * the returned list, so callers know exactly which columns this call added. The shorter overload
 * passes a fresh provider.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using WelraTec.Wpf.Controls;
using WelraTec.Wpf.Controls.DataGridControl;


namespace WelraTec.Wpf
{
    /// <summary>
    /// DataGrid工具类
    /// </summary>
    public static class DataGridUtil
    {
        /// <summary>
        /// 根据定义创建DataGrid列
        /// </summary>
        public static List<DataGridColumn> CreateColumns(this DataGrid dataGrid, List<PropertyDefinition> definitions, string propertyCollectionName, CommonTemplateProvider commonTemplate)
        {
            var columns = new List<DataGridColumn>();
            // A null definition list adds nothing to the grid and yields an empty list.
            if (definitions == null) return columns;
            var templ = commonTemplate ?? new CommonTemplateProvider();
            foreach (var item in definitions)
            {
                if (!item.IsVisible)
                    continue;
                // Builds an indexer path; with collection name "Props" and Id "Age" the path is
                // "Props[Age]", so the binding asks the collection's indexer for the key "Age".
                var bindPath = string.Format("{0}[{1}]", propertyCollectionName, item.Id);
                var bind = new Binding(bindPath);
                // Each edit is validated by attempting a conversion to the definition's
                // PropertyType (see ValiateValue).
                bind.ValidationRules.Add(new CommonValidate(item.ValiateValue));
                var column = new DataGridContentColumn { Binding = bind, Header = item.Name };
                if (string.IsNullOrEmpty(item.ComponmentId))
                {
                    //如果Componemnet没有，使用模板加载器里的默认模板
                    column.ContentTemplate = templ.GetTemplate(item.ExtendObject);
                }
                else
                {
                    //如果有，使用key 获取资源key为参数的模板
                    column.ContentTemplate = templ.GetTemplateByKey(item.ComponmentId);
                }
                column.IsReadOnly = item.IsReadOnly;
                // Every generated column gets the same fixed width of 60, whatever its header.
                column.Width = (DataGridLength)60;
                // Added to the grid and to the result list in the same order as the definitions.
                dataGrid.Columns.Add(column);
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>
        /// 根据定义创建DataGrid列
        /// </summary>
        public static List<DataGridColumn> CreateColumns(this DataGrid dataGrid, List<PropertyDefinition> definitions, string propertyCollectionName)
        {
            return CreateColumns(dataGrid, definitions, propertyCollectionName, new CommonTemplateProvider());
        }
    }
}
