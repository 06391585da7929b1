/*
 * Random pick, inclusive range check and digits-only check for integers and strings.
 */
using System;
using System.Text.RegularExpressions;

namespace Utilities.Numbers
{
    public static class NumbersHelper
    {
        public static int GetRandomNumber(int minBoundary, int maxBoundary)
        {
            // Next excludes maxBoundary, so (1, 6) yields 1 to 5.
            return new Random().Next(minBoundary, maxBoundary);
        }

        public static bool IsWithin(this int value, int minimum, int maximum)
        {
            return value >= minimum && value <= maximum;
        }

        /// <summary>
        /// Matches any run of non-digits, so "123" and "" count as numeric while "-1" and "1.5" do
        /// not.
        /// </summary>
        static readonly Regex _regex = new Regex("[^0-9]+");
        public static bool IsNumeric(this string input)
        {
            return !_regex.IsMatch(input);
        }
    }
}
