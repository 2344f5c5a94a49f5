/*
 * Checks that the min and max heaps hand items back in key order, whether filled one at a time by
 * Insert or in bulk by Init, and what Delete gives once a heap is empty. Keys are string lengths
 * or the int itself.
 */
using System.Collections.Generic;
using System.Linq;
using WelraTec.Data.Heap;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    public class HeapTests
    {
        /// <summary>
        /// Calls Delete count times and keeps the results in order; asking for more than the heap
        /// holds also collects what Delete returns on empty, which the int case relies on.
        /// </summary>
        static List<T> Drain<T>(BinaryHeap<T, int> heap, int count)
        {
            var list = new List<T>();
            for (int i = 0; i < count; i++) list.Add(heap.Delete());
            return list;
        }

        [Fact]
        public void MinAndMaxHeapsReturnItemsInKeyOrder()
        {
            var min = new MinHeap<string, int>(s => s.Length, null);
            foreach (var s in new[] { "ccc", "a", "dddd", "bb" }) min.Insert(s);
            Assert.Equal("a", min.GetTopItem());
            Assert.Equal(new[] { "a", "bb", "ccc", "dddd" }, Drain(min, 4));
            Assert.Null(min.Delete());

            var max = new MaxHeap<string, int>(s => s.Length, null);
            foreach (var s in new[] { "ccc", "a", "dddd", "bb" }) max.Insert(s);
            Assert.Equal(new[] { "dddd", "ccc", "bb", "a" }, Drain(max, 4));
        }

        [Fact]
        public void InitHeapifiesTheWholeList()
        {
            var heap = new MinHeap<string, int>(s => s.Length, null);
            // Lengths arrive from 9 down to 1, the worst order for a min heap, so any slot Init
            // failed to sift would drain out of place.
            heap.Init(Enumerable.Range(1, 9).Reverse().Select(n => new string('x', n)).ToList());
            Assert.Equal(Enumerable.Range(1, 9).ToArray(), Drain(heap, 9).Select(s => s.Length).ToArray());

            // Value items: a missing right child and an empty heap are told by the count, not by null.
            var ints = new MinHeap<int, int>(n => n, null);
            ints.Init(new List<int> { 4, 1, 3, 2 });
            Assert.Equal(new[] { 1, 2, 3, 4, 0 }, Drain(ints, 5));
        }
    }
}
