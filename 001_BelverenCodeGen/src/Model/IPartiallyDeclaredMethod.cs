using System;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// Member method of some other type.
    /// </summary>
    public interface IPartiallyDeclaredMethod
    {
        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the method's return type.
        /// </summary>
        IPartiallyDeclaredType ReturnType { get; }

        /// <summary>
        /// Gets the method's parameter collection.
        /// </summary>
        IPartiallyDeclaredParameter[] Parameters { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a constructor.
        /// </summary>
        bool IsConstructor { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is static.
        /// </summary>
        bool IsStatic { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is virtual.
        /// </summary>
        bool IsVirtual { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is abstract.
        /// </summary>
        bool IsAbstract { get; }

        /// <summary>
        /// Gets a specific attribute supports by this member.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T GetAttribute<T>() where T : Attribute;
    }
}
