/*
 * Marks an attribute class as driving a code generator whose output nests inside another
 * generator's. Util.CreateGenerators copies NestedTypeName into the generator's TypeName. It then
 * attaches the generator to the single top-level generator whose class is assignable to
 * ParentCodeGeneratorType.
 */
using System;

namespace Belveren.CodeGen.Generator
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NestedCodeGeneratorAttribute : BaseCodeGeneratorAttribute
    {
        string nestedTypeName;
        Type parentCodeGeneratorType;

        public NestedCodeGeneratorAttribute(Type parentCodeGeneratorType, Type codeGeneratorType, string nestedTypeName)
            : base(codeGeneratorType)
        {
            this.parentCodeGeneratorType = parentCodeGeneratorType;
            this.nestedTypeName = nestedTypeName;
        }

        public override string NestedTypeName
        {
            get { return nestedTypeName;  }
            set { nestedTypeName = value;  }
        }        

        public Type ParentCodeGeneratorType
        {
            get { return parentCodeGeneratorType; }
            set { parentCodeGeneratorType = value; }
        }
    }
}
