/*
 * Walks a snapshot of an ExportData's elements in order, raising ParseElement for each with the
 * shared Db and then ProcessChanged with the count done so far. Setting IsCancel stops the walk
 * before the next element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.RALVANO.RevitExport;

namespace QUAVADOR.RALVANO.RevitExport
{
    /// <summary>
    /// Revit元素信息导出
    /// </summary>
    public class RevitInfoExport
    {
        public RevitInfoExport(ExportData exportData)
        {
            Db = new ExportDb();
            // Copies All, so later changes to the ExportData don't affect this export.
            ExportElements = new List<RevitElementWrapper>(exportData.All);
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        public ExportDb Db { get; private set; }

        /// <summary>
        /// 准备导出的元素
        /// </summary>
        private List<RevitElementWrapper> ExportElements { get; set; }

        /// <summary>
        /// 执行导出
        /// </summary>
        /// <returns></returns>
        public bool Export()
        {
            if (ExportElements == null) return false;

            for (int i = 0; i < ExportElements.Count; i++)
            {
                if (IsCancel) return false;

                var element = ExportElements[i];

                ParseElement?.Invoke(this, new ParseElementArgs(Db,element));
                // Reports counts from one, e.g. three elements give 1, 2, 3. A cancel returns
                // false, with the elements already parsed left in Db.
                ProcessChanged?.Invoke(i+1);
            }

            return true;
        }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCancel { get; set; }

        /// <summary>
        /// 解析元素的事件
        /// </summary>
        public event EventHandler<ParseElementArgs> ParseElement;

        /// <summary>
        /// 解析进度更新
        /// </summary>
        public event Action<int> ProcessChanged;
    }
}
