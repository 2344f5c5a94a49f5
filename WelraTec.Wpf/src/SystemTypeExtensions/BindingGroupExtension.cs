/*
 * Pushes each binding expression in a BindingGroup to its source one at a time, by calling
 * UpdateSource on each one individually.
 */
using System.Windows.Data;

namespace WelraTec.Wpf.SystemTypeExtensions
{
    /// <summary>
    /// BindingGroupExtension
    /// </summary>
    public static class BindingGroupExtension
    {
        public static void UpdateSourceForEach(this BindingGroup bg)
        {
            foreach(BindingExpressionBase bb in bg.BindingExpressions)
            {
                bb.UpdateSource();
            }
        }
    }
}
