using System;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Provides helper functions to make code typesafe even more.
    /// </summary>
    internal class Typesafe
    {
        /// <summary>
        /// where clause could not be applied to a value type.
        /// </summary>
        public static T Cast<T>(T x)
        {
            // Returns x unchanged; the call only fixes the compile-time type.
            return x;
        }

        public static T ThrowForNull<T>(T x)
        {
            if (x == null) { throw new ArgumentNullException(); }
            return x;
        }

        public static T Clone<T>(T x) where T : ICloneable
        {
            // The cast fails with InvalidCastException when Clone yields something other than a T.
            return (T)x.Clone();
        }
    }
}
