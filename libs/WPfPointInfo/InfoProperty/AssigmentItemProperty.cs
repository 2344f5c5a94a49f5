using System;
using System.Collections.Generic;

namespace WPfPointInfo.InfoProperty
{
    /// <summary>
    /// An info point whose value is chosen: the editable value, with the read-only values of the
    /// merged records as AlternativeProperties.
    /// </summary>
    public class AssigmentItemProperty : ItemProperty
    {
        public List<ItemProperty> AlternativeProperties { get; } = new List<ItemProperty>();

        public event EventHandler<PropertyValueChangedEventArgs> PropertyValueChanged;

        protected override void OnValueChanged(object oldValue, object newValue)
        {
            PropertyValueChanged?.Invoke(this, new PropertyValueChangedEventArgs(oldValue, newValue));
        }
    }
}
