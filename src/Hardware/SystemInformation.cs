/*
 * Gathers the machine's model, manufacturer and UUID, then its Wi-Fi connectivity, from WMI in two
 * separate try blocks. Failures in either block are swallowed, so the returned object can hold
 * only part of the data.
 */
namespace Utilities.Hardware
{
    using System;
    using System.Management;
    using System.Reflection;
    using log4net;

    public static class SystemInformation
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static ExtendedSystemInfo GetHardWareInformation()
        {
            ExtendedSystemInfo extendedSystemInfo = null;

            try
            {
                extendedSystemInfo = new ExtendedSystemInfo();
                ManagementObjectSearcher computerSystemSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
                ManagementObjectCollection computerSystems = computerSystemSearcher.Get();
                ManagementObjectSearcher computerSystemProductSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystemProduct");
                ManagementObjectCollection computerSystemProducts = computerSystemProductSearcher.Get();

                // Each instance overwrites the previous values, so with several results the last
                // one wins.
                foreach (ManagementObject mo in computerSystems)
                {
                    extendedSystemInfo.ModelName = Convert.ToString(mo.Properties["Model"].Value).Trim();
                    extendedSystemInfo.Manufacturer = Convert.ToString(mo.Properties["Manufacturer"].Value).Trim();
                }
                foreach (ManagementObject mo in computerSystemProducts)
                {
                    // If Guid.Parse rejects the UUID, this block ends with Guid left empty, while
                    // the model and manufacturer read before it are kept.
                    extendedSystemInfo.Guid = Guid.Parse(Convert.ToString(mo.Properties["UUID"].Value).Trim());
                }
            }
            catch
            {
            }

            try
            {
                // NetConnectionStatus 2 selects connected adapters only. Wifi is true when any
                // connected adapter is the Wi-Fi one, wherever it is listed.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT NetConnectionID FROM Win32_NetworkAdapter WHERE NetConnectionStatus = 2");
                ManagementObjectCollection moc = searcher.Get();

                foreach (ManagementObject mo in moc)
                {
                    // Creates the object if the first block threw before building it, so adapter
                    // results are not lost.
                    if (extendedSystemInfo == null) extendedSystemInfo = new ExtendedSystemInfo();
                    extendedSystemInfo.Wifi |= Convert.ToString(mo.Properties["NetConnectionID"].Value).Trim().Equals("WI-FI", StringComparison.InvariantCultureIgnoreCase);
                }
            }
            catch
            {
            }

            // Null only when the object was never created and no connected adapter was listed.
            // Otherwise, fields that were not read keep their defaults, such as false for Wifi.
            return extendedSystemInfo;
        }
    }
}
