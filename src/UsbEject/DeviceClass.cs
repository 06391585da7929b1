using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace UsbEject
{
    /// <summary>
    /// A device interface class, such as volumes, whose present devices are enumerated with SetupAPI.
    /// </summary>
    public abstract class DeviceClass
    {
        private Guid _classGuid;

        protected DeviceClass(Guid classGuid)
        {
            _classGuid = classGuid;
        }

        /// <summary>
        /// The devices of this class present now, each made by <see cref="CreateDevice"/>.
        /// </summary>
        public IReadOnlyCollection<Device> Devices
        {
            get { return GetDevices(); }
        }

        internal virtual Device CreateDevice(Native.SP_DEVINFO_DATA deviceInfoData, string path, int index)
        {
            return new Device(this, deviceInfoData, path, index);
        }

        private List<Device> GetDevices()
        {
            var devices = new List<Device>();
            IntPtr deviceInfoSet = Native.SetupDiGetClassDevs(ref _classGuid, null, IntPtr.Zero, Native.DIGCF_PRESENT | Native.DIGCF_DEVICEINTERFACE);
            if (deviceInfoSet == Native.INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            try
            {
                for (int index = 0; ; index++)
                {
                    var interfaceData = new Native.SP_DEVICE_INTERFACE_DATA();
                    interfaceData.cbSize = Marshal.SizeOf(interfaceData);
                    if (!Native.SetupDiEnumDeviceInterfaces(deviceInfoSet, IntPtr.Zero, ref _classGuid, index, ref interfaceData))
                    {
                        int error = Marshal.GetLastWin32Error();
                        if (error != Native.ERROR_NO_MORE_ITEMS)
                        {
                            throw new Win32Exception(error);
                        }
                        return devices;
                    }

                    var deviceInfoData = new Native.SP_DEVINFO_DATA();
                    deviceInfoData.cbSize = Marshal.SizeOf(deviceInfoData);
                    int size;
                    // The first call only asks for the size of the detail data.
                    if (!Native.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, IntPtr.Zero, 0, out size, ref deviceInfoData))
                    {
                        int error = Marshal.GetLastWin32Error();
                        if (error != Native.ERROR_INSUFFICIENT_BUFFER)
                        {
                            throw new Win32Exception(error);
                        }
                    }

                    IntPtr detailData = Marshal.AllocHGlobal(size);
                    try
                    {
                        // SP_DEVICE_INTERFACE_DETAIL_DATA_W.cbSize is that of the fixed part: a
                        // DWORD and one WCHAR, padded to 8 bytes on 64-bit Windows.
                        Marshal.WriteInt32(detailData, IntPtr.Size == 8 ? 8 : 6);
                        if (!Native.SetupDiGetDeviceInterfaceDetail(deviceInfoSet, ref interfaceData, detailData, size, out size, ref deviceInfoData))
                        {
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }

                        string path = Marshal.PtrToStringUni(IntPtr.Add(detailData, 4));
                        devices.Add(CreateDevice(deviceInfoData, path, index));
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(detailData);
                    }
                }
            }
            finally
            {
                Native.SetupDiDestroyDeviceInfoList(deviceInfoSet);
            }
        }
    }
}
