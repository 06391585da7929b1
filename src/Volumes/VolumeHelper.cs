/*
 * Ejects a volume given as a drive letter, and judges success by whether the drive is still listed
 * as ready afterwards. EjectDrive first runs a direct sequence: it opens the volume read-write and
 * flushes it, then reopens it read-only and allows removal, locks, dismounts, ejects and unlocks.
 * If the drive is still ready after that, it tries ejecting the matching volume found through
 * UsbEject.VolumeDeviceClass and checks again. The lock, dismount, eject and unlock helpers throw
 * Win32Exception on failure, while the flush and allow-removal helpers only log a warning. The
 * private EjectDevice catches those exceptions into its error message.
 */
using log4net;

using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using Utilities.Hardware;

namespace Utilities.Volumes
{
    public static class VolumeHelper
    {
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// driveLetter takes the form "E:", matching both the \\.\E: device path and the trimmed
        /// DriveInfo name. The result comes only from EjectDeviceSucceeded, and errorMessage holds
        /// the message from the direct attempt, or null if nothing threw.
        /// </summary>
        public static bool EjectDrive(string driveLetter, string FileSystem, out string errorMessage)
        {
            m_Logger.Debug("Trying to eject " + driveLetter);
            EjectDevice(driveLetter, FileSystem, out errorMessage);
            if (EjectDeviceSucceeded(driveLetter))
            {
                return true;
            }
            else
            {
                m_Logger.Debug("Eject " + driveLetter + " failed (" + errorMessage + "), trying to eject parent");
                // The fallback's own boolean is not used; success is decided again by the
                // readiness check.
                EjectDeviceParent(driveLetter);
                if (EjectDeviceSucceeded(driveLetter))
                {
                    return true;
                }
                else
                {
                    m_Logger.Debug("Eject parent of " + driveLetter + " failed");
                    return false;
                }
            }
        }

        private static bool EjectDeviceParent(string driveLetter)
        {
            try
            {
                var volumes = new UsbEject.VolumeDeviceClass();
                // Walks the volume device interfaces and stops at the first whose LogicalDrive
                // equals driveLetter with an ordinal, case-sensitive comparison.
                foreach (UsbEject.Volume volume in volumes.Devices)
                {
                    if (volume.LogicalDrive != null && volume.LogicalDrive.Equals(driveLetter))
                    {
                        // A non-empty string from Eject is only logged, and true is returned once
                        // a matching volume has been found.
                        var returnValue = volume.Eject(false);
                        if (!string.IsNullOrEmpty(returnValue))
                        {
                            m_Logger.Debug("Eject parent of " + driveLetter + " returned: " + returnValue);
                        }

                        return true;

                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                m_Logger.Debug("Exception occured on Eject parent of " + driveLetter + " ErrorMessage: " + ex.Message);
                return false;
            }

        }

        private static bool EjectDeviceSucceeded(string driveLetter)
        {
            // Only ready drives count, so a letter that still exists but reports not ready is
            // treated as ejected. A DriveInfo name "E:\" trims to "E:" before it is compared.
            foreach (var drive in System.IO.DriveInfo.GetDrives().Where(drive => drive.IsReady))
            {
                if (drive.Name.TrimEnd('\\') == driveLetter)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Flushing uses a read-write handle that is closed before the rest of the sequence runs on
        /// a second, read-only handle. Dismount and eject run only after the lock, and LockDevice
        /// throws rather than returning false when the lock fails.
        /// </summary>
        private static bool EjectDevice(string driveLetter, string FileSystem, out string errorMessage)
        {
            errorMessage = null;

            System.IntPtr deviceHandle = System.IntPtr.Zero;

            try
            {
                deviceHandle = CreateDeviceHandle(driveLetter, DeviceHelper.EFileAccess.GenericRead | DeviceHelper.EFileAccess.GenericWrite);
                FlushCacheOnDevice(driveLetter, deviceHandle);
                CloseDeviceHandle(driveLetter, deviceHandle);
                // Reset so that, if the next open throws, the finally block does not close the
                // first handle a second time.
                deviceHandle = System.IntPtr.Zero;

                deviceHandle = CreateDeviceHandle(driveLetter, DeviceHelper.EFileAccess.GenericRead);

                // Clears prevent-removal on the volume. A failure is only logged, so the sequence
                // continues.
                AllowEjectOnDevice(driveLetter, deviceHandle);

                if (LockDevice(driveLetter, deviceHandle))
                {
                    // Case-insensitive prefix check. For HFS volumes, dismount and unlock failures
                    // are swallowed and only the eject can abort the sequence; for other volumes,
                    // any of the three steps throwing ends in the catch. A null FileSystem throws
                    // here and is reported through errorMessage.
                    if (FileSystem.StartsWith("HFS", StringComparison.InvariantCultureIgnoreCase))
                    {
                        try
                        {
                            DismountVolume(driveLetter, deviceHandle);
                        }
                        catch
                        {
                        }

                        EjectDevice(driveLetter, deviceHandle);

                        try
                        {
                            UnlockDevice(driveLetter, deviceHandle);
                        }
                        catch
                        {
                        }
                        return true;
                    }

                    DismountVolume(driveLetter, deviceHandle);
                    EjectDevice(driveLetter, deviceHandle);

                    UnlockDevice(driveLetter, deviceHandle);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                // Any exception from the steps, including a Win32Exception or a failed close
                // between flush and reopen, becomes errorMessage and a false result.
                errorMessage = e.Message;
                return false;
            }
            finally
            {
                try
                {
                    // Runs on every exit path, even when the handle is still zero because the
                    // second open failed. Any close error is discarded so it cannot replace the
                    // result or the caught message.
                    CloseDeviceHandle(driveLetter, deviceHandle);
                }
                catch { }
            }
        }

        private static System.IntPtr CreateDeviceHandle(string driveLetter, DeviceHelper.EFileAccess fileAccess)
        {
            // The \\.\ prefix opens the volume device itself; for "E:" the path is \\.\E:. Read
            // and write sharing lets the handle open alongside others.
            var deviceHandle = DeviceHelper.CreateFile(@"\\.\" + driveLetter, fileAccess, DeviceHelper.EFileShare.Read | DeviceHelper.EFileShare.Write, System.IntPtr.Zero, DeviceHelper.EFileCreation.OpenExisting, DeviceHelper.EFileAttributes.None, System.IntPtr.Zero);
            // The last error is captured straight after CreateFile, before the logging call can
            // overwrite it.
            int errorCode = Marshal.GetLastWin32Error();
            // -1 is INVALID_HANDLE_VALUE, which CreateFile returns on failure.
            if (deviceHandle.ToInt32() == -1)
            {
                m_Logger.Warn("Could not create DeviceHandle to " + driveLetter + ".");
                throw new Win32Exception(errorCode);
            }
            return deviceHandle;
        }

        private static void CloseDeviceHandle(string driveLetter, System.IntPtr deviceHandle)
        {
            if (!DeviceHelper.CloseHandle(deviceHandle))
            {
                m_Logger.Warn("Could not close DeviceHandle to " + driveLetter + ".");
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        private static bool FlushCacheOnDevice(string driveLetter, System.IntPtr deviceHandle)
        {
            // FlushFileBuffers writes cached data out to the device before the volume is locked
            // and ejected.
            var flushed = DeviceHelper.FlushFileBuffers(deviceHandle);

            if (!flushed)
            {
                m_Logger.Warn("Could not flush cache to " + driveLetter + ". Error: " + (new Win32Exception(Marshal.GetLastWin32Error())).Message);
            }
            return flushed;
        }

        private static bool AllowEjectOnDevice(string driveLetter, System.IntPtr deviceHandle)
        {
            // PreventMediaRemoval false means removal is allowed. The structure is marshalled into
            // an unmanaged buffer, because DeviceIoControl takes a raw input pointer and length.
            var pmr = new DeviceHelper.PREVENT_MEDIA_REMOVAL();
            pmr.PreventMediaRemoval = false;

            var buffer = Marshal.AllocHGlobal(Marshal.SizeOf(pmr));
            Marshal.StructureToPtr(pmr, buffer, true);

            uint retval;

            var deviceIOControlSucceeded = DeviceHelper.DeviceIoControl(deviceHandle, DeviceHelper.IOCTL_STORAGE_MEDIA_REMOVAL, buffer, (uint)Marshal.SizeOf(pmr), System.IntPtr.Zero, 0, out retval, System.IntPtr.Zero);
            if (!deviceIOControlSucceeded)
            {
                m_Logger.Warn("Could not allow eject on " + driveLetter + ". Error: " + (new Win32Exception(Marshal.GetLastWin32Error())).Message);
            }

            // The buffer is freed after the call, whether or not DeviceIoControl succeeded.
            Marshal.FreeHGlobal(buffer);

            return deviceIOControlSucceeded;
        }

        private static bool LockDevice(string driveLetter, System.IntPtr deviceHandle)
        {
            uint retval;

            // FSCTL_LOCK_VOLUME takes no buffers, and the system refuses it while the volume is in
            // use.
            var deviceIOControlSucceeded = DeviceHelper.DeviceIoControl(deviceHandle, DeviceHelper.FSCTL_LOCK_VOLUME, System.IntPtr.Zero, 0, System.IntPtr.Zero, 0, out retval, System.IntPtr.Zero);

            if (!deviceIOControlSucceeded)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return deviceIOControlSucceeded;
        }

        private static bool DismountVolume(string driveLetter, System.IntPtr deviceHandle)
        {
            uint retval;

            // Dismounting happens only while this handle holds the volume lock.
            var deviceIOControlSucceeded = DeviceHelper.DeviceIoControl(deviceHandle, DeviceHelper.FSCTL_DISMOUNT_VOLUME, System.IntPtr.Zero, 0, System.IntPtr.Zero, 0, out retval, System.IntPtr.Zero);

            if (!deviceIOControlSucceeded)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return deviceIOControlSucceeded;
        }

        private static bool EjectDevice(string driveLetter, System.IntPtr deviceHandle)
        {
            uint retval;

            // IOCTL_STORAGE_EJECT_MEDIA asks the storage device to eject its media through the
            // same locked handle.
            var deviceIOControlSucceeded = DeviceHelper.DeviceIoControl(deviceHandle, DeviceHelper.IOCTL_STORAGE_EJECT_MEDIA, System.IntPtr.Zero, 0, System.IntPtr.Zero, 0, out retval, System.IntPtr.Zero);

            if (!deviceIOControlSucceeded)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return deviceIOControlSucceeded;
        }

        private static bool UnlockDevice(string driveLetter, System.IntPtr deviceHandle)
        {
            uint retval;

            // Releases the lock taken by LockDevice on this handle, after the eject request.
            var deviceIOControlSucceeded = DeviceHelper.DeviceIoControl(deviceHandle, DeviceHelper.FSCTL_UNLOCK_VOLUME, System.IntPtr.Zero, 0, System.IntPtr.Zero, 0, out retval, System.IntPtr.Zero);

            if (!deviceIOControlSucceeded)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            return deviceIOControlSucceeded;
        }
    }
}
