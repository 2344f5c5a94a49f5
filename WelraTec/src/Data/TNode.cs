/*
 * Non-generic tree node over object; AddChildren appends the given nodes to Nodes.
 */
using System.Collections.Generic;

namespace WelraTec.Data
{
    /// <summary>
    /// 非泛型的树节点，关联对象放在Tag中
    /// </summary>
    public class TNode : TNode<object>
    {
        /// <summary>
        /// 增加子节点
        /// </summary>
        public void AddChildren(IEnumerable<TNode> items)
        {
            Nodes.AddRange(items);
        }
    }
}
