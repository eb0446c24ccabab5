/*
 * Supplies fixed capability data for one kind of SMU: the source and measure rangings it accepts,
 * the resolution tables used to qualify auto-ranged values, its power envelope, typical preset
 * values and defaults. Every table is a static readonly field built once at type initialization
 * and shared by all instances. The overrides either return those objects directly or hand them to
 * static helpers on SmuTraits and to the inherited SearchImFixedRanging and SearchVmFixedRanging,
 * so the class holds no per-instance state. Source range lookups and fixed measurement ranging
 * both go through the same two pair maps, isRangeMap and vsRangeMap.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    using DM = Agilent.B1500.DataModels;
    using HW = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
    using HPS = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

    public class HpSmu9ATraits : UniformSmuTraits {
        /// <summary>
        /// One qualifier instance, shared by every HpSmu9ATraits object and returned by Qualifier.
        /// </summary>
        private static readonly HPS.HpSmuQualifier qualifier = new HPS.HpSmuQualifier();
        /// <summary>
        /// Source current rangings accepted: full auto plus eight limited-auto ceilings from 100 nA
        /// to 1 A; unlike imRangings, no fixed entries appear here.
        /// </summary>
        private static readonly HW.SmuIsRangingSet isRangings = new HW.SmuIsRangingSet(new HW.SmuIsRanging[]{
            HW.SmuIsRanging.IsAuto,
            HW.SmuIsRanging.Is100nALimitedAuto,
            HW.SmuIsRanging.Is1uALimitedAuto,
            HW.SmuIsRanging.Is10uALimitedAuto,
            HW.SmuIsRanging.Is100uALimitedAuto,
            HW.SmuIsRanging.Is1mALimitedAuto,
            HW.SmuIsRanging.Is10mALimitedAuto,
            HW.SmuIsRanging.Is100mALimitedAuto,
            HW.SmuIsRanging.Is1ALimitedAuto});
        /// <summary>
        /// Eight current ranges in ascending order, matching the range column of isRangeMap one for
        /// one; CreateAutoRangingIsValue wraps values with this table.
        /// </summary>
        private static readonly ResolutionTable isResolutionTable = SmuTraits.CreateResolutionTable(new HW.SmuIsRange[] {
            HW.SmuIsRange.Is100nA,
            HW.SmuIsRange.Is1uA,
            HW.SmuIsRange.Is10uA,
            HW.SmuIsRange.Is100uA,
            HW.SmuIsRange.Is1mA,
            HW.SmuIsRange.Is10mA, 
            HW.SmuIsRange.Is100mA,
            HW.SmuIsRange.Is1AMax, 
        });
        /// <summary>
        /// Holds the same nine entries as isRangings but is a separate instance, returned by
        /// PulsedIsRangings and searched by GetPulsedIsRange.
        /// </summary>
        private static readonly HW.SmuIsRangingSet pulsedIsRangings = new HW.SmuIsRangingSet(new HW.SmuIsRanging[]{
            HW.SmuIsRanging.IsAuto,
            HW.SmuIsRanging.Is100nALimitedAuto,
            HW.SmuIsRanging.Is1uALimitedAuto,
            HW.SmuIsRanging.Is10uALimitedAuto,
            HW.SmuIsRanging.Is100uALimitedAuto,
            HW.SmuIsRanging.Is1mALimitedAuto,
            HW.SmuIsRanging.Is10mALimitedAuto,
            HW.SmuIsRanging.Is100mALimitedAuto,
            HW.SmuIsRanging.Is1ALimitedAuto});
        /// <summary>
        /// Same eight ranges as isResolutionTable, used only by CreateAutoRangingPulsedIsValue.
        /// </summary>
        private static readonly ResolutionTable pulsedIsResolutionTable = SmuTraits.CreateResolutionTable(new HW.SmuIsRange[] {
            HW.SmuIsRange.Is100nA,
            HW.SmuIsRange.Is1uA,
            HW.SmuIsRange.Is10uA,
            HW.SmuIsRange.Is100uA,
            HW.SmuIsRange.Is1mA,
            HW.SmuIsRange.Is10mA, 
            HW.SmuIsRange.Is100mA,
            HW.SmuIsRange.Is1AMax, 
        });
        /// <summary>
        /// Source voltage rangings: auto plus five limited-auto ceilings, 2 V through 200 V.
        /// </summary>
        private static readonly HW.SmuVsRangingSet vsRangings = new HW.SmuVsRangingSet(new HW.SmuVsRanging[]{
            HW.SmuVsRanging.VsAuto,
            HW.SmuVsRanging.Vs2VLimitedAuto,
            HW.SmuVsRanging.Vs20VLimitedAuto,
            HW.SmuVsRanging.Vs40VLimitedAuto,
            HW.SmuVsRanging.Vs100VLimitedAuto,
            HW.SmuVsRanging.Vs200VLimitedAuto});
        /// <summary>
        /// Five voltage ranges in ascending order, the same ranges and order as the range column of
        /// vsRangeMap.
        /// </summary>
        private static readonly ResolutionTable vsResolutionTable = SmuTraits.CreateResolutionTable(new HW.SmuVsRange[] {
            HW.SmuVsRange.Vs2V,
            HW.SmuVsRange.Vs20V,
            HW.SmuVsRange.Vs40V,
            HW.SmuVsRange.Vs100V,
            HW.SmuVsRange.Vs200V
        });
        /// <summary>
        /// Current measurement rangings, 17 entries: auto, eight limited-auto and eight fixed,
        /// covering the same 100 nA to 1 A steps as the source side.
        /// </summary>
        private static readonly HW.SmuImRangingSet imRangings = new HW.SmuImRangingSet(new HW.SmuImRanging[] {
            HW.SmuImRanging.ImAuto,
            HW.SmuImRanging.Im100nALimitedAuto,
            HW.SmuImRanging.Im1uALimitedAuto,
            HW.SmuImRanging.Im10uALimitedAuto,
            HW.SmuImRanging.Im100uALimitedAuto,
            HW.SmuImRanging.Im1mALimitedAuto,
            HW.SmuImRanging.Im10mALimitedAuto,
            HW.SmuImRanging.Im100mALimitedAuto,
            HW.SmuImRanging.Im1ALimitedAuto,
            HW.SmuImRanging.Im100nAFixed,
            HW.SmuImRanging.Im1uAFixed,
            HW.SmuImRanging.Im10uAFixed,
            HW.SmuImRanging.Im100uAFixed,
            HW.SmuImRanging.Im1mAFixed,
            HW.SmuImRanging.Im10mAFixed,
            HW.SmuImRanging.Im100mAFixed,
            HW.SmuImRanging.Im1AFixed,
        });
        /// <summary>
        /// Voltage measurement rangings, 11 entries: auto, five limited-auto and five fixed at 2,
        /// 20, 40, 100 and 200 V.
        /// </summary>
        private static readonly HW.SmuVmRangingSet vmRangings = new HW.SmuVmRangingSet(new HW.SmuVmRanging[] {
            HW.SmuVmRanging.VmAuto,
            HW.SmuVmRanging.Vm2VLimitedAuto,
            HW.SmuVmRanging.Vm20VLimitedAuto,
            HW.SmuVmRanging.Vm40VLimitedAuto,
            HW.SmuVmRanging.Vm100VLimitedAuto,
            HW.SmuVmRanging.Vm200VLimitedAuto,
            HW.SmuVmRanging.Vm2VFixed,
            HW.SmuVmRanging.Vm20VFixed,
            HW.SmuVmRanging.Vm40VFixed,
            HW.SmuVmRanging.Vm100VFixed,
            HW.SmuVmRanging.Vm200VFixed,
        });

        /// <summary>
        /// Maps each limited-auto current ranging to the fixed range it names; IsAuto has no row.
        /// The map is passed to SearchIsRange for both DC and pulsed lookups and to
        /// SearchImFixedRanging, so changing a row affects all three.
        /// </summary>
        private static readonly IsPair[] isRangeMap = new IsPair[] {
            new IsPair(HW.SmuIsRanging.Is100nALimitedAuto, HW.SmuIsRange.Is100nA),
            new IsPair(HW.SmuIsRanging.Is1uALimitedAuto, HW.SmuIsRange.Is1uA),
            new IsPair(HW.SmuIsRanging.Is10uALimitedAuto, HW.SmuIsRange.Is10uA),
            new IsPair(HW.SmuIsRanging.Is100uALimitedAuto, HW.SmuIsRange.Is100uA),
            new IsPair(HW.SmuIsRanging.Is1mALimitedAuto, HW.SmuIsRange.Is1mA),
            new IsPair(HW.SmuIsRanging.Is10mALimitedAuto, HW.SmuIsRange.Is10mA),
            new IsPair(HW.SmuIsRanging.Is100mALimitedAuto, HW.SmuIsRange.Is100mA),
            new IsPair(HW.SmuIsRanging.Is1ALimitedAuto, HW.SmuIsRange.Is1AMax),
        };
        /// <summary>
        /// Maps each limited-auto voltage ranging to its fixed range, with no row for VsAuto;
        /// shared by GetVsRange and GetVmFixedRanging.
        /// </summary>
        private static readonly VsPair[] vsRangeMap = new VsPair[] {
            new VsPair(HW.SmuVsRanging.Vs2VLimitedAuto, HW.SmuVsRange.Vs2V),
            new VsPair(HW.SmuVsRanging.Vs20VLimitedAuto, HW.SmuVsRange.Vs20V),
            new VsPair(HW.SmuVsRanging.Vs40VLimitedAuto, HW.SmuVsRange.Vs40V),
            new VsPair(HW.SmuVsRanging.Vs100VLimitedAuto, HW.SmuVsRange.Vs100V),
            new VsPair(HW.SmuVsRanging.Vs200VLimitedAuto, HW.SmuVsRange.Vs200V),
        };
        /// <summary>
        /// Power envelope searched by GetMaxVsFor and GetMaxIsFor. The first values follow the five
        /// voltage ranges in ascending order, and the products of the pairs are 2, 20, 20, 12.5 and
        /// 10, none above MaxPower of 20; for example 40 × 0.5 = 20 and 100 × 0.125 = 12.5.
        /// </summary>
        private static readonly PowerRange[] powerRanges = new PowerRange[] {
            new PowerRange(2, 1),
            new PowerRange(20, 1),
            new PowerRange(40, .5),
            new PowerRange(100, .125),
            new PowerRange(200, .05),
        };

        public override HPS.SmuQualifier Qualifier {
            get { return qualifier; }
        }
        public override HW.SmuIsRangingSet IsRangings {
            get { return isRangings; }
        }
        public override HW.SmuIsRangingSet PulsedIsRangings {
            get { return pulsedIsRangings; }
        }
        public override HW.SmuVsRangingSet VsRangings {
            get { return vsRangings; }
        }
        public override HW.SmuImRangingSet ImRangings {
            get { return imRangings; }
        }
        public override HW.SmuVmRangingSet VmRangings {
            get { return vmRangings; }
        }
        /// <summary>
        /// 20 equals the largest product in powerRanges (20 × 1 and 40 × 0.5) and the top entry of
        /// typicalPowerCompliances.
        /// </summary>
        public override double MaxPower {
            get { return 20; }
        }
        /// <summary>
        /// Equals the smallest nonzero entry of typicalPowerCompliances.
        /// </summary>
        public override double PowerResolution {
            get { return 1e-3; }
        }
        public override bool PowerComplianceApplicable {
            get { return true; }
        }
        public override HW.SmuPulseTimingTraits PulseTiming {
            get { return HW.SmuPulseTimingTraits.AfSmu; }
        }
        /// <summary>
        /// Delegates to SmuTraits.SearchIsRange with the DC ranging set and isRangeMap; how the
        /// source value and an IsAuto ranging select a range is decided inside that helper.
        /// </summary>
        public override HW.SmuIsRange GetIsRange(HW.SmuIsRanging ranging, double source) {
            return SmuTraits.SearchIsRange(isRangings, ranging, source, isRangeMap);
        }
        /// <summary>
        /// Differs from GetIsRange only in the ranging set passed; the map is the same isRangeMap.
        /// </summary>
        public override HW.SmuIsRange GetPulsedIsRange(HW.SmuIsRanging ranging, double source) {
            return SmuTraits.SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
        }
        public override HW.SmuVsRange GetVsRange(HW.SmuVsRanging ranging, double source) {
            return SmuTraits.SearchVsRange(vsRangings, ranging, source, vsRangeMap);
        }
        /// <summary>
        /// Both power lookups search the same powerRanges table in opposite directions, one keyed
        /// by source current and the other by source voltage.
        /// </summary>
        public override double GetMaxVsFor(double isrc) {
            return SmuTraits.SearchMaxVs(powerRanges, isrc);
        }
        public override double GetMaxIsFor(double vsrc) {
            return SmuTraits.SearchMaxIs(powerRanges, vsrc);
        }
        /// <summary>
        /// Each call builds a new qualified value over the shared resolution table; only the
        /// wrapped value is per call.
        /// </summary>
        public override DM.IQualifiedDouble CreateAutoRangingIsValue(double value) {
            return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
        }
        public override DM.IQualifiedDouble CreateAutoRangingPulsedIsValue(double value) {
            return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
        }
        public override DM.IQualifiedDouble CreateAutoRangingVsValue(double value) {
            return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
        }

        /// <summary>
        /// Typical source currents, 15 values: each decade from 1 µA to 1 A in both polarities plus
        /// zero, wrapped as full-scale qualified doubles.
        /// </summary>
        private static readonly DM.IQualifiedDouble[] typicalISources = new DM.IQualifiedDouble[]{
            new DM.FullScaleQualifiedDouble(-1),
            new DM.FullScaleQualifiedDouble(-.1),
            new DM.FullScaleQualifiedDouble(-.01),
            new DM.FullScaleQualifiedDouble(-.001),
            new DM.FullScaleQualifiedDouble(-.0001),
            new DM.FullScaleQualifiedDouble(-.00001),
            new DM.FullScaleQualifiedDouble(-.000001),
            new DM.FullScaleQualifiedDouble(0),
            new DM.FullScaleQualifiedDouble(+1E-6),
            new DM.FullScaleQualifiedDouble(+1E-5),
            new DM.FullScaleQualifiedDouble(+.0001),
            new DM.FullScaleQualifiedDouble(+.001),
            new DM.FullScaleQualifiedDouble(+.01),
            new DM.FullScaleQualifiedDouble(+.1),
            new DM.FullScaleQualifiedDouble(+1),
        };
        /// <summary>
        /// Typical source voltages, 11 values: 0 and ±0.1, ±1, ±10, ±100 and ±200, so the extremes
        /// match the 200 V range.
        /// </summary>
        private static readonly DM.IQualifiedDouble[] typicalVSources = new DM.IQualifiedDouble[]{
            new DM.FullScaleQualifiedDouble(-200),
            new DM.FullScaleQualifiedDouble(-100),
            new DM.FullScaleQualifiedDouble(-10),
            new DM.FullScaleQualifiedDouble(-1),
            new DM.FullScaleQualifiedDouble(-.1),
            new DM.FullScaleQualifiedDouble(0),
            new DM.FullScaleQualifiedDouble(.1),
            new DM.FullScaleQualifiedDouble(1),
            new DM.FullScaleQualifiedDouble(10),
            new DM.FullScaleQualifiedDouble(100),
            new DM.FullScaleQualifiedDouble(200),
        };
        /// <summary>
        /// Current compliances are non-negative only: zero and seven decades from 1 µA to 1 A.
        /// </summary>
        private static readonly DM.IQualifiedDouble[] typicalICompliances = new DM.IQualifiedDouble[]{
            new DM.FullScaleQualifiedDouble(0),
            new DM.FullScaleQualifiedDouble(1E-6),
            new DM.FullScaleQualifiedDouble(1E-5),
            new DM.FullScaleQualifiedDouble(.0001),
            new DM.FullScaleQualifiedDouble(.001),
            new DM.FullScaleQualifiedDouble(.01),
            new DM.FullScaleQualifiedDouble(.1),
            new DM.FullScaleQualifiedDouble(1),
        };
        /// <summary>
        /// Voltage compliances: zero, decades from 0.1 V to 100 V, then 200 V.
        /// </summary>
        private static readonly DM.IQualifiedDouble[] typicalVCompliances = new DM.IQualifiedDouble[]{
            new DM.FullScaleQualifiedDouble(0),
            new DM.FullScaleQualifiedDouble(.1),
            new DM.FullScaleQualifiedDouble(1),
            new DM.FullScaleQualifiedDouble(10),
            new DM.FullScaleQualifiedDouble(100),
            new DM.FullScaleQualifiedDouble(200),
        };
        /// <summary>
        /// The first entry comes from SmuTraits.CreatePowerComplianceOff, evaluated once at type
        /// initialization, so the same object is reused on every call. The rest run from 0.001
        /// (PowerResolution) up by decades to 10, then end at 20 (MaxPower).
        /// </summary>
        private static readonly DM.IQualifiedDouble[] typicalPowerCompliances = new DM.IQualifiedDouble[]{
            SmuTraits.CreatePowerComplianceOff(),
            new DM.FullScaleQualifiedDouble(.001),
            new DM.FullScaleQualifiedDouble(.01),
            new DM.FullScaleQualifiedDouble(.1),
            new DM.FullScaleQualifiedDouble(1),
            new DM.FullScaleQualifiedDouble(10),
            new DM.FullScaleQualifiedDouble(20)
        };

        /// <summary>
        /// The GetTypical methods hand out the static arrays themselves, not copies, so any element
        /// a caller writes changes the array seen by every later caller and instance.
        /// </summary>
        public override DM.IQualifiedDouble[] GetTypicalISources() {
            return typicalISources;
        }
        public override DM.IQualifiedDouble[] GetTypicalVCompliances() {
            return typicalVCompliances;
        }
        public override DM.IQualifiedDouble[] GetTypicalVSources() {
            return typicalVSources;
        }
        public override DM.IQualifiedDouble[] GetTypicalICompliances() {
            return typicalICompliances;
        }
        public override DM.IQualifiedDouble[] GetTypicalPowerCompliances() {
            return typicalPowerCompliances;
        }
        public override HW.AdcTypeSet GetAdcTypes() {
            return HW.AdcType.HsAdcSingleton;
        }
        public override DM.ISet<HW.Cmm.Modes> GetMonitorables() {
            return HW.Cmm.SingleSideModes;
        }
        public override HW.Cmm.Modes GetDefaultMonitorable() {
            return HW.Cmm.Modes.ComplianceSide;
        }
        /// <summary>
        /// The 100 nA limited-auto entry, which is the second entry of imRangings.
        /// </summary>
        public override HW.SmuImRanging GetDefaultImRanging() {
            return HW.SmuImRanging.Im100nALimitedAuto;
        }
        public override HW.SwitchSet GetSeriesResistorSwitches() {
            return HW.Switch.Set;
        }
		public override HW.Switch GetDefaultPulseFilterSwitch() {
            return HW.Switch.On;
        }
        /// <summary>
        /// Fixed current measurement ranging is derived from the source map isRangeMap rather than
        /// from a separate measurement map; the meaning of the true argument is decided in
        /// SearchImFixedRanging.
        /// </summary>
        public override HW.SmuImRanging GetImFixedRanging(double source) {
            return SearchImFixedRanging(isRangeMap, source, true);
        }
        /// <summary>
        /// Likewise reuses the source map vsRangeMap; this call passes no extra flag.
        /// </summary>
        public override HW.SmuVmRanging GetVmFixedRanging(double source) {
            return SearchVmFixedRanging(vsRangeMap, source);
        }
    }
}
