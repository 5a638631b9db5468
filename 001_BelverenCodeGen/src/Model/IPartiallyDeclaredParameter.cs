using System.CodeDom;
using System;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// A parameter that is a member of another member.
    /// </summary>
    public interface IPartiallyDeclaredParameter
    {
        
        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the type of the parameter.
        /// </summary>
        /// <value>The type.</value>
        CodeTypeReference Type { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is output.
        /// </summary>
        bool IsOutput { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is by reference.
        /// </summary>
        bool IsReference { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a params-type parameter.
        /// </summary>
        bool IsParams { get; }

        /// <summary>
        /// Gets a specific attribute supports by this member.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T GetAttribute<T>() where T : Attribute;
    }
}
