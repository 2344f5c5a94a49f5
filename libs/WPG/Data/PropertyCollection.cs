namespace WPG.Data
{
    /// <summary>
    /// The property set of one record, as built for the grid.
    /// </summary>
    public class PropertyCollection : CompositeItem
    {
    }
}
