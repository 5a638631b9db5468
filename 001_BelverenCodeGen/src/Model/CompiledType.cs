/*
 * Wraps a runtime Type and exposes it through the same partially declared type and model type
 * interfaces as types read from the code model. Fields, properties, methods and nested types are
 * listed through reflection, then wrapped in the Compiled adapters or passed to
 * PartiallyDeclaredTypeFactory. Implements provides the assignability test, which the designed
 * adapters also reuse to match attributes. Generators for the type come from a Util helper.
 */
namespace Belveren.CodeGen.Model
{
	using System;
    using System.CodeDom;
    using System.Collections.Generic;
	using EnvDTE;
    using Belveren.CodeGen.Generator;
    using System.Reflection;

	internal class CompiledType : IPartiallyDeclaredType, IModelType
	{
		private Type type;
		
		/// <summary>
		/// Factory over the private constructor; each call makes a new wrapper.
		/// </summary>
		public static CompiledType Create(Type type)
		{
			return new CompiledType(type);
		}

		/// <summary>
		/// Checks the type itself, each of its interfaces and each base class, and any single match
		/// sets the flag; every check runs even after a match. When both sides are generic, only
		/// their generic definitions are compared. For example, List&lt;int&gt; matches
		/// IList&lt;string&gt;, because List&lt;int&gt; implements IList&lt;int&gt; and both share
		/// IList&lt;&gt;. A null type gives false.
		/// </summary>
		public static bool Implements(Type type, Type implementationType)
		{
			bool implements = false;

			if (type == null)
				return false;

			//if type is assignable to implementationType
			if (implementationType.IsGenericType && type.IsGenericType)
			{
				if (implementationType.GetGenericTypeDefinition().IsAssignableFrom(type.GetGenericTypeDefinition()))
					implements = true;
			}
			else if (implementationType.IsAssignableFrom(type))
				implements = true;

			//if any interfaces are assignable to implementationType
			foreach (Type iface in type.GetInterfaces())
			{
				if (iface.IsGenericType && implementationType.IsGenericType)
				{
					if (implementationType.GetGenericTypeDefinition().IsAssignableFrom(iface.GetGenericTypeDefinition()))
						implements = true;
				}
				else if (implementationType.IsAssignableFrom(iface))
					implements = true;
			}


			//if any base classes are assignable to implementationType
			Type incType = type;

			// Walks the base classes up to and including Object. For a class C derived from B, it
			// checks B and then Object, and stops because Object is reached; for an interface,
			// BaseType is null and the walk ends at once.
			while (incType != null && !incType.Equals(typeof(System.Object)))
			{
				incType = incType.BaseType;

				if (incType == null)
					break;

				if (incType.IsGenericType && implementationType.IsGenericType)
				{
					if (implementationType.GetGenericTypeDefinition().IsAssignableFrom(incType.GetGenericTypeDefinition()))
						implements = true;
				}
				else if (implementationType.IsAssignableFrom(incType))
					implements = true;
			}

			if (type.IsGenericType && !implementationType.Equals(typeof(Nullable<>)) && typeof(Nullable<>).IsAssignableFrom(type.GetGenericArguments()[0]))
			{
				if (type.BaseType.Equals(implementationType))
					implements = true;
			}

			return implements;
		}

		private CompiledType(Type type)
		{
			this.type = type;
		}

		#region IPartiallyDeclaredType Members

		public string FullName
		{
			get { return this.type.FullName; }
		}

		public bool IsGeneric
		{
			get { return this.type.IsGenericType; }
		}

		public bool IsValueType
		{
			get { return this.type.IsValueType; }
		}

		public bool IsEnum
		{
            get { return type.IsEnum; }
		}

		public string Name
		{
			get { return this.type.Name; }
		}

		/// <summary>
		/// Throws for a non-generic type. Otherwise it wraps each type argument directly, without
		/// the factory, so Dictionary&lt;string,int&gt; gives two CompiledType entries.
		/// </summary>
		public IPartiallyDeclaredType[] TypeArguments
		{
			get
			{
				if (!this.IsGeneric)
					throw new InvalidOperationException();

				Type[] types = this.type.GetGenericArguments();
				CompiledType[] cTypes = new CompiledType[types.Length];

				for (int i = 0; i < types.Length; i++)
				{
					cTypes[i] = new CompiledType(types[i]);
				}

				return cTypes;
			}
		}

		/// <summary>
		/// Wraps value types and enums in Nullable&lt;T&gt; unless they are already nullable: int
		/// gives Nullable&lt;int&gt;, while int? and string stay as they are.
		/// </summary>
		public CodeTypeReference CreateNullableTypeReference()
		{
			if (IsValueType || type.IsEnum)
			{
				if (!Implements(typeof(Nullable<>)))
				{
                    CodeTypeReference ctr = new CodeTypeReference(typeof(Nullable<>));
					ctr.TypeArguments.Add(CreateTypeReference());
					return ctr;
				}
			}

			return CreateTypeReference();
		}

		public CodeTypeReference CreateTypeReference()
		{
			return new CodeTypeReference(this.type);
		}

		public T GetAttribute<T>() where T : System.Attribute
		{
			// No attributes gives null and one gives that attribute; more than one throws
			// GeneratorException.
			T[] attributes = GetAttributes<T>();

			if (attributes.Length == 0)
				return null;

			if (attributes.Length == 1)
				return attributes[0];

			throw new GeneratorException(GeneratorError.MultipleAttributesUnexpected, typeof(T).ToString());
		}

		public T[] GetAttributes<T>() where T : System.Attribute
		{
			// Only attributes declared directly on the type are read, because inherit is false,
			// and their order is reversed before returning.
			T[] attributes = (T[])type.GetCustomAttributes(typeof(T), false);
			Array.Reverse(attributes);
			return attributes;
		}

		public IGenerator[] GetGenerators()
		{
			return Util.CreateGenerators(this);
		}

		/// <summary>
		/// Public instance fields come first, then public instance properties; methods and nested
		/// types are not included.
		/// </summary>
		public IPartiallyDeclaredMember[] GetMembers()
		{
            List<IPartiallyDeclaredMember> members = new List<IPartiallyDeclaredMember>();

			members.AddRange(GetFields(Access.Public, InstanceOrStatic.Instance));
			members.AddRange(GetProperties(Access.Public, InstanceOrStatic.Instance));

			return members.ToArray();
		}

		public IPartiallyDeclaredProperty[] GetProperties(Access access, InstanceOrStatic instanceOrStatic)
		{ 
            List<IPartiallyDeclaredProperty> members = new List<IPartiallyDeclaredProperty>();

			// One flag is added per requested access and scope. If either set is empty, reflection
			// returns nothing, because it needs both an access flag and a scope flag.
			BindingFlags flags = BindingFlags.Default;


			if ((access & Access.Public) != 0)
				flags = flags | BindingFlags.Public;

			if ((access & Access.NonPublic) != 0)
				flags = flags | BindingFlags.NonPublic;
			

			if ((instanceOrStatic & InstanceOrStatic.Instance) != 0)
				flags = flags | BindingFlags.Instance;

			if ((instanceOrStatic & InstanceOrStatic.Static) != 0)
				flags = flags | BindingFlags.Static;
			

			foreach (MemberInfo mi in type.GetMembers(flags))
			{
                if (mi.MemberType == MemberTypes.Property)
				{
					members.Add(new CompiledProperty(mi));
				}
			}

			return members.ToArray();
		}

		public IPartiallyDeclaredMethod[] GetMethods(Access access)
		{
            List<IPartiallyDeclaredMethod> methods = new List<IPartiallyDeclaredMethod>();

            // Constructors come first, each wrapped with the type's name. GetConstructors returns
            // only public instance constructors, so the access argument does not affect them.
            ConstructorInfo[] constructors = type.GetConstructors();

            foreach (ConstructorInfo ci in constructors)
            {
                methods.Add(new CompiledMethod(ci, type.Name));
            }

            // Only instance methods are included; access chooses public, non-public or both.
            BindingFlags flags = BindingFlags.Instance;

            if((access & Access.Public) != 0)
                flags = flags | BindingFlags.Public;

            if ((access & Access.NonPublic) != 0)
                flags = flags | BindingFlags.NonPublic;

            // Inherited instance methods such as ToString are included, because DeclaredOnly is
            // not set.
            MethodInfo[] methodInfos = type.GetMethods(flags); 

            foreach(MethodInfo mi in methodInfos)
            {
                // Property and event accessors belong to their property or event.
                if (!mi.IsSpecialName)
                    methods.Add(new CompiledMethod(mi));
            }

            return methods.ToArray();
		}

        public IPartiallyDeclaredType[] GetNestedTypes()
        {
            // GetNestedTypes returns only public nested types. Each one goes through the factory,
            // so a type from an assembly named DynamicAssembly is looked up in the code model.
            Type[] types = type.GetNestedTypes();
            return Array.ConvertAll<Type, IPartiallyDeclaredType>(types, delegate(Type t) { return PartiallyDeclaredTypeFactory.CreateType(t); });
        }

		public IPartiallyDeclaredMember[] GetFields(Access access, InstanceOrStatic instanceOrStatic)
		{
            List<IPartiallyDeclaredMember> members = new List<IPartiallyDeclaredMember>();

			BindingFlags flags = BindingFlags.Default;


			if ((access & Access.Public) != 0)
				flags = flags | BindingFlags.Public;

			if ((access & Access.NonPublic) != 0)
				flags = flags | BindingFlags.NonPublic;
			

			if ((instanceOrStatic & InstanceOrStatic.Instance) != 0)
				flags = flags | BindingFlags.Instance;

			if ((instanceOrStatic & InstanceOrStatic.Static) != 0)
				flags = flags | BindingFlags.Static;

            //For enums, the values are static fields
            if (type.IsEnum)
            {
                flags = flags | BindingFlags.Static;
                flags = flags & ~BindingFlags.Instance;
            }

            foreach (MemberInfo mi in type.GetMembers(flags))
            {
                if (mi.MemberType == MemberTypes.Field)
                {
                    members.Add(new CompiledField(mi));
                }
            }

			return members.ToArray();
		}

		public bool Implements(Type implementationType)
		{
			return Implements(this.type, implementationType);
		}

		#endregion
	}
}
