/*
 * Reports whether a WPF Window is disposed by reading its non-public IsDisposed property through
 * reflection. The PropertyInfo is cached after the first lookup.
 */
using System.Reflection;
using System.Windows;

namespace CEFSharpWPF
{
    public static class WindowExtension
    {
        private static PropertyInfo m_IsDisposedPropertyInfo;

        public static bool IsDisposed( this Window window )
        {
            if (window == null)
                return true;

            if (m_IsDisposedPropertyInfo == null)
            {
                var windowType = typeof( Window );
                m_IsDisposedPropertyInfo = windowType.GetProperty( "IsDisposed", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            }

            if (m_IsDisposedPropertyInfo != null)
                return (bool)m_IsDisposedPropertyInfo.GetValue( window );

            // A null window and a missing property both count as disposed.
            return true;
        }
    }
}
