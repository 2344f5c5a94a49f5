/*
 * Runs the export of a Revit document: ExportDataBuilder gathers and tags elements,
 * RevitInfoExport walks them and raises ParseElement for each, and this class answers each event
 * by handing the element to the first loaded parser that matches it. Parsers are found once by
 * ParseElementManager in the static constructor and copied into each instance. Results come back
 * as an ExportDb or as its JSON text, and ExecuteExport also keeps the db in the static RALVANODb.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.RevitExport.ParseElement;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class RalvanoElementManager
    {
        /// <summary>
        /// 已加载的解析
        /// </summary>
        public static readonly List<IParseRevitElement> m_Parses = new List<IParseRevitElement>();

        public static string CreateJObjectStr(Document doc)
        {
            var str = string.Empty;
            // The export runs inside a transaction that is rolled back on both paths, so any model
            // change made while exporting is discarded; an exception returns an empty string.
            using (Transaction transaction = new Transaction(doc, "导出"))
            {
                try
                {
                    transaction.Start();

                    var instance = new RalvanoElementManager();
                    str = instance.ExportRalvanoEelemntStr(doc);

                    transaction.RollBack();
                }
                catch (System.Exception)
                {
                    transaction.RollBack();
                }
            }

            return str;
        }


        public static ExportDb RALVANODb { get; set; }

        public static void ExecuteExport(Document doc) 
        {
            // RALVANODb holds a fresh empty db until the export returns; if the export throws, it
            // stays empty.
            InitDb();
            RalvanoElementManager data = new RalvanoElementManager();
            RALVANODb = data.ExportRalvanoEelemntDB(doc);
        }

        public static void InitDb()
        {
            RALVANODb = new ExportDb();
        }

        static RalvanoElementManager()
        {
            // Runs once, before the class is first used, so parsers are discovered by reflection a
            // single time and then shared.
            m_Parses.AddRange(ParseElementManager.GetUseParses());
        }

        public RalvanoElementManager()
        {
            // Copies the shared list, so an instance's parser set is unaffected by later changes
            // to m_Parses.
            UseParses = new List<IParseRevitElement>(m_Parses);
        }

        public RalvanoElementManager(List<IParseRevitElement> parses)
        {
            UseParses = new List<IParseRevitElement>(parses);
        }

        /// <summary>
        /// 使用的解析
        /// </summary>
        private List<IParseRevitElement> UseParses { get; set; }

        /// <summary>
        /// 导出MBI元素数据
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public string ExportRalvanoEelemntStr(Document doc)
        {
            var jobjectStr = string.Empty;

            //导出
            var exportData = ExportDataBuilder.CreateExportData(doc);


            //导入数据
            var dataSource = ExportRalvanoEelemntDB(exportData);

            return jobjectStr = dataSource.ToJsonString();
        }

        /// <summary>
        /// 导出MBI元素数据
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public ExportDb ExportRalvanoEelemntDB(Document doc)
        {
            //导出
            var exportData = ExportDataBuilder.CreateExportData(doc);

            //导入数据
            var dataSource = ExportRalvanoEelemntDB(exportData);

            return dataSource;
        }

        /// <summary>
        /// 导出MBI元素字符
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ExportDb ExportRalvanoEelemntDB(ExportData data)
        {
            var db = new ExportDb();
            var export = new RevitInfoExport(data);

            export.ParseElement += Export_ParseElement;

            // When Export reports false, the fresh empty db is returned instead of any partly
            // filled one.
            if (export.Export())
            {
                db = export.Db;
            }

            return db;
        }

        private void Export_ParseElement(object sender, ParseElementArgs e)
        {
            if (!UseParses.Any()) return;

            var element = e.ElementWrapper;

            //获取解析类
            var parse = UseParses.FirstOrDefault(p => p.Match(element));

            // Only the first parser whose Match accepts the element runs, so parser order decides
            // overlaps; an element that no parser matches is skipped.
            parse?.Parse(element, e.Db);
        }
    }
}
