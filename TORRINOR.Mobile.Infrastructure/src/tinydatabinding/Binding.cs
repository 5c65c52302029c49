using System.Linq.Expressions;
using tinydatabinding.Core;
using tinydatabinding.Helpers;

namespace tinydatabinding
{
    /// <summary>
    /// This represents a bound relationship between to properties.
    /// </summary>
    public class Binding
    {
        /// <summary>
        /// Settings of bindings.
        /// </summary>
        public static class Settings
        {
            /// <summary>
            /// Turns on call counting and console output in DebugHelper.
            /// </summary>
            public static bool DebugMode { get; set; } = false;
        }
    }
}
