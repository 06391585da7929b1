/*
 * Builds a new T by copying me, then each of others in order, so for a repeated key the last
 * dictionary's value wins.
 */
using System.Collections.Generic;
using System.Linq;

namespace Utilities.Dictionary
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Merges all others dictionaries into the provided one.
        /// </summary>
        public static T MergeLeft<T, K, V>(this T me, params IDictionary<K, V>[] others)
            where T : IDictionary<K, V>, new()
        {
            T newMap = new T();
            List<IDictionary<K, V>> dicts = new List<IDictionary<K, V>>();
            dicts.Add(me);
            foreach (IDictionary<K, V> src in dicts.Concat(others))
            {
                foreach (KeyValuePair<K, V> p in src)
                {
                    // Indexer assignment overwrites, so merging {a:1} with {a:2} gives {a:2}, and
                    // me itself is never written.
                    newMap[p.Key] = p.Value;
                }
            }
            return newMap;
        }
    }
}
