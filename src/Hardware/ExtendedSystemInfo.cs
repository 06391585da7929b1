/*
 * Holds the machine's model, manufacturer and UUID, and whether a Wi-Fi adapter is connected.
 */
namespace Utilities.Hardware
{
    using System;

    public class ExtendedSystemInfo
    {
        public String ModelName { get; internal set; }
        public String Manufacturer { get; internal set; }
        public Boolean Wifi { get; internal set; }
        public Guid Guid { get; internal set; }
    }
}
