/*
 * Binary heap whose largest key, by comparer or CompareTo, stays on top.
 */
using System;
using System.Collections.Generic;

namespace WelraTec.Data.Heap
{
    public class MaxHeap<T, KEY> : BinaryHeap<T, KEY> where KEY : IComparable
    {
        public MaxHeap(Func<T, KEY> getKey, System.Collections.Generic.IComparer<KEY> comparer) : base(false, getKey, comparer)
        {
        }
    }
}
