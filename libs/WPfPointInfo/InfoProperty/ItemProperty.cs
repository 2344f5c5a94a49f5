namespace WPfPointInfo.InfoProperty
{
    public class ItemProperty : BasePropertyItem
    {
        public PropertyDefinition Definition { get; set; }

        /// <summary>
        /// Editor data read by name: Unit (shown after the value) and, for "Enum_D1", EnumItems
        /// (items with Name and Value).
        /// </summary>
        public object ExtendObject { get; set; }

        /// <summary>
        /// The caller's object behind the point.
        /// </summary>
        public object Instance { get; set; }
    }
}
