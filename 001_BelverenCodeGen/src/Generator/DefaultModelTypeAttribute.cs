/*
 * Interface-level attribute that records a model type, which can be read or replaced through
 * ModelType.
 */
namespace Belveren.CodeGen.Generator
{
	using System;

	[AttributeUsage(AttributeTargets.Interface)]
	public class DefaultModelTypeAttribute : Attribute
	{
		private Type modelType;

		public DefaultModelTypeAttribute(Type modelType)
		{
			this.modelType = modelType;
		}

		public Type ModelType
		{
			get { return modelType; }
			set { modelType = value; }
		}
		
	}
}
