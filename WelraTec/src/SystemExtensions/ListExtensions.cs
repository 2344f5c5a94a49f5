/*
 * Splits a list into consecutive blocks of blcokNum items each, folding a short remainder into the
 * last block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.SystemExtensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// 对指定集合进行分块，分块块数由blockNum确定，指定块数小于等于个位数
        /// </summary>
        /// <typeparam name="T">泛型参数</typeparam>
        /// <param name="source">集合</param>
        /// <param name="blcokNum">块数</param>
        /// <returns>返回分块后的集合对象</returns>
        public static List<List<T>> SplitBlock<T>(this List<T> source, int blcokNum)
        {
            if (blcokNum<1)
            {
                throw new Exception("blcokNum必须大于0");
            }

            List<List<T>> outlist = new List<List<T>>();

            int blockCount = source.Count / Math.Abs(blcokNum);
            int remainderCount = source.Count % Math.Abs(blcokNum);

            for (int i = 0; i < blockCount; i++)
            {
                // Each full block is a new list holding blcokNum items copied from the source.
                outlist.Add(new List<T>(source.GetRange(blcokNum*i, blcokNum)));
            }
            List<T> remainderList = null;
            // A remainder under half a block joins the last block; otherwise it forms its own
            // block. For example, 9 items by 4 give blocks of [4, 5], and 10 items by 4 give [4,
            // 4, 2]. An empty source yields one empty block.
            if (remainderCount < (int) Math.Ceiling(blcokNum/2.0))
            {
                var list = outlist.LastOrDefault();
                if (list == null)
                {
                    list = new List<T>();
                    outlist.Add(list);
                }
                remainderList = list;
            }
            else
            {
                var list = new List<T>();
                outlist.Add(list);
                remainderList = list;
            }
            remainderList.AddRange(source.GetRange(blockCount*blcokNum,remainderCount));

            return outlist;
        }
    }
}
