/*
 * Supplies the traits for a position that has no SMU. Every instance reports the same qualifier,
 * one NullSmuQualifier built once by the static constructor and shared by all NullSmuTraits
 * objects.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

using IDescriptor = Agilent.B1500.DataModels.IDescriptor;
using IDescriptorSet = Agilent.B1500.DataModels.IDescriptorSet;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Traits capabilities of "no SMU".
    /// </summary>
    public class NullSmuTraits : VirtualSmuTraits
    {
        private static readonly NullSmuQualifier qualifier;

        static NullSmuTraits ()
        {
            qualifier = new NullSmuQualifier ();
        }

        #region Qualifiable implementation
        /// <summary>
        /// Returns the shared static instance in place of the base qualifier, so every
        /// NullSmuTraits compares alike by qualifier.
        /// </summary>
        public override SmuQualifier Qualifier
        {
            get
            {
                return qualifier;
            }
        }
        #endregion

        public NullSmuTraits ()
        { }
    }
}
