/*
 * A double-ended queue backed by a List<T>. The head operations work at index 0 and the tail
 * operations at the last index, so items added at either end form one ordered sequence that
 * enumeration walks from head to tail.
 */
using System.Collections.Generic;

namespace WelraTec.Data
{
    /// <summary>
    /// 首尾队列
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class HeadTailQueue<T> : IEnumerable<T>
    {
        private readonly List<T> m_List;
        /// <summary>
        /// 构造首尾队列
        /// </summary>
        public HeadTailQueue()
        {
            this.m_List = new List<T>();
        }
        /// <summary>
        /// 新增头信息
        /// </summary>
        /// <param name="item"></param>
        public void PushHead(T item)
        {
            // Inserting at index 0 shifts every element, so head pushes and pops take time
            // proportional to Count, while tail operations do not.
            m_List.Insert(0, item);
        }

        /// <summary>
        /// 查看头信息
        /// </summary>
        /// <returns></returns>
        public T PeekHead()
        {
            // Peeking or popping at either end of an empty queue throws
            // ArgumentOutOfRangeException, so callers check IsEmpty first.
            return m_List[0];
        }

        /// <summary>
        /// 弹出头信息
        /// </summary>
        /// <returns></returns>
        public T PopHead()
        {
            T retValue = m_List[0];
            m_List.RemoveAt(0);
            return retValue;
        }

        /// <summary>
        /// 新增尾信息
        /// </summary>
        /// <param name="item"></param>
        public void EnTail(T item)
        {
            this.m_List.Add(item);
        }

        /// <summary>
        /// 查看队列中的尾部信息
        /// </summary>
        /// <returns></returns>
        public T PeekTail()
        {
            // On an empty queue, Count - 1 is -1, which the list indexer rejects.
            return m_List[this.Count - 1];
        }

        /// <summary>
        /// 取出队列中的尾
        /// </summary>
        /// <returns></returns>
        public T DenTail()
        {
            int curIdx = this.Count - 1;
            T retValue = m_List[curIdx];
            m_List.RemoveAt(curIdx);
            return retValue;
        }

        /// <summary>
        /// 获取队列的数量
        /// </summary>
        public int Count
        {
            get
            {
                return m_List.Count;
            }
        }

        /// <summary>
        /// 获取一个值，该值指示当前队列是否为空
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.Count == 0;
            }
        }

        /// <summary>
        /// Both enumerators come straight from the list, so changing the queue during a foreach
        /// makes the next MoveNext throw InvalidOperationException.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
    }
}
