/*
 * Lazily creates one instance of T through reflection and caches it, using a parameterless
 * constructor even if it is non-public; when T has none, Instance is null.
 */
using System;
using System.Reflection;


namespace WelraTec.DataFramework
{
    /// <summary>
    /// 业务逻辑层工厂
    /// </summary>
    public sealed class BllFactory<T> where T : class
    {
        /// <summary>
        /// Static fields of a generic class are separate per T, so each BllFactory&lt;T&gt; caches
        /// its own instance.
        /// </summary>
        private static T m_Instance;
        /// <summary>
        /// 获取泛型对象
        /// 
        /// 通过构造函数创建实体的场景： 大量创建 Bll 对象且存在循环引用可能的。
        ///                             构造函数中绝对不能包含循环引用的实例或其它
        ///                             (即不能出现相互引用导致无线循环的情况)
        /// </summary>
        public static T Instance
        {
            get
            {
                // A null result is not cached, so each read retries the lookup.
                if (BllFactory<T>.m_Instance == null) BllFactory<T>.m_Instance = CreateInstance();
                return BllFactory<T>.m_Instance;
            }
        }

        //通过构造函数来创建实例对象
        private static T CreateInstance()
        {
            Type t = typeof(T);
            ConstructorInfo[] ctors = t.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            ConstructorInfo ctor = Array.Find<ConstructorInfo>(ctors, c => c.GetParameters().Length == 0);
            if (ctor != null) return (T)ctor.Invoke(null);

            return null;
        }
    }
}
