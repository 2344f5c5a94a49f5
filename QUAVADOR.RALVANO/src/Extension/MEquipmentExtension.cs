/*
 * Reads an equipment's properties by scanning its CompositeItem.Items in order and returning the
 * first Property that matches; items that are not Property objects are skipped.
 */
using WPG.Data;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.Extension
{
    public static class MEquipmentExtension
    {
        /// <summary>
        /// 得到当前设备的指定属性
        /// </summary>
        /// <param name="codeName">属性的CodeName</param>
        /// <returns>属性值,没找到返回null</returns>
        public static object GetValue(this MRevitEquipBase equipment, string codeName)
        {
            foreach (WPG.Data.Item item in equipment.CompositeItem.Items)
            {
                Property property = item as Property;
                if(property == null) continue;
                PropertyDefineItem define = property.Define as PropertyDefineItem;
                if (define != null && define.CodeName == codeName)
                    return property.Value;
            }

            return null;
        }
        /// <summary>
        /// 得到当前设备的指定属性
        /// </summary>
        /// <param name="codeName">属性的CodeName</param>
        /// <returns>属性值,没找到返回空字符串</returns>
        public static string GetValueString(this MRevitEquipBase equipment, string codeName)
        {
            string value = string.Empty;
            foreach (WPG.Data.Item item in equipment.CompositeItem.Items)
            {
                Property property = item as Property;
                if (property == null) continue;
                PropertyDefineItem define = property.Define as PropertyDefineItem;
                if (define != null && define.CodeName == codeName)
                    return property.Value?.ToString() ?? value;
            }

            return value;
        }
        /// <summary>
        /// 得到当前设备的指定属性
        /// </summary>
        /// <param name="name">属性的Name</param>
        /// <returns></returns>
        public static Property GetProperty(this MRevitEquipBase equipment, string name)
        {
            Property res = null;
            foreach (WPG.Data.Item item in equipment.CompositeItem.Items)
            {
                Property property = item as Property;
                if (property == null) continue;
                if (property.Name == name) return property;
            }

            return res;
        }
    }
}
