/*
 * Adapts a code-model parameter of a designed method to the partial-parameter model. It keeps the
 * method and the declaring type, using the type's namespace when building attributes and the
 * method's name in error messages.
 */
namespace Belveren.CodeGen.Model
{
	using System;
	using System.CodeDom;
	using EnvDTE80;
	using EnvDTE;

	internal class DesignedParameter : IPartiallyDeclaredParameter
	{
		private CodeParameter2 parameter;
		private DesignedMethod method;
		private DesignedType type;

		/// <summary>
		/// All three arguments are required; a null argument throws ArgumentNullException.
		/// </summary>
		public DesignedParameter(CodeParameter2 parameter, DesignedMethod method, DesignedType type)
		{
			if (parameter == null)
				throw new ArgumentNullException("field");
            if (method == null)
                throw new ArgumentNullException("method");
            if (type == null)
                throw new ArgumentNullException("type");

			this.parameter = parameter;
            this.method = method;
            this.type = type;
		}

		#region IPartiallyDeclaredParameter Members

		public string Name
		{
			get { return parameter.Name; }
		}

		public CodeTypeReference Type
		{
			// The type reference is converted from the code model's type reference by a Util
			// helper.
			get { return Util.CodeTypeRefToCodeTypeReference(parameter.Type); }
		}

		/// <summary>
		/// The first declared attribute assignable to T wins, and attribute types that cannot be
		/// resolved are skipped. Failures are rewrapped with the method and parameter names in the
		/// message, for example Save:item.
		/// </summary>
		public T GetAttribute<T>() where T : Attribute
		{
            try
            {
                foreach (CodeAttribute2 attribute in parameter.Attributes)
                {
                    Type attributeType = System.Type.GetType(attribute.FullName);

                    if (CompiledType.Implements(attributeType, typeof(T)))
                    {
                        return (T)DesignedAttributeBuilder.CreateAttributeInstance(attributeType, attribute, type.Namespace);
                        
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new GeneratorException(GeneratorError.UnknownError, string.Format("while processing parameter {0}:{1}. {2}", method.Name, parameter.Name, ex.ToString()));
            }
		}

		/// <summary>
		/// Each flag is an exact comparison with one parameter kind. A parameter whose kind is out
		/// therefore reports IsReference false, whereas CompiledParameter reports both flags for
		/// out.
		/// </summary>
		public bool IsOutput
		{
			get { return parameter.ParameterKind == vsCMParameterKind.vsCMParameterKindOut; }
		}

		public bool IsReference
		{
			get { return parameter.ParameterKind == vsCMParameterKind.vsCMParameterKindRef; }
		}

		public bool IsParams
		{
			get { return parameter.ParameterKind == vsCMParameterKind.vsCMParameterKindParamArray; }
		}

		#endregion
	}
}
