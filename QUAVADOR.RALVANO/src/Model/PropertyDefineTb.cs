/*
 * Holds the info-point definitions of one object type, keyed by code, as a list of items. Each
 * item describes a point's name, category, unit, input type, matching edit control, enum source
 * and visibility.
 */
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 一类对象（按编码）的信息点定义
    /// </summary>
    public class PropertyDefineTb
    {
        public PropertyDefineTb(string code)
        {
            Code = code;
        }

        public string Code { get; set; }

        /// <summary>
        /// Get-only and created empty, so callers add definitions to this list and never replace
        /// it.
        /// </summary>
        public List<PropertyDefineItem> PropertyDefineItems { get; } = new List<PropertyDefineItem>();
    }

    /// <summary>
    /// 信息点定义，由平台的定义按属性名填写
    /// </summary>
    public class PropertyDefineItem
    {
        /// <summary>
        /// The info-point's code name, kept next to its display Name.
        /// </summary>
        public string CodeName { get; set; }

        public string Name { get; set; }

        public string Category { get; set; }

        public string SubCategory { get; set; }

        public string Unit { get; set; }

        /// <summary>
        /// 平台的输入方式编码，如A1、D1
        /// </summary>
        public string InputType { get; set; }

        /// <summary>
        /// 输入方式对应的编辑控件
        /// </summary>
        public string CollectionCmptCode { get; set; }

        public string Classification { get; set; }

        /// <summary>
        /// Defaults to shown; an item is hidden only when this is set to false.
        /// </summary>
        public bool IsShow { get; set; } = true;

        /// <summary>
        /// 枚举值的来源（JSON）
        /// </summary>
        public string EnumSource { get; set; }
    }
}
