namespace Utilities.Hardware
{
    /// <summary>
    /// Media access of a logical disk, with the numeric values of WMI's Win32_LogicalDisk.Access.
    /// </summary>
    public enum AccessType
    {
        UNKNOWN = 0,
        READABLE = 1,
        WRITEABLE = 2,
        READ_WRITE_SUPPORTED = 3,
        WRITE_ONCE = 4
    }
}
