/*
 * Prints a Version as Major.Minor, adding Build when it is positive or showZero is set. An
 * undefined Build of -1 then prints as 0.
 */
using System;

namespace Utilities.Formatting
{
    public static class VersionFormatting
    {
        public static String ToFriendlyString(this Version version, Boolean showZero = false)
        {
            if ((version.Build > 0) || showZero)
            {
                return String.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build > -1 ? version.Build : 0);
            }
            else
            {
                return String.Format("{0}.{1}", version.Major, version.Minor);
            }
        }
    }
}
