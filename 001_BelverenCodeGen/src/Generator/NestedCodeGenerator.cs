/*
 * Generator base for types emitted inside another generator's type. It keeps a parent generator
 * and an optional nested name, and TypeName falls back to the model name when no nested name is
 * set. The type reference is derived from the parent's reference and that name by a Util helper.
 */
namespace Belveren.CodeGen.Generator
{
	using System;
	using System.CodeDom;
    using Belveren.CodeGen.Model;

	public abstract class NestedCodeGenerator<TModel> : CodeGenerator<TModel>
		where TModel : IModelType
	{
        private string nestedTypeName;
        private IGenerator parentGenerator;

        /// <summary>
        /// The parameterless form leaves parent and name unset. Until a parent is assigned,
        /// CreateTypeReference returns the model's own reference.
        /// </summary>
        public NestedCodeGenerator()
		{}

		public NestedCodeGenerator(TModel model, IGenerator parentGenerator, string nestedTypeName)
		{
			if (parentGenerator == null)
				throw new ArgumentNullException("parentGenerator");

			this.nestedTypeName = nestedTypeName;
			this.parentGenerator = parentGenerator;
            this.AttachModel(model);
		}

		public override IGenerator ParentGenerator
		{
			get { return this.parentGenerator; }
			set 
			{
				// A generator cannot be its own parent.
				if (value == this)
					throw new InvalidOperationException();

				this.parentGenerator = value; 
			}
		}

		public override string TypeName
		{
			get
			{
				if (String.IsNullOrEmpty(this.nestedTypeName))
					return this.model.Name;

				return this.nestedTypeName;
			}
			set { this.nestedTypeName = value; }
		}

		public override CodeTypeReference CreateTypeReference()
		{
			if (this.parentGenerator == null)
				return this.model.CreateTypeReference();

			// A parent that is not an ICodeGenerator cannot supply a type reference, so this case
			// throws.
			ICodeGenerator nestedGenerator = this.parentGenerator as ICodeGenerator;

			if (nestedGenerator == null)
				throw new InvalidOperationException();

			// TypeName falls back to the model name when no nested name is set.
			return Util.GetNestedTypeReference(nestedGenerator.CreateTypeReference(), this.TypeName);
		}
	}
}
