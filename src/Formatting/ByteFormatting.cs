/*
 * Turns a byte count into a short size string. FormatAsExplorerFileSize picks the unit by
 * comparing against powers of ten but divides by powers of 1024. FormatWithoutRounding then cuts
 * the number's text down instead of rounding it, and appends the unit.
 */
using System;
using System.Globalization;
using System.Text;

namespace Utilities.Formatting
{
    public static class ByteFormatting
    {
        public static String FormatAsExplorerFileSize(this Int64 bytes)
        {
            // Negative counts match no branch and keep this dash.
            String result = "-";

            if (bytes >= 1000000000000)
            {
                // Format TB
                result = FormatWithoutRounding(Decimal.Divide(bytes, 1099511627776), "TB");
            }
            else if (bytes > 1000000000)
            {
                // Format GB
                result = FormatWithoutRounding(Decimal.Divide(bytes, 1073741824), "GB");
            }
            else if (bytes > 1000000)
            {
                // Format MB
                result = FormatWithoutRounding(Decimal.Divide(bytes, 1048576), "MB");
            }
            else if (bytes > 1000)
            {
                // Format KB
                result = FormatWithoutRounding(Decimal.Divide(bytes, 1024), "KB");
            }
            else if (bytes >= 0)
            {
                // Format bytes
                result = FormatWithoutRounding(bytes, "B");
            }

            return result;
        }

        private static String FormatWithoutRounding(Decimal calculatedValue, String extension)
        {
            StringBuilder stb = new StringBuilder();
            String calValString = calculatedValue.ToString(CultureInfo.CurrentUICulture);


            // Truncation works on the culture's text, so the separator may be a comma. For
            // 1.46484375 the first four characters give 1.46, while for 150.7 the first three give
            // 150.
            if (calValString.Length <= 3)
            {
                stb.Append(calValString);
            }
            else
            {
                if (calculatedValue < 100)
                {
                    stb.Append(calValString.Substring(0, 4));
                }
                else
                {
                    stb.Append(calValString.Substring(0, 3));
                }
            }

            stb.AppendFormat(" {0}", extension);
            return stb.ToString();
        }
    }
}
