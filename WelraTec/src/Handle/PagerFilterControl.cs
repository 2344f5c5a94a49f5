/*
 * Holds filter and paging state for a paged data view and orders the callbacks that reload it. The
 * caller supplies UpdateData to load the current page, InitPagerAction to rebuild paging after a
 * filter change, and InitFilterAction to reset filters after a paging change. Every callback
 * receives this instance, and any of them may be left null.
 */
using System;
using WelraTec.Data;

namespace WelraTec.Handle
{
    public class PagerFilterControl
    {
        public PagerFilterControl()
        {
            // Page numbering starts at 1; PrePageCount stays 0 until the caller sets it.
            FilterSetting = new DataWrapper();
            CurrentPageIndex = 1;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the filter object and page index are set
        /// before UpdateData is stored.
        /// </summary>
        public PagerFilterControl(Action<PagerFilterControl> updateData) :this()
        {
            UpdateData = updateData;
        }

        /// <summary>
        /// 过滤器名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 扩展数据
        /// </summary>
        public object ExtendData { get; set; }

        #region 过滤设置
        /// <summary>
        /// 过滤对象
        /// </summary>
        public DataWrapper FilterSetting { get; private set; }

        /// <summary>
        /// 初始化过滤数据的方法
        /// </summary>
        public Action<PagerFilterControl> InitFilterAction;
        #endregion

        #region 分页设置

        /// <summary>
        /// 每页记录数量
        /// </summary>
        public int PrePageCount { get; set; }

        /// <summary>
        /// 当前页序号
        /// </summary>
        public int CurrentPageIndex { get; set; }
        
        /// <summary>
        /// 初始化分页数据的方法
        /// </summary>
        public Action<PagerFilterControl> InitPagerAction;
        #endregion

        #region 更新过滤器分页器关联数据
        /// <summary>
        /// 刷新当前页数据
        /// </summary>
        public void Refresh()
        {
            // With no UpdateData set, refreshing does nothing.
            UpdateData?.Invoke(this);
        }

        /// <summary>
        /// 更新数据方法
        /// </summary>
        public Action<PagerFilterControl> UpdateData;


        /// <summary>
        /// 当过滤器设置改变后，调用此方法来更新数据
        /// </summary>
        public void FilterChanged()
        {
            //重置到第1页，并更新分页设置
            CurrentPageIndex = 1;
            // Runs after the page index is reset and before Refresh, so paging is rebuilt for page
            // 1 before the reload reads it.
            InitPagerAction?.Invoke(this);
            //刷新当前页数据
            Refresh();
        }
        
        /// <summary>
        /// 当分页设置修改后，调用此方法来更新数据
        /// </summary>
        public void PageInfoChanged()
        {
            //重置过滤器设置
            InitFilterAction?.Invoke(this);
            //刷新当前页数据
            Refresh();
        }

        #endregion
    }
}
