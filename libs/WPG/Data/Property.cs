using System;

namespace WPG.Data
{
    /// <summary>
    /// One row of the grid. PropertyType picks the editor: a UserControl type of WPG.UserControls,
    /// an enum type, the key "All_HyperLink", or anything else (also null) for a text box. The
    /// editors write into Value and call ItemClickAction/ExtendClickAction with
    /// (this property, Instance).
    /// </summary>
    public class Property : Item
    {
        private object m_Value;

        public Property(object instance)
        {
            Instance = instance;
        }

        /// <summary>
        /// The record the row belongs to; passed as the second argument of the click actions.
        /// </summary>
        public object Instance { get; }

        public string Category { get; set; }

        public object PropertyType { get; set; }

        /// <summary>
        /// The definition the row was made from, kept for the caller.
        /// </summary>
        public object Define { get; set; }

        public bool IsReadOnly { get; set; }

        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; OnPropertyChanged(nameof(Value)); }
        }

        /// <summary>
        /// Run by the row's button.
        /// </summary>
        public Action<object, object> ExtendClickAction { get; set; }

        /// <summary>
        /// Run by the row's link text.
        /// </summary>
        public Action<object, object> ItemClickAction { get; set; }
    }
}
