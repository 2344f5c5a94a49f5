/*
 * Two IEqualityComparer<T> implementations that wrap a caller-supplied equality delegate, for use
 * by hashing collections and LINQ set operators such as Distinct. They differ only in hashing.
 * EqualityComparer<T> hashes by runtime type, so every object of one type shares a hash and the
 * delegate alone decides equality. EqualityComparerWithHash<T> uses the object's own GetHashCode,
 * so the delegate is consulted only for items whose hashes already match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WelraTec.SystemInterface
{
    /// <summary>
    /// 键值比较基类
    /// </summary>
    public class EqualityComparer<T> : System.Collections.Generic.IEqualityComparer<T>
    {

        private Func<T, T, bool> m_Func;
        /// <summary>
        /// 键值比较基类
        /// </summary>
        /// <param name="func">自定义的比较方法</param>
        public EqualityComparer(Func<T, T, bool> func)
        {
            // A null delegate leaves m_Func unset, and Equals then returns false for every pair,
            // even for the same reference.
            if (func != null)
                m_Func = func;
        }

        /// <summary>
        /// 调用自定义的比较方法比较指定的对象是否相等
        /// </summary>
        /// <param name="x">比较对象</param>
        /// <param name="y">比较对象</param>
        /// <returns>相等返回true,不相等返回false</returns>
        public bool Equals(T x, T y)
        {
            bool result = false;
            if (m_Func != null)
                result = m_Func(x, y);
            return result;
        }

        /// <summary>
        /// 获取指定对象的哈希码
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>返回指定对象哈希码</returns>
        public int GetHashCode(T obj)
        {
            // Every value of one runtime type, such as two different strings, yields the same
            // hash, so sets and dictionaries fall back to calling the delegate on each candidate
            // of that type.
            return obj.GetType().GetHashCode();
        }
    }
    public class EqualityComparerWithHash<T> : System.Collections.Generic.IEqualityComparer<T>
    {

        private Func<T, T, bool> m_Func;
        /// <summary>
        /// 键值比较基类
        /// </summary>
        /// <param name="func">自定义的比较方法</param>
        public EqualityComparerWithHash(Func<T, T, bool> func)
        {
            if (func != null)
                m_Func = func;
        }

        /// <summary>
        /// 调用自定义的比较方法比较指定的对象是否相等
        /// </summary>
        /// <param name="x">比较对象</param>
        /// <param name="y">比较对象</param>
        /// <returns>相等返回true,不相等返回false</returns>
        public bool Equals(T x, T y)
        {
            bool result = false;
            if (m_Func != null)
                result = m_Func(x, y);
            return result;
        }

        /// <summary>
        /// 获取指定对象的哈希码
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>返回指定对象哈希码</returns>
        public int GetHashCode(T obj)
        {
            // The delegate must treat as equal only objects whose GetHashCode values match,
            // otherwise hashing collections never pass them to it.
            return obj.GetHashCode();
        }
    }
}
