/*
 * Keeps a list of E5290A-family SMU units (HpSmu9A) with at most one unit per module slot, plus
 * the XML-serializable core that stores them. HpSmu9ACollection wraps a private
 * HpSmu9ACollectionCore and gives the base class the live core through GetCore. It takes in and
 * hands out core objects only as clones. Units enter through Collect, which skips any slot already
 * held. The core's HpSmu9As property is the array form used to read and replace the whole contents
 * at once.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class HpSmu9ACollection : ChannelUnitCollection, IChannelUnitCollectable,
        ICollection, IEnumerable, IHpSmuCollection, IChannelUnitCollection
	{
        /// <summary>
        /// Live store for this collection; GetCore hands this same object to the base class, while
        /// the core-taking constructor and ToCore work on clones.
        /// </summary>
        private HpSmu9ACollectionCore core;

        public HpSmu9ACollection() : base()
        {
            core = new HpSmu9ACollectionCore();
        }

        public HpSmu9ACollection(HpSmu9ACollectionCore core)
            : base()
        {
            Verify.NotNull(core);

            // Keeps a clone of the argument rather than the argument itself, so the caller's
            // instance is not this collection's store.
            this.core = (HpSmu9ACollectionCore)core.Clone();
        }

        // Copy constructor (for Clone())
        protected HpSmu9ACollection(HpSmu9ACollection x)
            : base(x)
        {
            core = (HpSmu9ACollectionCore)x.core.Clone();
        }

        /// <summary>
        /// Returns the same element as the public typed indexer below; range checking is left to
        /// the core.
        /// </summary>
        IHpSmu IHpSmuCollection.this[int index]
        {
            get
            {
                return core[index];
            }
        }

        public HpSmu9A this[int index]
        {
            get
            {
                return core[index];
            }
        }

        public override object Clone()
        {
            return new HpSmu9ACollection(this);
        }

        public HpSmu9ACollectionCore ToCore()
        {
            return (HpSmu9ACollectionCore)core.Clone();
        }

        /// <summary>
        /// Relies on array covariance: the HpSmu9A[] from the public ToArray is returned as
        /// ChannelUnit[].
        /// </summary>
        ChannelUnit[] IChannelUnitCollectable.ToArray()
        {
            return ToArray();
        }

        public HpSmu9A[] ToArray()
        {
            return core.ToArray();
        }

        /// <summary>
        /// Adds a new HpSmu9A built from the slot and the reported revision, but only when the
        /// model is exactly "E5290A" and no unit holds that slot yet. For example, a second call
        /// for the same slot returns false, and any other model returns false without touching the
        /// core. Any NullReferenceException from the try block, including one from a null untQR,
        /// surfaces as an ArgumentNullException with no parameter name.
        /// </summary>
        public bool Collect(ModuleSlot slot, UntQR untQR)
        {
            try
            {
                // The && short-circuits, so IndexOf is not called for other models; the string ==
                // comparison is exact and case-sensitive.
                if (untQR.Model == "E5290A" && core.IndexOf(slot) < 0)
                {
                    core.Add(new HpSmu9A(slot, untQR.Revision));
                    return true;
                }
                else
                    return false;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Adds the given instance itself if its slot is free and returns whether it was added; a
        /// null hpSmu throws ArgumentNullException through the catch below.
        /// </summary>
        public bool Collect(HpSmu9A hpSmu)
        {
            try
            {
                if (core.IndexOf(hpSmu.Slot) < 0)
                {
                    core.Add(hpSmu);
                    return true;
                }
                else
                    return false;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Gives the base class the live core, so base-class operations act on the same list that
        /// Collect fills.
        /// </summary>
        protected override ChannelUnitCollectionCore GetCore()
        {
            return core;
        }

    }


    /// <summary>
    /// XmlSerializer writes and reads the root element under this name and namespace, so changing
    /// either changes which XML it accepts.
    /// </summary>
    [XmlRoot("HpSmu9ACollectionCore",
        Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class HpSmu9ACollectionCore : ChannelUnitCollectionCore
	{
        public HpSmu9ACollectionCore()
        {
        }

        // Copy constructor (for Clone())
        protected HpSmu9ACollectionCore(HpSmu9ACollectionCore x)
            : base(x)
        {
        }

        /// <summary>
        /// Array form of the contents. The setter validates the new value before Clear, so if
        /// validation throws, the existing units stay unchanged.
        /// </summary>
        public HpSmu9A[] HpSmu9As
        {
            get
            {
                return this.ToArray();
            }
            set
            {
                VerifyNoNullNoDup(value);

                Clear();
                base.AddRange(value);
            }
        }

        public HpSmu9A this[int index]
        {
            get
            {
                return (HpSmu9A)base[index];
            }
        }

        public override object Clone()
        {
            return new HpSmu9ACollectionCore(this);
        }

        /// <summary>
        /// Asks the base for an array typed as HpSmu9A, which is what makes the cast to HpSmu9A[]
        /// valid.
        /// </summary>
        public HpSmu9A[] ToArray()
        {
            return (HpSmu9A[])base.ToArray(typeof(HpSmu9A));
        }

        /// <summary>
        /// Performs no slot check; the one-unit-per-slot rule is enforced by
        /// HpSmu9ACollection.Collect.
        /// </summary>
        public void Add(HpSmu9A unit)
        {
            base.Add(unit);
        }
    }
}
