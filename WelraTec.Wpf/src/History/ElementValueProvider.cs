/*
 * Base class for objects that read and write one value of a bound WPF element. Each subclass names
 * the control type it handles. That type is captured in the constructor and compared by exact type
 * in IsAdapterType, so derived control types do not match.
 */
using WelraTec.Data;
using System;
using System.Windows;

namespace WelraTec.Wpf.History
{
    /// <summary>
    /// 元素值的获取与设置
    /// </summary>
    public abstract class ElementValueProvider : IValueProvider
    {
        public ElementValueProvider()
        {
            // Calls the subclass override during construction; the overrides shown here just
            // return a fixed type.
            RefControlType = GetControlType();
        }

        public abstract object GetValue();

        public abstract void SetValue(object value);

        protected abstract Type GetControlType();

        public void SetAdapterControl(FrameworkElement element)
        {
            RefControl = element;
        }

        public Type RefControlType { get; private set; }

        public FrameworkElement RefControl { get; private set; }

        public bool IsAdapterType(Type type)
        {
            return RefControlType == type;
        }

        public ElementValueProvider Clone()
        {
            // The copy is shallow and keeps the same RefControl until SetAdapterControl rebinds
            // it.
            return MemberwiseClone() as ElementValueProvider;
        }
    }
}
