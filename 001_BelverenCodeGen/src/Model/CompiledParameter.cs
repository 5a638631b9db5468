/*
 * Adapts a reflected method parameter to the partial-parameter model, reading its name, type,
 * direction and attributes from ParameterInfo.
 */
namespace Belveren.CodeGen.Model
{
	using System.CodeDom;
	using System;
    using System.Reflection;

	internal class CompiledParameter : IPartiallyDeclaredParameter
    {
        private ParameterInfo parameter;

        public CompiledParameter(ParameterInfo parameter)
		{
			this.parameter = parameter;
		}
		#region IPartiallyDeclaredParameter Members

		public string Name
		{
			get { return parameter.Name; }
		}

		public CodeTypeReference Type
		{
            get { return new CodeTypeReference(parameter.ParameterType); }
		}

		public T GetAttribute<T>() where T : Attribute
		{
            int attributeCount = this.parameter.GetCustomAttributes(typeof(T), true).Length;

            if (attributeCount == 0)
                return null;

            if (attributeCount == 1)
                return (T)parameter.GetCustomAttributes(typeof(T), true)[0];

            throw new GeneratorException(GeneratorError.MultipleAttributesUnexpected, typeof(T).ToString());
		}

		/// <summary>
		/// An out parameter also has a by-ref type, so IsReference is true for it as well as
		/// IsOutput.
		/// </summary>
		public bool IsOutput
		{
			get { return parameter.IsOut; }
		}

		public bool IsReference
		{
            get { return parameter.ParameterType.IsByRef; }
		}

		public bool IsParams
		{
			// params arrays carry ParamArrayAttribute, so a single attribute lookup decides this
			// flag.
			get { return GetAttribute<ParamArrayAttribute>() != null; }
		}

		#endregion
	}
}
