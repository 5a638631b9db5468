using System.CodeDom;
using Belveren.CodeGen.Model;

namespace Belveren.CodeGen.Generator
{

    /// <summary>
    /// A code generator creates a type that is bound to a model type.
    /// </summary>
    public interface ICodeGenerator : IGenerator
    {

        /// <summary>
        /// Creates the type.
        /// </summary>
        /// <returns></returns>
        CodeTypeDeclaration CreateType();

        /// <summary>
        /// Creates a reference to the to-be-generated type
        /// </summary>
        /// <returns></returns>
        CodeTypeReference CreateTypeReference();
    }
}
