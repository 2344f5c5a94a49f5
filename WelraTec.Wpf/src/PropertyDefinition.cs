/*
 * Describes one property for dynamic display: its name, the Id used as a lookup key, visibility
 * and read-only flags, type, template id and an extra object. ValiateValue checks whether a value
 * converts to PropertyType, and Clone makes a shallow copy.
 */
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 属性定义
    /// </summary>
    public class PropertyDefinition
    {
        public Func<object, ValidationResult> ValidationMethod;
        public PropertyDefinition()
        {
            // New definitions are visible by default; DataGridUtil skips those that aren't.
            IsVisible = true;
        }
        public string Name { get; set; }

        public string Id { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsVisible { get; set; }

        public int Index { get; set; }

        public Type PropertyType { get; set; }

        public ValidationResult ValiateValue(object value)
        {
            try
            {
                // The converted result is thrown away; only whether ChangeType throws matters. For
                // int, "12" passes and "abc" fails. With no PropertyType the check is against
                // object.
                Convert.ChangeType(value, PropertyType ?? typeof(object));
            }
            catch (Exception)
            {
                return new ValidationResult(false, "类型不匹配");
            }
            return new ValidationResult(true, "");
        }

        public string ComponmentId { get; set; }

        public object ExtendObject { get; set; }

        public PropertyDefinition Clone()
        {
            return this.MemberwiseClone() as PropertyDefinition;
        }
    }
}
