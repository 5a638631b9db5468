/*
 * Class-level attribute naming an extension type for a code generator and, optionally, a second
 * factory type. The one-argument constructor leaves the factory type null.
 */
namespace Belveren.CodeGen.Generator
{
	using System;
	
	[AttributeUsage(AttributeTargets.Class)]
	public class CodeGeneratorExtensionAttribute : Attribute
	{
		private Type extensionType;
		private Type extensionFactoryType;

		public CodeGeneratorExtensionAttribute(Type extensionType)
		{
			this.extensionType = extensionType;
		}

		public CodeGeneratorExtensionAttribute(Type extensionType, Type extensionFactoryType)
		{
			this.extensionType = extensionType;
			this.extensionFactoryType = extensionFactoryType;
		}

		public Type CodeGeneratorExtensionType
		{
			get { return extensionType; }
			set { extensionType = value; }
		}

		public Type CodeGeneratorExtensionFactoryType
		{
			get { return extensionFactoryType; }
			set { extensionFactoryType = value; }
		}

	}
}
