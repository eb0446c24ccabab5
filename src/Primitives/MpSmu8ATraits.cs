/*
 * Describes one SMU model's capabilities to the shared SMU code. It lists the current and voltage
 * ranging choices for DC output, pulsed output and measurement, and the resolution each range
 * gives. It also holds the voltage/current power envelope and the typical source and compliance
 * values offered for each quantity. All tables are static readonly fields shared by every
 * instance. The overriding members either return a table directly or pass it, with a
 * ranging-to-range map, to a SmuTraits search helper. Adding a range means editing the ranging
 * set, the map and the resolution table together.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

  using Agilent.B1500.DataModels;
  using Agilent.B1500.Instrumentation;
  using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
  using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
  using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

  public class MpSmu8ATraits : UniformSmuTraits {

    /// <summary>
    /// One qualifier object serves every instance; the Qualifier property returns this same object
    /// each time.
    /// </summary>
    private static readonly MpSmuQualifier qualifier = new MpSmuQualifier();

    /// <summary>
    /// Source current choices are auto plus ten limited-auto levels from 1 nA to 200 mA, with no
    /// fixed choices (unlike imRangings). IsRangings exposes this set, and GetIsRange searches it
    /// together with isRangeMap.
    /// </summary>
    private static readonly SmuIsRangingSet isRangings
        = new SmuIsRangingSet(
        new SmuIsRanging[] {
          SmuIsRanging.IsAuto,
          SmuIsRanging.Is1nALimitedAuto,
          SmuIsRanging.Is10nALimitedAuto,
          SmuIsRanging.Is100nALimitedAuto,
          SmuIsRanging.Is1uALimitedAuto,
          SmuIsRanging.Is10uALimitedAuto,
          SmuIsRanging.Is100uALimitedAuto,
          SmuIsRanging.Is1mALimitedAuto,
          SmuIsRanging.Is10mALimitedAuto,
          SmuIsRanging.Is100mALimitedAuto,
          SmuIsRanging.Is200mALimitedAuto
        });

    /// <summary>
    /// Holds one row per source current range, in the same ten ranges that isRangeMap targets,
    /// including the two Max variants at the top. CreateAutoRangingIsValue builds its values
    /// against this table.
    /// </summary>
    private static readonly ResolutionTable isResolutionTable = SmuTraits.CreateResolutionTable(
        new SmuIsRange[] { 
          SmuIsRange.Is1nA, 
          SmuIsRange.Is10nA, 
          SmuIsRange.Is100nA, 
          SmuIsRange.Is1uA, 
          SmuIsRange.Is10uA, 
          SmuIsRange.Is100uA, 
          SmuIsRange.Is1mA, 
          SmuIsRange.Is10mA, 
          SmuIsRange.Is100mAMax,
          SmuIsRange.Is200mAMax});

    /// <summary>
    /// Has the same eleven choices as isRangings but is a separate instance. PulsedIsRangings and
    /// GetPulsedIsRange read this set, while GetPulsedIsRange still resolves ranges through
    /// isRangeMap.
    /// </summary>
    private static readonly SmuIsRangingSet pulsedIsRangings = new SmuIsRangingSet(
        new SmuIsRanging[] {
          SmuIsRanging.IsAuto,
          SmuIsRanging.Is1nALimitedAuto,
          SmuIsRanging.Is10nALimitedAuto,
          SmuIsRanging.Is100nALimitedAuto,
          SmuIsRanging.Is1uALimitedAuto,
          SmuIsRanging.Is10uALimitedAuto,
          SmuIsRanging.Is100uALimitedAuto,
          SmuIsRanging.Is1mALimitedAuto,
          SmuIsRanging.Is10mALimitedAuto,
          SmuIsRanging.Is100mALimitedAuto,
          SmuIsRanging.Is200mALimitedAuto
        });

    /// <summary>
    /// Lists the same ten ranges as isResolutionTable in a separate table; only
    /// CreateAutoRangingPulsedIsValue uses it.
    /// </summary>
    private static readonly ResolutionTable pulsedIsResolutionTable = SmuTraits.CreateResolutionTable(
        new SmuIsRange[] { 
          SmuIsRange.Is1nA, 
          SmuIsRange.Is10nA, 
          SmuIsRange.Is100nA, 
          SmuIsRange.Is1uA, 
          SmuIsRange.Is10uA, 
          SmuIsRange.Is100uA, 
          SmuIsRange.Is1mA, 
          SmuIsRange.Is10mA, 
          SmuIsRange.Is100mAMax,
          SmuIsRange.Is200mAMax});

    /// <summary>
    /// Source voltage choices are auto plus limited-auto at 2, 20, 40 and 100 V, the same four
    /// ranges that vsRangeMap and vsResolutionTable cover.
    /// </summary>
    private static readonly SmuVsRangingSet vsRangings
        = new SmuVsRangingSet(
        new SmuVsRanging[] { 
          SmuVsRanging.VsAuto,
          SmuVsRanging.Vs2VLimitedAuto,
          SmuVsRanging.Vs20VLimitedAuto,
          SmuVsRanging.Vs40VLimitedAuto,
          SmuVsRanging.Vs100VLimitedAuto});

    private static readonly ResolutionTable vsResolutionTable = SmuTraits.CreateResolutionTable(
        new SmuVsRange[] { 
          SmuVsRange.Vs2V, 
          SmuVsRange.Vs20V, 
          SmuVsRange.Vs40V,
          SmuVsRange.Vs100V});

    /// <summary>
    /// Measurement current choices are auto, ten limited-auto levels and ten fixed levels at the
    /// same 1 nA to 200 mA steps. GetDefaultImRanging returns the 1 nA limited-auto entry from this
    /// set.
    /// </summary>
    private static readonly SmuImRangingSet imRangings
        = new SmuImRangingSet(
        new SmuImRanging[] {
          SmuImRanging.ImAuto,
          SmuImRanging.Im1nALimitedAuto,
          SmuImRanging.Im10nALimitedAuto,
          SmuImRanging.Im100nALimitedAuto,
          SmuImRanging.Im1uALimitedAuto,
          SmuImRanging.Im10uALimitedAuto,
          SmuImRanging.Im100uALimitedAuto,
          SmuImRanging.Im1mALimitedAuto,
          SmuImRanging.Im10mALimitedAuto,
          SmuImRanging.Im100mALimitedAuto,
          SmuImRanging.Im200mALimitedAuto,
          SmuImRanging.Im1nAFixed,
          SmuImRanging.Im10nAFixed,
          SmuImRanging.Im100nAFixed,
          SmuImRanging.Im1uAFixed,
          SmuImRanging.Im10uAFixed,
          SmuImRanging.Im100uAFixed,
          SmuImRanging.Im1mAFixed,
          SmuImRanging.Im10mAFixed,
          SmuImRanging.Im100mAFixed,
          SmuImRanging.Im200mAFixed
        });

    /// <summary>
    /// Measurement voltage choices are auto, then the four ranges 2, 20, 40 and 100 V twice: first
    /// as limited-auto, then as fixed.
    /// </summary>
    private static readonly SmuVmRangingSet vmRangings
        = new SmuVmRangingSet(
        new SmuVmRanging[] {
            SmuVmRanging.VmAuto,
            SmuVmRanging.Vm2VLimitedAuto,
            SmuVmRanging.Vm20VLimitedAuto,
            SmuVmRanging.Vm40VLimitedAuto,
            SmuVmRanging.Vm100VLimitedAuto,
            SmuVmRanging.Vm2VFixed,
            SmuVmRanging.Vm20VFixed,
            SmuVmRanging.Vm40VFixed,
            SmuVmRanging.Vm100VFixed
        });

    /// <summary>
    /// Pairs each limited-auto source ranging with the range it names; IsAuto has no entry. Both DC
    /// and pulsed lookups use this array, and GetImFixedRanging also reads it to pick a fixed
    /// measurement ranging from a source value.
    /// </summary>
    private static readonly SmuTraits.IsPair[] isRangeMap = new SmuTraits.IsPair[] {
      new SmuTraits.IsPair( SmuIsRanging.Is1nALimitedAuto,   SmuIsRange.Is1nA   ),
      new SmuTraits.IsPair( SmuIsRanging.Is10nALimitedAuto,  SmuIsRange.Is10nA  ),
      new SmuTraits.IsPair( SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA ),
      new SmuTraits.IsPair( SmuIsRanging.Is1uALimitedAuto,   SmuIsRange.Is1uA   ),
      new SmuTraits.IsPair( SmuIsRanging.Is10uALimitedAuto,  SmuIsRange.Is10uA  ),
      new SmuTraits.IsPair( SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA ),
      new SmuTraits.IsPair( SmuIsRanging.Is1mALimitedAuto,   SmuIsRange.Is1mA   ),
      new SmuTraits.IsPair( SmuIsRanging.Is10mALimitedAuto,  SmuIsRange.Is10mA  ),
      new SmuTraits.IsPair( SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mAMax ),
      new SmuTraits.IsPair( SmuIsRanging.Is200mALimitedAuto, SmuIsRange.Is200mAMax )};

    /// <summary>
    /// Pairs the four limited-auto voltage rangings with their ranges. GetVsRange uses this array,
    /// and GetVmFixedRanging reads it to pick a fixed voltage measurement ranging.
    /// </summary>
    private static readonly SmuTraits.VsPair[] vsRangeMap = new SmuTraits.VsPair[] {
      new SmuTraits.VsPair( SmuVsRanging.Vs2VLimitedAuto, SmuVsRange.Vs2V),
      new SmuTraits.VsPair( SmuVsRanging.Vs20VLimitedAuto, SmuVsRange.Vs20V),
      new SmuTraits.VsPair( SmuVsRanging.Vs40VLimitedAuto, SmuVsRange.Vs40V),
      new SmuTraits.VsPair( SmuVsRanging.Vs100VLimitedAuto, SmuVsRange.Vs100V),
    };

    /// <summary>
    /// Each entry's first value matches one of the four voltage ranges. GetMaxVsFor and GetMaxIsFor
    /// both search this array, so an edit changes both limits. The pair products are 2×0.2=0.4,
    /// 20×0.2=4.0, 40×0.05=2.0 and 100×0.02=2.0; the largest, 4.0, equals MaxPower.
    /// </summary>
    private static readonly SmuTraits.PowerRange[] powerRanges = new SmuTraits.PowerRange[] {
      new SmuTraits.PowerRange(  2.00, 0.2 ),
      new SmuTraits.PowerRange( 20.00, 0.2 ),
      new SmuTraits.PowerRange( 40.00, 0.05 ),
      new SmuTraits.PowerRange(100.00, 0.02 ) };

    /// <summary>
    /// Offers thirteen values, symmetric about zero: one decade step each from 1 µA to 100 mA in
    /// both signs, plus zero.
    /// </summary>
    private static readonly IQualifiedDouble[] typicalISources = new IQualifiedDouble[] {
      new FullScaleQualifiedDouble(-0.100),
      new FullScaleQualifiedDouble(-0.010),
      new FullScaleQualifiedDouble(-0.001),
      new FullScaleQualifiedDouble(-0.000100),
      new FullScaleQualifiedDouble(-0.000010),
      new FullScaleQualifiedDouble(-0.000001),
      new FullScaleQualifiedDouble(0.000000),
      new FullScaleQualifiedDouble(0.000001),
      new FullScaleQualifiedDouble(0.000010),
      new FullScaleQualifiedDouble(0.000100),
      new FullScaleQualifiedDouble(0.001),
      new FullScaleQualifiedDouble(0.010),
      new FullScaleQualifiedDouble(0.100) };

    /// <summary>
    /// Nine values: decades from 0.1 to 100 in both signs, plus zero.
    /// </summary>
    private static readonly IQualifiedDouble[] typicalVSources = new IQualifiedDouble[] {
      new FullScaleQualifiedDouble(-100.0),
      new FullScaleQualifiedDouble(-10.0),
      new FullScaleQualifiedDouble(-1.0),
      new FullScaleQualifiedDouble(-0.1),
      new FullScaleQualifiedDouble(0.0),
      new FullScaleQualifiedDouble(0.1),
      new FullScaleQualifiedDouble(1.0),
      new FullScaleQualifiedDouble(10.0),
      new FullScaleQualifiedDouble(100.0) };

    /// <summary>
    /// Compliance lists hold only zero and positive values. Current compliances run by decades up
    /// to 0.1, and voltage compliances up to 100.
    /// </summary>
    private static readonly IQualifiedDouble[] typicalICompliances = new IQualifiedDouble[] {
      new FullScaleQualifiedDouble(0.000000),
      new FullScaleQualifiedDouble(0.000001),
      new FullScaleQualifiedDouble(0.000010),
      new FullScaleQualifiedDouble(0.000100),
      new FullScaleQualifiedDouble(0.001),
      new FullScaleQualifiedDouble(0.010),
      new FullScaleQualifiedDouble(0.100)};

    private static readonly IQualifiedDouble[] typicalVCompliances = new IQualifiedDouble[] {
      new FullScaleQualifiedDouble(0.0),    
      new FullScaleQualifiedDouble(0.1),
      new FullScaleQualifiedDouble(1.0),
      new FullScaleQualifiedDouble(10.0),
      new FullScaleQualifiedDouble(100.0)};

    /// <summary>
    /// The first entry is whatever CreatePowerComplianceOff returns; five fixed limits from 0.001
    /// to 2 follow. Each limit is a multiple of PowerResolution (0.001), and the top one stays
    /// below MaxPower (4.0).
    /// </summary>
    private static readonly IQualifiedDouble[] typicalPowerCompliances = new IQualifiedDouble[] {
      SmuTraits.CreatePowerComplianceOff(),
      new FullScaleQualifiedDouble( 0.001 ),
      new FullScaleQualifiedDouble( 0.010 ),
      new FullScaleQualifiedDouble( 0.100 ),
      new FullScaleQualifiedDouble( 1 ),
      new FullScaleQualifiedDouble( 2 ) };

    private bool hiSpeedFlag;

    public override SmuQualifier Qualifier {
      get { return qualifier; }
    }

    public override SmuIsRangingSet IsRangings {
      get { return isRangings; }
    }

    public override SmuIsRangingSet PulsedIsRangings {
      get { return pulsedIsRangings; }
    }

    public override SmuVsRangingSet VsRangings {
      get { return vsRangings; }
    }

    public override SmuImRangingSet ImRangings {
      get { return imRangings; }
    }

    public override SmuVmRangingSet VmRangings {
      get { return vmRangings; }
    }

    public override double MaxPower {
      get { return 4.0; }
    }

    public override double PowerResolution {
      get { return 0.001; }
    }

    public override bool PowerComplianceApplicable {
      get { return true; }
    }

    public override SmuPulseTimingTraits PulseTiming {
      get { return SmuPulseTimingTraits.AfSmu; }
    }

    public bool HiSpeedFlag {
      set { this.hiSpeedFlag = value; }
    }

    /// <summary>
    /// Range selection is left to SmuTraits.SearchIsRange, given this model's ranging set and
    /// isRangeMap. GetPulsedIsRange differs only in passing pulsedIsRangings.
    /// </summary>
    public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source) {
      return SmuTraits.SearchIsRange(isRangings, ranging, source, isRangeMap);
    }

    public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source) {
      return SmuTraits.SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
    }

    public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source) {
      return SmuTraits.SearchVsRange(vsRangings, ranging, source, vsRangeMap);
    }

    /// <summary>
    /// Both power-limit lookups search powerRanges: this method with a source current, GetMaxIsFor
    /// with a source voltage.
    /// </summary>
    public override double GetMaxVsFor(double isrc) {
      return SmuTraits.SearchMaxVs(powerRanges, isrc);
    }

    public override double GetMaxIsFor(double vsrc) {
      return SmuTraits.SearchMaxIs(powerRanges, vsrc);
    }

    /// <summary>
    /// Wraps the value with the DC current resolution table. The pulsed-current and voltage
    /// variants below follow the same pattern with their own tables.
    /// </summary>
    public override IQualifiedDouble CreateAutoRangingIsValue(double value) {
      return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
    }

    public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value) {
      return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
    }

    public override IQualifiedDouble CreateAutoRangingVsValue(double value) {
      return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
    }

    /// <summary>
    /// Each typical-value getter returns the static array itself, not a copy. A caller that
    /// replaces an element changes the list for every instance and later caller.
    /// </summary>
    public override IQualifiedDouble[] GetTypicalISources() {
      return typicalISources;
    }

    public override IQualifiedDouble[] GetTypicalVCompliances() {
      return typicalVCompliances;
    }

    public override IQualifiedDouble[] GetTypicalVSources() {
      return typicalVSources;
    }

    public override IQualifiedDouble[] GetTypicalICompliances() {
      return typicalICompliances;
    }

    public override IQualifiedDouble[] GetTypicalPowerCompliances() {
      return typicalPowerCompliances;
    }

    public override AdcTypeSet GetAdcTypes() {
      return AdcType.Set;
    }

    /// <summary>
    /// Returns the shared single-side mode set from Cmm; GetDefaultMonitorable picks ComplianceSide
    /// as the default.
    /// </summary>
    public override ISet<Cmm.Modes> GetMonitorables() {
      return Cmm.SingleSideModes;
    }

    public override Cmm.Modes GetDefaultMonitorable() {
      return Cmm.Modes.ComplianceSide;
    }

    public override SmuImRanging GetDefaultImRanging() {
      return SmuImRanging.Im1nALimitedAuto;
    }

    public override SwitchSet GetSeriesResistorSwitches() {
      return Switch.Set;
    }

    public override Switch GetDefaultPulseFilterSwitch() {
      return Switch.On;
    }

    /// <summary>
    /// Delegates to the inherited SearchImFixedRanging with isRangeMap and the source value, so
    /// fixed measurement ranging follows the same level pairs as source ranging.
    /// </summary>
    public override SmuImRanging GetImFixedRanging( double source ) {
      return SearchImFixedRanging( MpSmu8ATraits.isRangeMap, source, false ); 
    }

    public override SmuVmRanging GetVmFixedRanging( double source ) {
      return SearchVmFixedRanging( MpSmu8ATraits.vsRangeMap, source );
    }
  }
}
