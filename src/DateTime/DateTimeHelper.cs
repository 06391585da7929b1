/*
 * Gives the current time as milliseconds since the Unix epoch.
 */
using System;

namespace Utilities.DateTime
{
    public static class DateTimeHelper
    {
        public static long GetEpochTime()
        {
            // The value is in milliseconds, not seconds, and does not depend on the local time
            // zone.
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
