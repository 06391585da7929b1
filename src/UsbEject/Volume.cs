using System.Text;

namespace UsbEject
{
    /// <summary>
    /// A volume device of a <see cref="VolumeDeviceClass"/>.
    /// </summary>
    public class Volume : Device
    {
        internal Volume(VolumeDeviceClass deviceClass, Native.SP_DEVINFO_DATA deviceInfoData, string path, int index)
            : base(deviceClass, deviceInfoData, path, index)
        {
        }

        /// <summary>
        /// The drive such as "E:" mounted on this volume, or null when it has none.
        /// </summary>
        public string LogicalDrive
        {
            get
            {
                var volumeName = new StringBuilder(1024);
                // The mount point must end with a backslash.
                if (!Native.GetVolumeNameForVolumeMountPoint(Path + @"\", volumeName, volumeName.Capacity))
                {
                    return null;
                }

                string logicalDrive;
                return ((VolumeDeviceClass)DeviceClass).LogicalDrives.TryGetValue(volumeName.ToString(), out logicalDrive) ? logicalDrive : null;
            }
        }
    }
}
