/*
 * Keeps items in a List as an array-backed binary heap, ordered by a key that a delegate pulls
 * from each item. The root is at index 0 and the children of i are at 2i+1 and 2i+2. IsMin decides
 * whether the smallest or the largest key is on top. Insert sifts a new item up; Delete removes
 * the top and sifts the last item down from the root; Init replaces the contents with a copy of a
 * list and heapifies it bottom-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.Data.Heap
{
    public class BinaryHeap<T, KEY> where KEY : IComparable
    {
        Func<T, KEY> m_GetKey;
        IComparer<KEY> m_Comparer;
        List<T> m_Items = new List<T>();

        public BinaryHeap(bool isMin, Func<T, KEY> getKey, IComparer<KEY> comparer)
        {
            this.IsMin = isMin;
            this.m_GetKey = getKey ?? throw new ArgumentNullException(nameof(getKey));
            // The comparer may be null, and Compare then falls back to the key's own CompareTo.
            this.m_Comparer = comparer;
        }

        internal bool IsMin
        {
            get;
            private set;
        }
        int Compare(KEY key1, KEY key2)
        {
            if (m_Comparer != null)
            {
                return m_Comparer.Compare(key1, key2);
            }
            return key1.CompareTo(key2);
        }
        /// <summary>
        /// True when item1 must sit above item2: a smaller key in a min-heap, a larger key in a
        /// max-heap. Equal keys give false, so ties never move.
        /// </summary>
        bool IsComeUp(T item1, T item2)
        {
            var compareResult = Compare(m_GetKey(item1), m_GetKey(item2));
            return IsMin ? compareResult < 0 : compareResult > 0;
        }
        /// <summary>
        /// Mirror of IsComeUp: true when item1 must sit below item2, and also false on equal keys.
        /// </summary>
        public bool IsComeDown(T item1, T item2)
        {
            var compareResult = Compare(m_GetKey(item1), m_GetKey(item2));
            return IsMin ? compareResult > 0 : compareResult < 0;
        }

        /// <summary>
        /// Odd indexes (left children) are bumped to the next even index before halving. For
        /// example 3 becomes 4 and gives 1, 2 gives 0, and 0 gives -1, which ends the sift loops.
        /// </summary>
        int ParentIndex(int index)
        {
            if (index % 2 == 1)
            {
                index++;
            }
            return (index / 2) - 1;
        }

        public int LeftChildIndex(int index)
        {
            return 2 * index + 1;
        }
        public int RightChildIndex(int index)
        {
            return 2 * index + 2;
        }
        /// <summary>
        /// Returns default(T) for an index past the end.
        /// </summary>
        public T GetItem(int index)
        {
            // Lets callers read a right child that may not exist; they check the index against
            // Count before acting on the value.
            if (m_Items.Count <= index)
            {
                return default(T);
            }
            return m_Items[index];
        }
        public void Insert(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            m_Items.Add(item);
            // Uses a hole: each parent that must come down is shifted into the hole, and the item
            // is written once at its final slot. In a min-heap [1,5,3], inserting 2 moves 5 to
            // index 3 and stops under 1, giving [1,2,3,5].
            int currentIndex = m_Items.Count - 1;
            int parentIndex = ParentIndex(currentIndex);
            while (parentIndex >= 0)
            {
                T parentItem = GetItem(parentIndex);
                if (IsComeUp(item, parentItem))
                {
                    m_Items[currentIndex] = parentItem;
                    currentIndex = parentIndex;
                    parentIndex = ParentIndex(currentIndex);
                }
                else
                {
                    break;
                }
            }
            m_Items[currentIndex] = item;
        }

        public T GetTopItem()
        {
            if (m_Items.Count > 0)
            {
                return m_Items[0];
            }
            return default(T);
        }

        /// <summary>
        /// Returns the top item, or default(T) when the heap is empty.
        /// </summary>
        public T Delete()
        {
            T result = GetTopItem();
            if (m_Items.Count == 0)
            {
                return result;
            }
            //将最后一个结点提出来，尝试移动它。
            T lastItem = m_Items.LastOrDefault();
            // The last item is removed and refills the hole left at the root; each child that must
            // rise over it moves up into the hole.
            m_Items.RemoveAt(m_Items.Count - 1);
            int currentIndex = 0;
            //如果有子树
            while (LeftChildIndex(currentIndex) < m_Items.Count)
            {
                int leftChildIndex = LeftChildIndex(currentIndex);
                int rightChildIndex = RightChildIndex(currentIndex);
                T leftChild = GetItem(leftChildIndex);
                T rightChild = GetItem(rightChildIndex);
                // Only a left child exists at this point.
                if (rightChildIndex >= m_Items.Count)
                {
                    if (IsComeDown(lastItem, leftChild))
                    {
                        m_Items[currentIndex] = leftChild;
                        currentIndex = leftChildIndex;
                        continue;
                    }
                    else
                    {
                        m_Items[currentIndex] = lastItem;
                        break;
                    }
                }
                bool leftFormal = IsComeDown(lastItem, leftChild);
                bool rightFormal = IsComeDown(lastItem, rightChild);
                // Both children must rise over lastItem, so the one that must sit higher moves up;
                // on a tie the left one does.
                if (leftFormal && rightFormal)
                {
                    if (IsComeDown(leftChild, rightChild))
                    {
                        m_Items[currentIndex] = rightChild;
                        currentIndex = rightChildIndex;
                    }
                    else
                    {
                        m_Items[currentIndex] = leftChild;
                        currentIndex = leftChildIndex;
                    }
                }
                else if (leftFormal && !rightFormal)
                {
                    m_Items[currentIndex] = leftChild;
                    currentIndex = leftChildIndex;
                }
                else if (!leftFormal && rightFormal)
                {
                    m_Items[currentIndex] = rightChild;
                    currentIndex = rightChildIndex;
                }
                else
                {
                    m_Items[currentIndex] = lastItem;
                    break;
                }
            }
            // Places lastItem where the hole ended. For a min-heap [1,2,3,5], the 2 moves up and 5
            // lands at index 1, giving [2,5,3]. If the heap held a single item, Count is now 0 and
            // nothing is written.
            if (currentIndex < m_Items.Count)
            {
                m_Items[currentIndex] = lastItem;
            }
            return result;
        }

        /// <summary>
        /// Copies the list and heapifies from the last parent down to the root, sifting each node
        /// down until neither child must come up over it.
        /// </summary>
        public void Init(List<T> items)
        {
            //复制
            m_Items = new List<T>(items);
            // Starts at the parent of the last index, the last node that has a child. For an empty
            // list ParentIndex(-1) is -1, because -1 % 2 is -1 in C#, so no sifting happens.
            int startIndex = ParentIndex(m_Items.Count - 1);
            while (startIndex >= 0)
            {
            int currentIndex = startIndex;
            while (LeftChildIndex(currentIndex) < m_Items.Count)
            {
                T currentItem = m_Items[currentIndex];
                int replaceIndex = currentIndex;
                int leftChildIndex = LeftChildIndex(currentIndex);
                int rightChildIndex = RightChildIndex(currentIndex);
                T leftChild = GetItem(leftChildIndex);
                T rightChild = GetItem(rightChildIndex);
                // Stays -1 when no child must rise over the current item, which ends this node's
                // sift.
                int correctIndex = -1;
                if (rightChildIndex >= m_Items.Count)
                {
                    if (IsComeDown(currentItem, leftChild))
                    {
                        correctIndex = leftChildIndex;
                    }
                    else
                    {
                        //保留原本顺序
                    }
                }
                else
                {
                    bool leftFormal = IsComeDown(currentItem, leftChild);
                    bool rightFormal = IsComeDown(currentItem, rightChild);
                    if (leftFormal && rightFormal)
                    {
                        if (IsComeDown(leftChild, rightChild))
                        {
                            correctIndex = rightChildIndex;
                        }
                        else
                        {
                            correctIndex = leftChildIndex;
                        }
                    }
                    else if (leftFormal && !rightFormal)
                    {
                        correctIndex = leftChildIndex;
                    }
                    else if (!leftFormal && rightFormal)
                    {
                        correctIndex = rightChildIndex;
                    }
                }
                if (correctIndex < 0)
                {
                    break;
                }
                // Swaps the item with the chosen child and keeps sifting from the child's slot.
                m_Items[replaceIndex] = GetItem(correctIndex);
                m_Items[correctIndex] = currentItem;
                currentIndex = correctIndex;
            }
                startIndex--;
            }
        }
    }
}
