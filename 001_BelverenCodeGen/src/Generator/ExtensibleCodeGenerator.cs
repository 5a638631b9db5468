using System.Collections.Generic;
using System.CodeDom;
using Belveren.CodeGen.Model;

namespace Belveren.CodeGen.Generator
{
    /// <summary>
    /// Abstract base class for code generators that can be extended using 
    /// ICodeGeneratorExtension implementations.
    /// 
    /// It adds support for attaching model and generator extensions and simplifies the extensibility model
    /// because derived generators need not re-implement certain interfaces (IExtensibleCodeGenerator)
    /// to support extensibility.
    /// </summary>
    public abstract class ExtensibleCodeGenerator<TModel, TGeneratorExtension, TModelExtension> :
        CodeGenerator<TModel>,        
        IExtensibleCodeGenerator<TGeneratorExtension, TModelExtension>
        where TModel : IExtensiblePartiallyDeclaredType<TModelExtension>
        where TGeneratorExtension : ICodeGeneratorExtension
    {
        
        /// <summary>
        /// Extensions are kept in attach order, and each runs against the type in that order, so a
        /// later extension sees members an earlier one added.
        /// </summary>
        private List<TGeneratorExtension> generatorExtensions = new List<TGeneratorExtension>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensibleCodeGenerator&lt;TModel, TGeneratorExtension, TModelExtension&gt;"/> class.
        /// </summary>
        public ExtensibleCodeGenerator()
        { }

        /// <summary>
        /// Gets the generator extensions.
        /// </summary>
        protected IEnumerable<TGeneratorExtension> GeneratorExtensions
        {
            // The list itself is returned, so attaching an extension while GenerateExtensionCode
            // is iterating makes the enumeration throw.
            get { return this.generatorExtensions; }
        }

        /// <summary>
        /// Creates the type and lets the attached extensions add their code to it.
        /// </summary>
        /// <returns></returns>
        protected override CodeTypeDeclaration InternalCreateType()
        {
            // The base type is built first so extensions can add to a complete declaration rather
            // than one the derived generator later overwrites.
            CodeTypeDeclaration type = base.InternalCreateType();

            // Every call to InternalCreateType runs all attached extensions again, so an extension
            // that is not idempotent adds duplicate members if the type is created twice.
            GenerateExtensionCode(type);
            return type;
        }

        #region IExtensibleCodeGenerator<TGeneratorExtension,TModelExtension> Members
        /// <summary>
        /// Attaches the generator extension.
        /// </summary>
        /// <param name="extension">The extension.</param>
        public void AttachGeneratorExtension(TGeneratorExtension extension)
        {
            this.generatorExtensions.Add(extension);
        }

        /// <summary>
        /// Attaches the model.
        /// </summary>
        /// <param name="model">The model.</param>
        public override void AttachModel(TModel model)
        {
            base.AttachModel(model);
        }

        /// <summary>
        /// Attaches the model extension.
        /// </summary>
        /// <param name="extension">The extension.</param>
        public void AttachModelExtension(TModelExtension extension)
        {
            // This goes straight to the attached model, so AttachModel must run before any model
            // extension is attached or the call fails on a missing model.
            this.model.AttachModelExtension(extension);
        }

        /// <summary>
        /// Generates the extension code.
        /// </summary>
        /// <param name="type">The type.</param>
        public void GenerateExtensionCode(CodeTypeDeclaration type)
        {
            // With no extensions attached this loop does nothing and the type is returned as the
            // base built it.
            foreach (TGeneratorExtension extension in GeneratorExtensions)
            {
                extension.GenerateCode(type);
            }
        }

        #endregion

        #region IGenerator Members

        /// <summary>
        /// Generates the code.
        /// </summary>
        /// <param name="type">The type.</param>
        public abstract override void GenerateCode(CodeTypeDeclaration type);
        #endregion
    }
}
