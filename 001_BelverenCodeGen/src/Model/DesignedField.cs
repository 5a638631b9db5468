/*
 * Adapts a code-model variable of a designed type to the partial-member model. Its name and type
 * come from the code model, and attribute instances are rebuilt from their source declarations
 * using the parent type's namespace.
 */
namespace Belveren.CodeGen.Model
{
	using System;
    using EnvDTE80;
	using EnvDTE;
	using Belveren.CodeGen.Generator;

	internal class DesignedField : IPartiallyDeclaredMember
	{
		private CodeVariable2 member;
        private DesignedType parent;

		public DesignedField(CodeVariable2 field, DesignedType parent)
		{
			if (field == null)
				throw new ArgumentNullException("field");
            if (parent == null)
                throw new ArgumentNullException("parent");

			this.member = field;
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
            get { return PartiallyDeclaredTypeFactory.CreateType(member.Type.CodeType); }
		}


		/// <summary>
		/// Returns the first declared attribute whose runtime type, found by full name, is
		/// assignable to T, and null if none matches. Attribute types that Type.GetType cannot
		/// resolve come back null, which Implements rejects, so they are skipped. Any other failure
		/// is rewrapped as GeneratorException naming the field.
		/// </summary>
		public T GetAttribute<T>() where T : Attribute
		{
			try
			{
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
				throw new GeneratorException(GeneratorError.UnknownError, string.Format("while processing field {0}. {1}", member.Name, ex.ToString()));
			}
		}

		#endregion
	}
}
