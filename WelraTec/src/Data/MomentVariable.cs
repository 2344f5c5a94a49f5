/*
 * Holds a value that can be read only once. Setting replaces any pending value, and reading takes
 * it, so the next read returns the default until another set. Both accessors lock the queue, so
 * two concurrent readers cannot both receive the same set value.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.Data
{
    /// <summary>
    /// 基于队列实现的瞬时变量
    /// </summary>
    /// <typeparam name="T">变量类型</typeparam>
    public class MomentVariable<T>
    {
        /// <summary>
        /// 内部有集合的默认值
        /// </summary>
        private T m_DefaultValue;

        /// <summary>
        /// 瞬时值队列
        /// </summary>
        private readonly Queue<T> m_Queue = new Queue<T>();

        /// <summary>
        /// 实例化瞬时值
        /// </summary>
        public MomentVariable()
        {
            m_DefaultValue = default(T);
        }

        /// <summary>
        /// 实例化瞬时值
        /// </summary>
        /// <param name="defaultValue">默认值</param>
        public MomentVariable(T defaultValue)
        {
            m_DefaultValue = defaultValue;
        }

        /// <summary>
        /// 获取或设置瞬时值
        /// </summary>
        public T Value
        {
            get
            {
                lock (m_Queue)
                {
                    if (m_Queue.Any())
                    {
                        return m_Queue.Dequeue();
                    }
                    return this.m_DefaultValue;
                }
            }
            set
            {
                lock (m_Queue)
                {
                    // Clearing before enqueueing keeps at most one pending value; for example, set
                    // 1, set 2, read, read gives 2 and then the default.
                    m_Queue.Clear();
                    m_Queue.Enqueue(value);
                }
            }
        }
    }
}
