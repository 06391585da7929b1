using System.Text;

namespace UsbEject
{
    /// <summary>
    /// A device of a <see cref="UsbEject.DeviceClass"/>, found through its device interface path.
    /// </summary>
    public class Device
    {
        private readonly Native.SP_DEVINFO_DATA _deviceInfoData;

        internal Device(DeviceClass deviceClass, Native.SP_DEVINFO_DATA deviceInfoData, string path, int index)
        {
            DeviceClass = deviceClass;
            _deviceInfoData = deviceInfoData;
            Path = path;
            Index = index;
        }

        public DeviceClass DeviceClass { get; }

        /// <summary>
        /// The device interface path.
        /// </summary>
        public string Path { get; }

        public int Index { get; }

        /// <summary>
        /// Ejects this device, or else its nearest ancestor whose capabilities include
        /// <see cref="DeviceCapabilities.Removable"/>; a device with no such ancestor is asked to
        /// eject itself.
        /// </summary>
        /// <param name="allowUI">Whether Windows may tell the user why the eject was refused.</param>
        /// <returns>Null on success, else the reason the eject was vetoed.</returns>
        public string Eject(bool allowUI)
        {
            int devInst = _deviceInfoData.devInst;
            int candidate = devInst;
            while ((GetCapabilities(candidate) & DeviceCapabilities.Removable) == 0)
            {
                int parent;
                if (Native.CM_Get_Parent(out parent, candidate, 0) != Native.CR_SUCCESS)
                {
                    candidate = devInst;
                    break;
                }
                candidate = parent;
            }

            int vetoType;
            // Without a veto buffer, Windows shows the reason to the user itself.
            StringBuilder vetoName = allowUI ? null : new StringBuilder(Native.MAX_PATH);
            int result = Native.CM_Request_Device_Eject(candidate, out vetoType, vetoName, allowUI ? 0 : vetoName.Capacity, 0);
            if (result == Native.CR_SUCCESS)
            {
                return null;
            }
            return vetoName != null && vetoName.Length > 0 ? vetoName.ToString() : $"Eject refused (CONFIGRET {result}, veto type {vetoType}).";
        }

        private static DeviceCapabilities GetCapabilities(int devInst)
        {
            int regDataType;
            int capabilities;
            int length = sizeof(int);
            if (Native.CM_Get_DevNode_Registry_Property(devInst, Native.CM_DRP_CAPABILITIES, out regDataType, out capabilities, ref length, 0) != Native.CR_SUCCESS)
            {
                return DeviceCapabilities.Unknown;
            }
            return (DeviceCapabilities)capabilities;
        }
    }
}
