/*
 * Vendor data access fixed to the maintainer type.
 */
namespace Com.FirmLib.Bll
{
    public class MaintainerBll : VenderBll
    {
        private MaintainerBll() : base("maintainer")
        {
        }
    }
}
