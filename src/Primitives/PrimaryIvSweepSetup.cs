/*
 * Holds two alternative primary-sweep setups for one SMU, a current sweep and a voltage sweep,
 * plus a selector for the one in effect, shared sweep stop conditions and a bias-retention switch.
 * Most operations go through GetEffectiveSweep: Inspect, ConfineSourceRange, SelectDatum, SetUp,
 * the datum builders and the power-compliance check. So the Effective value decides which child
 * setup is acted on, while the other keeps its settings untouched. CollectData adds two datum
 * descriptors: the swept quantity, and the opposite quantity bounded by that sweep's compliance.
 * The post-output and bias-retention setters accept only members of their option sets.
 */
using System;
using System.Xml.Serialization;
using Ag = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Iv = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using D = Agilent.B1500.DataModels;
using Z = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using V = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

// アトリビュート
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    [XmlRoot("PrimaryIvSweepSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class PrimaryIvSweepSetup : Setup, Iv.IPrimaryIvSweepSetup, Iv.IPostOutputSetup {

        // 列挙体
        [XmlType(Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.PrimaryIvSweepSetup")]
        public enum SetupSwitch {
            /// <summary>
            /// Zero is the enum default, and every constructor that does not copy another setup
            /// also selects ISweep explicitly.
            /// </summary>
            ISweep = 0,
            VSweep,
        }

        // メンバ
        SmuPrimaryISweepSetup iSweep;
        SmuPrimaryVSweepSetup vSweep;
        /// <summary>
        /// Selects the child setup used by GetEffectiveSweep and the datum builders; a value
        /// outside the two members makes them throw InvalidOperationException.
        /// </summary>
        SetupSwitch effective;
        SweepCondition sweepCondition;
        /// <summary>
        /// Stored as a V.Switch descriptor; BiasRetentive and BiasRetention are two views of this
        /// one field.
        /// </summary>
        V.Switch biasRetention;

        // コンストラクタ
        public PrimaryIvSweepSetup()
         : this (new NullSetupContext (), Ag.SmuDescriptor.CreateVirtual ()) {
        }
        /// <summary>
        /// Builds fresh current and voltage sweep setups sharing the same context and SMU
        /// descriptor; smuDscr is checked before either child is created.
        /// </summary>
        public PrimaryIvSweepSetup (
            ISetupContext context,
            Ag.SmuDescriptor smuDscr)
         : base (context) {

            Throw.ForNull (smuDscr);

            this.iSweep = new SmuPrimaryISweepSetup (context, smuDscr);
            this.vSweep = new SmuPrimaryVSweepSetup (context, smuDscr);

            this.effective = SetupSwitch.ISweep;
            this.sweepCondition = new SweepCondition ();
            this.biasRetention = V.Switch.Off;
        }
        /// <summary>
        /// Takes caller-supplied child setups, presets each with the context, then assigns smuDscr
        /// to both so they share one descriptor.
        /// </summary>
        protected
        PrimaryIvSweepSetup (
            ISetupContext context,
            Ag.SmuDescriptor smuDscr,
            SmuPrimaryISweepSetup iSweep,
            SmuPrimaryVSweepSetup vSweep)
         : base (context) {

            Throw.ForNullArgs (smuDscr, iSweep, vSweep);

            (this.iSweep = iSweep).Preset (context);
            this.iSweep.SmuDscr = smuDscr;
            (this.vSweep = vSweep).Preset (context);
            this.vSweep.SmuDscr = smuDscr;

            this.effective = SetupSwitch.ISweep;
            this.sweepCondition = new SweepCondition ();
            this.biasRetention = V.Switch.Off;
        }
        /// <summary>
        /// Children and sweepCondition are cloned, so changing the copy leaves the source
        /// untouched; effective and biasRetention are assigned directly.
        /// </summary>
        protected
        PrimaryIvSweepSetup (PrimaryIvSweepSetup x)
         : base (x) {
            this.iSweep = (SmuPrimaryISweepSetup) x.iSweep.Clone ();
            this.vSweep = (SmuPrimaryVSweepSetup) x.vSweep.Clone ();
            this.effective = x.effective;
            this.sweepCondition = (SweepCondition) x.sweepCondition.Clone ();
            this.biasRetention = x.biasRetention;
        }

        // プロパティ
        public V.Wm WmIO {
            get {
                return this.sweepCondition.Wm;
            }
            set {
                this.sweepCondition.Wm = value;
            }
        }
        /// <summary>
        /// Reads true only when biasRetention equals V.Switch.On; writing false stores Off.
        /// </summary>
        public bool BiasRetentive {
            get {
                return this.biasRetention == V.Switch.On;
            }
            set {
                this.biasRetention = ((value == true) ? V.Switch.On : V.Switch.Off);
            }
        }
        [XmlIgnore]
        Iv.ISmuPrimarySweepSetup Iv.IPrimaryIvSweepSetup.Sweep {
            get {
                return this.Sweep;
            }
        }
        /// <summary>
        /// The setter matches by reference identity, so only the iSweep or vSweep instance
        /// currently held is accepted; a clone or any other setup throws ArgumentException.
        /// </summary>
        [XmlIgnore]
        public SmuPrimarySweepSetup Sweep {
            get { return this.GetEffectiveSweep(); }
            set { this.SetEffectiveSweep (value); }
        }
        /// <summary>
        /// Serialized as an element; the setter does not validate, so an undefined value only fails
        /// later inside GetEffectiveSweep.
        /// </summary>
        [XmlElement(typeof (SetupSwitch))]
        public SetupSwitch Effective {
            get {
                return this.effective;
            }
            set {
                this.effective = value;
            }
        }

        [XmlIgnore]
        Iv.ISmuPrimaryISweepSetup Iv.IPrimaryIvSweepSetup.ISweep {
            get {
                return this.ISweep;
            }
        }
        [XmlIgnore]
        public SmuPrimaryISweepSetup ISweep {
            get { return this.iSweep; }
        }
        /// <summary>
        /// The setter stores a clone and does not preset it. After ISweepIO = s, passing s to Sweep
        /// throws, because s is no longer the held instance.
        /// </summary>
        public virtual SmuPrimaryISweepSetup ISweepIO {
            get {
                return this.iSweep;
            }
            set {
                this.iSweep = (SmuPrimaryISweepSetup) Verify.NotNull<SmuPrimaryISweepSetup> (value).Clone ();
            }
        }

        [XmlIgnore]
        Iv.ISmuPrimaryVSweepSetup Iv.IPrimaryIvSweepSetup.VSweep {
            get {
                return this.VSweep;
            }
        }
        [XmlIgnore]
        public SmuPrimaryVSweepSetup VSweep {
            get { return this.vSweep; }
        }
        /// <summary>
        /// Same cloning rule as ISweepIO: the held voltage sweep is a copy of the assigned value,
        /// not the value itself.
        /// </summary>
        public virtual SmuPrimaryVSweepSetup VSweepIO {
            get {
                return this.vSweep;
            }
            set {
                this.vSweep = (SmuPrimaryVSweepSetup) Verify.NotNull<SmuPrimaryVSweepSetup> (value).Clone ();
            }
        }
        /// <summary>
        /// The getter passes PowerCompliant, so changing Effective or the sweep's power settings
        /// can change the condition returned.
        /// </summary>
        [XmlIgnore]
        public virtual D.IDescriptor StopCondition {
            get {
                return this.sweepCondition.GetCondition (this.PowerCompliant);
            }
            set {
                this.sweepCondition.SetCondition (value);
            }
        }
        [XmlIgnore]
        public virtual D.IDescriptorSet StopConditions {
            get {
                return this.sweepCondition.GetConditions (this.PowerCompliant);
            }
        }
        /// <summary>
        /// Assigning null selects V.PostSweepOutput.StartValue instead of clearing the value.
        /// </summary>
        [XmlIgnore]
        public virtual D.IDescriptor PostOutput {
            get {
                return this.GetPostOutput ();
            }
            set {
                this.SetPostOutput (value ?? V.PostSweepOutput.StartValue);
            }
        }
        [XmlIgnore]
        public virtual D.IDescriptorSet PostOutputs {
            get {
                return V.PostSweepOutput.Set;
            }
        }
        /// <summary>
        /// Assigning null selects V.Switch.Off.
        /// </summary>
        [XmlIgnore]
        public virtual D.IDescriptor BiasRetention {
            get {
                return this.GetBiasRetention ();
            }
            set {
                this.SetBiasRetention (value ?? V.Switch.Off);
            }
        }
        [XmlIgnore]
        public D.IDescriptorSet BiasRetentions {
            get {
                return V.Switch.Set;
            }
        }
        /// <summary>
        /// The &amp;&amp; binds tighter than ||. If the sweep is not power compliant but its
        /// synchronous sweep is enabled and power compliant, the result is true. If that
        /// synchronous sweep is disabled, its flag is ignored.
        /// </summary>
        [XmlIgnore]
        public bool PowerCompliant {
            get {
                return this.Sweep.PowerCompliant || this.Sweep.Synchronous.Enabled && this.Sweep.Synchronous.PowerCompliant;
            }
        }

        // インタフェースの実装 -- クローン
        public override object Clone () {
            // Deep copy through the copy constructor.
            return new PrimaryIvSweepSetup (this);
        }

        // インタフェースの実装 -- IPrimaryIvSweepSetup
        public void
        Inspect () {
            // Only the effective sweep is inspected; the inactive one may hold settings that would
            // not pass.
            this.GetEffectiveSweep ().Inspect ();
        }
        public void
        ConfineSourceRange () {
            this.GetEffectiveSweep ().ConfineSourceRange ();
        }
        /// <summary>
        /// The swept datum is added before the compliance datum. If the first is a duplicate,
        /// nothing is added. If only the second is a duplicate, the first has already been added
        /// when the exception leaves.
        /// </summary>
        public void
        CollectData (D.DatumDescriptorSet collection) {
            D.DatumDescriptor dtDscr;

            dtDscr = this.CreateSsDatum ();
            if (collection.IndexOf (dtDscr) >= 0) {
                throw new Iv.DuplicateDataNameException (dtDscr.Name);
            }
            collection.Add (dtDscr);

            dtDscr = this.CreateCsDatum ();
            if (collection.IndexOf (dtDscr) >= 0) {
                throw new Iv.DuplicateDataNameException (dtDscr.Name);
            }
            collection.Add (dtDscr);
        }
        public Z.ChannelDataGenerator
        SelectDatum (D.DatumDescriptorSet selection) {
            return this.GetEffectiveSweep ().SelectDatum (selection);
        }

        // インタフェースの実装 -- ISetupPaprameter
        public override void
        Preset (ISetupContext context) {
            // base.Preset runs first; the private Preset then presets both children with whatever
            // Context the base holds afterwards.
            base.Preset (context);
            this.Preset ();
        }
        public override void
        SetUp () {
            // Only the effective sweep is preset and set up. sweepCondition is set up last, using
            // PowerCompliant evaluated against that same sweep.
            SmuPrimarySweepSetup sweep = this.GetEffectiveSweep ();
            sweep.Preset (this.Context);
            sweep.SetUp ();
            this.sweepCondition.SetUp (this.Context, this.PowerCompliant);
        }

        // プライベート
        private void
        Preset () {
            this.iSweep.Preset (this.Context);
            this.vSweep.Preset (this.Context);
        }
        private SmuPrimarySweepSetup
        GetEffectiveSweep () {
            // Case order does not matter in a C# switch; default only catches values that are
            // neither member.
            switch (this.effective) {
            default: throw new InvalidOperationException ();
            case SetupSwitch.ISweep: return this.iSweep;
            case SetupSwitch.VSweep: return this.vSweep;
            }
        }
        private void
        SetEffectiveSweep (SmuPrimarySweepSetup x) {
            // Casting to object forces reference comparison, so any == overload on the setup types
            // is bypassed.
            if ((object) x == (object) this.iSweep) {
                this.effective = SetupSwitch.ISweep;
            } else if ((object) x == (object) this.vSweep) {
                this.effective = SetupSwitch.VSweep;
            } else {
                throw new ArgumentException ();
            }
        }
        private D.DatumDescriptor
        CreateSsDatum () {
            switch (this.effective) {
            default: throw new InvalidOperationException ();
            case SetupSwitch.ISweep: return this.CreateIsDatum ();
            case SetupSwitch.VSweep: return this.CreateVsDatum ();
            }
        }
        private D.DatumDescriptor
        CreateCsDatum () {
            // The measured quantity is the opposite of the swept one: a current sweep yields a
            // voltage datum and a voltage sweep yields a current datum.
            switch (this.effective) {
            default: throw new InvalidOperationException ();
            case SetupSwitch.ISweep: return this.CreateVcDatum ();
            case SetupSwitch.VSweep: return this.CreateIcDatum ();
            }
        }
        private D.DatumDescriptor
        CreateIsDatum () {
            // The range copies Start and Stop as given, without ordering. For a descending sweep
            // with Start 1e-3 and Stop -1e-3, MinValue is 1e-3 and MaxValue is -1e-3.
            D.QualifiedDoubleRange dtRange = new D.QualifiedDoubleRange ();
            dtRange.MinValue.Value = this.iSweep.Start.Value;
            dtRange.MaxValue.Value = this.iSweep.Stop.Value;
            return new D.DatumDescriptor (this.iSweep.DatumName, null, D.PhysicalUnit.Current, dtRange);
        }
        private D.DatumDescriptor
        CreateVsDatum () {
            // Same unordered Start/Stop copy as CreateIsDatum, in voltage units and named after
            // the voltage sweep.
            D.QualifiedDoubleRange dtRange = new D.QualifiedDoubleRange ();
            dtRange.MinValue.Value = this.vSweep.Start.Value;
            dtRange.MaxValue.Value = this.vSweep.Stop.Value;
            return new D.DatumDescriptor (this.vSweep.DatumName, null, D.PhysicalUnit.Voltage, dtRange);
        }
        private D.DatumDescriptor
        CreateIcDatum () {
            D.QualifiedDoubleRange dtRange = new D.QualifiedDoubleRange ();
            // The range is symmetric around zero from the compliance magnitude: a compliance of
            // -0.1 gives -0.1 to 0.1. The datum takes the current sweep's name even though the
            // voltage sweep is active.
            double limit = Math.Abs (this.vSweep.Compliance.Value);
            dtRange.MinValue.Value = -1.0 * limit;
            dtRange.MaxValue.Value = limit;
            return new D.DatumDescriptor (this.iSweep.DatumName, null, D.PhysicalUnit.Current, dtRange);
        }
        private D.DatumDescriptor
        CreateVcDatum () {
            D.QualifiedDoubleRange dtRange = new D.QualifiedDoubleRange ();
            // Same symmetric rule, using the current sweep's compliance and the voltage sweep's
            // datum name.
            double limit = Math.Abs (this.iSweep.Compliance.Value);
            dtRange.MinValue.Value = -1.0 * limit;
            dtRange.MaxValue.Value = limit;
            return new D.DatumDescriptor (this.vSweep.DatumName, null, D.PhysicalUnit.Voltage, dtRange);
        }

        private D.IDescriptor
        GetPostOutput () {
            return this.sweepCondition.PostSweepOutput;
        }
        private void
        SetPostOutput (D.IDescriptor value) {
            // The value is located in the option set and the set's own element at that index is
            // stored. A value not in the set throws and leaves the previous choice in place.
            Int32 ix = V.PostSweepOutput.Set.IndexOf (value);
            if (ix < 0) {
                throw new Iv.PostOutputOutOfOptionsException (value, V.PostSweepOutput.Set);
            }
            this.sweepCondition.PostSweepOutput = V.PostSweepOutput.Set [ix];
        }
        private D.IDescriptor
        GetBiasRetention () {
            return this.biasRetention;
        }
        private void
        SetBiasRetention (D.IDescriptor value) {
            // Same lookup as SetPostOutput. On failure biasRetention keeps its old value; on
            // success it holds the set's element at ix.
            Int32 ix = V.Switch.Set.IndexOf (value);
            if (ix < 0) {
                throw new Iv.BiasRetentionOutOfOptionsException (value, V.Switch.Set);
            }
            this.biasRetention = V.Switch.Set [ix];
        }
    }
}
