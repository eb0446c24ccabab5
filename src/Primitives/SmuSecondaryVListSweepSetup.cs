/*
 * Models a secondary SMU that forces a list of voltages, one value per sweep step, during an IV
 * list sweep. The user-facing settings (voltage list, current compliance, power compliance and SMU
 * descriptor) are stored in fields apart from a bias intrinsic object that holds the
 * instrument-level state. Each Step writes the indexed voltage into the intrinsic and reapplies
 * compliance. It then enqueues the intrinsic's command on the context's Cuio queue unless the SMU
 * qualifier is a NullSmuQualifier. Pulsed mode is expressed only by swapping the intrinsic between
 * step and pulse-channel types. SetUp checks every list value through the intrinsic and, when a
 * bias setup has been associated, resets that bias from the first list value.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents a secondary VSMU used with an IV List Sweep.
    /// </summary>
    [XmlRoot("SmuSecondaryVListSweepSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class SmuSecondaryVListSweepSetup : SmuSecondaryListSweepSetup, ISmuSecondaryVListSweepSetup
    {
        /// <summary>
        /// Values used by the constructor, and as fallbacks when Sources or PowerCompliance is set
        /// to null.
        /// </summary>
        public class Default
        {
            public const double Compliance = 0.1e-3;
            public const double PowerCompliance = 0.0;
            /// <summary>
            /// Filled with a single 0 V entry by the static constructor; the array is shared, so
            /// the constructor copies it and SetSources clones it rather than storing it.
            /// </summary>
            public static readonly double[] Sources;

            static Default()
            {
                double[] sourceArray = { 0.0 };
                Sources = sourceArray;
            }
        }


        /// <summary>
        /// Constructs an object with default settings.
        /// </summary>
        public SmuSecondaryVListSweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
            return;
        }

        /// <summary>
        /// Constructs an object with specified settings.
        /// <br/>
        /// Initial values:<br/>
        /// Pulsed  = false<br/>
        /// Sources  = { 0 }<br/>
        /// Compliance = 0.1E-3<br/>
        /// PowerCompliance  = 0<br/>
        /// </summary>
        public SmuSecondaryVListSweepSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context)
        {
            this.smuDscr = Verify.NotNull(smuDscr);
            // Copies the default list so that later changes to sources never reach the shared
            // Default.Sources array.
            sources = new double[Default.Sources.Length];
            Array.Copy(Default.Sources, sources, Default.Sources.Length);
            compliance = Default.Compliance;
            powerCompliance = Default.PowerCompliance;

            // A new setup starts unpulsed with the step bias intrinsic; setting Pulsed to true
            // later replaces it with a pulse channel intrinsic.
            intrinsic = new SmuVStepBiasIntrinsic();
            intrinsic.Smu = SecureSmu(this.smuDscr);

            // No bias setup is linked until Associate(SmuVBiasSetup) is called, and FixUpBias does
            // nothing while this is null.
            bias = null;
            return;
        }

        /// <summary>
        /// Copy constructor behind Clone: the copy gets its own descriptor clone, a new sources
        /// array and a cloned intrinsic.
        /// </summary>
        protected SmuSecondaryVListSweepSetup(SmuSecondaryVListSweepSetup x) : base(x)
        {
            smuDscr = x.smuDscr.Clone();
            sources = new double[x.sources.Length];
            Array.Copy(x.sources, sources, x.sources.Length);
            compliance = x.compliance;
            powerCompliance = x.powerCompliance;

            intrinsic = (SmuVBiasIntrinsic)x.intrinsic.Clone();

            // The associated bias is not carried over, so a copy must be associated again.
            bias = null;
            return;
        }








        #region Access

        /// <summary>
        /// Gets or sets a property value is the SMU pulsed or not.
        /// </summary>
        [XmlIgnore]
        public override bool Pulsed
        {
            // Pulsed is read from the intrinsic's runtime type rather than from a stored flag.
            get { return IsPulsed(); }
            set { SetPulsed(value); }
        }

        /// <summary>
        /// Gets a property value that is the name shared by the input and output.
        /// </summary>
        [XmlIgnore]
        public override string DatumName { get { return SmuDscr.VName; } }

        /// <summary>
        /// Gets or sets a property value that is an array of swept DC voltages to force.
        /// </summary>
        [XmlIgnore]
        public override QualifiedDoubleTable Sources
        {
            get { return GetSources(); }
            set { SetSources(value); }
        }

        /// <summary>
        /// Gets or sets a property value that is the current limit for forcing channel over the Sources range.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value); }
        }

        /// <summary>
        /// Gets a property value that lists the applicable compliance values. (Read Only)
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[] Compliances { get { return intrinsic.Traits.GetTypicalICompliances(); } }

        /// <summary>
        /// Gets or sets a property value that is the power limit for forcing channel over the Sources range.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble PowerCompliance
        {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value); }
        }

        /// <summary>
        /// Gets a property value that lists the applicable Compliance values. (Read Only)
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances { get { return intrinsic.Traits.GetTypicalPowerCompliances(); } }

        /// <summary>
        /// Gets a property value that represents the number of values Sources holds. (Read Only)
        /// </summary>
        [XmlIgnore]
        public override int Count { get { return sources.Length; } }

        #endregion


        #region Operations

        public override object Clone()
        {
            return new SmuSecondaryVListSweepSetup(this);
        }

        /// <summary>
        /// Determines if the setup will produce an exception or not.
        /// Performs the settings that are independent of the device state or any other setup.
        /// This method does not have an effect on the setup device when it sucessfully returns.
        /// </summary>
        public override void Inspect()
        {
            InspectIntrinsic();
            return;
        }

        public override void ConfineSourceRange()
        {
            // Restricts the SMU's voltage source range to the current ranging mode and to the peak
            // of the list as computed by GetPeak.
            intrinsic.Smu.ConfineVsRange(intrinsic.Ranging, GetPeak(sources));
            return;
        }

        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            // The voltage datum is added before the current datum is checked, so a duplicate
            // current name throws after the voltage datum is already in the collection.
            DatumDescriptor vsrcDatum = CreateVSrcDatum();
            if (collection.IndexOf(vsrcDatum) >= 0)
            {
                throw new DuplicateDataNameException(vsrcDatum.Name);
            }
            collection.Add(vsrcDatum);

            DatumDescriptor iCmpDatum = CreateICmpDatum();
            if (collection.IndexOf(iCmpDatum) >= 0)
            {
                throw new DuplicateDataNameException(iCmpDatum.Name);
            }
            collection.Add(iCmpDatum);

            return;
        }

        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep)
        {
            Throw.ForNull(selection);

            int index;

            // Matches by name only, using a descriptor built from DatumName alone; returns null
            // when the selection lacks this SMU's voltage name.
            index = selection.IndexOf(new DatumDescriptor(DatumName));
            if (index >= 0)
            {
                return CreateDataGenerator(selection[index], sampleCountPerStep);
            }

            return null;
        }

        #endregion





        public override void Preset(ISetupContext context)
        {
            // The base preset runs first, then the intrinsic's SMU is obtained again through
            // SecureSmu for the stored descriptor.
            base.Preset(context);

            Preset();
            return;
        }
        /// <summary>
        /// Succeeds only when the intrinsic implements ISmuVPulseIntrinsic and the other setup uses
        /// an equal SMU descriptor; otherwise it returns false and changes nothing.
        /// </summary>
        public bool Associate(SmuVPulseChannelSetup setup)
        {
            ISmuVPulseIntrinsic pintrinsic;

            Throw.ForNull(setup);

            pintrinsic = intrinsic as ISmuVPulseIntrinsic;
            if (pintrinsic == null)
            {
                return false;
            }
            if (!setup.SmuDscr.Equals(smuDscr))
            {
                return false;
            }

            setup.Associate(pintrinsic);

            return true;
        }
        /// <summary>
        /// Stores the reference as given; passing null turns off the bias update in FixUpBias.
        /// </summary>
        public void Associate(SmuVBiasSetup bias)
        {
            this.bias = bias;
            return;
        }







        public override void SetUp()
        {
            // Every list value is checked before the bias is reset, so a failing value stops SetUp
            // before the bias is touched.
            InspectIntrinsic();
            FixUpBias();
            return;
        }

        public override void Step(int index)
        {
            IQualifiedDouble source;

            source = (IQualifiedDouble)intrinsic.Source.Clone();
            // The index wraps around the list; with three values, index 4 forces sources[1]. The
            // source is cloned and assigned back so the new value passes through the intrinsic's
            // Source setter.
            source.Value = sources[index % sources.Length];
            intrinsic.Source = source;

            // Compliance is reapplied for each new voltage and then made to fit the power
            // compliance through ConformToPowerCompliance.
            AdjustIntrinsicCompliance();

            // With a NullSmuQualifier the intrinsic is still updated, but no command is sent.
            if (SmuDscr.Qualifier is NullSmuQualifier)
            {
                return;
            }

            Context.Cuio.Enqueue(intrinsic.ToCommand());

            return;
        }

        /// <summary>
        /// Returns outputOrder plus one when pulsed, even when a NullSmuQualifier suppresses the
        /// command, and unchanged otherwise; for example, a pulsed setup called with 2 returns 3.
        /// </summary>
        public override int Step(int index, int outputOrder)
        {
            SmuVPulseChannelBiasIntrinsic pintrinsic;
            IQualifiedDouble source;

            source = (IQualifiedDouble)intrinsic.Source.Clone();
            source.Value = sources[index % sources.Length];
            intrinsic.Source = source;

            AdjustIntrinsicCompliance();

            pintrinsic = intrinsic as SmuVPulseChannelBiasIntrinsic;
            if (pintrinsic != null)
            {
                if (!(SmuDscr.Qualifier is NullSmuQualifier))
                {
                    Context.Cuio.Enqueue(pintrinsic.ToCommand(outputOrder));
                }
                ++outputOrder;
            }
            else if (!(SmuDscr.Qualifier is NullSmuQualifier))
            {
                Context.Cuio.Enqueue(intrinsic.ToCommand());
            }

            return outputOrder;
        }

        void Preset()
        {
            intrinsic.Smu = SecureSmu(smuDscr);
            return;
        }

        /// <summary>
        /// After a list change, puts the list's peak into the intrinsic source; a SetupException is
        /// swallowed here because Inspect and SetUp check each value.
        /// </summary>
        void MaximizeIntrinsicSource()
        {
            try
            {
                IQualifiedDouble qdbl;

                qdbl = (IQualifiedDouble)intrinsic.Source.Clone();
                qdbl.Value = GetPeak(sources);
                intrinsic.Source = qdbl;
            }
            catch (SetupException)
            {
                // ignored because the error is better reported by verify methods.
            }

            return;
        }

        bool IsPulsed()
        {
            return (intrinsic is SmuVPulseChannelBiasIntrinsic);
        }

        void SetPulsed(bool pulsed)
        {
            if (pulsed)
            {
                // The intrinsic is rebuilt from the current one only when its type must change, so
                // setting the same mode twice leaves it as it is.
                if (!(intrinsic is SmuVPulseChannelBiasIntrinsic))
                {
                    intrinsic = new SmuVPulseChannelBiasIntrinsic(intrinsic);
                }
            }
            else
            {
                if (intrinsic is SmuVPulseChannelBiasIntrinsic)
                {
                    intrinsic = new SmuVStepBiasIntrinsic(intrinsic);
                }
            }

            return;
        }
        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }
        protected override void SetSmuDscr(SmuDescriptor value)
        {
            // Stores the new descriptor and gets the intrinsic's SMU again in one step.
            intrinsic.Smu = SecureSmu(smuDscr = value);
            return;
        }






        QualifiedDoubleTable GetSources()
        {
            return new QualifiedDoubleTable(Clone(sources), GetSourceQualifier());
        }
        void SetSources(QualifiedDoubleTable value)
        {
            double[] daValues = Default.Sources;

            if (value != null)
            {
                // A list depth outside MinCount..MaxCount throws before any field changes. A null
                // table resets the list to the single default 0 V entry, and only value[0] of the
                // table is kept.
                if (value.Depth < MinCount || value.Depth > MaxCount)
                {
                    throw new IvListSweepSecondaryListLengthOutOfRangeException(value.Depth, MinCount, MaxCount);
                }
                daValues = value[0];
            }

            // The new list is cloned, and each entry is checked before it replaces the stored
            // array.
            sources = VerifySource(Clone(daValues));
            MaximizeIntrinsicSource();

            return;
        }
        IQualifiedDouble GetStart()
        {
            IQualifiedDouble start;

            // Writes sources[0] into the object returned by intrinsic.Source without cloning it;
            // FixUpBias then assigns that object back as the source.
            start = intrinsic.Source;
            start.Value = sources[0];

            return start;
        }
        IQualifiedDouble GetCompliance()
        {
            IQualifiedDouble cmp;

            // A copy of the intrinsic's compliance carries the stored value, so the stored number
            // wins over what the intrinsic holds after ConformToPowerCompliance.
            cmp = (IQualifiedDouble)intrinsic.Compliance.Clone();
            cmp.Value = compliance;

            return cmp;
        }
        void SetCompliance(IQualifiedDouble value)
        {
            // The value goes to the intrinsic first, so its setter can reject it before the stored
            // compliance changes.
            compliance = (intrinsic.Compliance = value).Value;
            return;
        }
        IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(intrinsic.Smu, powerCompliance);
        }
        void SetPowerCompliance(IQualifiedDouble value)
        {
            // null resets the limit to the default of 0; any other value is checked against the
            // intrinsic's traits by VerifyPwrCmp.
            powerCompliance = (value == null ? Default.PowerCompliance : SetupIntrinsic.VerifyPwrCmp(intrinsic.Traits, value.Value));
            return;
        }
        IQualifiedDouble GetSourceQualifier()
        {
            // With auto ranging, list values get an auto-ranging qualifier; otherwise they take
            // the resolution of the range chosen for the list peak.
            if (intrinsic.Ranging is SmuVsAutoRanging)
            {
                return intrinsic.Traits.CreateAutoRangingVsValue(0.0);
            }
            else
            {
                return CreateQualifiedDouble(0.0, GetSourceRange().Resolution);
            }
        }
        SmuVsRange GetSourceRange()
        {
            try
            {
                double value = GetPeak(sources);
                var pintrinsic = intrinsic as SmuVPulseChannelBiasIntrinsic;
                if (pintrinsic != null)
                {
                    // When pulsed, the pulse base also sets the range; a 2 V list peak with a -5 V
                    // base picks the range for 5 V.
                    value = Math.Max(value, Math.Abs(pintrinsic.PulseBase.Value));
                }
                return intrinsic.Traits.GetVsRange(intrinsic.Ranging, value);
            }
            catch
            {
                // Any failure while choosing the range falls back to the auto-ranging range for
                // GetMaxVsFor(0).
                return intrinsic.Traits.GetVsRange(SmuVsRanging.VsAuto, intrinsic.Traits.GetMaxVsFor(0));
            }
        }
        double[] VerifySource(double[] source)
        {
            // Each value is assigned to a clone of the intrinsic, so a rejected value throws from
            // the Source setter without changing the real intrinsic; the array is returned
            // unaltered.
            var clone = (SmuVBiasIntrinsic)intrinsic.Clone();
            var dval = (IQualifiedDouble)intrinsic.Source.Clone();

            for (int i = 0; i < source.Length; i++)
            {
                dval.Value = source[i];
                clone.Source = dval;
            }

            return source;
        }



        DatumDescriptor CreateVSrcDatum()
        {
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, CreateRange(sources));
        }
        DatumDescriptor CreateICmpDatum()
        {
            var range = new QualifiedDoubleRange();
            // The range is symmetric around zero; a compliance of -0.1e-3 or 0.1e-3 both give
            // -0.1e-3 to 0.1e-3.
            var cmp = Math.Abs(compliance);
            range.MinValue.Value = -1 * cmp;
            range.MaxValue.Value = cmp;

            return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, range);
        }

        SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
        {
            return new SmuVListStepDataGenerator(datum, intrinsic.Smu.Traits, intrinsic.CreateRangePredicate(), sources, sampleCountPerStep);
        }

        void InspectIntrinsic()
        {
            IQualifiedDouble source = GetSourceQualifier();

            // Each value is inspected with its compliance applied, which leaves the intrinsic
            // holding the last list value afterwards.
            for (int i = 0; i < sources.Length; i++)
            {
                source.Value = sources[i];
                intrinsic.Source = source;
                AdjustIntrinsicCompliance();
                intrinsic.Inspect();
            }

            return;
        }
        void AdjustIntrinsicCompliance()
        {
            intrinsic.Compliance = GetCompliance();
            intrinsic.ConformToPowerCompliance(GetPowerCompliance());
        }
        void FixUpBias()
        {
            if (bias == null)
            {
                return;
            }

            // The bias is reset from the lead bias built for the first list value and the stored
            // compliance, conformed to the power compliance.
            intrinsic.Source = GetStart();
            intrinsic.Compliance = GetCompliance();
            bias.Reset(intrinsic.CreateLeadBias().ConformToPowerCompliance(GetPowerCompliance()));

            return;
        }
        #region Data

        SmuDescriptor smuDscr;
        /// <summary>
        /// Voltages forced one per step, kept apart from the intrinsic and copied on read and on
        /// write.
        /// </summary>
        double[] sources;
        /// <summary>
        /// Stored current compliance; Step and InspectIntrinsic copy it into the intrinsic before
        /// each value is used.
        /// </summary>
        double compliance;
        double powerCompliance;

        /// <summary>
        /// Instrument-level state whose concrete type also records whether the setup is pulsed.
        /// </summary>
        SmuVBiasIntrinsic intrinsic;

        /// <summary>
        /// Optional bias setup that SetUp resets from the first list value.
        /// </summary>
        SmuVBiasSetup bias;

        #endregion
    }
}
