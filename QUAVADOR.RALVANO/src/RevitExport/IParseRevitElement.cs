/*
 * Match tests a wrapped Revit element for the data one parser handles, and Parse writes that data
 * into an ExportDb.
 */
namespace QUAVADOR.RALVANO.RevitExport
{
    public interface IParseRevitElement
    {
        /// <summary>
        /// 判断wrapper中的Element是不是含有interesting的数据
        /// </summary>
        /// <returns></returns>
        bool Match(RevitElementWrapper wrapper);
        
        /// <summary>
        /// 解析wrapper中interesting的数据
        /// </summary>
        void Parse(RevitElementWrapper wrapper, ExportDb db);
    }
    
}
