using System;

namespace Belveren.CodeGen.Model
{
    /// <summary>
    /// Flags describing public or non-public access.
    /// </summary>
    [Flags]
    public enum Access
    {
        /// <summary>
        /// Public member access.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Non-public member access.
        /// </summary>
        NonPublic = 2
    }
}
