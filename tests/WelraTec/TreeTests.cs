/*
 * Exercises the binary search tree family: a plain `BSTree`, `AVLTree` and `SplayTree`, all keyed
 * by `Node`, which stores int keys with value "v" plus the key. Enumerating any of these trees
 * yields nodes in ascending key order, and `Keys` relies on that. The checks cover insert, find
 * and remove, floor and ceiling, rank and select, and the two ways duplicate keys are handled.
 * They also check AVL balance after both insert and removal, and that a splay lookup moves the
 * found node to the root.
 */
using System.Collections.Generic;
using System.Linq;
using WelraTec.Data.Tree;
using WelraTec.Data.Tree.BSTree;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    public class TreeTests
    {
        public class Node : BSTreeNode<int, string>
        {
            /// <summary>
            /// The value comes from the key, so key 4 carries "v4".
            /// </summary>
            public Node(int key) : base(key, "v" + key) { }
        }

        static int[] Keys(IEnumerable<Node> tree) => tree.Select(n => n.Key).ToArray();

        [Fact]
        public void BinarySearchTreeKeepsOrderAndFindsFloorCeilingRankSelect()
        {
            var tree = new BSTree<Node, int, string>();
            foreach (var k in new[] { 5, 3, 8, 1, 4, 9 }) Assert.True(tree.Insert(new Node(k)));
            Assert.Equal(new[] { 1, 3, 4, 5, 8, 9 }, Keys(tree));
            Assert.Equal("v4", tree.Find(4).Value);
            Assert.Null(tree.Find(7));

            // With keys 1, 3, 4, 5, 8, 9, Floor(6) is the largest key ≤ 6, which is 5, and
            // Ceiling(6) is 8; no key lies below 0 or above 10.
            Assert.Equal(5, tree.Floor(5).Key);
            Assert.Equal(5, tree.Floor(6).Key);
            Assert.Equal(8, tree.Ceiling(6).Key);
            Assert.Null(tree.Floor(0));
            Assert.Null(tree.Ceiling(10));

            // `Rank` takes a zero-based in-order position (1, 3, 4 gives 4 at position 2, and
            // position 6 is past the end); `Select` returns a key's position (5 is at 3) or -1
            // when the key is absent.
            Assert.Equal(4, tree.Rank(2).Key);
            Assert.Null(tree.Rank(6));
            Assert.Equal(3, tree.Select(5));
            Assert.Equal(-1, tree.Select(7));

            Assert.True(tree.Remove(5));
            Assert.False(tree.Remove(5));
            Assert.Equal(new[] { 1, 3, 4, 8, 9 }, Keys(tree));
            Assert.Equal(5, tree.Size);
        }

        [Fact]
        public void DuplicateKeysMergeOrStackWithoutLosingSubtrees()
        {
            var unique = new BSTree<Node, int, string>();
            unique.Insert(new Node(5));
            // In a unique tree, a repeated key is not added; `Merge` combines the old and new
            // values, `Insert` returns false and the size stays 1.
            unique.Merge = (oldValue, newValue) => oldValue + "+" + newValue;
            Assert.False(unique.Insert(new Node(5)));
            Assert.Equal(1, unique.Size);
            Assert.Equal("v5+v5", unique.Find(5).Value);

            // Passing true allows repeated keys, so both 5s are kept in order and counted.
            var repeat = new BSTree<Node, int, string>(true, null);
            foreach (var k in new[] { 5, 3, 8, 5 }) repeat.Insert(new Node(k));
            Assert.Equal(new[] { 3, 5, 5, 8 }, Keys(repeat));
            Assert.Equal(4, repeat.Size);
        }

        /// <summary>
        /// AVL rule for every node: left and right subtree heights differ by at most 1;
        /// `CalcHeight` is also called on missing children.
        /// </summary>
        static void AssertBalanced(AVLTree<Node, int, string> tree) =>
            Assert.All(tree, n => Assert.InRange(Node.CalcHeight(n.Left) - Node.CalcHeight(n.Right), -1, 1));

        [Fact]
        public void AvlTreeRotatesOnInsert()
        {
            var tree = new AVLTree<Node, int, string>();
            for (int k = 1; k <= 15; k++) tree.Insert(new Node(k));
            Assert.Equal(Enumerable.Range(1, 15).ToArray(), Keys(tree));
            // Fifteen keys inserted in ascending order end up as a perfect tree of height 4, since
            // 2⁴ − 1 = 15.
            Assert.Equal(4, tree.Root.Height());
            AssertBalanced(tree);
        }

        // A removed inner node (its successor's old parent is where balance is lost), a taller
        // child with even subtrees (a single rotation), and a removal that unbalances two levels.
        [Theory]
        [InlineData(new[] { 3, 2, 4, 1 }, 3)]
        [InlineData(new[] { 3, 1, 8, 6, 4, 7, 2, 5 }, 8)]
        [InlineData(new[] { 3, 9, 12, 8, 1, 4, 5, 7, 10, 2, 11, 6 }, 9)]
        public void AvlTreeRebalancesAfterRemove(int[] keys, int removed)
        {
            var tree = new AVLTree<Node, int, string>();
            foreach (var k in keys) tree.Insert(new Node(k));
            Assert.True(tree.Remove(removed));
            // After removal, the remaining keys must stay sorted and every node must stay
            // balanced.
            Assert.Equal(keys.Where(k => k != removed).OrderBy(k => k).ToArray(), Keys(tree));
            AssertBalanced(tree);
        }

        [Fact]
        public void SplayTreeInsertsFromEmptyAndBringsFoundKeyToRoot()
        {
            var tree = new SplayTree<Node, int, string>();
            // The first insert goes into an empty splay tree; every insert of a new key returns
            // true.
            foreach (var k in new[] { 5, 3, 8, 1, 4, 9, 7 }) Assert.True(tree.Insert(new Node(k)));
            Assert.Equal(7, tree.Size);
            Assert.Equal(new[] { 1, 3, 4, 5, 7, 8, 9 }, Keys(tree));

            // Finding 1 splays its node to the root.
            Assert.Equal(1, tree.Find(1).Key);
            Assert.Equal(1, tree.Root.Key);

            Assert.True(tree.Remove(5));
            Assert.True(tree.Remove(1));
            // Removing an absent key returns false and leaves the tree unchanged.
            Assert.False(tree.Remove(6));
            Assert.Equal(new[] { 3, 4, 7, 8, 9 }, Keys(tree));
            Assert.Equal(5, tree.Size);
        }
    }
}
