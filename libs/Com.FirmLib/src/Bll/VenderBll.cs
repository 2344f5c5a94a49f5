using System;
using System.Collections.Generic;
using System.Linq;
using Com.FirmLib.Entity;
using Com.FirmLib.Models;
using FirmHttpDao;

namespace Com.FirmLib.Bll
{
    /// <summary>
    /// The vendors of one kind (route venders/{Type}) and their contacts in projects (route
    /// venders-dp/linker).
    /// </summary>
    public abstract class VenderBll
    {
        protected VenderBll(string type)
        {
            Type = type;
        }

        /// <summary>
        /// manufacturer, seller, maintainer or insurer.
        /// </summary>
        public string Type { get; }

        internal static HttpDao Dao => new HttpDao(BllHttpSetting.Instance.Default);

        internal static string NewId() => Guid.NewGuid().ToString("N");

        /// <summary>
        /// The vendor with this id, or null when there is none.
        /// </summary>
        public VenderItem GetItem(string venderId)
        {
            return Dao.Query<VenderItem>("venders/" + Type, "VenderId", venderId).FirstOrDefault();
        }

        public List<VenderItem> GetItems()
        {
            return Dao.Query<VenderItem>("venders/" + Type);
        }

        /// <summary>
        /// A vendor without an id gets a new one.
        /// </summary>
        public VenderItem Save(VenderItem item)
        {
            if (string.IsNullOrEmpty(item.VenderId))
                item.VenderId = NewId();
            return Dao.Save("venders/" + Type, item);
        }

        public List<VenderLinkItem> GetLinkerItems(string venderId)
        {
            return Dao.Query<VenderLinkItem>("venders-dp/linker", "Type", Type, "VenderId", venderId);
        }

        public void SaveLinker(VenderLinkItem item)
        {
            item.Type = Type;
            Dao.Save("venders-dp/linker", item);
        }
    }
}
