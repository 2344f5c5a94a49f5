/*
 * Checks the WelraTec tree helpers: self-referencing nodes, tri-state check nodes, drill-down
 * navigation, grouping rows into nested trees and building trees from dotted paths. Children are
 * added through a node's `Nodes` list, which sets their `Parent`; removing, clearing or replacing
 * a child clears its `Parent` again. Per these assertions, level counts from 1 at the root and
 * height counts the nodes on the longest downward path, so a leaf has height 1. Whole-tree walks
 * visit nodes breadth-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelraTec.Data;
using WelraTec.SystemExtensions;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    public class TreeNodeTests
    {
        /// <summary>
        /// Names the new node and attaches the given children in order; `AddRange` on `Nodes` is
        /// what makes `n` their `Parent`.
        /// </summary>
        static T Node<T>(string name, params T[] kids) where T : TSelfNode<T>, new()
        {
            var n = new T { Name = name };
            n.Nodes.AddRange(kids);
            return n;
        }

        /// <summary>
        /// Joins names with commas, so order checks compare as plain strings.
        /// </summary>
        static string Names<T>(IEnumerable<T> nodes) where T : TSelfNode<T> => string.Join(",", nodes.Select(n => n.Name));

        [Fact]
        public void NodesGiveLeavesHeightLevelAndFind()
        {
            TNode a1, b;
            // Builds r → (a → (a1, a2), b): height 3 along r, a, a1, and level 3 for a1.
            var a = Node<TNode<object>>("a", a1 = new TNode { Name = "a1" }, Node<TNode<object>>("a2"));
            var root = Node<TNode<object>>("r", a, b = new TNode { Name = "b" });
            Assert.Equal(3, root.Height);
            Assert.Equal(1, a1.Height);
            Assert.Equal(3, a1.Level);
            Assert.Equal(3, root.LeafCount);
            Assert.Equal("a1,a2,b", Names(root.GetLeaves()));
            // `b` is the first leaf in breadth-first order, ahead of a1 and a2 one level deeper,
            // as `GetAllNodes` below also shows.
            Assert.Same(b, root.GetFirstLeave());
            Assert.Equal("r,a,b,a1,a2", Names(root.GetAllNodes()));
            Assert.Equal("a,b,a1,a2", Names(root.GetAllChildNodes()));
            // The breadth-first search reaches "a" before "a1" or "a2"; a search with no match
            // returns null.
            Assert.Same(a, root.FirstOrDefault(n => n.Name.StartsWith("a")));
            Assert.Null(root.FirstOrDefault(n => n.Name == "x"));
            // Once removed, `a` is the root of its own tree, so `a1`'s level falls from 3 to 2.
            root.Nodes.Remove(a);
            Assert.Null(a.Parent);
            Assert.Equal(2, a1.Level);
            root.Nodes.Clear();
            Assert.Null(b.Parent);
            Assert.True(root.IsLeaf);
        }

        [Fact]
        public void ReplacingAChildDetachesTheOldOne()
        {
            var old = Node<TNode<object>>("old");
            var root = Node<TNode<object>>("r", old);
            // Assigning through the indexer detaches the replaced node; the navigation list clears
            // the replaced item's `RootNavigation` in the same way.
            root.Nodes[0] = Node<TNode<object>>("new");
            Assert.Null(old.Parent);
            var nav = new TreeNavigation<int>();
            var top = new TreeNavigationItem<int>();
            nav.Items.Add(top);
            nav.Items[0] = new TreeNavigationItem<int>();
            Assert.Null(top.RootNavigation);
        }

        [Fact]
        public void CheckSpreadsDownAndMixesUp()
        {
            // Tree: root → c1 (g1, g2), c2.
            TShowNode g1 = new TShowNode(), g2 = new TShowNode(), c2 = new TShowNode();
            var c1 = new TShowNode();
            c1.Nodes.AddRange(new[] { g1, g2 });
            var root = new TShowNode();
            root.Nodes.AddRange(new[] { c1, c2 });
            // Setting g1 to false leaves c1 mixed, and setting it to true makes c1 and root true,
            // so g2 and c2 must start checked; a parent is true or false only when all its
            // children agree, and null otherwise.
            g1.IsChecked = false;
            Assert.Null(c1.IsChecked);
            Assert.Null(root.IsChecked);
            g1.IsChecked = true;
            Assert.True(c1.IsChecked);
            Assert.True(root.IsChecked);
            // Unchecking the root spreads the value down to every descendant.
            root.IsChecked = false;
            Assert.All(root.GetAllChildNodes(), n => Assert.False(n.IsChecked));
            // Assigning null to childless c2 leaves it false.
            c2.IsChecked = null;
            Assert.False(c2.IsChecked);
            var changed = new List<string>();
            c1.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // With g1 false and g2 true, c1 turns mixed and raises `PropertyChanged` for
            // `IsChecked`.
            g2.IsChecked = true;
            Assert.Null(c1.IsChecked);
            Assert.Contains("IsChecked", changed);
        }

        [Fact]
        public void NavigationKeepsTheDrillDownPath()
        {
            var nav = new TreeNavigation<string>();
            TreeNavigationItem<string> top = new TreeNavigationItem<string>(), c1 = new TreeNavigationItem<string>(),
                c2 = new TreeNavigationItem<string>(), g = new TreeNavigationItem<string>();
            nav.Items.AddRange(new[] { top, new TreeNavigationItem<string>() });
            top.Nodes.AddRange(new[] { c1, c2 });
            c1.Nodes.Add(g);
            var seen = new List<TreeNavigationItem<string>>();
            // `CurrentItemChanged` is a single delegate, assigned rather than subscribed, and
            // receives each new current item.
            nav.CurrentItemChanged = seen.Add;
            Assert.Same(nav, g.GetRefNavigation());
            // `SelectedItems` keeps the same list instance; selecting c2 after g trims [top, c1,
            // g] back to `top` and appends c2, giving [top, c2].
            var path = nav.SelectedItems;
            nav.SetSelectedItem(top);
            nav.SetSelectedItem(c1);
            nav.SetSelectedItem(g);
            Assert.Equal(new[] { top, c1, g }, nav.SelectedItems);
            nav.SetSelectedItem(c2);
            Assert.Same(path, nav.SelectedItems);
            Assert.Equal(new[] { top, c2 }, path);
            Assert.Equal(new[] { top, c1, g, c2 }, seen);
            // g is no longer on the path, so making it current leaves no current item and empties
            // the path.
            nav.CurrentItem = g;
            Assert.Null(nav.CurrentItem);
            Assert.Empty(nav.SelectedItems);
        }

        [Fact]
        public void RejectedChildIsNotReportedAsCurrent()
        {
            var nav = new TreeNavigation<string>();
            var top = new TreeNavigationItem<string>();
            nav.Items.Add(top);
            var seen = new List<TreeNavigationItem<string>>();
            nav.CurrentItemChanged = seen.Add;
            // An item outside `top`'s children cannot become its current item; `CurrentItem` stays
            // null, and the navigation is told null.
            top.CurrentItem = new TreeNavigationItem<string>();
            Assert.Null(top.CurrentItem);
            Assert.Equal(new TreeNavigationItem<string>[] { null }, seen);
        }

        class Row { public string Area, Floor, Name; }

        /// <summary>
        /// Area A holds floor 1 (x, y) and floor 2 (z); area B holds floor 1 (w).
        /// </summary>
        static readonly List<Row> Rows = new List<Row>
        {
            new Row { Area = "A", Floor = "1", Name = "x" }, new Row { Area = "A", Floor = "1", Name = "y" },
            new Row { Area = "A", Floor = "2", Name = "z" }, new Row { Area = "B", Floor = "1", Name = "w" },
        };

        [Fact]
        public void GroupTreeNestsByEachCondition()
        {
            // Each condition groups by its key and builds one node per group, and `GroupContinue`
            // decides whether the next condition nests under that node; B stops, so it stays a
            // leaf, and A's floor 1 stores "xy".
            var conds = new List<GroupCondition<Row, TNode<string>>>
            {
                new GroupCondition<Row, TNode<string>> { GroupKeySelect = r => r.Area, GroupContinue = g => g.Key != "B",
                    GroupSelect = g => new TNode<string> { Name = g.Key } },
                new GroupCondition<Row, TNode<string>> { GroupKeySelect = r => r.Floor, GroupContinue = g => true,
                    GroupSelect = g => new TNode<string> { Name = g.Key, RefItem = string.Join("", g.Select(r => r.Name)) } },
            };
            // The callback attaches each group's child nodes to their parent node.
            var tree = Rows.GroupTree<Row, TNode<string>>((n, kids) => n.Nodes.AddRange(kids), conds);
            Assert.Equal("A,B", Names(tree));
            Assert.Equal("1,2", Names(tree[0].Nodes));
            Assert.Equal("xy", tree[0].Nodes[0].RefItem);
            Assert.True(tree[1].IsLeaf);

            // In the fluent form, a floor node's `RefItem` holds that floor's rows, and an area
            // node's `Tag` holds all of its rows as a list, 3 for A.
            var then = Rows.GroupTree(r => r.Area).ThenGroupTree(r => r.Floor);
            Assert.Equal("1,2", Names(then[0].Nodes));
            Assert.Equal("1", Names(then[1].Nodes));
            Assert.Equal(2, then[0].Nodes[0].RefItem.Count());
            Assert.Equal(3, ((List<Row>)then[0].Tag).Count);
        }

        [Fact]
        public void PathParseMergesEqualPrefixes()
        {
            var list = new List<Tuple<string, object>>
            {
                Tuple.Create("A1.B1", (object)"a 1"), Tuple.Create("A1.B2", (object)"a 2"), Tuple.Create("A1.B2", (object)"a 3"),
                Tuple.Create("A1.B3", (object)"a 4"), Tuple.Create("A2.B1", (object)"a 5"), Tuple.Create("A1.B4", (object)"a 6"),
            };
            // Paths split on '.' and equal prefixes merge, so A1 gets B1 to B4 in first-seen order
            // even though A1.B4 comes after A2.B1; a null list throws `ArgumentNullException`.
            var nodes = StringPathParse.Parse(list);
            Assert.Equal("A1,A2", Names<TNode<object>>(nodes));
            Assert.Equal("B1,B2,B3,B4", Names(nodes[0].Nodes));
            Assert.Equal("a 6", nodes[0].Nodes[3].Tag);
            Assert.Equal("a 1", nodes[0].Nodes[0].Tag);
            Assert.Equal("a 4", nodes[0].Nodes[2].Tag);
            Assert.Same(nodes[0], nodes[0].Nodes[1].Parent);
            Assert.Throws<ArgumentNullException>(() => StringPathParse.Parse((List<string>)null));
        }

        [Fact]
        public void LonePathKeepsItsDeeperSegments()
        {
            // A single path still gives a nested B1 node carrying the tag, not a flat node.
            var nodes = StringPathParse.Parse(new List<Tuple<string, object>> { Tuple.Create("A2.B1", (object)"a 5") });
            Assert.Equal("B1", Names(nodes[0].Nodes));
            Assert.Equal("a 5", nodes[0].Nodes[0].Tag);
        }
    }
}
