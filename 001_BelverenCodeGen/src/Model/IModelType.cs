using System.CodeDom;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// Represents a type in the model with a bit of predefined metadata.
    /// </summary>
    /// <remarks>
    /// A model type is a simple interface without any type extension shenanigans.
    /// </remarks>
    public interface IModelType
    {
        /// <summary>
        /// Gets the full name of the type including the namespace.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the name of the type without the namespace.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Creates a reference to the to-be-generated type
        /// </summary>
        /// <returns></returns>
        CodeTypeReference CreateTypeReference();
    }
}
