using System.CodeDom;
using System;

namespace Belveren.CodeGen.Generator
{
    /// <summary>
    /// Base interface that facilitates sharing the Rule of Three amoungst various code
    /// generation APIs and interfaces.
    /// </summary>
    public interface IGenerator
    {
        /// <summary>
        /// Gets the type of the model.
        /// </summary>
        /// <value>The type of the model.</value>
        Type ModelType { get; }

        /// <summary>
        /// Gets the parent generator.
        /// </summary>
        /// <value>The parent generator.</value>
        IGenerator ParentGenerator { get; set; }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <value>The name of the type.</value>
        string TypeName { get; set; }


        /// <summary>
        /// Attaches the model.
        /// </summary>
        /// <param name="model">The model.</param>
        void AttachModel(object model);

        /// <summary>
        /// Attaches the nested generator.
        /// </summary>
        /// <param name="generator">The generator.</param>
        void AttachNestedGenerator(IGenerator generator);
    }
}
