namespace Com.FirmLib.Entity
{
    /// <summary>
    /// A parameter of a product type, such as MaintainPeriod or ServiceLife.
    /// </summary>
    public class ParameterItem
    {
        public string Code { get; set; }
        public string Value { get; set; }
    }
}
