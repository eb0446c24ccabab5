using System;

namespace Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives
{
    /// <summary>
    /// Argument checks.
    /// </summary>
    public static class Verify
    {
        /// <summary>Returns <paramref name="x"/>.</summary>
        /// <exception cref="ArgumentNullException"><paramref name="x"/> is null.</exception>
        public static T NotNull<T>(T x) where T : class
        {
            if (x == null) throw new ArgumentNullException("x");
            return x;
        }
    }
}
