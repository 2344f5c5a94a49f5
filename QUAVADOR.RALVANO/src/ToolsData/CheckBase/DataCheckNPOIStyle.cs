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
        /// Cell styles used when exporting check results with NPOI. Normal (1) and Abnormal (2)
        /// are the passed and failed rows of the summary sheet.
        /// </summary>
        None,Normal,Abnormal,Title,Content,Error,HyperLink,
        BASE,WRONG,YellowNormal,DataGreen,DataRed,RightValue,BadValue
    }
}
