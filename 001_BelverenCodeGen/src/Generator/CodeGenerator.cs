/*
 * Abstract base for generators that turn a model of type TModel into a CodeDOM partial type
 * declaration. A model must be attached first, through either the typed method or the untyped
 * IGenerator method. CreateType then names the declaration after TypeName and lets the derived
 * GenerateCode fill it. Finally it appends one nested declaration per attached nested generator,
 * in the order they were attached.
 */
namespace Belveren.CodeGen.Generator
{
	using System;
	using System.CodeDom;
    using System.Collections.Generic;

	using Belveren.CodeGen.Model;

	public abstract class CodeGenerator<TModel> : ICodeGenerator, IGenerator
		where TModel : IModelType
	{
		protected TModel model;

		public CodeGenerator() { }

		/// <summary>
		/// A top-level generator has no parent: reading gives null, and any assignment throws.
		/// </summary>
		public virtual IGenerator ParentGenerator
		{
			get { return null; }
			set { throw new InvalidOperationException(); }
		}

		public virtual string TypeName
		{
			get { return model.Name; }
			// Only null or empty may be assigned, because the name always comes from the model;
			// any other value throws InvalidOperationException.
			set
			{
				if (!String.IsNullOrEmpty(value))
					throw new InvalidOperationException();
			}
		}

		public Type ModelType
		{
			get { return typeof(TModel); }
		}

		public virtual void AttachModel(TModel model)
		{
			this.model = model;
		}

		void IGenerator.AttachModel(object model)
		{
			// The cast throws InvalidCastException when the object passed in is not a TModel.
			this.AttachModel((TModel)model);
		}

		public void AttachNestedGenerator(IGenerator nestedGenerator)
		{
			this.nestedGenerators.Add(nestedGenerator);
		}

		protected virtual CodeTypeDeclaration InternalCreateType()
		{
			CodeTypeDeclaration ctd = new CodeTypeDeclaration();

			ctd.Name = this.TypeName;

			ctd.IsPartial = true;

			this.GenerateCode(ctd);

			foreach (ICodeGenerator gen in this.nestedGenerators)
			{
				ctd.Members.Add(gen.CreateType());
			}

            return ctd;
		}

		public virtual CodeTypeReference CreateTypeReference()
		{
			return this.model.CreateTypeReference();
		}

		public abstract void GenerateCode(CodeTypeDeclaration type);

		public CodeTypeDeclaration CreateType()
		{
			return this.InternalCreateType();
		}

        private List<IGenerator> nestedGenerators = new List<IGenerator>();
	}
}
