using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using QUAVADOR.DotNetUtils.Extend;

namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    public enum DataCheckNPOIStyle
    {
        /// <summary>
        /// Cell styles used when exporting check results with NPOI.
        /// </summary>
        Title,Content,Error,HyperLink,None
    }
}
