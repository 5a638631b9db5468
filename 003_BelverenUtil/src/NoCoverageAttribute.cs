/*
 * Marker attribute that carries no data and is allowed only on classes.
 */
using System;

namespace Belveren.Util
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NoCoverageAttribute : Attribute
    {
        public NoCoverageAttribute()
        {
        }
    }
}
