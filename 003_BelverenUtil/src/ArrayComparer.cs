using System.Collections.Generic;

namespace Belveren.Util
{
    /// <summary>
    /// This class helps in array-level issues. It treats arrays as comparable objects and sees if they are similar.
    /// It is not guaranteed to be threadsafe.
    /// </summary>
    public partial class ArrayComparer<T> : System.Collections.Generic.IEqualityComparer<T[]>
    {
        #region IEqualityComparer<T[]> Members

        /// <summary>
        /// XOR of the element hashes, so the order of elements is ignored and equal elements
        /// cancel: [a, b] and [b, a] hash the same, and [x, x] hashes like an empty array. Null
        /// elements are skipped.
        /// </summary>
        int System.Collections.Generic.IEqualityComparer<T[]>.GetHashCode(T[] obj)
        {
            int hashCode = 0;
            foreach (T o in obj)
            {
                if (o != null)
                {
                    hashCode ^= o.GetHashCode();
                }
            }
            return hashCode;
        }

        #endregion
    }
}
