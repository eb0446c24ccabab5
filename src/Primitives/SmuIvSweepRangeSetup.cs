/*
 * Holds two sweep range setups for one SMU, a current sweep and a voltage sweep, and forwards most
 * queries and setup calls to whichever one the Effective switch selects. Both sweeps are created
 * or preset together and are given the same descriptor, so changing Effective only changes which
 * one is consulted. CollectData publishes two datum descriptors for the selected mode: the swept
 * quantity with its start and stop range, and the opposite quantity bounded symmetrically by a
 * compliance value. Copies clone both sweeps, and XML serialization stores the switch and the two
 * sweeps through ISweepIO and VSweepIO.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
   using System;

   using Agilent.B1500.DataModels;
   using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
   using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
   using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
   using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

   using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
   using System.Xml.Serialization;

   [XmlRoot(ElementName = nameof(SmuIvSweepRangeSetup),       Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
   public class SmuIvSweepRangeSetup : Setup, Spa.ISmuIvSweepRangeSetup
   {
      /// <summary>
      /// The current-sweep half. Every constructor except the copy constructor selects it; the copy
      /// constructor keeps the source's selection.
      /// </summary>
      private SmuISweepRangeSetup iSweep;
      private SmuVSweepRangeSetup vSweep;
      /// <summary>
      /// Selects which sweep GetEffectiveSweep returns. A value outside the two enum members makes
      /// every forwarding member throw InvalidOperationException.
      /// </summary>
      private SetupSwitch         effective;

      /// <summary>
      /// XML serialization needs a parameterless constructor. This one uses a null context and a
      /// virtual descriptor so that both sweeps exist from the start.
      /// </summary>
      public SmuIvSweepRangeSetup() : this(new NullSetupContext(), Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual()) {}

      public SmuIvSweepRangeSetup(ISetupContext                                                                context, Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor smuDscr) : base(context)
      {
         // Both halves get the same descriptor, so switching Effective does not change which SMU
         // the setup describes.
         Verify.NotNull(smuDscr);
         this.iSweep      = new SmuISweepRangeSetup(context, smuDscr);
         this.vSweep      = new SmuVSweepRangeSetup(context, smuDscr);
         this.effective = SetupSwitch.ISweep;
      }

      protected SmuIvSweepRangeSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor smuDscr, SmuISweepRangeSetup iSweep, SmuVSweepRangeSetup vSweep) : base(context)
      {
         Throw.ForNullArgs(smuDscr, iSweep, vSweep);
         (this.iSweep = iSweep).Preset(context);
         this.iSweep.SmuDscr = smuDscr;
         (this.vSweep        = vSweep).Preset(context);
         this.vSweep.SmuDscr = smuDscr;
         this.effective    = SetupSwitch.ISweep;
      }

      protected SmuIvSweepRangeSetup(SmuIvSweepRangeSetup x) : base(x)
      {
         // Clones both sweeps rather than sharing them, so editing one setup's sweeps does not
         // reach the other setup.
         this.iSweep      = (SmuISweepRangeSetup) x.iSweep.Clone();
         this.vSweep      = (SmuVSweepRangeSetup) x.vSweep.Clone();
         this.effective = x.effective;
      }

      [XmlIgnore()]
      public Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor SmuDscr
      {
         // Reads from the selected sweep only, while the setter writes to both, which keeps them
         // in agreement.
         get { return GetEffectiveSweep().SmuDscr; }
         set
         {
            // Null is rejected before either sweep changes, so a failed set leaves both sweeps
            // untouched.
            Throw.ForNull(value);
            iSweep.SmuDscr = value;
            vSweep.SmuDscr = value;
         }
      }

      [XmlIgnore()]
      public IResourceDescriptor ResDscr => GetEffectiveSweep().SmuDscr;

      [XmlIgnore()]
      Spa.ISmuSweepRangeSetup Spa.ISmuIvSweepRangeSetup.Sweep => GetEffectiveSweep();

      [XmlIgnore()]
      public SmuSweepRangeSetup Sweep
      {
         get { return GetEffectiveSweep(); }
         // Only the two contained sweeps are accepted, and assigning one of them just changes
         // Effective. An object that is not == to either sweep throws ArgumentException, and the
         // sweeps themselves are never replaced.
         set { SetEffectiveSweep(value); }
      }

      [XmlElement(typeof (SetupSwitch))]
      public SetupSwitch Effective
      {
         get { return this.effective; }
         set { this.effective = value; }
      }

      [XmlIgnore()]
      Spa.ISmuISweepRangeSetup Spa.ISmuIvSweepRangeSetup.ISweep => ISweep;

      [XmlIgnore()]
      public SmuISweepRangeSetup ISweep => this.iSweep;

      public virtual SmuISweepRangeSetup ISweepIO
      {
         get { return this.iSweep; }
         // Stores a clone of the assigned value, so later changes to the caller's object do not
         // reach this setup. Null is rejected.
         set { this.iSweep = (SmuISweepRangeSetup) Verify.NotNull(value).Clone(); }
      }

      [XmlIgnore()]
      Spa.ISmuVSweepRangeSetup Spa.ISmuIvSweepRangeSetup.VSweep => VSweep;

      [XmlIgnore()]
      public SmuVSweepRangeSetup VSweep => this.vSweep;

      public virtual SmuVSweepRangeSetup VSweepIO
      {
         get { return this.vSweep; }
         set { this.vSweep = (SmuVSweepRangeSetup) Verify.NotNull(value).Clone(); }
      }

      [XmlIgnore()]
      public bool PowerCompliant => GetEffectiveSweep().PowerCompliant;

      public override object Clone() { return new SmuIvSweepRangeSetup(this); }

      public void Inspect(SweepMode mode) { GetEffectiveSweep().Inspect(mode); }

      public void ConfineSourceRange() { GetEffectiveSweep().ConfineSourceRange(); }

      public void CollectData(DatumDescriptorSet collection)
      {
         // The swept datum is added first, then the compliance datum. If the first clashes,
         // nothing is added. If only the second clashes, the first stays in the collection when
         // the exception is thrown.
         var ssdatum = this.CreateSsDatum();
         if (collection.IndexOf(ssdatum) >= 0)
            throw new Spa.DuplicateDataNameException(ssdatum.Name);
         else
            collection.Add(ssdatum);
         var csdatum = this.CreateCsDatum();
         if (collection.IndexOf(csdatum) >= 0)
            throw new Spa.DuplicateDataNameException(csdatum.Name);
         else
            collection.Add(csdatum);
      }

      public ChannelDataGenerator SelectDatum(DatumDescriptorSet selection, SweepMode mode, int step)
      {
         return GetEffectiveSweep().SelectDatum(selection, mode, step);
      }

      public override void Preset(ISetupContext context)
      {
         base.Preset(context);
         Preset();
      }

      /// <summary>
      /// Does nothing. The instrument work goes through PrimarySetUp and SubordinatelySetUp, which
      /// pass the sweep mode and the step or output number to the selected sweep.
      /// </summary>
      public override void SetUp() {}

      public void PrimarySetUp(SweepMode mode, int step) { GetEffectiveSweep().PrimarySetUp(mode, step); }

      public void SubordinatelySetUp(SweepMode mode, int outputNumber) { GetEffectiveSweep().SubordinatelySetUp(mode, outputNumber); }

      /// <summary>
      /// Presets both sweeps with the current Context, including the one not selected, so either
      /// sweep is preset if Effective is switched later.
      /// </summary>
      private void Preset()
      {
         this.iSweep.Preset(Context);
         this.vSweep.Preset(Context);
      }

      private SmuSweepRangeSetup GetEffectiveSweep()
      {
         switch (this.effective)
         {
            case SetupSwitch.ISweep:
               return this.iSweep;
            case SetupSwitch.VSweep:
               return this.vSweep;
            default:
               throw new System.InvalidOperationException();
         }
      }

      private void SetEffectiveSweep(SmuSweepRangeSetup x)
      {
         // Decides by comparing with ==, so a separately built sweep whose values match is still
         // rejected.
         if (x == this.iSweep)
            this.effective = SetupSwitch.ISweep;
         else if (x == this.vSweep)
            this.effective = SetupSwitch.VSweep;
         else
            throw new System.ArgumentException();
      }

      /// <summary>
      /// Datum for the swept quantity: current when ISweep is selected, voltage when VSweep is
      /// selected.
      /// </summary>
      private DatumDescriptor CreateSsDatum()
      {
         switch (this.effective)
         {
            case SetupSwitch.ISweep:
               return this.CreateIsDatum();
            case SetupSwitch.VSweep:
               return this.CreateVsDatum();
            default:
               throw new System.InvalidOperationException();
         }
      }

      /// <summary>
      /// Datum for the opposite quantity: a current sweep yields a voltage datum, and a voltage
      /// sweep yields a current datum.
      /// </summary>
      private DatumDescriptor CreateCsDatum()
      {
         switch (this.effective)
         {
            case SetupSwitch.ISweep:
               return this.CreateVcDatum();
            case SetupSwitch.VSweep:
               return this.CreateIcDatum();
            default:
               throw new System.InvalidOperationException();
         }
      }

      private DatumDescriptor CreateIsDatum()
      {
         var range = new QualifiedDoubleRange();
         // Start goes to MinValue and Stop to MaxValue unchanged. A descending sweep from 0.001 to
         // -0.001 therefore gives MinValue 0.001 and MaxValue -0.001.
         range.MinValue.Value = this.iSweep.Start.Value;
         range.MaxValue.Value = this.iSweep.Stop.Value;
         return new DatumDescriptor(this.iSweep.DatumName, null, PhysicalUnit.Current, range);
      }

      private DatumDescriptor CreateVsDatum()
      {
         var range = new QualifiedDoubleRange();
         range.MinValue.Value = this.vSweep.Start.Value;
         range.MaxValue.Value = this.vSweep.Stop.Value;
         return new DatumDescriptor(this.vSweep.DatumName, null, PhysicalUnit.Voltage, range);
      }

      private DatumDescriptor CreateIcDatum()
      {
         var range = new QualifiedDoubleRange();
         // The voltage sweep's compliance is mirrored around zero, so a compliance of 0.1 or -0.1
         // both give -0.1 to 0.1. The datum takes its name from the current sweep's DatumName.
         var compliance = Math.Abs(this.vSweep.Compliance.Value);
         range.MinValue.Value = -1 * compliance;
         range.MaxValue.Value = compliance;
         return new DatumDescriptor(this.iSweep.DatumName, null, PhysicalUnit.Current, range);
      }

      private DatumDescriptor CreateVcDatum()
      {
         var range = new QualifiedDoubleRange();
         // The current sweep's compliance sets the voltage range; for example, 20 gives -20 to 20.
         // The datum takes its name from the voltage sweep's DatumName.
         double compliance = Math.Abs(this.iSweep.Compliance.Value);
         range.MinValue.Value = -1 * compliance;
         range.MaxValue.Value = compliance;
         return new DatumDescriptor(this.vSweep.DatumName, null, PhysicalUnit.Voltage, range);
      }

      #region TypeDefinition

      [XmlType(Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.SmuIvSweepRangeSetup")]
      public enum SetupSwitch
      {
         ISweep,
         VSweep,
      }

      #endregion
   }
}
