/*
 * Adapts a reflected member to the partial-member model, taking its name, type, nullability and
 * attributes from reflection over that member.
 */
namespace Belveren.CodeGen.Model
{
	using System;
    using System.CodeDom;
    using Belveren.CodeGen.Generator;
    using System.Reflection;

	internal class CompiledField : IPartiallyDeclaredMember
    {
        private MemberInfo member;

        public CompiledField(MemberInfo member)
		{
			this.member = member;
		}

        #region IPartiallyDeclaredMember Members

		public bool IsNullable
		{
			get
			{
				// True only for a constructed Nullable<T>: a member of type int? gives true, while
				// int or string give false.
				Type t = Util.GetTypeOfMember(this.member);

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
            // The lookup includes inherited attributes, and more than one match raises
            // GeneratorException instead of picking one.
            int attributeCount = this.member.GetCustomAttributes(typeof(T), true).Length;

            if (attributeCount == 0)
                return null;

            if (attributeCount == 1)
                return (T)member.GetCustomAttributes(typeof(T), true)[0];

            throw new GeneratorException(GeneratorError.MultipleAttributesUnexpected, typeof(T).ToString());
        }

		public IPartiallyDeclaredType Type
		{
            get { return PartiallyDeclaredTypeFactory.CreateType(Util.GetTypeOfMember(this.member)); }
		}

		#endregion
	}
}
