/*
 * A self-typed tree node: T is the concrete node class, so Parent, children and every query come
 * back as the derived type without casts. Each node owns a TNodeCollection<T> bound to itself. Its
 * insert, replace, remove and clear overrides keep each child's Parent pointing at the owner or
 * reset it, while ObservableCollection raises change events. Level climbs Parent links, Height and
 * GetLeaves recurse into children, and the remaining queries walk the subtree breadth-first by
 * appending to a list or queue while iterating it. TNode<T> adds a RefItem to carry a payload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WelraTec.Data
{
    /// <summary>
    /// 树节点类，该类是基本上可以代替所有的类
    /// </summary>
    public class TSelfNode<T> where T : TSelfNode<T>
    {
        /// <summary>
        /// 构造树节点类
        /// </summary>
        public TSelfNode()
        {
            // this as T is null unless the runtime type is T or derives from it; in that case the
            // collection's owner is null and children added to it get a null Parent.
            Nodes = new TNodeCollection<T>(this as T);
        }
        /// <summary>
        /// 节点的父节点
        /// </summary>
        public T Parent { get; set; }

        /// <summary>
        /// 节点的名称
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// 节点的子节点集合
        /// </summary>
        public TNodeCollection<T> Nodes { get; private set; }

        /// <summary>
        /// 该节点关联的任意对象
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 获取一个值，该值指示当前节点是否为叶节点
        /// </summary>
        public bool IsLeaf
        {
            // A node with no children is a leaf, so a lone root has IsLeaf true, Height 1 and
            // LeafCount 1.
            get { return this.Nodes.Count == 0; }
        }

        /// <summary>
        /// 获取当前节点的深度
        /// </summary>
        public int Height
        {
            // Height counts nodes, not edges, from this node down; a root with one child that has
            // one child gives 3.
            get { return GetHeight(this, 1); }
        }

        /// <summary>
        /// 获取当前节点的等级
        /// </summary>
        public int Level
        {
            get
            {
                // This node counts as level 1 and each ancestor adds 1, so a root is 1 and its
                // grandchild is 3.
                var level = 1;
                var parentNode = this.Parent;
                while (parentNode != null)
                {
                    level++;
                    parentNode = parentNode.Parent;
                }
                return level;
            }
        }

        /// <summary>
        /// 获取当前节点的叶节点数量
        /// </summary>
        public int LeafCount
        {
            get
            {
                var leaveCount = 0;
                // The list doubles as a breadth-first work queue. The for loop re-reads Count on
                // each pass, so children appended inside the loop are visited too.
                var leaveNodes = new List<TSelfNode<T>>() { this };
                for (int idx = 0; idx < leaveNodes.Count; idx++)
                {
                    var curNode = leaveNodes[idx];
                    if (curNode.IsLeaf)
                    {
                        leaveCount++;
                    }
                    else
                    {
                        leaveNodes.AddRange(curNode.Nodes);
                    }
                }
                return leaveCount;
            }
        }

        /// <summary>
        /// 获取当前节点的深度
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private int GetHeight(TSelfNode<T> node, int currentHeight)
        {
            var retHeight = currentHeight;
            if (node.IsLeaf)
                return retHeight;
            foreach (var child in node.Nodes)
            {
                // Each child is measured one level deeper, and the maximum over all children is
                // kept, so the deepest branch decides the result.
                var lastHeight = GetHeight(child, currentHeight + 1);
                retHeight = Math.Max(lastHeight, retHeight);
            }
            return retHeight;
        }

        /// <summary>
        /// 获取当前节点中叶节点的集合
        /// </summary>
        /// <returns></returns>
        public List<T> GetLeaves()
        {
            List<T> retList = new List<T>();
            retList.Add(this as T);
            // Seeding the static overload with only this node makes it return this node's leaves,
            // in depth-first left-to-right order.
            return GetLeaves(retList);
        }

        /// <summary>
        /// 获取当前节点下的任意一个叶节点
        /// </summary>
        /// <returns></returns>
        public T GetFirstLeave()
        {
            // The walk is breadth-first, so the result is a shallowest leaf, the leftmost one at
            // that depth.
            List<T> nodes = new List<T>() { this as T };
            for (int i = 0; i < nodes.Count; i++)
            {
                var curNode = nodes[i];
                if (curNode.IsLeaf)
                {
                    return curNode;
                }
                nodes.AddRange(curNode.Nodes);
            }
            return default(T);
        }

        /// <summary>
        /// 获取当前节点中的所有叶节点
        /// </summary>
        /// <param name="nodes">当前节点集合</param>
        /// <returns>叶节点集合</returns>
        public static List<T> GetLeaves(List<T> nodes)
        {
            // Each input node is kept if it is a leaf and otherwise replaced by its leaves through
            // recursion on a copy of its children. For the inputs A(B, C(D)) and E, the result is
            // B, D, E.
            var leaves = new List<T>();
            for (int i = 0; i < nodes.Count; i++)
            {
                var curNode = nodes[i];
                if (curNode.IsLeaf)
                {
                    leaves.Add(curNode);
                    continue;
                }
                leaves.AddRange(GetLeaves(curNode.Nodes.ToList()));
            }
            return leaves;
        }

        /// <summary>
        /// 获取当前节点的自己和所有的孩子节点
        /// </summary>
        public List<T> GetAllNodes()
        {
            var curNode = this as T;
            if (curNode == null)
                return new List<T>();
            // The result is in breadth-first order with this node first; for A(B(D), C) it is A,
            // B, C, D.
            List<T> nodes = new List<T>() { curNode };
            for (int i = 0; i < nodes.Count; i++)
            {
                var findNode = nodes[i];
                nodes.AddRange(findNode.Nodes);
            }
            return nodes;
        }

        /// <summary>
        /// 获取当前节点的所有的孩子节点
        /// </summary>
        public List<T> GetAllChildNodes()
        {
            var curNode = this as T;
            if (curNode == null)
                return new List<T>();
            // This is the same walk as GetAllNodes but seeded with the direct children, so this
            // node is excluded; for A(B(D), C) it gives B, C, D.
            List<T> nodes = new List<T>(curNode.Nodes);
            for (int i = 0; i < nodes.Count; i++)
            {
                var findNode = nodes[i];
                nodes.AddRange(findNode.Nodes);
            }
            return nodes;
        }

        /// <summary>
        /// 按照指定方法获取第一个符合条件的节点
        /// </summary>
        /// <returns>第一个符合条件的节点</returns>
        public T FirstOrDefault()
        {
            return this as T;
        }

        /// <summary>
        /// 按照指定方法获取第一个符合条件的节点
        /// </summary>
        /// <param name="predicateNode">节点是否符合条件方法</param>
        /// <returns>第一个符合条件的节点</returns>
        public T FirstOrDefault(Predicate<T> predicateNode)
        {
            if (predicateNode == null)
                return this as T;
            var findCondition = predicateNode;
            // The queue makes the search breadth-first, so the predicate sees this node first and
            // the match closest to it is returned.
            var queueNodes = new Queue<T>();
            queueNodes.Enqueue(this as T);
            while (queueNodes.Any())
            {
                var node = queueNodes.Dequeue();
                if (findCondition(node))
                {
                    return node;
                }
                node.Nodes.ToList().ForEach(queueNodes.Enqueue);
            }
            return default(T);
        }

        /// <summary>
        /// 获取节点关联的标记对象
        /// </summary>
        /// <typeparam name="V">Tag对应的类型</typeparam>
        /// <returns>Tag对象</returns>
        public V GetTagInstance<V>()
        {
            // This is a direct cast. A null Tag gives null for a reference type V but throws for a
            // non-nullable value type V, and a Tag of an unrelated type throws
            // InvalidCastException.
            return (V)this.Tag;
        }
    }

    /// <summary>
    /// 树节点集合类
    /// </summary>
    public class TNodeCollection<T> : ObservableCollection<T>
         where T : TSelfNode<T>
    {
        private T m_Parent;

        /// <summary>
        /// 构造树节点集合类
        /// </summary>
        internal TNodeCollection(T parent)
        {
            this.m_Parent = parent;
        }

        /// <summary>
        /// Parents are reset before the base clear, because afterwards the items can no longer be
        /// enumerated.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                if (item != null)
                {
                    item.Parent = default(T);
                }
            }
            base.ClearItems();
        }

        /// <summary>
        /// Add and AddRange both end up here, so every way of adding a child sets its Parent.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Parent = m_Parent;
        }

        protected override void RemoveItem(int index)
        {
            if (this[index] != null)
            {
                this[index].Parent = default(T);
            }
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            // The replaced child is detached before the new one is attached, so replacing a node
            // with itself still leaves its Parent set to the owner.
            if (this[index] != null) this[index].Parent = default(T);
            base.SetItem(index, item);
            item.Parent = m_Parent;
        }

        /// <summary>
        /// 增加子节点
        /// </summary>
        /// <param name="items">要增加的子节点集合</param>
        public void AddRange(IEnumerable<T> items)
        {
            // Each node goes through Add, so a CollectionChanged event fires for every node rather
            // than once for the whole batch.
            foreach (var node in items)
            {
                this.Add(node);
            }
        }
    }

    /// <summary>
    /// 将任意类型转换成TNode泛型类型以方便转换成树形结构 
    /// </summary>
    /// <typeparam name="T">任意类型</typeparam>
    public class TNode<T> : TSelfNode<TNode<T>>
    {
        /// <summary>
        /// 树节点对象关联的元素对象
        /// </summary>
        public T RefItem { get; set; }
    }
}
