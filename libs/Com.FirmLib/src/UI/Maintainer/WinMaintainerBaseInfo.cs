using Com.FirmLib.Bll;
using WelraTec.DataFramework;

namespace Com.FirmLib.UI.Maintainer
{
    /// <summary>
    /// The maintainers and their contacts in projects.
    /// </summary>
    public class WinMaintainerBaseInfo : VenderPage
    {
        public WinMaintainerBaseInfo() : base(BllFactory<MaintainerBll>.Instance, "MaintainerId")
        {
            AddLinkerTab("WinMaintainerProjectAsset");
        }
    }
}
