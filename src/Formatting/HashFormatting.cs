/*
 * Reverses the order of two-character pairs, so A1B2C3 becomes C3B2A1; null returns null.
 */
using System;

namespace Utilities.Formatting
{
    public static class HashFormatting
    {
        public static String ConvertEndianess(String input)
        {
            String result = "";
            if (input == null)
            {
                return null;
            }
            for (var i = input.Length - 2; i >= 0; i = i - 2)
            {
                result = result + input.Substring(i, 2);
            }
            return result;
        }
    }
}
