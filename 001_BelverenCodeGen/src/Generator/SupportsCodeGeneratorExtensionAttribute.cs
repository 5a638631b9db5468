/*
 * Class-level attribute declaring a code generator extension type that the class supports. The
 * type is set by the constructor and can be replaced later.
 */
namespace Belveren.CodeGen.Generator
{
	using System;
	
	[AttributeUsage(AttributeTargets.Class)]
	public class SupportsCodeGeneratorExtensionAttribute : Attribute
	{
		private Type extensionType;

		public SupportsCodeGeneratorExtensionAttribute(Type extensionType)
		{
			this.extensionType = extensionType;
		}

		public Type CodeGeneratorExtensionType
		{
			get { return extensionType; }
			set { extensionType = value; }
		}
	}
}
