/*
 * Maps the running OS to an OSVersion value by joining the platform id, major version and minor
 * version into one integer and looking it up in a fixed table.
 */
using System;
using System.Collections.Generic;

namespace Utilities.OperatingSystem
{
    public static class OSVersionInfo
    {
        public static OSVersion GetOSVersion()
        {
            var windowsOS = System.Environment.OSVersion;
            // On Windows NT (PlatformID 2), version 6.1 gives "261", matching
            // WIN7_WIN2008SERVER_R2, and version 10.0 gives "2100".
            var key = int.Parse($"{(int)windowsOS.Platform}{windowsOS.Version.Major}{windowsOS.Version.Minor}");

            // Key 2100 with a build of 22000 or more is moved to 22000, the WIN11 entry, since the
            // major and minor version alone give 2100 for both.
            if (key == 2100 && windowsOS.Version.Build >= 22000) key = 22000;

            var value = OSVersion.NOT_SET;

            KnownOSVersions.TryGetValue(key, out value);
            return value;
        }

        public static int GetOSVersionBuild()
        {
            return System.Environment.OSVersion.Version.Build;
        }

        static Dictionary<int, OSVersion> KnownOSVersions = new Dictionary<int, OSVersion>
        {
            { 0, OSVersion.WIN31 },
            { 140, OSVersion.WIN95 },
            { 1410, OSVersion.WIN98 },
            { 1490, OSVersion.WINME },
            { 2351, OSVersion.NT351 },
            { 240, OSVersion.NT40 },
            { 250, OSVersion.WIN2000 },
            { 251, OSVersion.WINXP },
            { 252, OSVersion.WIN2003 },
            { 260, OSVersion.VISTA_WIN2008SERVER },
            { 261, OSVersion.WIN7_WIN2008SERVER_R2 },
            { 262, OSVersion.WIN8_WIN2012SERVER },
            { 263, OSVersion.WIN81_WIN2012SERVER_R2 },
            { 2100, OSVersion.WIN10 },
            { 22000, OSVersion.WIN11 },
            { 300, OSVersion.WINCE },
            { -1, OSVersion.UNKNOWN }
        };
    }
}
