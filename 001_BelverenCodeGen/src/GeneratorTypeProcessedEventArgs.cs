/*
 * Read-only event payload pairing a generator with a partially declared type. Both are fixed at
 * construction and may be null, since the constructor does not check them.
 */
namespace Belveren.CodeGen
{
	using System;
	using Belveren.CodeGen.Generator;
	using Belveren.CodeGen.Model;

	internal class GeneratorTypeProcessedEventArgs : EventArgs
	{
		private IGenerator generator;
		private IPartiallyDeclaredType type;

		public GeneratorTypeProcessedEventArgs(IGenerator generator, IPartiallyDeclaredType type)
		{
			this.generator = generator;
			this.type = type;
		}

		public IGenerator Generator
		{
			get { return generator; }
		}

        public IPartiallyDeclaredType Type
        {
            get { return type; }
        }
	}
}
