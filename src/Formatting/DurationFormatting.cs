/*
 * Renders a TimeSpan as words. It starts at the largest nonzero unit among days, hours, minutes,
 * seconds and milliseconds, and shows at most three units.
 */
using System;

namespace Utilities.Formatting
{
    public static class DurationFormatting
    {
        public static String ToFormattedString(this TimeSpan elapsedTimeSpan)
        {
            // Smaller units are dropped, so 1 day 2 hours 3 minutes 40 seconds gives "1 days, 2
            // hours, 3 minutes", and 90 seconds gives "1 minutes, 30 seconds".
            if (elapsedTimeSpan.Days > 0)
            {
                return String.Format("{0} days, {1} hours, {2} minutes", elapsedTimeSpan.Days, elapsedTimeSpan.Hours, elapsedTimeSpan.Minutes);
            }
            else if (elapsedTimeSpan.Hours > 0)
            {
                return String.Format("{0} hours, {1} minutes, {2} seconds", elapsedTimeSpan.Hours, elapsedTimeSpan.Minutes, elapsedTimeSpan.Seconds);
            }
            else if (elapsedTimeSpan.Minutes > 0)
            {
                return String.Format("{0} minutes, {1} seconds", elapsedTimeSpan.Minutes, elapsedTimeSpan.Seconds);
            }
            else if (elapsedTimeSpan.Seconds > 0)
            {
                return String.Format("{0} seconds", elapsedTimeSpan.Seconds);
            }
            else if (elapsedTimeSpan.Milliseconds > 0)
            {
                return String.Format("{0} milliseconds", elapsedTimeSpan.Milliseconds);
            }
            else
            {
                // Reached for zero, sub-millisecond and negative spans, because every component is
                // then zero or below.
                return String.Empty;
            }
        }
    }
}
