using System.Collections.Generic;
using System.ComponentModel;

namespace WPfPointInfo.InfoProperty
{
    /// <summary>
    /// A node of the info-point tree: a category (Value is its text) or an info point (Value is
    /// the point's value). Setting a different Value raises PropertyChanged.
    /// </summary>
    public class BasePropertyItem : INotifyPropertyChanged
    {
        private object m_Value;

        public object Value
        {
            get { return m_Value; }
            set
            {
                if (Equals(m_Value, value))
                    return;
                var oldValue = m_Value;
                m_Value = value;
                OnValueChanged(oldValue, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public List<ItemProperty> Children { get; } = new List<ItemProperty>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnValueChanged(object oldValue, object newValue)
        {
        }
    }
}
