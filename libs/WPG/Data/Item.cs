namespace WPG.Data
{
    /// <summary>
    /// A named entry of the grid: a single property or a composite of items.
    /// </summary>
    public abstract class Item : Component
    {
        private string m_Name;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; OnPropertyChanged(nameof(Name)); }
        }
    }
}
