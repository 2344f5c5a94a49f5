/*
 * Visual-tree searches used to check a form's input. HasError walks depth-first from an element
 * and stops at the first element whose Validation.HasError is set. An overload also reports that
 * element. GetSpecifyTypeChildren collects every descendant of a given type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 用于检查界面输入
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The element itself is checked before its children. The walk ends at the first error
        /// found, so later siblings are not visited.
        /// </summary>
        public static bool HasError(this DependencyObject depObject)
        {
            bool result = false;
            // Check content
            if (Validation.GetHasError(depObject))
            {
                result = true;
                return result;
            }
            // Recurse down through sub-elements
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObject); i++)
            {
                DependencyObject childDepObject = VisualTreeHelper.GetChild(depObject, i);
                // Recurse
                if (HasError(childDepObject))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// errorObject ends up as the first element with an error, in depth-first order. Each call
        /// resets it to null first. Because of that, a search that finds nothing leaves it null,
        /// even after recursive calls.
        /// </summary>
        public static bool HasError(this DependencyObject depObject, out DependencyObject errorObject)
        {
            bool result = false;
            errorObject = null;
            // Check content
            if (Validation.GetHasError(depObject))
            {
                result = true;
                errorObject = depObject;
                return result;
            }
            // Recurse down through sub-elements
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObject); i++)
            {
                DependencyObject childDepObject = VisualTreeHelper.GetChild(depObject, i);
                // Recurse
                if (HasError(childDepObject, out errorObject))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        ///  查找所有指定类型的子元素，没找到返回空列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dependencyObject"></param>
        /// <returns></returns>
        public static List<T> GetSpecifyTypeChildren<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            List<T> result = new List<T>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                DependencyObject childDepObject = VisualTreeHelper.GetChild(dependencyObject, i);
                // A matching child is added but not searched further. An element of type T nested
                // inside another T is therefore never collected.
                if (childDepObject is T)
                {
                    result.Add(childDepObject as T);
                }
                else    // 递归查找 
                    result.AddRange(
                        childDepObject.GetSpecifyTypeChildren<T>()
                        );
            }
            return result;
        }
    }
}
