using System.CodeDom;
using Belveren.CodeGen.Model;

namespace Belveren.CodeGen.Generator
{
    /// <summary>
    /// A code generator that can be extended with third-party
    /// code in the form of a code generator extension that is exposed
    /// by an extensible code generator using a plug-in model.
    /// </summary>
    public interface IExtensibleCodeGenerator<TGeneratorExtension, TModelExtension> :
        ICodeGenerator
        where TGeneratorExtension : ICodeGeneratorExtension
    {
       
        /// <summary>
        /// Attaches the generator extension.
        /// </summary>
        /// <param name="extension">The extension.</param>
        void AttachGeneratorExtension(TGeneratorExtension extension);

        /// <summary>
        /// Attaches the model extension.
        /// </summary>
        /// <param name="model">The model.</param>
        void AttachModelExtension(TModelExtension model);

        /// <summary>
        /// Generates the extension code.
        /// </summary>
        /// <param name="type">The type.</param>
        void GenerateExtensionCode(CodeTypeDeclaration type);
    }
}
