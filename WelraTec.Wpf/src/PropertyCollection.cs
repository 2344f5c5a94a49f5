/*
 * PropertyItem pairs a PropertyDefinition with a changeable value and raises
 * PropertyChanged("Value") on each assignment. PropertyCollection holds such items and finds them
 * by definition Id or by definition reference. CreateCollection builds one item per definition,
 * each holding a clone of its definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 属性值子项
    /// </summary>
    public class PropertyItem : INotifyPropertyChanged
    {
        private object m_Value;

        public PropertyItem(PropertyDefinition definitin)
        {
            // Every item must have a definition; the indexers below read p.Property without a null
            // check.
            if (definitin == null)
                throw new ArgumentNullException("definitin");
            this.Property = definitin;
        }

        public PropertyItem(PropertyDefinition definitin, object value)
            : this(definitin)
        {
            this.Value = value;
        }

        public PropertyDefinition Property { get; private set; }

        public object Value
        {
            get { return m_Value; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set { m_Value = value; RaisePropertyChanged("Value"); }
        }


        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }

    /// <summary>
    /// 属性值定义
    /// </summary>
    public class PropertyCollection : Collection<PropertyItem>
    {
        public PropertyItem this[string propertyId]
        {
            get
            {
                // Linear search; with duplicate Ids the first wins, and an unknown Id yields null.
                // A binding path such as "Props[Age]" arrives here with the string "Age".
                return
                    this.FirstOrDefault(p => p.Property.Id == propertyId);
            }
        }

        public PropertyItem this[PropertyDefinition definition]
        {
            get
            {
                // Compares references, since PropertyDefinition declares no equality of its own.
                // Items built by CreateCollection hold clones, so the original definitions won't
                // match here; look them up by Id or by item.Property.
                return this.FirstOrDefault(p => p.Property == definition);
            }
        }

        /// <summary>
        /// 粒度常量定义创建
        /// </summary>
        public static PropertyCollection CreateCollection(List<PropertyDefinition> definitions)
        {
            var collection = new PropertyCollection();
            // Each definition is shallow-copied, so later changes to the source definitions'
            // properties don't reach the collection, though ValidationMethod and ExtendObject
            // still refer to the same objects.
            definitions.ForEach(c => collection.Add(new PropertyItem(c.Clone())));
            return collection;
        }
    }


}
