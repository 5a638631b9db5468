/*
 * Static helpers that wrap sequences and enumerators so they yield another element type, either by
 * cast or by a supplied converter, and hand out a shared empty enumerator. The adaptors are lazy:
 * nothing is converted until an element is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591 // missing doc comments

namespace Belveren.Util
{
   #region Public Classes

   public class EnumeratorUtil
   {
      #region Public Methods
      public static IEnumerable<TOutput> MakeTypedGeneric<TOutput>( IEnumerable enumerable )
      {
         // Deferred, so a cast failure surfaces only when the offending element is reached during
         // iteration.
         return CreateEnumerableAdaptor<TOutput>( enumerable );
      }

      public static IEnumerator<TOutput> CreateEnumeratorAdaptor<TInput, TOutput>( IEnumerator<TInput> data )
      {
         // Boxing to object first lets the cast compile between two unrelated type parameters; at
         // runtime it is a checked cast that throws InvalidCastException when Current is read and
         // the element is not a TOutput.
         return CreateEnumeratorAdaptor<TInput, TOutput>( data, delegate( TInput input ) { return (TOutput)(object)input; } );
      }

      public static IEnumerator<TOutput> CreateEnumeratorAdaptor<TInput, TOutput>( IEnumerator<TInput> data, Converter<TInput, TOutput> convertor )
      {
         return new EnumeratorAdaptor<TInput, TOutput>( data, convertor );
      }

      public static IEnumerable<TOutput> CreateEnumerableAdaptor<TOutput>( IEnumerable enumerable )
      {
         // The foreach casts each object to TOutput, so a mixed collection throws
         // InvalidCastException partway through, after earlier items have been yielded.
         foreach (TOutput item in enumerable)
         {
            yield return item;
         }
      }
      public static IEnumerable<TOutput> CreateEnumerableAdaptor<TInput, TOutput>( IEnumerable<TInput> data, Converter<TInput, TOutput> convertor )
      {
         foreach (TInput input in data)
         {
            // The converter runs once per element, in step with the caller's iteration.
            yield return convertor( input );
         }
      }

      public static IEnumerator<T> CreateEmptyEnumerator<T>()
      {
         // Every call returns the same singleton, which can be shared because it holds no state.
         return EmptyEnumerator<T>.Instance;
      }

      public static IEnumerable<T> CreateEmptyEnumerable<T>()
      {
         // The singleton is both the sequence and its enumerator, so each enumeration reuses that
         // one object.
         return EmptyEnumerator<T>.Instance;
      }

      public static IEnumerable<T> CreateMergingEnumerable<T>( params IEnumerable<T>[] enumerables )
      {
         return new MergingEnumerable<T>( enumerables );
      }

      public static IEnumerable<T> CreateExcludingEnumerable<T>( IEnumerable<T> enumerable, Predicate<T> inclusionPredicate )
      {
         return new ExcludingEnumerable<T>( enumerable, inclusionPredicate );
      }
      #endregion

      #region EnumeratorAdaptor Class
      /// <summary>
      /// Forwards MoveNext, Reset and Dispose to the wrapped enumerator and converts only on
      /// reading Current; disposing the adaptor also disposes the wrapped enumerator.
      /// </summary>
      private class EnumeratorAdaptor<TInput, TOutput> : IEnumerator<TOutput>
      {
         #region Constructors
         public EnumeratorAdaptor( IEnumerator<TInput> enumerator, Converter<TInput, TOutput> convertor )
         {
            this.enumerator = enumerator;
            this.convertor = convertor;
         }
         #endregion

         #region IEnumerator<TOutput> Members
         TOutput IEnumerator<TOutput>.Current
         {
            // Not cached: each read of Current calls the converter again, so a converter with side
            // effects or a high cost runs once per read.
            get { return convertor( enumerator.Current ); }
         }
         #endregion

         #region IDisposable Members
         void IDisposable.Dispose()
         {
            enumerator.Dispose();
         }
         #endregion

         #region IEnumerator Members
         /// <summary>
         /// The non-generic Current returns the converted element, like the generic Current.
         /// </summary>
         object IEnumerator.Current
         {
            get { return convertor( enumerator.Current ); }
         }

         bool IEnumerator.MoveNext()
         {
            return enumerator.MoveNext();
         }

         void IEnumerator.Reset()
         {
            enumerator.Reset();
         }
         #endregion

         #region Private Members
         private IEnumerator<TInput> enumerator;
         private Converter<TInput, TOutput> convertor;
         #endregion
      }
      #endregion

      #region EmptyEnumerator Class
      private sealed class EmptyEnumerator<T> : IEnumerator<T>, IEnumerable<T>
      {
         #region Private Static Data
         /// <summary>
         /// Built once per closed type T, so EmptyEnumerator&lt;int&gt; and
         /// EmptyEnumerator&lt;string&gt; are separate instances.
         /// </summary>
         static EmptyEnumerator<T> instance = new EmptyEnumerator<T>();
         #endregion

         #region Constructor
         // Singletons must have private constructors
         private EmptyEnumerator()
         {
         }
         #endregion

         #region Public Static Properties
         public static EmptyEnumerator<T> Instance
         {
            get
            {
               return instance;
            }
         }
         #endregion

         #region IEnumerator<T> Members
         T IEnumerator<T>.Current
         {
            // There is never a current element, because MoveNext always returns false.
            get { throw new InvalidOperationException(); }
         }
         #endregion

         #region IDisposable Members
         void IDisposable.Dispose()
         {
         }
         #endregion

         #region IEnumerator Members
         object IEnumerator.Current
         {
            get { throw new InvalidOperationException(); }
         }

         bool IEnumerator.MoveNext()
         {
            return false;
         }

         void IEnumerator.Reset()
         {
         }
         #endregion

         #region IEnumerable<T> Members
         IEnumerator<T> IEnumerable<T>.GetEnumerator()
         {
            // Returning itself is harmless because MoveNext never advances and Reset has nothing
            // to reset.
            return this;
         }
         #endregion

         #region IEnumerable Members
         IEnumerator IEnumerable.GetEnumerator()
         {
            return this;
         }
         #endregion
      }
      #endregion
   }

   #endregion
}
