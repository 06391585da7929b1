/*
 * Maps drive letters to storage details read through WMI. GetExtendedDriveInfos walks each
 * physical disk to its partitions and on to their logical disks, making one record per logical
 * disk. The static list of these records is filled when the type is first used.
 * GetExtendedDriveInfo searches that shared list and rebuilds it on a miss or when forced. As a
 * last step it queries Win32_LogicalDisk directly for the drive and appends the result.
 */
namespace Utilities.Hardware
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Reflection;
    using log4net;

    public static class HardDiskInformation
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static List<ExtendedStorageInformation> m_ExtendedDriveInfoList = GetExtendedDriveInfos();

        public static ExtendedStorageInformation GetExtendedDriveInfo(String rootDriveLetter, Boolean forceUpdate)
        {
            if (String.IsNullOrWhiteSpace(rootDriveLetter))
            {
                // Null, empty and whitespace input are all rejected here.
                throw new ArgumentNullException("Input must contain a drive letter!");
            }

            // Drops a trailing backslash so that C:\ compares against the Name value C: stored in
            // Identifier.
            String driveLetter = rootDriveLetter.TrimEnd('\\');
            ExtendedStorageInformation extendedStorageInformation = null;

            // When forced, the cached lookup is skipped, so the next block rebuilds the list.
            if (!forceUpdate)
            {
                // Try to get value from list
                extendedStorageInformation = m_ExtendedDriveInfoList?.FirstOrDefault(x => x.Identifier.Equals(driveLetter, StringComparison.CurrentCultureIgnoreCase));
            }

            if (extendedStorageInformation == null)
            {
                // Replaces the whole cache with a fresh enumeration, so records added earlier by
                // the fallback are lost unless the enumeration finds them too.
                m_ExtendedDriveInfoList = GetExtendedDriveInfos();

                // Try to get value from list again
                extendedStorageInformation = m_ExtendedDriveInfoList?.FirstOrDefault(x => x.Identifier.Equals(driveLetter, StringComparison.CurrentCultureIgnoreCase));

                if (extendedStorageInformation == null)
                {
                    // Drives not reached through the disk, partition and logical disk chain are
                    // queried by device ID instead. The result is appended so that later calls can
                    // find it in the cache, provided its Identifier was filled.
                    extendedStorageInformation = GetExtendedDriveInfo(driveLetter);
                    if (extendedStorageInformation != null)
                    {
                        m_ExtendedDriveInfoList.Add(extendedStorageInformation);
                    }
                }
            }

            return extendedStorageInformation;
        }

        /// <summary>
        /// Any WMI failure is logged, and the records built before it are still returned, so the
        /// list is never null.
        /// </summary>
        public static List<ExtendedStorageInformation> GetExtendedDriveInfos()
        {
            List<ExtendedStorageInformation> driveIdList = new List<ExtendedStorageInformation>();
            try
            {
                ManagementObjectSearcher diskDriveSearcher = new ManagementObjectSearcher("select * from Win32_DiskDrive");

                foreach (ManagementObject diskDrive in diskDriveSearcher.Get())
                {
                    // Doubled braces in the format string print literal braces, so the query reads
                    // associators of {relative path} where AssocClass = ...
                    ManagementObjectSearcher partitionSearcher = new ManagementObjectSearcher(String.Format("associators of {{{0}}} where AssocClass = Win32_DiskDriveToDiskPartition", diskDrive.Path.RelativePath));
                    foreach (ManagementObject partition in partitionSearcher.Get())
                    {
                        ManagementObjectSearcher logicalDiskSearcher = new ManagementObjectSearcher(String.Format("associators of {{{0}}} where AssocClass = Win32_LogicalDiskToPartition", partition.Path.RelativePath));
                        foreach (ManagementObject logicalDisk in logicalDiskSearcher.Get())
                        {
                            // A disk with two lettered partitions yields two records that share
                            // Model and Interface.
                            ExtendedStorageInformation extendedStorageInformation = new ExtendedStorageInformation();

                            extendedStorageInformation.Model = Convert.ToString(diskDrive.Properties["Model"].Value);
                            extendedStorageInformation.Interface = Convert.ToString(diskDrive.Properties["InterfaceType"].Value);
                            extendedStorageInformation.Access = (AccessType)Convert.ToUInt32(logicalDisk.Properties["Access"].Value);
                            extendedStorageInformation.Identifier = Convert.ToString(logicalDisk.Properties["Name"].Value);
                            extendedStorageInformation.FileSystem = Convert.ToString(logicalDisk.Properties["FileSystem"].Value);

                            driveIdList.Add(extendedStorageInformation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("Exception on getting Extended DriveInfo List, Message: " + ex.Message);
            }

            return driveIdList;
        }

        private static ExtendedStorageInformation GetExtendedDriveInfo(String driveLetter)
        {
            ExtendedStorageInformation extendedStorageInformation = new ExtendedStorageInformation();
            // Trimming the backslash, then the colon, and re-adding the colon makes E:\, E: and E
            // all query DeviceID "E:".
            String usbDrive = driveLetter.TrimEnd('\\').TrimEnd(':');
            try
            {
                ManagementObject logicalDisk = new ManagementObject("Win32_LogicalDisk.DeviceID=\"" + usbDrive + ":\"");

                if (logicalDisk != null)
                {
                    extendedStorageInformation.Access = (AccessType)Convert.ToUInt32(logicalDisk.Properties["Access"].Value);
                    extendedStorageInformation.Identifier = Convert.ToString(logicalDisk.Properties["Name"].Value);
                    extendedStorageInformation.FileSystem = Convert.ToString(logicalDisk.Properties["FileSystem"].Value);
                }
            }
            catch (Exception ex)
            {
                // On failure the record keeps its defaults, unknown access and empty strings, and
                // is still returned.
                m_Logger.Error($"Exception on getting Extended DriveInfo for {usbDrive}:\\\\, Message: " + ex.Message);
            }

            return extendedStorageInformation;
        }
    }
}
