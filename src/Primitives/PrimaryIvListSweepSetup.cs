/*
 * Configures a primary IV list sweep made of a sequence of SMU list-sweep setups, a Wm command
 * object and a bias-retention switch. SetUp presets the sequence with the Context, inspects it,
 * sets up each member in order, and then writes the Wm through Context.Cuio. Step builds one
 * command per member for a given output index, placing a pulse-sourced member first. The Wm's
 * auto-abort setting depends on power compliance: if any member is power compliant, AdjustWm
 * forces it On. This governs what StopCondition reports and which stop conditions are offered.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

using Wm = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Wm;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot ("PrimaryIvListSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class PrimaryIvListSweepSetup : Setup,
        IPrimaryIvListSweepSetup,
        IPostOutputSetup
    {
        /// <summary>
        /// Every constructor sets PostSweepOutput to StopValue, including after cloning.
        /// AutoSweepAbort is changed only by the StopCondition setter and by AdjustWm.
        /// </summary>
        private Wm wm;
        private SmuIvListSweepSetupSequence sequence;

        /// <summary>
        /// Holds an element of Switch.Set and starts as Off.
        /// </summary>
        private Switch biasRetention;

        /// <summary>
        /// Two stop criteria are offered. PowerCompliantSet contains only StopAnyAbnormal because
        /// AdjustWm turns auto-abort On whenever a member is power compliant, so None could not
        /// take effect.
        /// </summary>
        protected class StopCriterion
        {
            public static readonly IDescriptor None;
            public static readonly IDescriptor StopAnyAbnormal;

            public static readonly IDescriptorSet Set;
            public static readonly IDescriptorSet PowerCompliantSet;

            static StopCriterion ()
            {
                DescriptorSet _Set = new DescriptorSet ();

                _Set.Add (None = SweepStopCriterion.None);
                _Set.Add (StopAnyAbnormal = SweepStopCriterion.StopAnyAbnormal);

                Set = _Set;

                DescriptorSet _PowerCompliantSet = new DescriptorSet ();

                _PowerCompliantSet.Add (StopAnyAbnormal);

                PowerCompliantSet = _PowerCompliantSet;
            }

            /// <summary>
            /// Resolves a string against the full Set only, never against PowerCompliantSet.
            /// </summary>
            public static IDescriptor FindInSet (string value)
            {
                return DescriptorFinder.Find (value, Set);
            }
        }

        #region Setup
        public PrimaryIvListSweepSetup (ISetupContext context)
            : base (context)
        {
            this.wm = new Wm ();
            this.wm.PostSweepOutput = PostSweepOutput.StopValue;

            this.sequence = new SmuIvListSweepSetupSequence ();

            this.biasRetention = Switch.Off;
        }

        /// <summary>
        /// Unlike the public constructor, this one goes through the virtual BiasRetention setter,
        /// so Off is validated against Switch.Set.
        /// </summary>
        protected PrimaryIvListSweepSetup (
            ISetupContext context,
            SmuIvListSweepSetupSequence sequence)
            : base (context)
        {
            Throw.ForNull (sequence);

            this.wm = new Wm ();
            this.wm.PostSweepOutput = PostSweepOutput.StopValue;

            this.sequence = sequence;

            this.BiasRetention = Switch.Off;
        }

        /// <summary>
        /// Clones both the Wm and the sequence so the copy can be edited without touching the
        /// source. The bias switch is a shared descriptor, so it is simply copied.
        /// </summary>
        protected PrimaryIvListSweepSetup (PrimaryIvListSweepSetup x)
            : base (x)
        {
            this.wm = (Wm) x.wm.Clone ();
            this.wm.PostSweepOutput = PostSweepOutput.StopValue;

            this.sequence = (SmuIvListSweepSetupSequence) x.sequence.Clone ();

            this.biasRetention = x.biasRetention;
        }
        #endregion

        #region XmlIgnore
        [XmlIgnore]
        ISmuIvListSweepSetupSequence IPrimaryIvListSweepSetup.Sequence
        {
            get { return this.sequence; }
        }

        [XmlIgnore]
        public SmuIvListSweepSetupSequence Sequence
        {
            get { return this.sequence; }
        }

        /// <summary>
        /// Number of steps in the legacy interface.
        /// </summary>
        /// <remarks>
        /// Should be ignored for .NET serialization.
        /// </remarks>
        [XmlIgnore]
        public int Count
        {
            // Gives the largest step count among the members, for example 5 for members with 5 and
            // 3 steps, and -1 for an empty sequence.
            get { return GetCount (); }
        }

        [XmlIgnore]
        public bool InPulseSourced
        {
            get { return GetPulseSourcedIndex () >= 0; }
        }

        [XmlIgnore]
        public virtual IDescriptor StopCondition
        {
            get {
                // Reading this property calls AdjustWm, which may switch auto-abort On as a side
                // effect. Any power-compliant member therefore makes it report StopAnyAbnormal.
                if (AdjustWm ().AutoSweepAbort.Equals (AutoSweepAbortSwitch.On))
                {
                    return StopCriterion.StopAnyAbnormal;
                }

                return StopCriterion.None;
            }

            set {
                // Values outside the full Set are rejected even while power compliant. Setting
                // None then is overridden by AdjustWm at the next read or SetUp.
                if (StopCriterion.Set.IndexOf (value) < 0) {
                    throw new SmuSweepStopConditionOutOfOptionsException (
                        value,
                        StopCriterion.Set);
                }

                wm.AutoSweepAbort = StopCriterion.StopAnyAbnormal.Equals (value) ? AutoSweepAbortSwitch.On : AutoSweepAbortSwitch.Off;
            }
        }

        [XmlIgnore]
        public virtual IDescriptorSet StopConditions
        {
            get {
                if (!IsPowerCompliant ()) {
                    return StopCriterion.Set;
                }

                return StopCriterion.PowerCompliantSet;
            }
        }

        [XmlIgnore]
        public virtual IDescriptor PostOutput
        {
            get {
                return GetOutput();
            }
            // Assignments are ignored; the getter always reports the Wm's StopValue, the single
            // entry of PostOutputs.
            set {}
        }

        [XmlIgnore]
        public virtual IDescriptorSet PostOutputs
        {
            get {
                DescriptorSet set = new DescriptorSet ();

                set.Add (PostSweepOutput.StopValue);

                return set;
            }
        }

        [XmlIgnore]
        public virtual IDescriptor BiasRetention
        {
            get {
                return GetBiasRetention ();
            }
            set {
                // Null is mapped to Off. Any other value must belong to Switch.Set, or
                // BiasRetentionOutOfOptionsException is thrown.
                SetBiasRetention ((value == null) ? Switch.Off : value);
            }
        }
        [XmlIgnore]
        public virtual IDescriptorSet BiasRetentions
        {
            get {
                return Switch.Set;
            }
        }

        [XmlIgnore]
        public bool BiasRetentive
        {
            get { return biasRetention == Switch.On; }
            // Writes the field directly, bypassing the Switch.Set check made by the BiasRetention
            // setter.
            set { biasRetention = value ? Switch.On : Switch.Off; }
        }

        [XmlIgnore]
        public bool PowerCompliant
        {
            get { return IsPowerCompliant (); }
        }
        #endregion

        public override object Clone ()
        {
            return new PrimaryIvListSweepSetup (this);
        }

        #region ISmuSetting object model interface
        /// <summary>
        /// Insepction proceeding AddSetup.
        /// </summary>
        /// <remarks>
        /// The primary testing client shall take inspect action before
        /// SetUp.
        /// </remarks>
        public void Inspect ()
        {
            InspectSequence ();
        }

        /// <summary>
        /// For MTE SMUs and MCSMUs for SWEEP mode.
        /// </summary>
        /// <remarks>
        /// NOTE: The range shall be set for the complience current even
        /// if power compliance is ON because range is also used to
        /// determine voltage to current conversion.
        /// </remarks>
        public void ConfineSourceRange ()
        {
            ConfineSourceRangeForSequence ();
        }

        /// <summary>
        /// Collects data by this setup.
        /// </summary>
        /// <param name="collection"></param>
        /// <remarks>
        /// GEN_UNIT_SMU
        /// </remarks>
        public void CollectData (DatumDescriptorSet collection)
        {
            Throw.ForNull (collection);

            // Each member adds its own descriptors, in sequence order.
            for (int ii = 0; ii < sequence.Count; ii++) {
                sequence[ii].CollectData (collection);
            }
        }

        public void CollectFirstSweepData (DatumDescriptorSet collection)
        {
            Throw.ForNull (collection);

            // Uses only the first member, so the sequence needs at least one entry.
            sequence [0].CollectData (collection);
        }

        public ChannelDataGeneratorSet SelectData (DatumDescriptorSet selection)
        {
            Throw.ForNull (selection);

            ChannelDataGeneratorSet dg = new ChannelDataGeneratorSet ();

            // The common count is passed to every member, so each generator spans the longest
            // member's step count.
            int count = GetCount ();

            for (int ii = 0; ii < sequence.Count; ii++) {
                ChannelDataGenerator select = sequence [ii].SelectDatum (
                    selection, count);

                if (select == null) {
                    continue;
                }

                // An ArgumentException from the set is treated as a name clash and rethrown with
                // the datum name.
                try {
                    dg.Add (select);
                } catch (ArgumentException) {
                    throw new DuplicateDataNameException (select.DatumDscr.Name);
                }
            }

            return dg;
        }
        #endregion

        public override void Preset (ISetupContext context)
        {
            // The base preset runs first, so the sequence is preset with the Context the base has
            // just handled.
            base.Preset (context);

            Preset ();
        }

        public override void SetUp ()
        {
            Preset ();
            // Inspection comes after the preset and before any member SetUp, so settings are
            // checked in their preset state.
            InspectSequence ();

            for (int ii = 0; ii < sequence.Count; ii++) {
                sequence[ii].SetUp ();
            }
            
            //= wmの変更
            Context.Cuio.Write (AdjustWm ());
        }

        ////////////////////////////////////////////////////////////////////////

        public ICommand[] Step (int outputIndex)
        {
            ArrayList list = new ArrayList ();

            int pulseSourcedIndex = GetPulseSourcedIndex ();

            // Uses > 0 because a pulsed member at index 0 is already handled first by the else
            // branch. Example with three members, pulsed at index 2: member 2 with no order, then
            // member 0 as order 2, then member 1 as order 3.
            if (pulseSourcedIndex > 0) {
                // Pulse sourced unit bus is before any None Pulsed Unit
                // bus (Besides source off unit bus.) even if
                // primary unit which is not a SMU is used.
                list.Add (sequence[pulseSourcedIndex].Step (outputIndex));

                int outputOrder = 2;

                for (int ii = 0; ii < pulseSourcedIndex; ii++) {
                    list.Add (sequence[ii].Step (outputIndex, outputOrder));
                    outputOrder++;
                }

                for (int ii = pulseSourcedIndex + 1; ii < sequence.Count; ii++) {
                    list.Add (sequence[ii].Step (outputIndex, outputOrder));
                    outputOrder++;
                }
            } else {
                list.Add (sequence[0].Step (outputIndex));

                int outputOrder = 2;

                for (int ii = 1; ii < sequence.Count; ii++) {
                    list.Add (sequence[ii].Step (outputIndex, outputOrder));
                    outputOrder++;
                }
            }

            return (ICommand []) list.ToArray (typeof (ICommand));
        }

        /// <summary>
        /// Numbers every member consecutively from the given order and gives none of them the
        /// first-output form, for use when this setup is not first.
        /// </summary>
        public ICommand[] Step (int outputIndex, int outputOrder)
        {
            ArrayList list = new ArrayList ();

            for (int ii = 0; ii < sequence.Count; ii++) {
                list.Add (sequence[ii].Step (outputIndex, outputOrder));
                outputOrder++;
            }

            return (ICommand []) list.ToArray (typeof (ICommand));
        }

        ////////////////////////////////////////////////////////////////

        // Configuration Command Group
        private int GetCount ()
        {
            int count = -1;

            for (int ii = 0; ii < sequence.Count; ii++) {
                count = Math.Max (count, sequence[ii].Count);
            }

            return count;
        }

        private IDescriptor GetOutput ()
        {
            return wm.PostSweepOutput;
        }

        private IDescriptor GetBiasRetention ()
        {
            return this.biasRetention;
        }

        private void SetBiasRetention (IDescriptor value)
        {
            // Stores the set's own element rather than the passed value, so the == comparison in
            // BiasRetentive sees that same instance.
            int index = Switch.Set.IndexOf (value);

            if (index < 0) {
                throw new BiasRetentionOutOfOptionsException (value, Switch.Set);
            }

            this.biasRetention = Switch.Set [index];
        }

        ////////////////////////////////////////////////////////////////

        private void InspectSequence ()
        {
            for (int ii = 0; ii < sequence.Count; ii++) {
                sequence[ii].Inspect ();
            }
        }

        private void ConfineSourceRangeForSequence ()
        {
            for (int ii = 0; ii < sequence.Count; ii++) {
                sequence[ii].ConfineSourceRange ();
            }
        }

        private int GetPulseSourcedIndex ()
        {
            for (int ii = 0; ii < sequence.Count; ii++) {
                // Returns the first pulse-sourced member only; later pulsed members are treated as
                // ordinary outputs by Step.
                if (sequence[ii].PulseSourced) {
                    return ii;
                }
            }

            return -1;
        }

        private bool IsPowerCompliant ()
        {
            for (int ii = 0; ii < sequence.Count; ii++) {
                if (sequence[ii].PowerCompliant) {
                    return true;
                }
            }

            return false;
        }

        private void Preset ()
        {
            sequence.Preset (Context);
        }

        private Wm AdjustWm ()
        {
			// Only ever turns auto-abort On and never back Off; it changes the shared wm field in
			// place.
			if (IsPowerCompliant ()) {
				wm.AutoSweepAbort = AutoSweepAbortSwitch.On;
			}
            return wm;
        }
    }
}
