/*
 * Insurer vendors, plus their policy records, which are read filtered by VenderId and saved on the
 * venders-dp/policy route.
 */
using System.Collections.Generic;
using Com.FirmLib.Entity;

namespace Com.FirmLib.Bll
{
    public class InsuerBll : VenderBll
    {
        private InsuerBll() : base("insurer")
        {
        }

        public List<InsuerPolicyItem> GetPolicyItems(string venderId)
        {
            return Dao.Query<InsuerPolicyItem>("venders-dp/policy", "VenderId", venderId);
        }

        public void SavePolicy(InsuerPolicyItem item)
        {
            Dao.Save("venders-dp/policy", item);
        }
    }
}
