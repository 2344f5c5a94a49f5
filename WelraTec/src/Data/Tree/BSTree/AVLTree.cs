/*
 * Adds AVL rebalancing to BSTree. After a base insert or removal it climbs parent links, measuring
 * each node's balance as left height minus right height, to find a node off by two or more. The
 * node two levels below it, toward the imbalance, is handed to a 3+4 rebuild. That rebuild orders
 * grandparent, parent and child with their four subtrees into a three-node subtree, which is hung
 * back where the grandparent was. Insert repairs one spot; Remove keeps searching above each
 * rebuild.
 */
using System;
using System.Collections.Generic;

namespace WelraTec.Data.Tree.BSTree
{
    /// <summary>
    /// AVL树
    /// </summary>
    public class AVLTree<NODE, KEY, VALUE> : BSTree<NODE, KEY, VALUE> where NODE : BSTreeNode<KEY, VALUE> where KEY : IComparable
    {
        public AVLTree() : base()
        {
        }

        public AVLTree(IComparer<KEY> comparer) : base(comparer)
        {
        }

        /// <summary>
        /// 是否可以重复关键字
        /// </summary>
        /// <param name="repeatable">关键字是否可以重复</param>
        public AVLTree(bool repeatable, IComparer<KEY> comparer) : base(repeatable, comparer)
        {
        }

        /// <summary>
        /// 计算结点的平衡因子
        /// </summary>
        private int Balance(NODE node)
        {
            // Positive when the left side is taller; for example, heights 3 and 1 give 2, which
            // the search methods treat as unbalanced.
            return BSTreeNode<KEY, VALUE>.CalcHeight(node.Left) - BSTreeNode<KEY, VALUE>.CalcHeight(node.Right);
        }

        /// <summary>
        /// 插入新元素
        /// </summary>
        /// <param name="node">待插入元素</param>
        /// <returns>是否成功</returns>
        public override bool Insert(NODE node)
        {
            var result = base.Insert(node);
            if (result)
            {
                // Yields the grandchild, along the insert path, of the lowest ancestor that is off
                // balance, or null when there is none; ReBalance returns early on null.
                var leaveNode = SearchNoBalanceNodeFormBottom(node);
                ReBalance(leaveNode);
            }
            return result;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="key">待删节点关键字</param>
        /// <returns>是否成功</returns>
        public override bool Remove(KEY key)
        {
            NODE curr;
            // Base overload; when it hands back a node, the imbalance search starts from that node
            // itself.
            var result = Remove(key, out curr);
            if (curr != null)
            {
                var leaveNode = SearchNoBalanceNodeFromCurrent(curr);
                // The rebuild takes the grandchild reached through the taller child twice, which
                // is the node v for the 3+4 rebuild; a removal may unbalance every ancestor, so
                // the search goes on above each rebuilt subtree.
                while (leaveNode != null)
                {
                    leaveNode = SearchNoBalanceNodeFromCurrent(ReBalance(GetHigherChildNode(GetHigherChildNode(leaveNode))));
                }
            }
            return result;
        }

        /// <summary>
        /// 对不平衡的祖宗节点进行重平衡
        /// </summary>
        /// <param name="grandChild">最底下有问题的节点</param>
        NODE ReBalance(NODE grandChild)
        {
            // Returns the parent the rebuilt subtree now hangs from, or null when the subtree
            // became the root, so Remove can resume its search there.
            var v = grandChild;
            if (v == null)
            {
                return null;
            }
            var g = v.Parent?.Parent;
            if (g == null)
            {
                return null;
            }
            // g's parent and side are read before ReConnect34 detaches g, because its parent link
            // is cut after that.
            var superParent = g.Parent;
            var gIsLeft = g.IsLeft;
            var rv = ReConnect34(v);
            if (superParent == null)
            {
                // g was the root, so the rebuilt subtree becomes the new root.
                Root = rv;
            }
            else
            {
                if (gIsLeft)
                {
                    superParent.Left = rv as NODE;
                }
                else
                {
                    superParent.Right = rv as NODE;
                }
            }
            return superParent as NODE;
        }

        NODE GetHigherChildNode(NODE inputNode)
        {
            if (inputNode == null)
            {
                return null;
            }
            int leftHeight = BSTreeNode<KEY, VALUE>.CalcHeight(inputNode.Left);
            int rightHeight = BSTreeNode<KEY, VALUE>.CalcHeight(inputNode.Right);
            // On equal heights the child on the node's own side is chosen, so the rebuild is a
            // single rotation.
            return (leftHeight > rightHeight || (leftHeight == rightHeight && inputNode.IsLeft) ? inputNode.Left : inputNode.Right) as NODE;
        }
        /// <summary>
        /// 从当前位置向上寻找失衡的祖宗节点
        /// </summary>
        NODE SearchNoBalanceNodeFromCurrent(NODE current)
        {
            // Checks current itself first, then each ancestor, returning the lowest one whose
            // balance has magnitude 2 or more.
            var instance = current;
            while (instance != null)
            {
                var value = Balance(instance);
                if (Math.Abs(value) < 2)
                {
                    instance = instance.Parent as NODE;
                }
                else
                {
                    return instance;
                }
            }
            return null;
        }
        /// <summary>
        /// 向上搜寻不平衡节点
        /// </summary>
        NODE SearchNoBalanceNodeFormBottom(NODE leaveNode)
        {
            var instance = leaveNode;
            if (instance == null)
            {
                return null;
            }
            // c and p trail g by two and one levels, so when g is the first unbalanced ancestor, c
            // is its grandchild on the path from the inserted node.
            var c = instance;

            var p = instance.Parent;
            if (p == null)
            {
                // A root node has no grandparent, so nothing above it can be rebuilt.
                return null;
            }
            var g = p.Parent;

            while (g != null && Math.Abs(Balance(g as NODE)) < 2)
            {
                c = p as NODE;
                p = g;
                g = g.Parent;
            }
            if (g == null)
            {
                return null;
            }
            return c;
        }
        /// <summary>
        /// 对树进行重构
        /// </summary>
        NODE ReConnect34(NODE v)
        {
            var p = v.Parent as NODE;
            var g = v.Parent?.Parent as NODE;
            return ReConnect34(g, p, v);
        }
        /// <summary>
        /// 3+4重构
        /// </summary>
        /// <param name="g">祖父节点</param>
        /// <param name="p">双亲节点</param>
        /// <param name="v">孩子节点</param>
        private NODE ReConnect34(NODE g, NODE p, NODE v)
        {
            // a33323 collects the three nodes in key order, and t1234 their four hanging subtrees
            // from left to right.
            var a33323 = new List<NODE>(3);
            var t1234 = new List<NODE>(4);
            a33323.Add(v);
            t1234.Add(v.Left as NODE);
            t1234.Add(v.Right as NODE);

            var gpv = new List<NODE> { v, p };
            // Climbing from v, a left child's parent is larger, so it goes last with its right
            // subtree; a right child's parent goes first with its left subtree. With p left of g
            // and v left of p, this gives nodes [v,p,g] and subtrees [v.L,v.R,p.R,g.R].
            foreach (var node in gpv)
            {
                var parent = node.Parent as NODE;
                if (node.IsLeft)
                {
                    a33323.Add(parent);
                    t1234.Add(parent.Right as NODE);
                }
                else
                {
                    a33323.Insert(0, parent);
                    t1234.Insert(0, parent.Left as NODE);
                }
            }
            // The nodes are detached first: SetValue rejects a node that still has a Parent.
            if (g.Parent != null)
            {
                if (g.IsLeft) g.Parent.Left = null; else g.Parent.Right = null;
            }
            a33323.ForEach(n => { n.Left = null; n.Right = null; });
            // The middle key becomes the subtree root, with the smaller and larger nodes as its
            // children and the four subtrees attached left to right; the caller links the returned
            // node into g's old place.
            a33323[1].Left = a33323[0];
            a33323[1].Right = a33323[2];
            a33323[0].Left = t1234[0];
            a33323[0].Right = t1234[1];
            a33323[2].Left = t1234[2];
            a33323[2].Right = t1234[3];
            return a33323[1];
        }
    }
}
