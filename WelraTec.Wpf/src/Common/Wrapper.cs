/*
 * Stores a result object on any UI element as an attached dependency property holding a
 * Data.DataWrapper. Extension methods read and write that wrapper directly, or unwrap it to its
 * Parameter or a typed value. The Set methods wrap a raw value first.
 */
using System.Windows;

namespace WelraTec.Wpf.Common
{
    /// <summary>
    /// 结果消息
    /// </summary>
    public class ResultMessage
    {
        /// <summary>
        /// 获取结果消息
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static Data.DataWrapper GetResult(DependencyObject obj)
        {
            // The property is registered with type DataWrapper and a default of null, so this
            // returns null until a result has been set.
            return obj.GetValue(ResultProperty) as Data.DataWrapper;
        }
        /// <summary>
        /// 设置结果消息
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetResult(DependencyObject obj, Data.DataWrapper value)
        {
            obj.SetValue(ResultProperty, value);
        }

        /// <summary>
        /// 通用消息包
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.RegisterAttached("Result", typeof(Data.DataWrapper), typeof(ResultMessage), new PropertyMetadata(null));
    }

    /// <summary>
    /// 结果消息扩展
    /// </summary>
    public static class ResultMessageExtension
    {
        /// <summary>
        /// 获取结果
        /// </summary>
        /// <param name="baseWindow"></param>
        /// <returns></returns>
        public static Data.DataWrapper GetResult(this UIElement baseWindow)
        {
            // Forwards to the attached property accessor, so ResultMessage.GetResult and this
            // extension read the same stored value.
            return ResultMessage.GetResult(baseWindow);
        }

        /// <summary>
        /// 设置结果
        /// </summary>
        /// <param name="baseWindow"></param>
        /// <param name="wrapper"></param>
        public static void SetResult(this UIElement baseWindow, Data.DataWrapper wrapper)
        {
            ResultMessage.SetResult(baseWindow, wrapper);
        }

        /// <summary>
        /// 获取妆谕参数
        /// </summary>
        /// <param name="baseWindow"></param>
        /// <returns></returns>
        public static object GetRealResult(this UIElement baseWindow)
        {
            // When nothing has been stored, null is returned here rather than an exception being
            // thrown.
            var result = ResultMessage.GetResult(baseWindow);
            if (result == null)
            {
                return null;
            }
            return result.Parameter;
        }
        /// <summary>
        /// 获取妆谕参数
        /// </summary>
        /// <param name="baseWindow"></param>
        /// <returns></returns>
        public static T GetRealResult<T>(this UIElement baseWindow)
        {
            var result = ResultMessage.GetResult(baseWindow);
            if (result == null)
            {
                // For value types this yields the type default, for example 0 for int, so an unset
                // result cannot be told apart from a stored zero.
                return default(T);
            }
            return result.GetValue<T>();
        }
        /// <summary>
        /// 设置准予参数
        /// </summary>
        /// <param name="baseWindow"></param>
        /// <param name="realValue"></param>
        public static void SetRealResult(this UIElement baseWindow, object realValue)
        {
            // A new wrapper is created on every call, which replaces any result already stored on
            // the element.
            var wrapper = new Data.DataWrapper(realValue);
            ResultMessage.SetResult(baseWindow, wrapper);
        }
        /// <summary>
        /// 设置准予参数
        /// </summary>
        /// <param name="baseWindow"></param>
        /// <param name="realValue"></param>
        public static void SetRealResult<T>(this UIElement baseWindow, T realValue)
        {
            // The cast to object makes the non-generic overload the better match. Without it, the
            // call would bind to this generic method again and recurse forever. Value types are
            // boxed here.
            SetRealResult(baseWindow, (object)realValue);
        }
    }
}
