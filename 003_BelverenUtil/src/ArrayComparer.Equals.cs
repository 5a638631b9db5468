using System.Collections.Generic;

namespace Belveren.Util
{
    public partial class ArrayComparer<T>
    {
        /// <summary>
        /// Arrays are equal when they have the same length and equal elements in the same
        /// places; two nulls are equal.
        /// </summary>
        bool IEqualityComparer<T[]>.Equals(T[] x, T[] y)
        {
            if (x == null || y == null)
            {
                return x == y;
            }
            if (x.Length != y.Length)
            {
                return false;
            }
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < x.Length; i++)
            {
                if (!comparer.Equals(x[i], y[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
