using System;
using Belveren.CodeGen.Model;
using System.CodeDom;

namespace Belveren.CodeGen.Generator
{
    /// <summary>
    /// Interface for a class that is capable of extending the code
    /// produced by a code generator.
    /// </summary>
    public interface ICodeGeneratorExtension
    {
        /// <summary>
        /// Gets the type of the model extension that this
        /// code generator extension works with.
        /// </summary>
        /// <value>The type of the model extension.</value>
        Type ModelExtensionType { get; }

        /// <summary>
        /// Generates code using the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        void GenerateCode(CodeTypeDeclaration type);
    }
}
