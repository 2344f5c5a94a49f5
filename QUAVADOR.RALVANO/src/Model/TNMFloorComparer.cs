/*
 * Sorts floor nodes so that higher sequences come first, which lists floors from top to bottom.
 */
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 楼层节点排序：树中楼层自上而下排列，序号大的在前
    /// </summary>
    public class TNMFloorComparer : IComparer<TreeNodeItem>
    {
        public int Compare(TreeNodeItem x, TreeNodeItem y)
        {
            // y is compared with x, so the order is descending: sequences 3, 1 and -2 come out as
            // 3, 1, -2. An item that is not an MFloor throws on the cast.
            return ((MFloor)y.Item).Sequence.CompareTo(((MFloor)x.Item).Sequence);
        }
    }
}
