using System;
using System.Collections.Generic;

namespace Utilities.Comparers
{
    public class InlineEqualityComparer<T> : IEqualityComparer<T>
    {
        public InlineEqualityComparer(Func<T, T, bool> cmp)
        {
            this.cmp = cmp;
        }

        /// <summary>
        /// Equality is decided entirely by the supplied function, so cmp must be set before use.
        /// </summary>
        public bool Equals(T x, T y) => cmp.Invoke(x, y);

        /// <summary>
        /// The same hash for every item, so that no two items that cmp calls equal are kept apart.
        /// </summary>
        public int GetHashCode(T obj) => 0;

        public Func<T, T, bool> cmp { get; set; } = null;
    }
}
