using System.CodeDom;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// A property member of another type.  Extends
    /// partially declared member thanks to the Rule of Three.
    /// </summary>
    public interface IPartiallyDeclaredProperty : IPartiallyDeclaredMember
    {
        /// <summary>
        /// Gets a value indicating whether this property member has a getter.
        /// </summary>
        bool HasGetter { get; }

        /// <summary>
        /// Gets a value indicating whether this property member has a setter.
        /// </summary>
        bool HasSetter { get; }
    }

    
}
