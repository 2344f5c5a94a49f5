using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Com.FirmLib.UI.Insuer;
using Com.FirmLib.UI.Maintainer;
using Com.FirmLib.UI.Manufacturer;
using Com.FirmLib.UI.Seller;

namespace Com.FirmLib.UI
{
    public static class FirmLibPost
    {
        /// <summary>
        /// Opens a page by path, "Page\\SubPage\\…" such as
        /// "WinInsuerBaseInfo\\WinInsuerInfo\\WinInsurancePolicyEditor": the page named first, at
        /// the vendor whose id args hold under the page's IdKey and at the tab named last (the
        /// first tab when none has that name).
        /// </summary>
        public static Window StartWindow(string path, Dictionary<string, object> args)
        {
            var names = path.Split('\\');
            VenderPage page;
            switch (names[0])
            {
                case nameof(WinInsuerBaseInfo): page = new WinInsuerBaseInfo(); break;
                case nameof(WinManufactureBaseInfo): page = new WinManufactureBaseInfo(); break;
                case nameof(WinSellerBaseInfo): page = new WinSellerBaseInfo(); break;
                case nameof(WinMaintainerBaseInfo): page = new WinMaintainerBaseInfo(); break;
                default: throw new ArgumentException("No page " + names[0], nameof(path));
            }

            object venderId = null;
            args?.TryGetValue(page.IdKey, out venderId);
            page.Open(venderId?.ToString(), names.Last());
            return new WinFirmMain(page);
        }
    }
}
