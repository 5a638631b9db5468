/*
 * Adapts a reflected member to both the partial property and partial member models. Type and
 * nullability come from the member's type, and attribute lookup includes inherited attributes and
 * fails on duplicates.
 */
namespace Belveren.CodeGen.Model
{
    using System;
    using System.CodeDom;
    using Belveren.CodeGen.Generator;
    using System.Reflection;

	internal class CompiledProperty : IPartiallyDeclaredProperty, IPartiallyDeclaredMember
	{
		private MemberInfo member;

		public CompiledProperty(MemberInfo member)
		{
			this.member = member;
		}

        #region IPartiallyDeclaredMember Members

		public bool IsNullable
		{
			get
			{
				Type t = Util.GetTypeOfMember(this.member);

				// True only for a constructed Nullable<T>: a property of type DateTime? gives
				// true, while DateTime or object give false.
				if (t.IsGenericType && typeof(Nullable<>).IsAssignableFrom(t.GetGenericTypeDefinition()))
					return true;

				return false;
			}
		}

		public string Name
		{
			get { return this.member.Name; }
		}

		public T GetAttribute<T>() where T : Attribute
		{
			int attributeCount = this.member.GetCustomAttributes(typeof(T), true).Length;

			if (attributeCount == 0)
				return null;

			if (attributeCount == 1)
				return (T)member.GetCustomAttributes(typeof(T), true)[0];

			throw new GeneratorException(GeneratorError.MultipleAttributesUnexpected, typeof(T).ToString());
		}

		public IPartiallyDeclaredType Type
		{
			// Each read builds a new partial type through the factory, so a type from an assembly
			// named DynamicAssembly resolves to a designed type.
			get { return PartiallyDeclaredTypeFactory.CreateType(Util.GetTypeOfMember(this.member)); }
		}

        /// <summary>
        /// The member is stored as a MemberInfo, so a member that is not a property reports neither
        /// a getter nor a setter instead of failing.
        /// </summary>
        public bool HasGetter
        {
            get
            {
                PropertyInfo property = this.member as PropertyInfo;
                return property != null && property.CanRead;
            }
        }

        public bool HasSetter
        {
            get
            {
                PropertyInfo property = this.member as PropertyInfo;
                return property != null && property.CanWrite;
            }
        }
        #endregion
    }
}
