/*
 * Class-level attribute that records the type of a code generator. Its equality and hash code
 * depend only on that recorded type.
 */
namespace Belveren.CodeGen.Generator
{
	using System;

	[AttributeUsage(AttributeTargets.Class)]
	public class BaseCodeGeneratorAttribute : Attribute
	{
		private Type codeGeneratorType;

		public BaseCodeGeneratorAttribute(Type codeGeneratorType)
		{
			this.codeGeneratorType = codeGeneratorType;
		}

		public Type CodeGeneratorType
		{
			get { return codeGeneratorType; }
			set { codeGeneratorType = value; }
		}

		/// <summary>
		/// The base attribute has no nested type name: reading it gives null and setting it throws
		/// NotSupportedException. A derived attribute may override both.
		/// </summary>
		public virtual string NestedTypeName
		{
			get { return null; }
			set { throw new NotSupportedException(); }
		}

		#region Object Overrides

		public override bool Equals(object obj)
		{
			return this.codeGeneratorType.Equals(((BaseCodeGeneratorAttribute)obj).codeGeneratorType);
		}

		public override int GetHashCode()
		{
			return this.codeGeneratorType.GetHashCode();
		}
		
		#endregion
	}
}
