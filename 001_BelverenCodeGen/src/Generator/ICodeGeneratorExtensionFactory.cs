using Belveren.CodeGen.Model;

namespace Belveren.CodeGen.Generator
{
    /// <summary>
    /// A factory for creating code generator extensions.  This interface
    /// enables the use of dependency injection by code generator extensions.
    /// </summary>
    public interface ICodeGeneratorExtensionFactory
    {

        /// <summary>
        /// Creates the code generator extension.
        /// </summary>
        /// <param name="generator">The generator.</param>
        /// <param name="type">The model type.</param>
        /// <returns></returns>
        ICodeGeneratorExtension CreateGeneratorExtension(IGenerator generator, IPartiallyDeclaredType type);
    }
}
