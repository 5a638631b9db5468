/*
 * Adapts a method from the Visual Studio code model (an EnvDTE CodeFunction2, source being edited
 * rather than a compiled assembly) to IPartiallyDeclaredMethod. Modifiers come from bit tests on
 * FunctionKind. Parameters are wrapped in DesignedParameter together with this method and its
 * declaring DesignedType. Attributes become real instances: their names are resolved to types and
 * built by DesignedAttributeBuilder using the parent's namespace.
 */
using EnvDTE;
using EnvDTE80;
using System;
using System.Collections.Generic;

namespace Belveren.CodeGen.Model
{
    class DesignedMethod : IPartiallyDeclaredMethod
    {
        CodeFunction2 method;
        DesignedType parent;

        /// <summary>
        /// Both arguments are required. The parent supplies the namespace for attribute building
        /// and is handed on to each parameter.
        /// </summary>
        public DesignedMethod(CodeFunction2 method, DesignedType parent)
        {
            if (method == null)
                throw new System.ArgumentNullException("field");

            if (parent == null)
                throw new System.ArgumentNullException("parent");

            this.method = method;
            this.parent = parent;
        }

        #region IPartiallyDeclaredMethod Members

        public string Name
        {
            get { return method.Name; }
        }

        public IPartiallyDeclaredType ReturnType
        {
            get
            {
                // Void methods and members whose code model reports no type both give null, the
                // same convention as CompiledMethod.
                if (method.Type == null || method.Type.TypeKind == vsCMTypeRef.vsCMTypeRefVoid)
                    return null;
                return PartiallyDeclaredTypeFactory.CreateType(method.Type.CodeType);
            }
        }

        /// <summary>
        /// True only when every bit of flag is set in flags, so a function kind that combines
        /// Shared with other bits still counts as static.
        /// </summary>
        bool HasFlag(vsCMFunction flags, vsCMFunction flag)
        {
            return (flags & flag) == flag;
        }

        public bool IsConstructor
        {
            get { return HasFlag(method.FunctionKind, vsCMFunction.vsCMFunctionConstructor); }
        }

        public bool IsStatic
        {
            get { return HasFlag(method.FunctionKind, vsCMFunction.vsCMFunctionShared); }
        }

        public bool IsVirtual
        {
            get { return HasFlag(method.FunctionKind, vsCMFunction.vsCMFunctionVirtual); }
        }

        public bool IsAbstract
        {
            // The code model marks abstract members with the Pure flag.
            get { return HasFlag(method.FunctionKind, vsCMFunction.vsCMFunctionPure); }
        }

        public IPartiallyDeclaredParameter[] Parameters
        {
            get
            {
                List<IPartiallyDeclaredParameter> paramList = new List<IPartiallyDeclaredParameter>();
                // A fresh array is built on every read, in the order the code model lists the
                // parameters.
                foreach (CodeParameter2 param in method.Parameters)
                    paramList.Add(new DesignedParameter(param, this, parent));
                return paramList.ToArray();
            }
        }

        public T GetAttribute<T>() where T : Attribute
        {
            try
            {
                foreach (CodeAttribute2 attribute in method.Attributes)
                {
                    // Type.GetType returns null when the name cannot be resolved. The first
                    // attribute matching T wins, so unlike CompiledMethod a second match is not an
                    // error.
                    Type type = Type.GetType(attribute.FullName);
                    if (CompiledType.Implements(type, typeof(T)))
                    {
                        return (T)DesignedAttributeBuilder.CreateAttributeInstance(type, attribute, parent.Namespace);
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                // Any failure in the loop, including one from building the attribute, is rewrapped
                // as UnknownError whose text names the method and holds the full original
                // exception.
                throw new GeneratorException(GeneratorError.UnknownError,
                    string.Format("while processing method {0}. {1}", method.Name, ex.ToString()));
            }
        }

        #endregion
    }
}
