/*
 * Argument guards that throw ArgumentNullException for a null object and ArgumentException for an
 * array that holds a null element.
 */
using System;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    internal class Throw
    {
        public static void ForNull(object obj)
        {
            if (obj == null) { throw new ArgumentNullException(); }
        }

        public static void ForNullArgs(params object[] objs)
        {
            // A null params array returns quietly instead of throwing.
            if (objs == null) { return; }
            foreach (object obj in objs) { ForNull(obj); }
        }

        public static void ForNullItem(Array array)
        {
            ForNull(array);
            foreach (object obj in array)
            {
                if (obj == null) { throw new ArgumentException(); }
            }
        }
    }
}
