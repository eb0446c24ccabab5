/*
 * Argument guards for the command classes: each check returns its argument unchanged when it
 * passes, so a setter can store the call's result directly.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;

    /// <summary>
    /// Argument checks of the command set.
    /// </summary>
    public static class Verifier
    {
        public static T NotNull<T>(T value) where T : class
        {
            if (value == null)
                throw new ArgumentNullException();
            return value;
        }

        /// <summary>
        /// Both bounds are inclusive.
        /// </summary>
        public static int InRange(int value, int min, int max)
        {
            if (value < min || value > max)
                throw new ArgumentOutOfRangeException();
            return value;
        }
    }
}
