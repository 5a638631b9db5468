using System;

namespace Belveren.CodeGen.Model
{

    /// <summary>
    /// Flags describing instance or static access.
    /// </summary>
    [Flags]
    public enum InstanceOrStatic
    {
        /// <summary>
        /// Enables the access of instance members.
        /// </summary>
        Instance = 1,

        /// <summary>
        /// Enables the access of static members.
        /// </summary>
        Static = 2
    }
}
