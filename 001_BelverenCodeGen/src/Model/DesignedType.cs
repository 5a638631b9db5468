/*
 * Presents a type declared in source, as seen through the Visual Studio code model, through the
 * IPartiallyDeclaredType and IModelType interfaces that generators consume. Names, kind and type
 * arguments are read from the code element, and DesignedAttributeBuilder rebuilds attributes from
 * their source text as live instances. The member queries walk the element's children and keep
 * those that match the Access and InstanceOrStatic flags, wrapping each one together with this
 * type. There is no runtime Type for a declared type, so Implements decides by comparing names.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using System.CodeDom;
using EnvDTE80;
using Belveren.CodeGen.Generator;

namespace Belveren.CodeGen.Model
{
	internal class DesignedType : IPartiallyDeclaredType, IModelType
	{
		/// <summary>
		/// The file the type came from; base types and nested types created from this one receive
		/// it too.
		/// </summary>
		private ProjectItem project;
		private EnvDTE.CodeType type;

		private DesignedType(EnvDTE.CodeType type, ProjectItem project)
		{
			this.type = type;
			this.project = project;
		}

		/// <summary>
		/// Gets the namespace for the class.
		/// </summary>
		public string Namespace
		{
			// Throws UnspecifiedNamespace with the type's name when the code model gives no
			// namespace; the attribute methods below rely on this for name resolution.
			get
			{
				if (type.Namespace == null)
				{
					throw new GeneratorException(GeneratorError.UnspecifiedNamespace, new[] { type.Name });
				}
				
				return type.Namespace.FullName;
			}
		}


		public static DesignedType Create(EnvDTE.CodeType type, ProjectItem project)
		{
			return new DesignedType(type, project);
		}

		/// <summary>
		/// Gets the fully qualified name of the type, including its namespace but not its
		/// assembly.
		/// </summary>
		/// <returns>The fully qualified name.</returns>
		public string FullName
		{
			get
			{
				return type.FullName;
			}
		}

		public bool IsGeneric
		{
			get
			{
				// Only classes, structs and interfaces can report being generic; any other kind,
				// such as an enum, gives false.
				CodeClass2 classElement = type as CodeClass2;
				CodeStruct2 structElement = type as CodeStruct2;
				CodeInterface2 interfaceElement = type as CodeInterface2;

				if (classElement != null)
				{
					return classElement.IsGeneric;
				}

				if (structElement != null)
				{
					return structElement.IsGeneric;
				}

				if (interfaceElement != null)
				{
					return interfaceElement.IsGeneric;
				}

				return false;
			}
		}


		public bool IsValueType
		{
			// Enums count as value types, so CreateNullableTypeReference wraps them in Nullable as
			// well.
			get { return type.Kind == vsCMElement.vsCMElementStruct || type.Kind == vsCMElement.vsCMElementEnum; }
		}

		public bool IsEnum
		{
			get { return type.Kind == vsCMElement.vsCMElementEnum; }
		}

		public string Name
		{
			get { return type.Name; }
		}

		public IPartiallyDeclaredType[] TypeArguments
		{
			get
			{
				// The type arguments are parsed from the text of the full name, and the factory
				// creates a type for each one, in order.
				string[] args = Util.ExtractTypeArgument(type.FullName);
				
				IPartiallyDeclaredType[] types = new IPartiallyDeclaredType[args.Length];

				for (int i = 0; i < types.Length; i++)
				{
					types[i] = PartiallyDeclaredTypeFactory.CreateType(args[i]);
				}
				
				return types;
			}
		}

		/// <summary>
		/// Creates a type reference that represents the type as nullable.
		/// </summary>
		/// <remarks>
		/// If IsValueType is true, this method returns a type reference for type Nullable&lt;type&gt;.
		/// Otherwise, this method returns a type reference for type.
		/// </remarks>
		/// <returns>A 
		/// reference to the nullable form of the type.</returns>
		public CodeTypeReference CreateNullableTypeReference()
		{
			if (IsValueType)
			{
				return new CodeTypeReference(typeof(Nullable<>))
				{
					TypeArguments = { CreateTypeReference() }
				};
			}
			else
			{
				return CreateTypeReference();
			}
		}

		/// <summary>
		/// Creates a type reference for the type.
		/// </summary>
		/// <returns>A type reference for the type.</returns>
		public CodeTypeReference CreateTypeReference()
		{
			return new CodeTypeReference(this.FullName);
		}

		public T GetAttribute<T>() where T : System.Attribute
		{
			// Returns the first matching attribute in declaration order, or null. Type.GetType
			// here can fall back to the TypeResolve handler that GeneratorTool registers.
			foreach (CodeAttribute2 attribute in type.Attributes)
			{
				Type reflectedAttributeType = Type.GetType(attribute.FullName);

				if (CompiledType.Implements(reflectedAttributeType, typeof(T)))
				{
					// This code must be pretty fragile.  What if we have two designer attributes
					// with the same name and different namespaces?  How can we tell which one 
					// this is supposed to be?
					return (T)DesignedAttributeBuilder.CreateAttributeInstance(reflectedAttributeType, attribute, Namespace);
				}
			}

			return null;
		}

		/// <summary>
		/// Like GetAttribute, but returns every match; the array is empty when nothing matches.
		/// </summary>
		public T[] GetAttributes<T>() where T : System.Attribute
		{
			List<T> attributes = new List<T>();

			foreach (CodeAttribute2 attribute in type.Attributes)
			{
				Type reflectedAttributeType = Type.GetType(attribute.FullName);

				if (CompiledType.Implements(reflectedAttributeType, typeof(T)))
				{
					// This code must be pretty fragile.  What if we have two designer attributes
					// with the same name and different namespaces?  How can we tell which one 
					// this is supposed to be?
					attributes.Add((T)DesignedAttributeBuilder.CreateAttributeInstance(reflectedAttributeType, attribute, Namespace));
				}
			}

			return attributes.ToArray();
		}

		public IGenerator[] GetGenerators()
		{
			return Util.CreateGenerators(this);
		}

		/// <summary>
		/// Returns public instance fields first, then public instance properties.
		/// </summary>
		public IPartiallyDeclaredMember[] GetMembers()
		{
			List<IPartiallyDeclaredMember> members = new List<IPartiallyDeclaredMember>();

			members.AddRange(GetFields(Access.Public, InstanceOrStatic.Instance));
			members.AddRange(GetProperties(Access.Public, InstanceOrStatic.Instance));

			return members.ToArray();
		}

		public IPartiallyDeclaredMember[] GetFields(Access access, InstanceOrStatic instanceOrStatic)
		{
			List<IPartiallyDeclaredMember> members = new List<IPartiallyDeclaredMember>();

			foreach (CodeElement2 member in type.Children)
			{
				if (member.Kind == vsCMElement.vsCMElementVariable)
				{
					// Filter accesses here
					CodeVariable2 variable = (CodeVariable2)member;

					// Each flag admits one side of a filter: a static field passes only if Static
					// is set, an instance field only if Instance is set, and Public and NonPublic
					// work the same way for access. For example, Access.Public with
					// InstanceOrStatic.Instance keeps only public instance fields.
					if (!variable.IsShared || (instanceOrStatic & InstanceOrStatic.Static) != 0)
					{
						if (variable.IsShared || (instanceOrStatic & InstanceOrStatic.Instance) != 0)
						{
							if (variable.Access != vsCMAccess.vsCMAccessPublic || (access & Access.Public) != 0)
							{
								if (variable.Access == vsCMAccess.vsCMAccessPublic || (access & Access.NonPublic) != 0)
								{
									members.Add(new DesignedField((CodeVariable2)member, this));
								}
							}
						}
					}
				}
			}

			return members.ToArray();
		}

		/// <summary>
		/// Searches the property's source text, up to the first brace or else up to the arrow, for
		/// ' static '; for example, 'public static int X { get; }' matches.
		/// </summary>
		private static bool IsPropertyStatic(CodeProperty prop)
		{
      string fullText = prop.StartPoint.CreateEditPoint().GetText(prop.EndPoint);
      // An expression-bodied property has no brace; its declaration ends at the arrow.
      int end = fullText.IndexOf('{');
      return fullText.Substring(0, end != -1 ? end : fullText.IndexOf("=>")).Contains(" static ");
		}

		public IPartiallyDeclaredProperty[] GetProperties(Access access, InstanceOrStatic instanceOrStatic)
		{
			List<IPartiallyDeclaredProperty> members = new List<IPartiallyDeclaredProperty>();

			foreach (CodeElement2 member in type.Children)
			{
				if (member.Kind == vsCMElement.vsCMElementProperty)
				{
					// Filter accesses here
					CodeProperty prop = (CodeProperty)member;
          bool propIsStatic = IsPropertyStatic(prop);

          // Uses the same four-way filter as GetFields, with the static test coming from
          // IsPropertyStatic.
          if (!propIsStatic || (instanceOrStatic & InstanceOrStatic.Static) != 0)
					{
            if (propIsStatic || (instanceOrStatic & InstanceOrStatic.Instance) != 0)
            {
              if (prop.Access != vsCMAccess.vsCMAccessPublic || (access & Access.Public) != 0)
              {
                if (prop.Access == vsCMAccess.vsCMAccessPublic || (access & Access.NonPublic) != 0)
                {
                  members.Add(new DesignedProperty((CodeProperty)member, this));
                }
              }
            }
					}
				}
			}

			return members.ToArray();
		}

		/// <summary>
		/// Filters by access only, so both static and instance methods are returned.
		/// </summary>
		public IPartiallyDeclaredMethod[] GetMethods(Access access)
		{
			List<IPartiallyDeclaredMethod> members = new List<IPartiallyDeclaredMethod>();

			foreach (CodeElement member in type.Children)
			{
				if (member.Kind == vsCMElement.vsCMElementFunction)
				{
					// Filter accesses here
					CodeFunction2 prop = (CodeFunction2)member;

					if (prop.Access != vsCMAccess.vsCMAccessPublic || (access & Access.Public) != 0)
					{
						if (prop.Access == vsCMAccess.vsCMAccessPublic || (access & Access.NonPublic) != 0)
						{
							members.Add(new DesignedMethod((CodeFunction2)member, this));
						}
					}
				}
			}

			return members.ToArray();
		}

		/// <summary>
		/// Returns the first base that is a code type and not an interface, or null when there is
		/// none.
		/// </summary>
		public IPartiallyDeclaredType GetBaseType()
		{
			foreach (CodeElement element in type.Bases)
			{
				if (element.Kind != vsCMElement.vsCMElementInterface && element.IsCodeType)
				{
					return new DesignedType((CodeType)element, project);
				}
			}

			return null;
		}

		/// <summary>
		/// Only public nested types are returned, each wrapped with the same project item.
		/// </summary>
		public IPartiallyDeclaredType[] GetNestedTypes()
		{
			List<IPartiallyDeclaredType> members = new List<IPartiallyDeclaredType>();

			foreach (CodeElement member in type.Members)
			{
				if (member.IsCodeType)
				{
					if (((CodeType)member).Access == vsCMAccess.vsCMAccessPublic)
					{
						members.Add(new DesignedType((CodeType)member, project));
					}
				}
			}

			return members.ToArray();
		}

		#region IModelType Members

		public bool Implements(Type implementationType)
		{
			bool retResult = false;
			// IFoo`1 becomes IFoo<> for get_IsDerivedFrom; a type with another arity keeps its
			// backtick.
			string fullname = implementationType.FullName.Replace("`1", "<>");

			#region Modified to work with A<B>(Service.Framework)
			// When both sides are generic, only the names before '<' are compared, for the type
			// itself and for each of its bases; for example, N.Repository<T> matches
			// typeof(N.Repository<>), whose name N.Repository`1 is cut at the backtick.
			if (implementationType.IsGenericType && IsGeneric)
			{
				string interfaceName = implementationType.FullName.Substring(0, implementationType.FullName.IndexOf('`'));

				int idx = type.FullName.IndexOf('<');

				// A nullable name such as int? has no '<', so the cut falls at '?'.
				if (idx == -1) idx = type.FullName.IndexOf('?');

				string fullName = type.FullName.Substring(0,idx);

				if (fullName == interfaceName)
				{
					retResult = true;
				}

				foreach (CodeElement element in type.Bases)
				{
					idx = element.FullName.IndexOf('<');

					if (idx == -1) idx = element.FullName.IndexOf('?');

					if (idx == -1)
						fullName = element.FullName;
					else
						fullName = element.FullName.Substring(0, idx);

					if (fullName == interfaceName)
					{
						retResult = true;
					}
				}
			}
			else if (type.get_IsDerivedFrom(fullname))
			{
				retResult = true;
			}
			#endregion

			// Interfaces are also checked against the interfaces that classes and structs declare;
			// each check can only set the result to true, never back to false.
			if (implementationType.IsInterface)
			{
				CodeElements implementedInterfaces = null;

				if (type is CodeClass2)
				{
					implementedInterfaces = ((CodeClass2)type).ImplementedInterfaces;
				}
				else if (type is CodeStruct2)
				{
					implementedInterfaces = ((CodeStruct2)type).ImplementedInterfaces;
				}

				if (implementedInterfaces != null)
				{
					foreach (CodeInterface2 implemented in implementedInterfaces)
					{
						if (implemented.IsGeneric && implementationType.IsGenericType)
						{
							// The code model names IList<int> where reflection names IList`1, so the
							// names are compared up to those marks.
							if (implemented.FullName.Substring(0, implemented.FullName.IndexOf('<')) == implementationType.FullName.Substring(0, implementationType.FullName.IndexOf('`')))
							{
								retResult = true;
							}
						}
						else if (implemented.get_IsDerivedFrom(fullname))
						{
							retResult = true;
						}
					}
				}
			}

			// A type name ending in '?' counts as implementing Nullable<>.
			if (implementationType.Equals(typeof(Nullable<>)) && type.FullName.EndsWith("?"))
			{
				retResult = true;
			}

			return retResult;

		}

		#endregion
	}
}
