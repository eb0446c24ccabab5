/*
 * Holds an ordered sequence of channel-unit port setups on top of SetupSequence. New entries are
 * built from resource descriptors by a provider set, which combines a descriptor with the
 * sequence's Context; when the provider returns null, nothing is added. Interface members taking
 * IChannelUnitPortSetup cast to Setup and delegate to the base list. Copies made by Clone share
 * the same provider set, while Extract builds a new sequence with a provider set of its own.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Channel and unit port setup sequence.
    /// </summary>
    public class PortSetupSequence : SetupSequence, IPortSetupSequence
    {
        /// <summary>
        /// Casts the base element, so an element that is not a ChannelUnitPortSetup makes this
        /// indexer throw InvalidCastException.
        /// </summary>
        public new ChannelUnitPortSetup this[int index] => (ChannelUnitPortSetup)base[index];

        /// <summary>
        /// Factory that turns a resource descriptor into a setup. The copy constructor copies only
        /// the reference, so a clone and its source share it.
        /// </summary>
        private ChannelUnitPortSetupProviderSet providers;

        ////////////////////////////////////////////////////////////////

        #region Setup
        public PortSetupSequence ()
            : this (new ChannelUnitPortSetupProviderSet ())
        { }

        public PortSetupSequence (ChannelUnitPortSetup[] setups)
            : this (setups, new ChannelUnitPortSetupProviderSet ())
        { }

        /// <summary>
        /// Both public constructors reach this constructor or the next one with a newly constructed
        /// provider set. A null provider set is rejected here, not at first use.
        /// </summary>
        protected PortSetupSequence (ChannelUnitPortSetupProviderSet providers)
        {
            Throw.ForNull (providers);

            this.providers = providers;
        }

        protected PortSetupSequence (
            ChannelUnitPortSetup [] setups,
            ChannelUnitPortSetupProviderSet providers)
            : base (setups)
        {
            Throw.ForNull (providers);

            this.providers = providers;
        }

        /// <summary>
        /// Copies items through the base copy constructor and reuses the source's provider set.
        /// </summary>
        protected PortSetupSequence (PortSetupSequence x)
            : base (x)
        {
            this.providers = x.providers;
        }
        #endregion

        #region XmlIgnore
        IChannelUnitPortSetup IPortSetupSequence.this [int index]
        {
            get { return this [index]; }
        }
        #endregion

        public override object Clone ()
        {
            return new PortSetupSequence (this);
        }

        #region IPortSetupSequence implementation
        /// <summary>
        /// Casting with as means an object that implements the interface but does not derive from
        /// Setup is passed on as null.
        /// </summary>
        public int IndexOf (IChannelUnitPortSetup setup)
        {
            return base.IndexOf (setup as Setup);
        }

        /// <summary>
        /// Finds a setup by its resource rather than by identity, using the predicate overload of
        /// the base IndexOf with a ResourceEquality built on the descriptor.
        /// </summary>
        public int IndexOf (IResourceDescriptor resDscr)
        {
            return base.IndexOf (new ResourceEquality (resDscr));
        }

        /// <summary>
        /// When the provider cannot build a setup for the descriptor, nothing is inserted and null
        /// is returned, so callers must check the result.
        /// </summary>
        public ChannelUnitPortSetup Insert (int index, IResourceDescriptor resDscr)
        {
            Throw.ForNull (resDscr);

            ChannelUnitPortSetup setup = providers.Create (Context, resDscr);

            if (setup != null) {
                base.Insert (index, setup);
            }

            return setup;
        }

        /// <summary>
        /// Same contract as Insert: a null from the provider leaves the sequence unchanged and is
        /// returned to the caller.
        /// </summary>
        public ChannelUnitPortSetup Add (IResourceDescriptor resDscr)
        {
            Throw.ForNull (resDscr);

            ChannelUnitPortSetup setup = providers.Create (Context, resDscr);

            if (setup != null) {
                base.Add (setup);
            }

            return setup;
        }

        /// <summary>
        /// All or nothing: every setup is created before any is added. Example: with three
        /// descriptors where the second gives null, the method returns at that point and none of
        /// the three is added. No error is raised.
        /// </summary>
        public void AddRange (IResourceDescriptorSet resDscrs)
        {
            Throw.ForNull (resDscrs);

            ChannelUnitPortSetup [] setups
                = new ChannelUnitPortSetup [resDscrs.Count];

            for (int ii = 0; ii < setups.Length; ii++) {
                setups [ii] = providers.Create (Context, resDscrs [ii]);

                if (setups [ii] == null) {
                    return;
                }
            }

            base.AddRange (setups);
        }

        public int Move (IChannelUnitPortSetup setup, int step)
        {
            return base.Move (setup as Setup, step);
        }

        public void Remove (IChannelUnitPortSetup setup)
        {
            base.Remove (setup as Setup);
        }

        public ChannelUnitPortSetup[] ToArray ()
        {
            return (ChannelUnitPortSetup[])ToArray (typeof (ChannelUnitPortSetup));
        }

        /// <summary>
        /// Builds a new sequence holding the same setup instances that pass the predicate, in their
        /// current order. The subset gets its own provider set, not this one's.
        /// </summary>
        public PortSetupSequence Extract (IPredicate predicate)
        {
            Throw.ForNull (predicate);

            PortSetupSequence subset = new PortSetupSequence ();

            for (int ii = 0; ii < Count; ii++) {
                if (predicate.Test (this [ii])) {
                    subset.Add (this [ii]);
                }
            }

            return subset;
        }

        public class ResourceEquality : IPredicate
        {
            private readonly IResourceDescriptor key;

            public ResourceEquality (IResourceDescriptor key)
            {
                this.key = key;
            }

            /// <summary>
            /// Entries that are not ChannelUnitPortSetup never match. Otherwise the match uses the
            /// Equals of the entry's ResDscr against the key.
            /// </summary>
            public bool Test (Setup x)
            {
                ChannelUnitPortSetup setup = x as ChannelUnitPortSetup;

                return setup != null && setup.ResDscr.Equals (key);
            }
        }
        #endregion
    }
}
