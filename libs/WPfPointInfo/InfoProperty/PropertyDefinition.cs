using System.Collections.Generic;

namespace WPfPointInfo.InfoProperty
{
    /// <summary>
    /// How a node is shown. EditId picks the editor: "Category_…" marks a category row, "Enum_D1"
    /// a choice among ExtendObject.EnumItems, anything else a text box. Categories lists the
    /// category path of a point; CurrentIndex walks it while the tree is grouped.
    /// </summary>
    public class PropertyDefinition
    {
        public string EditId { get; set; }

        public string ID { get; set; }

        public string DisplayName { get; set; }

        public List<string> Categories { get; private set; } = new List<string>();

        public bool ReadOnly { get; set; }

        public bool Enabled { get; set; } = true;

        public int CurrentIndex { get; private set; }

        public int Level => Categories.Count;

        public void MoveNext()
        {
            CurrentIndex++;
        }

        /// <summary>
        /// A shallow copy: the copy shares the Categories list.
        /// </summary>
        public PropertyDefinition Clone()
        {
            return (PropertyDefinition)MemberwiseClone();
        }

        public static PropertyDefinition CreateCagetoryDefinition()
        {
            return new PropertyDefinition { EditId = "Category_1", ReadOnly = true };
        }

        internal bool IsCategory => EditId != null && EditId.StartsWith("Category");
    }
}
