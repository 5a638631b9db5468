/*
 * Array and list helpers. Concat joins two arrays into a new one, and Mid copies a bounded slice
 * into a new list. ListAdaptor wraps an IList of one element type and presents it as an IList of
 * another, casting each element through object on every access. The adaptor holds no copy, so
 * changes made through it reach the wrapped list and the other way round. A cast that does not fit
 * throws InvalidCastException at the moment of access, not when the adaptor is created.
 */
using System;
using System.Collections.Generic;

namespace Belveren.Util
{
  public static class CollectionUtil
  {
    public static T[] Concat<T>(T[] left, params T[] right)
    {
      // right is params, so callers may list the extra elements directly: Concat(new[]{1,2}, 3)
      // returns {1,2,3}, and Concat(a) alone returns a copy of a.
      List<T> join = new List<T>();
      join.AddRange(left);
      join.AddRange(right);
      return join.ToArray();
    }

    class ListAdaptor<TData, TInterface> : IList<TInterface>
		{
			public ListAdaptor(IList<TData> data)
			{
				this.data = data;
			}

			int IList<TInterface>.IndexOf(TInterface item)
			{
				return data.IndexOf((TData)(object)item);
			}

			void IList<TInterface>.Insert(int index, TInterface item)
			{
				data.Insert(index, (TData)(object)item);
			}

			void IList<TInterface>.RemoveAt(int index)
			{
				data.RemoveAt(index);
			}

			TInterface IList<TInterface>.this[int index]
			{
				get { return (TInterface)(object)data[index]; }
				set { data[index] = (TData)(object)value; }
			}

			void ICollection<TInterface>.Add(TInterface item)
			{
				data.Add((TData)(object)item);
			}

			void ICollection<TInterface>.Clear()
			{
				data.Clear();
			}

			bool ICollection<TInterface>.Contains(TInterface item)
			{
				return data.Contains((TData)(object)item);
			}

			void ICollection<TInterface>.CopyTo(TInterface[] array, int arrayIndex)
			{
				// Writes Count elements starting at arrayIndex and checks no bounds beyond the
				// array's own, so an array that is too short throws part way, after the earlier
				// elements were already written.
				for(int i = 0; i < data.Count; i++)
				{
					array[arrayIndex + i] = (TInterface)(object)data[i];
				}
			}

			int ICollection<TInterface>.Count
			{
				get { return data.Count; }
			}

			bool ICollection<TInterface>.IsReadOnly
			{
				get { return data.IsReadOnly; }
			}

			bool ICollection<TInterface>.Remove(TInterface item)
			{
				return data.Remove((TData)(object)item);
			}

			IEnumerator<TInterface> IEnumerable<TInterface>.GetEnumerator()
			{
				return EnumeratorUtil.CreateEnumeratorAdaptor<TData, TInterface>(data.GetEnumerator());
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<TInterface>)this).GetEnumerator();
			}

			IList<TData> data;
		}

    public static IList<TOutput> CreateListAdaptor<TInput, TOutput>(IList<TInput> data)
    {
      return new ListAdaptor<TInput, TOutput>((IList<TInput>)data);
    }

    public static IList<T> Mid<T>(IList<T> list, int startIndex, int count)
    {
      List<T> result = new List<T>();
      // Clamps count so the slice stops at the end of the list. With 5 items, startIndex 3 and
      // count 10, count becomes 2 and items 3 and 4 are copied. A startIndex past the end makes
      // count negative, so the loop never runs and the result is empty.
      count = Math.Min(count, list.Count - startIndex);
      for (int i = 0; i < count; i++)
      {
        result.Add(list[startIndex+i]);
      }

      return result;
    }

    public static TOutput[] CreateArrayAdaptor<TInput, TOutput>(TInput[] data)
      where TOutput : TInput
    {
      // The constraint only guarantees that TOutput derives from TInput. Array.CopyTo casts each
      // element at run time, so any element that is not a TOutput makes the copy throw. Unlike the
      // list adaptor, the result is a separate array.
      TOutput[] result = new TOutput[data.Length];
      data.CopyTo(result, 0);
      return result;
    }
}
}
