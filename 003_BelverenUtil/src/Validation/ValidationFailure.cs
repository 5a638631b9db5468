namespace Belveren.Util.Validation
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Resources;

	/// <summary>
	///		The base class for validation failures.
	/// </summary>
	public abstract class ValidationFailure : IValidationFailure
	{
		private bool isWarning;
		private Dictionary<string, string> tokens;
		/// <summary>
		/// Static and shared by every failure type, so each assembly's ResourceManager is created
		/// once and reused.
		/// </summary>
		private static ThreadSafeDictionary<Assembly, ResourceManager> resourceManagers = new
			ThreadSafeDictionary<Assembly,ResourceManager>();

		/// <summary>
		///		Gets a valid message to output for the validation failure that has occurred.
		/// </summary>
		/// <param name="context">
		///		The validation context used during compile time.
		///	</param>
		public ValidationMessage GetMessage(ValidationContext context)
		{
			ValidationMessage message = new ValidationMessage(GetMessageText(context));
			// Own tokens are applied first, then the context gets the last say on the message.
			ApplyValidationState(message);
			if (context != null)
			{
				context.ApplyValidationState(this, message);
			}
			return message;
		}

		/// <summary>
		///		Gets a flag determining if this is a warning only, or some sort of fatal error.
		/// </summary>
		public bool IsWarning
		{
			get
			{
				return this.isWarning;
			}
		}

		/// <summary>
		///		Gets a flag determining if this is a fatal error that will prevent compilation,
		///		versus some sort of warning message.
		/// </summary>
		public bool IsError
		{
			get
			{
				return !IsWarning;
			}
		}

		/// <summary>
		///		Builds a message based upon the context and the resource culture to
		///		return the actual validation failure resource based on the resources of
		///		the assembly and the context provided.
		/// </summary>
		/// <param name="context">
		///		The context to use to determine if this is a fatal error...
		///	</param>
		/// <returns>
		///		The message to check for:  probably some localized variant of the text.
		/// </returns>
		private string GetMessageText(ValidationContext context)
		{
			string message = null;
			string key = ResourceKey;

			if (context != null)
			{
				// KeyMask is a format string with {0} for the key, letting a context choose its
				// own variant of a message.
				string contextKey = string.Format(context.KeyMask, key);
                Assembly assemblyContainingTheErrorMessage = context.AssemblyContainingTheErrorMessage;
                if (assemblyContainingTheErrorMessage == null) {
                    // Without an assembly from the context, the failure type's own assembly
                    // supplies the context-specific keys.
                    assemblyContainingTheErrorMessage = GetType().Assembly;
                }
				message = LookupMessage(assemblyContainingTheErrorMessage, contextKey);
				// Lookup order: the masked key, then the masked key without the ValidationFailure
				// suffix, then the plain key in the failure's assembly, then the plain key without
				// the suffix. For OperatorArgumentMustBeNumericValidationFailure, the last try is
				// OperatorArgumentMustBeNumeric.
				if (message == null && key.EndsWith("ValidationFailure"))
				{
					contextKey = string.Format(context.KeyMask, key.Substring(0, key.Length - "ValidationFailure".Length));
					message = LookupMessage(assemblyContainingTheErrorMessage, contextKey);
				}
			}

			if (message == null)
			{
				message = LookupMessage(GetType().Assembly, key);
			}

			if (message == null && key.EndsWith("ValidationFailure"))
			{
				message = LookupMessage(GetType().Assembly, key.Substring(0, key.Length - "ValidationFailure".Length));
			}
			
			if (message == null)
			{
				// Never returns null; an unresolved key shows up in the message text instead of
				// throwing.
				message = "[Unresolvable localization key '" + key + "']";
			}
			
			return message;
		}

		/// <summary>
		///		Determines the <see cref="ResourceManager"/> to use to localize an
		///		error message for a given assembly.
		/// </summary>
		/// <param name="assembly">
		///		The <see cref="Assembly"/> that defines the scope of the resources.
		/// </param>
		/// <returns>
		///		The <see cref="ResourceManager"/> that manages the error messages contained
		///		in the resources of the input assembly.
		/// </returns>
		private static ResourceManager GetResourceManager(Assembly assembly)
		{
			ResourceManager mgr;
			// The check and the store are separate steps, so two threads may each build a manager
			// for the same assembly; the later store wins and both are equivalent.
			if (resourceManagers.TryGetValue(assembly, out mgr))
			{
				return mgr;
			}
			ResourceManagerNameAttribute[] mgrNames = (ResourceManagerNameAttribute[])assembly.GetCustomAttributes
				(typeof(ResourceManagerNameAttribute), false);
			if (mgrNames == null || mgrNames.Length < 1)
			{
				// Without the attribute, the assembly name is assumed to be the root namespace of
				// its Properties.Resources file.
				mgr = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
			}
			else
			{
				mgr = new ResourceManager(mgrNames[0].Name, assembly);
			}
			resourceManagers[assembly] = mgr;
			return mgr;
		}

		/// <summary>
		///		Looks up an error message based upon a key and an assembly.
		/// </summary>
		/// <param name="assembly">
		///		The assembly that this is bound to in order to discover localization resources.
		/// </param>
		/// <param name="key">
		///		The key to perform the resource lookups as.
		/// </param>
		/// <returns>
		///		The localized message, or null when the resources cannot be found.
		/// </returns>
		protected static string LookupMessage(Assembly assembly, string key)
		{
			ResourceManager mgr = GetResourceManager(assembly);
			// Each lookup locks on its manager, so lookups in the same assembly run one at a time.
			lock(mgr)
			{
				try
				{
					return mgr.GetString(key);
				}
				catch(MissingManifestResourceException)
				{
					// A missing resource file counts as a missing message so the next fallback is
					// tried; an absent key already yields null from GetString.
					return null;
				}
			}
		}

		/// <summary>
		///		The constructor for the <see cref="ValidationFailure"/> class.
		/// </summary>
		protected ValidationFailure()
			: this(false)
		{
		}

		/// <summary>
		///		The extended constructor for the <see cref="ValidationFailure"/> class.
		/// </summary>
		/// <param name="isWarning">
		///		Sets a condition as to whether or not this is a warning.  Not all failures are
		///		real errors.
		/// </param>
		protected ValidationFailure(bool isWarning)
		{
			this.isWarning = isWarning;
		}

		/// <summary>
		///		Gets the resource key name for this failure.
		/// </summary>
		protected virtual string ResourceKey
		{
			get
			{
				// By default the key is the type's short name, so renaming a failure class breaks
				// its lookup unless this is overridden.
				return GetType().Name;
			}
		}

		/// <summary>
		///		Gets the tokens in this <see cref="ValidationFailure"/> class,
		///		or creates a new <see cref="Dictionary&lt;string, string&gt;"/>
		///		to return.
		/// </summary>
		protected Dictionary<string, string> Tokens
		{
			get
			{
				// Created on first access so failures without tokens never allocate a dictionary.
				if (tokens == null)
				{
					tokens = new Dictionary<string, string>();
				}
				return tokens;
			}
		}

		/// <summary>
		///		Fills the message out with the tokens passed into the <see cref="ValidationMessage"/>
		///		class.  Used to further scope down or fill in messages.
		/// </summary>
		/// <param name="message">
		///		The message object to pass this information into to help further
		///		describe the error that occurred.
		/// </param>
		private void ApplyValidationState(ValidationMessage message)
		{
			if (tokens == null)
			{
				return;
			}
			foreach(KeyValuePair<string, string> pair in tokens)
			{
				message[pair.Key] = pair.Value;
			}
		}
    }
}
