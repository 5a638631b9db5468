using System;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// Represents a member of some other type, usually a field or member.
    /// </summary>
    public interface IPartiallyDeclaredMember
    {
        /// <summary>
        /// Gets a value indicating whether this instance is nullable.
        /// </summary>
        bool IsNullable { get; }

        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the type of the member.
        /// </summary>
        IPartiallyDeclaredType Type { get; }

        /// <summary>
        /// Gets a specific attribute supports by this member.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T GetAttribute<T>() where T : Attribute;
    }
}
