using System.Collections.Generic;
using System.Linq;
using WelraTec.Data.Heap;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    public class HeapTests
    {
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
            heap.Init(Enumerable.Range(1, 9).Reverse().Select(n => new string('x', n)).ToList());
            Assert.Equal(Enumerable.Range(1, 9).ToArray(), Drain(heap, 9).Select(s => s.Length).ToArray());
        }

        [Fact]
        public void ValueTypeItemsComeOutInOrderAndEmptyHeapGivesDefault()
        {
            var heap = new MinHeap<int, int>(n => n, null);
            foreach (var n in new[] { 5, 3, 8, 1 }) heap.Insert(n);
            Assert.Equal(new[] { 1, 3, 5, 8 }, Drain(heap, 4));
            Assert.Equal(0, heap.Delete());

            heap.Init(new List<int> { 0, 7, 2, 9, 4 });
            Assert.Equal(new[] { 0, 2, 4, 7, 9 }, Drain(heap, 5));
        }
    }
}
