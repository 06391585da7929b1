using System.Linq;

namespace Utilities.Collection
{
    public static class CollectionHelper
    {
        /// <summary>
        /// Useful string extension utils. Returns true when an object is equal to a set.
        /// For example:
        /// "apple".In("apple", "banana") returns true;
        /// "orange".In("apple", "banana") returns false;
        /// </summary>
        /// <typeparam name="T">Parameterized type base.</typeparam>
        /// <param name="obj">Object to compare.</param>
        /// <param name="set">Parameterized sets of objects.</param>
        public static bool In<T>(this T obj, params T[] set)
        {
            // Uses the default equality comparer for T; an empty set gives false, and a null array
            // makes Contains throw.
            return set.Contains(obj);
        }
    }
}
