using System.ComponentModel;

namespace WPG.Data
{
    /// <summary>
    /// Base of everything the grid shows: raises PropertyChanged so that the editors bound to an
    /// item follow changes made in code.
    /// </summary>
    public abstract class Component : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
