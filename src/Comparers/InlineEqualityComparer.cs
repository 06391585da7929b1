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

        public int GetHashCode(T obj) => obj.GetHashCode();

        public Func<T, T, bool> cmp { get; set; } = null;
    }
}
