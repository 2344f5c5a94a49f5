/*
 * Copies an object by calling object.MemberwiseClone through reflection.
 */
using System.Reflection;

namespace WelraTec.SystemExtensions
{
    /// <summary>
    /// 引用类型扩展方法
    /// </summary>
    public static class RefObjectExtensions
    {
        /// <summary>
        /// 浅度克隆对象，对象内部找到的引用也会进行克隆
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T Clone<T>(this T obj)
        {
            var type = typeof(object);
            var methodInfo = type.GetMethod("MemberwiseClone",
                                             BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            // MemberwiseClone is shallow: fields are copied, and the objects they refer to are
            // shared, not cloned.
            return (T)methodInfo.Invoke(obj, null);
        }
    }
}
