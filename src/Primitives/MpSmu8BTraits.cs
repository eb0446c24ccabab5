/*
 * Describes what an MpSmu8B unit can do: which current and voltage rangings it accepts, how a
 * ranging maps to a fixed range, its power limits and the typical source and compliance values
 * offered for it. All tables are static readonly and shared by every instance. The
 * UniformSmuTraits overrides either return a table directly or pass it to an inherited Search
 * helper that does the lookup. The only per-instance state is hiSpeedFlag.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Ivi = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Spa = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
    public class MpSmu8BTraits : UniformSmuTraits
	{
        /// <summary>
        /// One shared instance, returned by Qualifier for every traits object.
        /// </summary>
        private static readonly Ivi.MpSmuQualifier qualifier
            = new Ivi.MpSmuQualifier();
        /// <summary>
        /// Current-source rangings: auto first, then one limited-auto mode per decade from 1 nA to
        /// 100 mA. GetIsRange searches this set together with isRangeMap.
        /// </summary>
        private static readonly SmuIsRangingSet isRangings = new SmuIsRangingSet(new SmuIsRanging[]{
            SmuIsRanging.IsAuto,SmuIsRanging.Is1nALimitedAuto,SmuIsRanging.Is10nALimitedAuto,
            SmuIsRanging.Is100nALimitedAuto,SmuIsRanging.Is1uALimitedAuto,SmuIsRanging.Is10uALimitedAuto,
            SmuIsRanging.Is100uALimitedAuto,SmuIsRanging.Is1mALimitedAuto,SmuIsRanging.Is10mALimitedAuto,
            SmuIsRanging.Is100mALimitedAuto});
        /// <summary>
        /// Lists the nine fixed ranges, with no auto entry, behind the values built by
        /// CreateAutoRangingIsValue; the top entry is Is100mAMax.
        /// </summary>
        private static readonly Spa.ResolutionTable isResolutionTable = CreateResolutionTable(
            new SmuIsRange[]{
            	SmuIsRange.Is1nA, SmuIsRange.Is10nA, SmuIsRange.Is100nA, 
                SmuIsRange.Is1uA, SmuIsRange.Is10uA, SmuIsRange.Is100uA, 
            	SmuIsRange.Is1mA, SmuIsRange.Is10mA, SmuIsRange.Is100mAMax});
        /// <summary>
        /// Holds the same ten members as isRangings but is a separate set, returned by
        /// PulsedIsRangings and searched by GetPulsedIsRange.
        /// </summary>
        private static readonly SmuIsRangingSet pulsedIsRangings = new SmuIsRangingSet(new SmuIsRanging[]{
            SmuIsRanging.IsAuto, SmuIsRanging.Is1nALimitedAuto, SmuIsRanging.Is10nALimitedAuto,
            SmuIsRanging.Is100nALimitedAuto, SmuIsRanging.Is1uALimitedAuto, SmuIsRanging.Is10uALimitedAuto,
            SmuIsRanging.Is100uALimitedAuto, SmuIsRanging.Is1mALimitedAuto, SmuIsRanging.Is10mALimitedAuto,
            SmuIsRanging.Is100mALimitedAuto});
        /// <summary>
        /// Same nine ranges as isResolutionTable, used only by CreateAutoRangingPulsedIsValue.
        /// </summary>
        private static readonly Spa.ResolutionTable pulsedIsResolutionTable = CreateResolutionTable(
            new SmuIsRange[]{
            	SmuIsRange.Is1nA, SmuIsRange.Is10nA, SmuIsRange.Is100nA, 
                SmuIsRange.Is1uA, SmuIsRange.Is10uA, SmuIsRange.Is100uA, 
            	SmuIsRange.Is1mA, SmuIsRange.Is10mA, SmuIsRange.Is100mAMax});
        /// <summary>
        /// Voltage-source rangings: auto, then six limited-auto modes from 500 mV to 100 V,
        /// searched by GetVsRange with vsRangeMap.
        /// </summary>
        private static readonly SmuVsRangingSet vsRangings = new SmuVsRangingSet(new SmuVsRanging[]{
            SmuVsRanging.VsAuto, SmuVsRanging.Vs500mVLimitedAuto, SmuVsRanging.Vs2VLimitedAuto,
            SmuVsRanging.Vs5VLimitedAuto, SmuVsRanging.Vs20VLimitedAuto, SmuVsRanging.Vs40VLimitedAuto,
            SmuVsRanging.Vs100VLimitedAuto});
        /// <summary>
        /// The six voltage ranges that match the limited-auto entries of vsRangings, without auto.
        /// </summary>
        private static readonly Spa.ResolutionTable vsResolutionTable = CreateResolutionTable(
            new SmuVsRange[]{
                SmuVsRange.Vs500mV, SmuVsRange.Vs2V, SmuVsRange.Vs5V, 
            	SmuVsRange.Vs20V, SmuVsRange.Vs40V, SmuVsRange.Vs100V});
        /// <summary>
        /// Measurement current rangings: auto, nine limited-auto and nine fixed modes, nineteen in
        /// all.
        /// </summary>
        private static readonly SmuImRangingSet imRangings = new SmuImRangingSet(new SmuImRanging[]{
            SmuImRanging.ImAuto, SmuImRanging.Im1nALimitedAuto, SmuImRanging.Im10nALimitedAuto,
            SmuImRanging.Im100nALimitedAuto, SmuImRanging.Im1uALimitedAuto, SmuImRanging.Im10uALimitedAuto,
            SmuImRanging.Im100uALimitedAuto, SmuImRanging.Im1mALimitedAuto, SmuImRanging.Im10mALimitedAuto,
            SmuImRanging.Im100mALimitedAuto,
			SmuImRanging.Im1nAFixed, SmuImRanging.Im10nAFixed, SmuImRanging.Im100nAFixed, 
			SmuImRanging.Im1uAFixed, SmuImRanging.Im10uAFixed, SmuImRanging.Im100uAFixed,
			SmuImRanging.Im1mAFixed, SmuImRanging.Im10mAFixed, SmuImRanging.Im100mAFixed});
        /// <summary>
        /// Measurement voltage rangings: auto, six limited-auto and six fixed modes, thirteen in
        /// all.
        /// </summary>
        private static readonly SmuVmRangingSet vmRangings = new SmuVmRangingSet(new SmuVmRanging[]{
            SmuVmRanging.VmAuto, SmuVmRanging.Vm500mVLimitedAuto, SmuVmRanging.Vm2VLimitedAuto,
			SmuVmRanging.Vm5VLimitedAuto, SmuVmRanging.Vm20VLimitedAuto, SmuVmRanging.Vm40VLimitedAuto,
			SmuVmRanging.Vm100VLimitedAuto,
			SmuVmRanging.Vm500mVFixed, SmuVmRanging.Vm2VFixed, SmuVmRanging.Vm5VFixed, 
			SmuVmRanging.Vm20VFixed, SmuVmRanging.Vm40VFixed, SmuVmRanging.Vm100VFixed});

        /// <summary>
        /// Pairs each limited-auto current ranging with its range, one pair per decade; IsAuto has
        /// no pair. GetIsRange, GetPulsedIsRange and GetImFixedRanging all share this map.
        /// </summary>
        private static readonly IsPair[] isRangeMap = {
            new IsPair(SmuIsRanging.Is1nALimitedAuto, SmuIsRange.Is1nA),
            new IsPair(SmuIsRanging.Is10nALimitedAuto, SmuIsRange.Is10nA),
            new IsPair(SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
            new IsPair(SmuIsRanging.Is1uALimitedAuto, SmuIsRange.Is1uA),
            new IsPair(SmuIsRanging.Is10uALimitedAuto, SmuIsRange.Is10uA),
            new IsPair(SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
            new IsPair(SmuIsRanging.Is1mALimitedAuto, SmuIsRange.Is1mA),
            new IsPair(SmuIsRanging.Is10mALimitedAuto, SmuIsRange.Is10mA),
            new IsPair(SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mAMax)};
        /// <summary>
        /// Pairs each limited-auto voltage ranging with its range; VsAuto has no pair. GetVsRange
        /// and GetVmFixedRanging share this map.
        /// </summary>
        private static readonly VsPair[] vsRangeMap = {
            new VsPair(SmuVsRanging.Vs500mVLimitedAuto, SmuVsRange.Vs500mV),
            new VsPair(SmuVsRanging.Vs2VLimitedAuto, SmuVsRange.Vs2V),
            new VsPair(SmuVsRanging.Vs5VLimitedAuto, SmuVsRange.Vs5V),
            new VsPair(SmuVsRanging.Vs20VLimitedAuto, SmuVsRange.Vs20V),
            new VsPair(SmuVsRanging.Vs40VLimitedAuto, SmuVsRange.Vs40V),
            new VsPair(SmuVsRanging.Vs100VLimitedAuto, SmuVsRange.Vs100V)};
        /// <summary>
        /// Limit table read by GetMaxVsFor and GetMaxIsFor. In the last three entries the two
        /// numbers multiply to 2 (20 × 0.1, 40 × 0.05, 100 × 0.02), the MaxPower value; the first
        /// entry gives 0.2.
        /// </summary>
        private static readonly PowerRange[] powerRanges = {
            new PowerRange(2,.1),
			new PowerRange(20, .1),
			new PowerRange(40, .05),
    		new PowerRange(100, .02)};
        
        /// <summary>
        /// Thirteen values, symmetric about zero: 0 plus each decade from 1e-6 to 1e-1 on both
        /// signs.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalISources = new IQualifiedDouble[]{
            new FullScaleQualifiedDouble(-1.00000000e-01),
            new FullScaleQualifiedDouble(-1.00000000e-02),
            new FullScaleQualifiedDouble(-1.00000000e-03),
            new FullScaleQualifiedDouble(-1.00000000e-04),
            new FullScaleQualifiedDouble(-1.00000000e-05),
            new FullScaleQualifiedDouble(-1.00000000e-06),
            new FullScaleQualifiedDouble(0.00000000E+00),
            new FullScaleQualifiedDouble(1.00000000e-06),
            new FullScaleQualifiedDouble(1.00000000e-05),
            new FullScaleQualifiedDouble(1.00000000e-04),
            new FullScaleQualifiedDouble(1.00000000e-03),
            new FullScaleQualifiedDouble(1.00000000e-02),
            new FullScaleQualifiedDouble(1.00000000e-01)};
        /// <summary>
        /// Nine values, symmetric about zero: 0 plus 0.1, 1, 10 and 100 on both signs.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalVSources = new IQualifiedDouble[]{
            new FullScaleQualifiedDouble(-1.00000000e+02),
            new FullScaleQualifiedDouble(-1.00000000e+01),
            new FullScaleQualifiedDouble(-1.00000000E+00),
            new FullScaleQualifiedDouble(-1.00000000e-01),
            new FullScaleQualifiedDouble(0.00000000E+00),
            new FullScaleQualifiedDouble(1.00000000e-01),
            new FullScaleQualifiedDouble(1.00000000E+00),
            new FullScaleQualifiedDouble(1.00000000e+01),
            new FullScaleQualifiedDouble(1.00000000e+02)};
        /// <summary>
        /// Only zero and positive entries: 0, then decades from 1e-6 to 1e-1.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalICompliances = new IQualifiedDouble[]{
            new FullScaleQualifiedDouble(0.00000000E+00),
            new FullScaleQualifiedDouble(1.00000000e-06),
            new FullScaleQualifiedDouble(1.00000000e-05),
            new FullScaleQualifiedDouble(1.00000000e-04),
            new FullScaleQualifiedDouble(1.00000000e-03),
            new FullScaleQualifiedDouble(1.00000000e-02),
            new FullScaleQualifiedDouble(1.00000000e-01)};
        /// <summary>
        /// Only zero and positive entries: 0, then decades from 0.1 to 100.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalVCompliances = new IQualifiedDouble[]{
            new FullScaleQualifiedDouble(0.00000000E+00),
            new FullScaleQualifiedDouble(1.00000000e-01),
            new FullScaleQualifiedDouble(1.00000000e+00),
            new FullScaleQualifiedDouble(1.00000000e+01),
            new FullScaleQualifiedDouble(1.00000000e+02)};
        /// <summary>
        /// Starts with the off entry from SmuTraits, then 1e-3, which equals PowerResolution, rises
        /// by decades to 1, and ends at 2, which equals MaxPower.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalPowerCompliances = new IQualifiedDouble[]{
            SmuTraits.CreatePowerComplianceOff(),
            new FullScaleQualifiedDouble(1.00000000E-03),
            new FullScaleQualifiedDouble(1.00000000e-02),
            new FullScaleQualifiedDouble(1.00000000e-01),
            new FullScaleQualifiedDouble(1.00000000E+00),
            new FullScaleQualifiedDouble(2.00000000E+00)};

        private bool hiSpeedFlag;

        public override Ivi.SmuQualifier Qualifier
        {
            get { return qualifier; }
        }
        public override SmuIsRangingSet IsRangings
        {
            get { return isRangings; }
        }
        public override SmuIsRangingSet PulsedIsRangings
        {
            get { return pulsedIsRangings; }
        }
        public override SmuVsRangingSet VsRangings
        {
            get { return vsRangings; }
        }
        public override SmuImRangingSet ImRangings
        {
            get { return imRangings; }
        }
        public override SmuVmRangingSet VmRangings
        {
            get { return vmRangings; }
        }

        public override double MaxPower
        {
            get { return 2.0; }
        }
        public override double PowerResolution
        {
            get { return 1.0e-3; }
        }
        public override bool PowerComplianceApplicable
        {
            get { return true; }
        }
        public override SmuPulseTimingTraits PulseTiming
        {
            get { return SmuPulseTimingTraits.AfSmu; }
        }
        public bool HiSpeedFlag
        {
            set { hiSpeedFlag = value; }
        }

        /// <summary>
        /// The inherited SearchIsRange resolves the ranging and source value to a range, using the
        /// limited-auto pairs in isRangeMap.
        /// </summary>
        public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(isRangings, ranging, source, isRangeMap);
        }
        /// <summary>
        /// Same lookup as GetIsRange but over pulsedIsRangings; the range map is shared.
        /// </summary>
        public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
        }
        /// <summary>
        /// The inherited SearchVsRange resolves the ranging and source value to a range, using the
        /// pairs in vsRangeMap.
        /// </summary>
        public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
        {
            return SearchVsRange(vsRangings, ranging, source, vsRangeMap);
        }
        /// <summary>
        /// GetMaxVsFor and GetMaxIsFor read the same powerRanges table, so editing one entry
        /// changes the limits both return.
        /// </summary>
        public override double GetMaxVsFor(double isrc)
        {
            return SearchMaxVs(powerRanges, isrc);
        }
        public override double GetMaxIsFor(double vsrc)
        {
            return SearchMaxIs(powerRanges, vsrc);
        }
        /// <summary>
        /// Each call wraps value in a new qualified double bound to the shared static resolution
        /// table; the pulsed and voltage variants below do the same with their own tables.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingIsValue(double value)
        {
            return new Spa.ResolutionRangingQualifiedDouble(isResolutionTable, value);
        }
        public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
        {
            return new Spa.ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
        }
        public override IQualifiedDouble CreateAutoRangingVsValue(double value)
        {
            return new Spa.ResolutionRangingQualifiedDouble(vsResolutionTable, value);
        }
        /// <summary>
        /// The static array itself is returned, so a change any caller makes to its elements is
        /// seen by every instance and later caller; the same holds for the other GetTypical
        /// methods.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalISources()
        {
            return typicalISources;
        }
        public override IQualifiedDouble[] GetTypicalVCompliances()
        {
            return typicalVCompliances;
        }
        public override IQualifiedDouble[] GetTypicalVSources()
        {
            return typicalVSources;
        }
        public override IQualifiedDouble[] GetTypicalICompliances()
        {
            return typicalICompliances;
        }
        public override IQualifiedDouble[] GetTypicalPowerCompliances()
        {
            return typicalPowerCompliances;
        }
        public override AdcTypeSet GetAdcTypes()
        {
            return AdcType.Set;
        }
        public override ISet<Cmm.Modes> GetMonitorables()
        {
            return Cmm.SingleSideModes;
        }
        public override Cmm.Modes GetDefaultMonitorable()
        {
            return Cmm.Modes.ComplianceSide;
        }
        /// <summary>
        /// The default measurement ranging is the lowest limited-auto one, 1 nA, not ImAuto.
        /// </summary>
        public override SmuImRanging GetDefaultImRanging()
        {
            return SmuImRanging.Im1nALimitedAuto;
        }
        public override SwitchSet GetSeriesResistorSwitches()
        {
            return Switch.Set;
        }
        public override Switch GetDefaultPulseFilterSwitch()
        {
            return Switch.On;
        }
        /// <summary>
        /// Passes the current range pairs and false to the inherited SearchImFixedRanging.
        /// </summary>
        public override SmuImRanging GetImFixedRanging(double source)
        {
            return SearchImFixedRanging(isRangeMap, source, false);
        }
        /// <summary>
        /// Passes the voltage range pairs to the inherited SearchVmFixedRanging, which takes no
        /// flag.
        /// </summary>
        public override SmuVmRanging GetVmFixedRanging(double source)
        {
            return SearchVmFixedRanging(vsRangeMap, source);
        }
    }
}
