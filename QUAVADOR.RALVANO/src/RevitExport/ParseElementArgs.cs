/*
 * Event arguments that pass one wrapped element and the db its parser should write into; both are
 * fixed at construction and read-only to handlers.
 */
using System;
using Autodesk.Revit.DB;

namespace QUAVADOR.RALVANO.RevitExport
{
    /// <summary>
    /// 解析元素回调参数
    /// </summary>
    public class ParseElementArgs:EventArgs
    {
        public ParseElementArgs(ExportDb db, RevitElementWrapper elementWrapper)
        {
            Db = db;
            ElementWrapper = elementWrapper;
        }

        /// <summary>
        /// 数据库
        /// </summary>
        public ExportDb Db { get; private set; }

        /// <summary>
        /// 元素包装 
        /// </summary>
        public RevitElementWrapper ElementWrapper { get; private set; }
    }
}
