using System.CodeDom;
using System.Collections.Generic;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// A partially declared type that supports model extensions
    /// in a very general way.  Model extensions are attached using
    /// the AttachModelExtension method, and surfaced via the
    /// ModelExtensions enumerable property.
    /// </summary>
    public interface IExtensiblePartiallyDeclaredType<TModelExtension> : IPartiallyDeclaredType, IModelType
    {
        /// <summary>
        /// Gets the model extensions.
        /// </summary>
        /// <value>The model extensions.</value>
        IEnumerable<TModelExtension> ModelExtensions { get; }

        /// <summary>
        /// Attaches a model extension.
        /// </summary>
        /// <param name="extension">The extension.</param>
        void AttachModelExtension(TModelExtension extension);
    }
}
