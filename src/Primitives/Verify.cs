using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.DataModels;

    /// <summary>
    /// Verifies constraints for method call by simple unit test.
    /// </summary>
    /// <remarks>
    /// <para>Methods of Verify class with the prefix of "None" are used to verify whether the
    /// argument of targeting method satisfy the condition that the argument object must be
    /// null or the argument value must represent the value of no effect.</para>
    /// <para>Methods of Verify class with the prefix of "Not" are used to verify whether the
    /// argument of targeting method satisfy the condition that the argument object must not
    /// be null or the argument value must not represent the value of no effect.</para>
    /// <para>Methods of Verify class with the prefix of "Contained" are used to verify whether
    /// the argument of targeting method satisfy the condition that the argument must be
    /// contained in some collection.</para>
    /// </remarks>
    internal class Verify
    {
        /// <summary>
        /// Tests whether a DatumDescriptor instance is contained in the collection of DatumDescriptor.
        /// </summary>
        /// <param name="set">An IDescriptorSet to find an item.</param>
        /// <param name="item">An IDescriptor to find.</param>
        /// <returns>The index of the item.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="set"/> is null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="item"/> is null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="set"/> does not contain <paramref name="item"/>.</exception>
        public static int ContainedIn(IDescriptorSet set, IDescriptor item)
        {
            // A negative index means the item was not found and is reported as ArgumentException;
            // zero and above are returned as valid positions.
            int index = set.IndexOf(item);
            if (index < 0) { throw new ArgumentException(); }
            return index;
        }


        /// <summary>
        /// Verifies whether a collection contains a null, which is not determined at compile
        /// time.
        /// </summary>
        /// <param name="collection">A ICollection which to be verified.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="collection"/> is null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="collection"/> contains null.</exception>
        public static ICollection ContainsNoNull(ICollection collection)
        {
            if (collection == null) { throw new ArgumentNullException(); }
            // Enumeration stops at the first null, so items after it are never visited; an empty
            // collection passes.
            foreach (object item in collection)
            {
                if (item == null) { throw new ArgumentException(); }
            }
            // Returning the same collection lets callers verify and assign in one expression.
            return collection;
        }


        /// <summary>
        /// Verifies that an argument is not null.
        /// </summary>
        public static T NotNull<T>(T x)
        {
            // For a value type T, x is boxed and is never null, so only reference types and null
            // Nullable values can throw.
            ThrowForNull(x);
            return x;
        }

        /// <summary>
        /// Takes object so the generic NotNull can share one null check without a class constraint.
        /// </summary>
        private static void ThrowForNull(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(); }
        }
    }
}
