using System;
using Belveren.CodeGen.Generator;
using System.CodeDom;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// A partially declared (by someone else) type.
    /// </summary>
    public interface IPartiallyDeclaredType : IModelType
    {
        
        /// <summary>
        /// Gets a value indicating whether this instance is generic.
        /// </summary>
        bool IsGeneric { get; }

        /// <summary>
        /// Gets a value indicating whether this type is a value type.
        /// </summary>
        bool IsValueType { get; }

        /// <summary>
        /// Gets the type's type arguments if any.
        /// </summary>
        IPartiallyDeclaredType[] TypeArguments { get; }

        /// <summary>
        /// Gets a value indicating if this type is an enumerated type
        /// </summary>
        bool IsEnum { get; }
        
        /// <summary>
        /// Creates the nullable type reference version of this type
        /// </summary>
        /// <returns></returns>
        CodeTypeReference CreateNullableTypeReference();
        
        /// <summary>
        /// Returns an attribute attached to the type - this is
        /// intended I think to give a code generator easy access
        /// to a class level attribute.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T GetAttribute<T>() where T : Attribute;

        /// <summary>
        /// Similar to GetAttribute except it returns all instances of T attribute
        /// found.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T[] GetAttributes<T>() where T : Attribute;

        /// <summary>
        /// Gets the generators attached to this type by other attributes.
        /// </summary>
        /// <returns></returns>
        IGenerator[] GetGenerators();
       
        /// <summary>
        /// Gets all the members of the type.
        /// </summary>
        /// <returns></returns>
        IPartiallyDeclaredMember[] GetMembers();

        /// <summary>
        /// Gets all the properties on the type.
        /// </summary>
        /// <param name="access">The access.</param>
        /// <param name="instanceOrStatic">The instance or static.</param>
        /// <returns></returns>
        IPartiallyDeclaredProperty[] GetProperties(Access access, InstanceOrStatic instanceOrStatic);

        /// <summary>
        /// Gets the methods.
        /// </summary>
        /// <param name="access">The access.</param>
        /// <returns></returns>
        IPartiallyDeclaredMethod[] GetMethods(Access access);

        /// <summary>
        /// Gets the nested types.
        /// </summary>
        /// <returns></returns>
        IPartiallyDeclaredType[] GetNestedTypes();

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <param name="access">The access.</param>
        /// <param name="instanceOrStatic">The instance or static.</param>
        /// <returns></returns>
        IPartiallyDeclaredMember[] GetFields(Access access, InstanceOrStatic instanceOrStatic);

        /// <summary>
        /// Implements the specified type.
        /// </summary>
        /// <param name="t">The type.</param>
        /// <returns></returns>
        bool Implements(Type t);
    }
}
