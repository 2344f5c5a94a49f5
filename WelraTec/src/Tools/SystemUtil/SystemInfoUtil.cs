/*
 * Returns the MAC address of a network adapter through WMI with hyphens removed. It returns an
 * empty string when no adapter has IP enabled, and "unknown" if the query throws.
 */
using System;
using System.Management;

namespace WelraTec.Tools.SystemUtil
{
  public static  class SystemInfoUtil
    {
        public static string GetMacAddress()
        {
           
            try
            {
                string macAddress = string.Empty;
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Each IP-enabled adapter overwrites the previous one, so the last in
                    // enumeration order wins.
                    if ((bool)mo["IPEnabled"])
                    {
                        macAddress = mo["MacAddress"].ToString();
                    }
                }
                moc = null;
                mc = null;
                if (!string.IsNullOrEmpty(macAddress))
                    macAddress = macAddress.Replace("-", "");
                return macAddress;
            }
            catch 
            {
                return "unknown";
            }


        }
    }
}
