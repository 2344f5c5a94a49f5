/*
 * Binary heap whose smallest key, by comparer or CompareTo, stays on top.
 */
using System;
using System.Collections.Generic;

namespace WelraTec.Data.Heap
{
    public class MinHeap<T, KEY> : BinaryHeap<T, KEY> where KEY : IComparable
    {
        public MinHeap(Func<T, KEY> getKey, System.Collections.Generic.IComparer<KEY> comparer) : base(true, getKey, comparer)
        {
        }
    }
}
