/*
 * Adapts a reflected method or constructor of a compiled type to IPartiallyDeclaredMethod, the
 * interface DesignedMethod implements for source code in the editor. Name and return type are
 * captured at construction. The other members read the wrapped MethodBase on each call, and
 * ReturnType and Parameters wrap reflection types in model objects.
 */
using System;
using System.Reflection;

namespace Belveren.CodeGen.Model
{
    class CompiledMethod : IPartiallyDeclaredMethod
    {
        string name;
        Type returnType;
        MethodBase method;

        public CompiledMethod(MethodInfo method)
        {
            this.method = method;

            name = method.Name;
            returnType = method.ReturnType;
        }

        /// <summary>
        /// A constructor's reflected name is ".ctor", so the caller supplies the name; returnType
        /// stays null, which ReturnType reports as null.
        /// </summary>
        public CompiledMethod(ConstructorInfo constructor, string name)
        {
            this.method = constructor;

            this.name = name;
            returnType = null;
        }

        #region IPartiallyDeclaredMethod Members

        public string Name
        {
            get { return name; }
        }

        public IPartiallyDeclaredType ReturnType
        {
            get 
            {
                // Null stands for constructors and void methods alike.
                if (returnType == null || returnType == typeof(void))
                    return null;

                // Any other type is wrapped through the factory again on every read.
                return PartiallyDeclaredTypeFactory.CreateType(returnType);
            }
        }

        public IPartiallyDeclaredParameter[] Parameters
        {
            get
            {
                // A fresh array is built on every read, with one CompiledParameter per reflected
                // parameter in declaration order.
                var parameters = method.GetParameters();
                var paramModels = new IPartiallyDeclaredParameter[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    paramModels[i] = new CompiledParameter(parameters[i]);
                return paramModels;
            }
        }

        public bool IsConstructor
        {
            get { return method.IsConstructor; }
        }

        public bool IsStatic
        {
            get { return method.IsStatic; }
        }

        public bool IsVirtual
        {
            get { return method.IsVirtual; }
        }

        public bool IsAbstract
        {
            get { return method.IsAbstract; }
        }

        public T GetAttribute<T>() where T : Attribute
        {
            // Inherited attributes are counted too, since inherit is true. Exactly one is
            // returned, and more than one throws GeneratorException with
            // MultipleAttributesUnexpected.
            int count = method.GetCustomAttributes(typeof(T), true).Length;
            if (count == 0) // returns zero when there are no attributes
            {
                return null;
            }
            else if (count == 1)
            {
                return (T) (method.GetCustomAttributes(typeof(T), true)[0]);
            }
            else
            {
                throw new GeneratorException(GeneratorError.MultipleAttributesUnexpected, typeof(T).ToString());
            }
        }
        #endregion
    }
}
