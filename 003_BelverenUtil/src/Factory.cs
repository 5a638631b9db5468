namespace Belveren.Util {
	using System;

	/// <summary>
	/// Allows utilizing factory patterns
	/// </summary>
	/// <typeparam name="TKey">The type of the key that will be registered</typeparam>
	/// <typeparam name="T">The type of object to be registered</typeparam>
	/// <remarks>
	/// <code>
	/// Factory&lt;string, IPayadjUtil&gt;.Register("PayadjUtilDefault", typeof(PayadjUtil));
	/// IPayadjUtil default = Factory&lt;string, IPayadjUtil&gt;.Create("PayadjUtilDefault");
	/// </code>
	/// </remarks>
	public abstract class Factory<TKey, T> {

		/// <summary>
		/// Static, so each closed TKey/T pair has one registry shared across the whole AppDomain.
		/// </summary>
		private static ThreadSafeDictionary<TKey, GetInstance<T>> store = new ThreadSafeDictionary<TKey, GetInstance<T>>();

		/// <summary>
		/// Registers a type to a specific key
		/// </summary>
		/// <param name="id">The key to register with</param>
		/// <param name="type">The type of object to register</param>
		public static void Register(TKey id, Type type) {
			Register(id, type, false);
		}

		/// <summary>
		/// Registers a type to a specific key
		/// </summary>
		/// <param name="id">The key to register with</param>
		/// <param name="type">The type of object to register</param>
		/// <param name="replaceExistingRegistration">Allow replacing existing registered value</param>
		public static void Register(TKey id, Type type, bool replaceExistingRegistration) {
			if (id == null) {
				throw new ArgumentNullException("id");
			}
			if (type == null) {
				throw new ArgumentNullException("type");
			}

			// The check and the write are separate calls, so two concurrent registrations can both
			// pass the check. The later write wins.
			if ((store.ContainsKey(id) == true) && (replaceExistingRegistration == false)) {
                throw new Exception(Properties.Resources.ErrorAlreadyRegisteredInFactoryFormat(typeof(T), id));
			}

			// Each Create builds a new instance through the type's public parameterless
			// constructor. A type lacking one fails only at Create time, not at registration.
			store[id] = delegate() {
				return (T)Activator.CreateInstance(type);
			};
		}

		/// <summary>
		/// Registers a opject creation factory function method with the provided key
		/// </summary>
		/// <param name="id">The key which will be used to refer to the opject when it's constructed via Factory.Create</param>
		/// <param name="factoryMethod">The factory function to register</param>
		public static void Register(TKey id, GetInstance<T> factoryMethod) {
			Register(id, factoryMethod, false);
		}

		/// <summary>
		/// Registers a opject creation factory function method with the provided key
		/// </summary>
		/// <param name="id">The key which will be used to refer to the opject when it's constructed via Factory.Create</param>
		/// <param name="factoryMethod">The factory function to register</param>
		/// <param name="replaceExistingRegistration">True to allow replacing a factory registation</param>
		public static void Register(TKey id, GetInstance<T> factoryMethod, bool replaceExistingRegistration) {
			if (id == null) {
				throw new ArgumentNullException("id");
			}
			if (factoryMethod == null) {
				throw new ArgumentNullException("factoryMethod");
			}

			if ((store.ContainsKey(id) == true) && (replaceExistingRegistration == false)) {
                throw new Exception(Properties.Resources.ErrorAlreadyRegisteredInFactoryFormat(typeof(T), id));
			}

			// Registering with the replace flag overwrites any earlier type or delegate for this
			// key.
			store[id] = factoryMethod;
		}

		/// <summary>
		/// Creates an instance of the object created from the provided key
		/// </summary>
		/// <param name="id">The key to reference</param>
		/// <returns>The created item</returns>
		public static T Create(TKey id) {
			GetInstance<T> factoryMethod;
			// The registered delegate runs on every call. Whether it returns shared or new objects
			// depends on that delegate.
			if (store.TryGetValue(id, out factoryMethod)) {
				return factoryMethod();
			}
            // An unknown key throws rather than returning default(T).
            throw new Exception(Properties.Resources.ErrorNotRegisteredInFactoryFormat(typeof(T), id));
		}

		/// <summary>
		/// Determines if a value is registered in the Factory
		/// </summary>
		public static bool IsRegistered(TKey id) {
			return store.ContainsKey(id) == true;
		}

		/// <summary>
		/// Removes all registrations
		/// </summary>
		public static void Clear() {
			// Clears registrations for every caller of this TKey/T pair.
			store.Clear();
		}
	}
}
