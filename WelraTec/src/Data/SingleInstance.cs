/*
 * Provides one lazily created static instance per T. The first Instance read builds T through its
 * parameterless constructor, found by reflection whether public or not, and later reads return the
 * cached object.
 */
using System;

namespace WelraTec.Data
{
    /// <summary>
    /// 单例基类
    /// </summary>
    /// <typeparam name="T">实例类型</typeparam>
    public class SingleInstance<T> where T : new()
    {
        /// <summary>
        /// 单例实例
        /// </summary>
        private static T m_Instance;

        /// <summary>
        /// 获取单例实例
        /// </summary>
        public static T Instance
        {
            get
            {
                // For a value-type T this comparison is always false, so Instance returns
                // default(T) without calling CreateInstance.
                if (m_Instance == null)
                    m_Instance = CreateInstance();
                return m_Instance;
            }
        }

        /// <summary>
        /// 创建实例
        /// </summary>
        /// <returns></returns>
        private static T CreateInstance()
        {
            var curType = typeof(T);
            var ConstructInfo = curType.GetConstructor(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            if (ConstructInfo != null)
                return (T)ConstructInfo.Invoke(null);
            return default(T);
        }
    }
}
