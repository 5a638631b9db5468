/*
 * Adapts a code-model property of a designed type to the partial property and partial member
 * models. Type resolution goes through PartiallyDeclaredTypeFactory, and attribute matching goes
 * through CompiledType.Implements.
 */
namespace Belveren.CodeGen.Model
{
	using System;
    using System.CodeDom;
	using EnvDTE;
	using EnvDTE80;
	using Belveren.CodeGen.Generator;

	internal class DesignedProperty : IPartiallyDeclaredProperty, IPartiallyDeclaredMember
	{
		private CodeProperty member;
		private DesignedType parent;

		public DesignedProperty(CodeProperty property, DesignedType parent)
		{
			if (property == null)
				throw new ArgumentNullException("property");
            if (parent == null)
                throw new ArgumentNullException("parent");

			this.member = property;
            this.parent = parent;
		}

        #region IPartiallyDeclaredMember Members

		public bool IsNullable
		{
			get
			{
				return Type.Implements(typeof(Nullable<>));
			}
		}

		public string Name
		{
			get { return member.Name; }
		}

		public IPartiallyDeclaredType Type
		{
            // The type is first looked up by full name, which gives a compiled type when the
            // runtime can load it. If that lookup throws, the code-model type itself is wrapped
            // and cached as a designed type instead.
            get 
            {
                try
                {
                    return PartiallyDeclaredTypeFactory.CreateType(member.Type.CodeType.FullName);
                }
                catch (Exception)
                {
                    return PartiallyDeclaredTypeFactory.CreateType(member.Type.CodeType);
                }
            }
		}

		public T GetAttribute<T>() where T : Attribute
		{
			try
			{
				// The first attribute assignable to T wins, and unresolvable attribute types are
				// skipped; any failure is rewrapped as GeneratorException with the property's
				// name.
				foreach (CodeAttribute2 attribute in member.Attributes)
				{
					Type attributeType = System.Type.GetType(attribute.FullName);

					if (CompiledType.Implements(attributeType, typeof(T)))
					{
                        return (T)DesignedAttributeBuilder.CreateAttributeInstance(attributeType, attribute, parent.Namespace);
					}
				}

				return null;
			}
			catch (Exception ex)
			{
                throw new GeneratorException(GeneratorError.UnknownError, string.Format("while processing field {0}. {1}", member.Name, ex));
			}
		}

		/// <summary>
		/// Getter and setter presence comes from whether the code model's accessor elements are
		/// non-null.
		/// </summary>
		public bool HasGetter
		{
			get { return member.Getter != null; }
		}

		public bool HasSetter
		{
			get { return member.Setter != null; }
		}
		#endregion
	}
}
