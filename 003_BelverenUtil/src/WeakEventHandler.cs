namespace Belveren.Util {
	using System;
	using System.Reflection;

	/// <summary>
	/// A helper class for implementing weak event handler subscriptions on event publishers.
	/// </summary>
	public static class WeakEventHandler {
		// directed cache between the method info of the actual method that is executed by the event handler and the 
		// constructor needed to create the handler wrapper for that, indexed by the method and the event args type
		// this is used to avoid the expensive cost of looking up the constructor everytime the client
		// decides to register a new handler on an event
		private static ThreadSafeDictionary<System.Collections.Generic.KeyValuePair<MethodInfo, Type>, ConstructorInfo> wrapperConstructorCache = new ThreadSafeDictionary<System.Collections.Generic.KeyValuePair<MethodInfo, Type>, ConstructorInfo>();

		/// <summary>
		/// A callback delegate to unsubscribe from the event once the receiver has been collected.
		/// </summary>
		/// <typeparam name="E">
		/// The tpye of event 
		/// </typeparam>
		/// <param name="eventHandler">
		/// Delegate for the event handler being unsubscribed
		/// </param>
		public delegate void UnsubscribeCallback<E>(EventHandler<E> eventHandler) where E : EventArgs;

		/// <summary>
		/// Creates a weak event handler on a given event handler delegate.
		/// </summary>
		/// <typeparam name="E">
		/// The event handler delegate
		/// </typeparam>
		/// <param name="handler">
		/// The event handler to create the weak event handler
		/// </param>
		/// <param name="unsubscribe">
		/// The unsubscribe callback to be called when the event handler
		/// is garbage collected.
		/// </param>
		/// <returns>
		/// The weak event handler
		/// </returns>
		public static EventHandler<E> Create<E>(EventHandler<E> handler, UnsubscribeCallback<E> unsubscribe) where E : EventArgs {
			if (handler == null) {
				throw new ArgumentNullException("handler");
			}
			if (handler.Method.IsStatic || handler.Target == null) {
				throw new ArgumentException("Static methods are not supported", "handler");
			}
			if (unsubscribe == null) {
				throw new ArgumentNullException("unsubscribe");
			}

			// get the wrapper constructor
			ConstructorInfo wrapperConstructor = GetWrapperConstructorForMethod<E>(handler.Method);

			// create the wrapper using the proper constructor
			IHandlerContainer<E> handlerContainer = (IHandlerContainer<E>)wrapperConstructor.Invoke(new object[] {handler, unsubscribe});

			// return the wrapper
			return handlerContainer.Handler;
		}

		/// <summary>
		/// Grabs a new constructor for a given method. The wrapper constructor receives the actual object delegate and an unsubscription hook
		/// as arguments and saves these values on the member fields.
		/// </summary>
		/// <param name="method">
		/// The method object to get a constructor
		/// </param>
		/// <returns>
		/// The constructor
		/// </returns>
		private static ConstructorInfo GetWrapperConstructorForMethod<E>(MethodInfo method) where E : EventArgs {
			// check if the cache has the constructor in place
			ConstructorInfo constructor;
			System.Collections.Generic.KeyValuePair<MethodInfo, Type> key = new System.Collections.Generic.KeyValuePair<MethodInfo, Type>(method, typeof(E));

			// try to get the constructor from the cache. If it is not present there, create the wrapper
			// type and grab the constructor from the wrapper type, then cache it for later use
			if (wrapperConstructorCache.TryGetValue(key, out constructor)) {
				return constructor;
			} else {
				Type wrapperType = typeof(Wrapper<,>).MakeGenericType(new Type[] { method.DeclaringType, typeof(E) });
				constructor = wrapperType.GetConstructor(new Type[] { typeof(EventHandler<E>), typeof(UnsubscribeCallback<E>) });
				wrapperConstructorCache[key] = constructor;
				return constructor;
			}
		}


		/// <summary>
		/// A generic construct that represents a weakly bound type
		/// </summary>
		/// <typeparam name="T">
		/// The event handler type
		/// </typeparam>
		/// <typeparam name="E">
		/// The event args type
		/// </typeparam>
		class Wrapper<T, E> : IHandlerContainer<E> where T : class where E : EventArgs {
			// implementation uses closed generics. Each type of weak event handler defines essentially a new "Wrapper" type,
			// and the constructor receives an argument list that creates a method pointer to invoke only the method specified
			// in the delegate passed to the constructor.

			/// <summary>
			/// A delegate to handle unbound event handlers. The signature of unbound handlers
			/// are similar to bound delegates, except it takes an additional first argument for the class.
			/// </summary>
			/// <param name="this">
			/// The "this" pointer that will be used to call the unbound handler.
			/// </param>
			/// <param name="sender">
			/// The object that is sending the message.
			/// </param>
			/// <param name="e">
			/// The event argument
			/// </param>
			private delegate void UnboundHandler(T @this, Object sender, E e);

			// the target's weak reference. We create a weak reference to the target object
			// to support the weak event contract
			private WeakReference target;

			// managed pointer to the wrapped method in the target
			private UnboundHandler wrappedHandler;

			// the wrapper handler
			private EventHandler<E> wrapperHandler;

			// the unsubscribe callback
			private UnsubscribeCallback<E> unsubscribe;

			/// <summary>
			/// Constructor for the event handler wrapper
			/// </summary>
			/// <param name="eventHandler">
			/// The event handler where the wrapper should be done
			/// </param>
			/// <param name="unsubscribe">
			/// The unsubscribe callback that will be invoked when this wrapper is collected.
			/// </param>
			public Wrapper(EventHandler<E> eventHandler, UnsubscribeCallback<E> unsubscribe) {
				this.target = new WeakReference(eventHandler.Target);
				this.wrappedHandler = (UnboundHandler)Delegate.CreateDelegate(typeof(UnboundHandler), null, eventHandler.Method);
				this.wrapperHandler = Invoke;
				this.unsubscribe = unsubscribe;
			}

			/// <summary>
			/// Implementation of IHandlerContainer instance. This method is invoked when the event is raised
			/// on a given publisher. It calls the wrapped handler on the target, only if the target is still valid.
			/// </summary>
			/// <param name="sender">
			/// The publisher of the event
			/// </param>
			/// <param name="e">
			/// The event arguments
			/// </param>
			public void Invoke(object sender, E e) {
				// retrieve the target of the delegate
				T strongTarget = (T)this.target.Target;

				// if the target is valid, it is still present, so just fire the delegate
				if (strongTarget != null) {
					// invoke the event
					this.wrappedHandler(strongTarget, sender, e);
				} else {
					// the target is invalid, so unsubscribe
					if (this.unsubscribe != null) {
						this.unsubscribe(this.wrapperHandler);
						this.unsubscribe = null;
					}
				}
			}

			public EventHandler<E> Handler {
				get {
					return this.wrapperHandler;
				}
			}
		}

		/// <summary>
		/// A common interface that defines a handler container for a given event
		/// </summary>
		private interface IHandlerContainer<E> where E : EventArgs {
			EventHandler<E> Handler { get; }				
		}
	}
}
