using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.Data
{
    /// <summary>
    /// 字符串构建生成树节点类
    /// </summary>
    public class StringPathParse
    {
        /// <summary>
        /// 将带有标记对象的字符串路径解析成树形结构的节点类型
        /// </summary>
        /// <param name="listTuple">字符串路径和标记对象的集合</param>
        /// <returns>解析的树结构</returns>
        /// <code>
        /// public static void ParseStringExample()
        /// {
        ///     var list = new List&lt;Tuple&lt;string, object&gt;&gt;
        ///     {
        ///         new Tuple&lt;string, object&gt;("A1.B1", "a 1"),
        ///         new Tuple&lt;string, object&gt;("A1.B2", "a 2"),
        ///         new Tuple&lt;string, object&gt;("A1.B2", "a 3"),
        ///         new Tuple&lt;string, object&gt;("A1.B3", "a 4"),
        ///         new Tuple&lt;string, object&gt;("A2.B1", "a 5"),
        ///         new Tuple&lt;string, object&gt;("A1.B3", null),
        ///         new Tuple&lt;string, object&gt;("A1.B5", null),
        ///         new Tuple&lt;string, object&gt;("A2.B1", null)
        ///     };
        ///     var nodes = StringPathParse.Parse(list);
        /// }
        /// </code>
        public static List<TNode> Parse(List<Tuple<string, object>> listTuple)
        {
            if (listTuple == null)
                throw new ArgumentNullException(string.Format("{0}不能为null","listTuple"));
            // Each tuple's second item becomes the RefObject that can end up on a node's Tag.
            var listPathParse = listTuple.Select(t => new PathParse(t.Item1)
            {
                RefObject = t.Item2
            }).ToList();
            return Parse(listPathParse);
        }

        /// <summary>
        /// 将字符串路径解析成树形结构的节点类型
        /// </summary>
        /// <param name="listName">字符串路径集合</param>
        /// <returns>解析的树结构</returns>
        public static List<TNode> Parse(List<string> listName)
        {
            if (listName == null)
                throw new ArgumentNullException(string.Format("{0}不能为null","listName"));
            var listPathParse = listName.Select(t => new PathParse(t)
            {
                RefObject = null
            }).ToList();
            return Parse(listPathParse);
        }
        /// <summary>
        /// 将字符串路径解析成树形结构的节点类型
        /// </summary>
        /// <param name="items">解析对象的集合</param>
        /// <returns>解析的树</returns>
        private static List<TNode> Parse(List<PathParse> items)
        {
            var retNodes = new List<TNode>();
            // Items with equal Current are brought together, in order of first appearance, so
            // that "A", "B", "A" give the two nodes A and B.
            items = items.GroupBy(p => p.Current).SelectMany(g => g).ToList();
            var idx = 0;
            while (idx < items.Count)
            {
                var pathParse = items[idx];
                // Items whose Current is null or empty make no node and are skipped.
                if (string.IsNullOrEmpty(pathParse.Current))
                {
                    idx++;
                    continue;
                }
                var currentNode = new TNode()
                {
                    Name = pathParse.Current
                };
                retNodes.Add(currentNode);
            
                var recordItems = new List<PathParse>();
                var nextIdex = idx + 1;
                // The run of items with equal Current shares a node.
                while (nextIdex < items.Count)
                {
                    var nextPathParse = items[nextIdex];
                    if (string.IsNullOrEmpty(nextPathParse.Current))
                    {
                        nextIdex++;
                        continue;
                    }
                    if (pathParse.Current != nextPathParse.Current)
                        break;
                    recordItems.Add(nextPathParse);
                    // idx ends on the last item of the run, and the idx++ below moves past it.
                    idx = nextIdex;
                    nextIdex++;
                }
            
                if (recordItems.Count > 0)
                {
                    // The group's first item goes back in front, so order is kept for the next
                    // level.
                    recordItems.Insert(0, pathParse);
                    // MoveNext changes the items in place, so each item list is consumed by one
                    // Parse call.
                    recordItems.ForEach(p => p.MoveNext());
                    var items1 = Parse(recordItems);
                    // Children get this node as Parent here rather than relying on AddChildren.
                    items1.ForEach(n => n.Parent = currentNode);
                    currentNode.AddChildren(items1);
                }
                else
                {
                    // An item with no same-named neighbour goes on to its own next level; its
                    // RefObject lands on the Tag of its last segment. In a group, the objects move
                    // down to the next level too.
                    pathParse.MoveNext();
                    if (string.IsNullOrEmpty(pathParse.Current)) currentNode.Tag = pathParse.RefObject;
                    else currentNode.AddChildren(Parse(new List<PathParse> { pathParse }));
                }
                idx++;
            }
            return retNodes;
        }
    }
}
