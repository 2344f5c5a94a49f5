using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.Data.Tree
{
    /// <summary>
    /// 伸展树
    /// </summary>
    /// <typeparam name="NODE"></typeparam>
    /// <typeparam name="KEY"></typeparam>
    /// <typeparam name="VALUE"></typeparam>
    public class SplayTree<NODE, KEY, VALUE> : BSTree<NODE, KEY, VALUE> where NODE : BSTreeNode<KEY, VALUE> where KEY : IComparable
    {
        public SplayTree()
            : base()
        {
        }

        public SplayTree(IComparer<KEY> comparer)
            : base(comparer)
        {
        }

        public SplayTree(bool repeatable, IComparer<KEY> comparer)
            : base(repeatable, comparer)
        {

        }

        /// <summary>
        /// Sets a child link of parent, or replaces the root when parent is null, so rotations at
        /// the top of the tree rewire Root.
        /// </summary>
        void SetChild(NODE parent, bool isLeft, NODE value)
        {
            if (parent == null)
            {
                Root = value;
            }
            else
            {
                if (isLeft)
                {
                    parent.Left = value;
                }
                else
                {
                    parent.Right = value;
                }
            }
        }

        /// <summary>
        /// Right rotation: the left child rises and node becomes its right child. Parent and side
        /// are read first because the relinking changes them.
        /// </summary>
        void Zig(NODE node)
        {
            var parent = node.Parent;
            var isLeft = node.IsLeft;
            var moveNode = node.Left;
            // With no left child there is nothing to rotate, so the tree stays unchanged.
            if (moveNode == null)
            {
                return;
            }
            // The three links are cut first: SetValue rejects a node that still has a Parent.
            var inner = moveNode.Right;
            moveNode.Right = null;
            node.Left = null;
            SetChild(parent as NODE, isLeft, null);
            node.Left = inner;
            moveNode.Right = node;
            SetChild(parent as NODE, isLeft, moveNode as NODE);
        }

        /// <summary>
        /// Left rotation, the mirror of Zig: the right child rises and node becomes its left child.
        /// </summary>
        void Zag(NODE node)
        {
            var parent = node.Parent;
            var isLeft = node.IsLeft;
            var moveNode = node.Right;
            if (moveNode == null)
            {
                return;
            }
            // The three links are cut first: SetValue rejects a node that still has a Parent.
            var inner = moveNode.Left;
            moveNode.Left = null;
            node.Right = null;
            SetChild(parent as NODE, isLeft, null);
            node.Right = inner;
            moveNode.Left = node;
            SetChild(parent as NODE, isLeft, moveNode as NODE);
        }

        /// <summary>
        /// Performs one splay step of one or two rotations. It does not loop to the root, so each
        /// call lifts the node by at most two levels.
        /// </summary>
        void SplayNode(NODE currentNode)
        {
            var self = currentNode;
            var rootNode = currentNode?.Parent as NODE;
            if (rootNode == null)
            {
                return;
            }

            var superNode = rootNode?.Parent as NODE;
            if (superNode == null)
            {
                //单旋
                if (self.IsLeft)
                {
                    Zig(rootNode);
                }
                else
                {
                    Zag(rootNode);
                }
            }
            else
            {
                //双旋
                var selfIsLeft = self.IsLeft;
                var rootIsLeft = rootNode.IsLeft;
                if (selfIsLeft)
                {
                    Zig(rootNode);
                }
                else
                {
                    Zag(rootNode);
                }
                if (rootIsLeft)
                {
                    Zig(superNode);
                }
                else
                {
                    Zag(superNode);
                }
            }
        }

        /// <summary>
        /// Splays the found node or, on a miss, the last node visited, up to the root, so later
        /// lookups near this key are cheaper.
        /// </summary>
        protected override NODE Find(KEY key, out NODE hot)
        {
            var target = base.Find(key, out hot);
            var node = target ?? hot;
            while (node != null && node.Parent != null)
            {
                SplayNode(node);
            }
            return target;
        }

        public override bool Insert(NODE node)
        {
            NODE w, hot;
            w = Find(node.Key, out hot);
            // When keys must be unique, the existing value is merged with the new one and no node
            // is added.
            if (!Repeatable && w != null)
            {
                var mergeFunc = GetUseMerge();
                w.Value = mergeFunc(w.Value, node.Value);
                return false;
            }
            if (hot == null)
            {
                Root = node;
                Size++;
                return true;
            }
            // Find has already splayed hot to the root, and the new node is placed above hot and
            // takes one of hot's subtrees, detached first.
            if (Compare(node.Key, hot.Key) < 0)
            {
                var left = hot.Left;
                hot.Left = null;
                node.Right = hot;
                node.Left = left;
            }
            else
            {
                var right = hot.Right;
                hot.Right = null;
                node.Left = hot;
                node.Right = right;
            }
            Root = node;
            Size++;
            return true;
        }

        public override bool Remove(KEY key)
        {
            NODE target, hot;
            target = Find(key, out hot);
            if (target == null)
            {
                return false;
            }
            // target is the root now; its subtrees are detached before they are relinked.
            var remove = target.Right;
            var left = target.Left;
            target.Left = null;
            target.Right = null;
            if (remove == null)
            {
                Root = left as NODE;
            }
            else
            {
                // The smallest node of the right subtree replaces the removed target, which keeps
                // the ordering intact; its own right subtree takes its old place.
                var current = remove.Min();
                if (current != remove)
                {
                    var currentRight = current.Right;
                    current.Right = null;
                    current.Parent.Left = currentRight;
                    current.Right = remove;
                }
                current.Left = left;
                Root = current as NODE;
            }
            Size--;
            return true;
        }






    }
}
