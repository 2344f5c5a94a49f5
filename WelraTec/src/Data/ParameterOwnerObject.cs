/*
 * Stores per-instance values for ParameterProperty objects in a dictionary keyed by the key the
 * property creates for the runtime type. GetValue returns a stored value when present and
 * otherwise asks ParameterProperty.GetValue for that type. SetValue checks the value through the
 * property before storing it.
 */
using System;
using System.Collections.Generic;

namespace WelraTec.Data
{
    /// <summary>
    /// 自描述的可定义参数的对象属性，继承该类方便属性
    /// </summary>
    public class ParameterOwnerObject
    {
        /// <summary>
        /// 重写的字典
        /// </summary>
        private Dictionary<string, object> m_DicValue = new Dictionary<string, object>();

        /// <summary>
        /// 获取属性的值
        /// </summary>
        /// <param name="property">属性对象</param>
        /// <returns>属性的值</returns>
        public virtual object GetValue(ParameterProperty property)
        {
            var curType = this.GetType();
            var key = property.CreateKey(curType);
            object curValue;
            if (m_DicValue.TryGetValue(key, out curValue))
            {
                return curValue;
            }
            // The fallback result is returned but not stored, so later reads repeat the lookup
            // until SetValue is called.
            ParameterProperty.GetValue(property, curType, out curValue);
            return curValue;
        }

        /// <summary>
        /// 设置属性的值
        /// </summary>
        /// <param name="property">属性对象</param>
        /// <param name="value">值</param>
        public virtual void SetValue(ParameterProperty property, object value)
        {
            // A rejected value throws before the dictionary is touched, so any earlier stored
            // value stays in place.
            if (!property.IsValidValue(value))
            {
                throw new ArgumentException("值类型不匹配");
            }
            var curType = this.GetType();
            var key = property.CreateKey(curType);
            m_DicValue[key] = value;
        }
    }
}
