/*
 * Extension method that reports whether a Window is disposed by reading Window's "IsDisposed"
 * property through reflection. The PropertyInfo is looked up once and cached in a static field. A
 * null window, or a Window type without such a property, counts as disposed.
 */
using System.Reflection;
using System.Windows;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 窗体扩展
    /// </summary>
    public static class WindowExtension
    {
        private static PropertyInfo m_IsDisposedPropertyInfo;
        /// <summary>
        /// 窗体是否已被释放
        /// </summary>
        public static bool IsDisposed(this Window window)
        {
            if (window == null)
                return true;
            if (m_IsDisposedPropertyInfo == null)
            {
                var type = typeof(Window);
                // Searches both public and non-public instance properties.
                m_IsDisposedPropertyInfo = type.GetProperty("IsDisposed",
         BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            }
            if (m_IsDisposedPropertyInfo != null)
            {
                return (bool)m_IsDisposedPropertyInfo.GetValue(window);
            }
            return true;
        }
    }
}
