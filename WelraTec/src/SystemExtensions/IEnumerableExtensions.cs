/*
 * Builds group trees from flat sequences and tests sequences for emptiness. The first GroupTree
 * groups by one condition per level: it creates caller-defined nodes and recurses into each group
 * with the remaining conditions. The other GroupTree and ThenGroupTree build TNode trees one level
 * at a time, each call adding a level below the current leaves.
 */
using WelraTec.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.SystemExtensions
{
    /// <summary>
    /// 集合帮助类
    /// </summary>
    public static class IEnumerableExtensions
    {
        #region GroupTree<IN,TREE> 将输入集合按照指定条件分组

        /// <summary>
        /// 将输入集合按照指定条件分组
        /// 一般使用LINQ GroupBy会产生多级分组嵌套，不方便数据绑定。
        /// 使用GroupTree将原始数据集按照多级分组条件处理后输出类型为TREE的集合，结构，。
        /// 输入集合必须按照指定的顺序排好序
        /// </summary>
        /// <typeparam name="IN">输入对象</typeparam>
        /// <typeparam name="TREE">输出的树节点</typeparam>
        /// <param name="inputSource">输入集合</param>
        /// <param name="treeAdd">添加子树节点</param>
        /// <param name="groupConditions">分组条件</param>
        /// <returns>返回节点集合</returns>
        public static List<TREE> GroupTree<IN, TREE>(this IEnumerable<IN> inputSource, Action<TREE, List<TREE>> treeAdd,
            List<GroupCondition<IN, TREE>> groupConditions)
        {
            List<TREE> nodes = new List<TREE>();
            GroupCondition<IN, TREE> @group = groupConditions.FirstOrDefault(); //获取分组条件

            // An empty condition list ends the recursion with an empty node list.
            if (@group == null) return nodes;
            //分组对象
            IEnumerable<IGrouping<string, IN>> groupCollection = inputSource.GroupBy(@group.GroupKeySelect);
            // Groups come in the order their keys first appear in the input.
            foreach (IGrouping<string, IN> groupObj in groupCollection)
            {
                //添加本节点
                TREE node = @group.GroupSelect(groupObj);
                nodes.Add(node);

                // When GroupContinue rejects a group, its node gets no treeAdd call at all.
                if (!@group.GroupContinue(groupObj)) continue;

                //添加子节点
                List<TREE> childNodes = groupObj.ToList().GroupTree(treeAdd, groupConditions.GetRange(1, groupConditions.Count - 1));
                // Children come from the remaining conditions. With conditions [by city, by
                // street], each city node receives its street nodes here, and a street node that
                // is continued receives an empty list.
                treeAdd(node, childNodes);
            }

            return nodes;
        }

        public static List<TNode<IGrouping<String,IN>>> GroupTree<IN>(this List<IN> source,Func<IN,string> select)
        {
            List<TNode<IGrouping<String, IN>>> list = new List<TNode<IGrouping<string, IN>>>();
            IEnumerable<IGrouping<string, IN>> gs = source.GroupBy(select);
            foreach (var g in gs)
            {
                TNode<IGrouping<String, IN>> node = new TNode<IGrouping<string, IN>>();
                node.Name = g.Key;
                node.RefItem = g;
                // Tag holds the group's members as a list, while RefItem keeps the grouping
                // itself.
                node.Tag = g.ToList();
                list.Add(node);
            }
            return list;
        }

        public static List<TNode<IGrouping<string, IN>>> ThenGroupTree<IN>(
            this List<TNode<IGrouping<String, IN>>> source, Func<IN, string> select)
        {
            foreach (var node in source)
            {
                var leaves = node.GetLeaves();
                foreach (var leave in leaves)
                {
                    // Each leaf's own members are regrouped, so list.GroupTree(a).ThenGroupTree(b)
                    // nests b groups under each a group. The source list is changed in place and
                    // returned, which allows further chaining.
                    leave.Nodes.AddRange(GroupTree(leave.RefItem.ToList(),select));
                }
            }
            return source;
        }
        #endregion

       
        #region 判断集合是否为空

        /// <summary>
        /// 扩展方法，判断集合是否为空
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any stops after the first element, so a lazy sequence is not fully enumerated.
            return source == null || !source.Any();
        }
        #endregion

    }

    /// <summary>
    /// 分组条件
    /// </summary>
    /// <typeparam name="IN">输入对象类型</typeparam>
    /// <typeparam name="TREE">输出对象类型</typeparam>
    public class GroupCondition<IN, TREE>
    {
        /// <summary>
        /// 分组键选择
        /// </summary>
        public Func<IN, string> GroupKeySelect { get; set; }

        /// <summary>
        /// 子节点继续分组，满足条件的继续分组，将子节点创建为树节点
        /// </summary>
        public Func<IGrouping<string, IN>, bool> GroupContinue { get; set; }

        /// <summary>
        /// 节点创建
        /// </summary>
        public Func<IGrouping<string, IN>, TREE> GroupSelect { get; set; }
    }
}
