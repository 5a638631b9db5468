/*
 * Class-level attribute that names ReferenceCounterGenerator as its code generator through
 * BaseCodeGenerator. It carries two settings: an inner type, and whether the constructor is
 * internal.
 */
using System;
using System.Reflection.Emit;
using Belveren.CodeGen.Generator;
using Belveren.Util.CodeGen;

namespace Belveren.Util
{
    [global::System.AttributeUsage(AttributeTargets.Class)]
    [NoCoverage]
    [Belveren.CodeGen.Generator.BaseCodeGenerator(typeof(ReferenceCounterGenerator))]
    public class ReferenceCounterAttribute : Attribute
    {
        private Type innerType;
        private bool constructorIsInternal;

        /// <summary>
        /// Leaves ConstructorIsInternal false.
        /// </summary>
        public ReferenceCounterAttribute(Type innerType)
            :this(innerType, false)
        {
        }

        public ReferenceCounterAttribute(Type innerType, bool constructorIsInternal)
        {
            this.innerType = innerType;
            this.constructorIsInternal = constructorIsInternal;
        }

        /// <summary>
        /// The setter lets the value also be given as a named argument where the attribute is
        /// applied.
        /// </summary>
        public Type InnerType
        {
            get
            {
                return this.innerType;
            }
            set
            {
                this.innerType = value;
            }
        }

        public bool ConstructorIsInternal
        {
            get
            {
                return this.constructorIsInternal;
            }
            set
            {
                this.constructorIsInternal = value;
            }
        }
    }
}
