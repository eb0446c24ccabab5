/*
 * Describes what a virtual SMU can do as fixed data, and hands that data to the SmuTraits base
 * class through overrides. Static tables hold the allowed source and measure rangings, the
 * ranging-to-range maps, the resolution ladders, the power envelopes for DC and pulsed output, and
 * the typical-value lists shown to users. Range and limit lookups pass the right table to
 * base-class search helpers. Most other overrides return a constant or a static array. Static
 * fields are set up in declaration order when the type is first used, so CreateResolutionTable and
 * CreatePowerComplianceOff run once during that setup.
 */
using System;
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Holds no instance state: each override reads a static table or returns a constant, so any
    /// two instances behave the same and can be used interchangeably.
    /// </summary>
    public class VirtualSmuTraits : SmuTraits
    {
        /// <summary>
        /// These named constants are used as plain numbers in both the voltage and the current
        /// tables below; 63 is used only as the first bound of pulsePeakPowerRanges.
        /// </summary>
        private const double Vs63VOfVs100V1ppm = 63;
        /// <summary>
        /// 500 appears in typicalVCompliances, typicalIPulsePeaks and typicalPulsedICompliances,
        /// both as a voltage and as a current value.
        /// </summary>
        private const double Is500AOfIs2000A1ppm = 500;
        /// <summary>
        /// 1500 appears in vPulseBasePowerRanges, twice in pulsePeakPowerRanges, as the last key of
        /// iPulsePeakBases, and in several typical lists, so changing it moves all of those at
        /// once.
        /// </summary>
        private const double Is1500AOfIs2000A1ppm = 1500;
        
        #region Static Fields
        /// <summary>
        /// One qualifier instance is created for the type and returned by Qualifier to every caller
        /// and instance.
        /// </summary>
        private static readonly VirtualSmuQualifier qualifier = new VirtualSmuQualifier();

        // SMUIと設定値から制約を設定する
        private static readonly SmuIsRangingSet isRangings = new SmuIsRangingSet(new SmuIsRanging[] {
            SmuIsRanging.IsAuto,
            SmuIsRanging.Is1pALimitedAuto,
            SmuIsRanging.Is10pALimitedAuto,
            SmuIsRanging.Is100pALimitedAuto,
            SmuIsRanging.Is1nALimitedAuto,
            SmuIsRanging.Is10nALimitedAuto,
            SmuIsRanging.Is100nALimitedAuto,
            SmuIsRanging.Is1uALimitedAuto,
            SmuIsRanging.Is10uALimitedAuto,
            SmuIsRanging.Is100uALimitedAuto,
            SmuIsRanging.Is1mALimitedAuto,
            SmuIsRanging.Is10mALimitedAuto,
            SmuIsRanging.Is100mALimitedAuto,
            SmuIsRanging.Is1ALimitedAuto });
        /// <summary>
        /// Lists the source current ranges from smallest to largest, the same ladder as the range
        /// column of isRangeMap; CreateAutoRangingIsValue wraps values with this table.
        /// </summary>
        private static readonly ResolutionTable isResolutionTable = CreateResolutionTable(new SmuIsRange[] {
            SmuIsRange.Is1pA,
            SmuIsRange.Is10pA,
            SmuIsRange.Is100pA,
            SmuIsRange.Is1nA,
            SmuIsRange.Is10nA,
            SmuIsRange.Is100nA,
            SmuIsRange.Is1uA,
            SmuIsRange.Is10uA,
            SmuIsRange.Is100uA,
            SmuIsRange.Is1mA,
            SmuIsRange.Is10mA,
            SmuIsRange.Is100mA,
            SmuIsRange.Is200mAMax,
            SmuIsRange.Is1AMax });

        // Is limited range
        private static readonly SmuIsRangingSet pulsedIsRangings = new SmuIsRangingSet(new SmuIsRanging[] {
            SmuIsRanging.IsAuto,
            SmuIsRanging.Is10nALimitedAuto,
            SmuIsRanging.Is100nALimitedAuto,
            SmuIsRanging.Is1uALimitedAuto,
            SmuIsRanging.Is10uALimitedAuto,
            SmuIsRanging.Is100uALimitedAuto,
            SmuIsRanging.Is1mALimitedAuto,
            SmuIsRanging.Is10mALimitedAuto,
            SmuIsRanging.Is100mALimitedAuto,
            SmuIsRanging.Is1ALimitedAuto
        });
        /// <summary>
        /// The pulsed ladder starts at 10nA, which matches pulsedIsRangings and pulsedIsRangeMap;
        /// all three leave out the pA and 1nA steps, so edit them together.
        /// </summary>
        private static readonly ResolutionTable pulsedIsResolutionTable = CreateResolutionTable(new SmuIsRange[] {
            SmuIsRange.Is10nA,
            SmuIsRange.Is100nA,
            SmuIsRange.Is1uA,
            SmuIsRange.Is10uA,
            SmuIsRange.Is100uA,
            SmuIsRange.Is1mA,
            SmuIsRange.Is10mA,
            SmuIsRange.Is100mA,
            SmuIsRange.Is200mAMax,
            SmuIsRange.Is1AMax
        });
        
        /// <summary>
        /// Only auto and limited-auto rangings are offered for voltage sourcing, from 500mV up to
        /// 200V; unlike vmRangings, there are no fixed entries here.
        /// </summary>
        private static readonly SmuVsRangingSet vsRangings = new SmuVsRangingSet(new SmuVsRanging[] {
            SmuVsRanging.VsAuto,
            SmuVsRanging.Vs500mVLimitedAuto,
            SmuVsRanging.Vs2VLimitedAuto,
            SmuVsRanging.Vs5VLimitedAuto,
            SmuVsRanging.Vs20VLimitedAuto,
            SmuVsRanging.Vs40VLimitedAuto,
            SmuVsRanging.Vs100VLimitedAuto,
            SmuVsRanging.Vs200VLimitedAuto });
        /// <summary>
        /// Holds the same seven voltage ranges as vsRangeMap, in ascending order;
        /// CreateAutoRangingVsValue uses it.
        /// </summary>
        private static readonly ResolutionTable vsResolutionTable = CreateResolutionTable(new SmuVsRange[] {
            SmuVsRange.Vs500mV,
            SmuVsRange.Vs2V,
            SmuVsRange.Vs5V,
            SmuVsRange.Vs20V,
            SmuVsRange.Vs40V,
            SmuVsRange.Vs100V,
            SmuVsRange.Vs200V });

        // ユーザ又はスケジューリングプロセスが制約を設定する
        private static readonly SmuImRangingSet imRangings = new SmuImRangingSet(new SmuImRanging[] {
            SmuImRanging.ImAuto,
            SmuImRanging.Im1pALimitedAuto,
            SmuImRanging.Im10pALimitedAuto,
            SmuImRanging.Im100pALimitedAuto,
            SmuImRanging.Im1nALimitedAuto,
            SmuImRanging.Im10nALimitedAuto,
            SmuImRanging.Im100nALimitedAuto,
            SmuImRanging.Im1uALimitedAuto,
            SmuImRanging.Im10uALimitedAuto,
            SmuImRanging.Im100uALimitedAuto,
            SmuImRanging.Im1mALimitedAuto,
            SmuImRanging.Im10mALimitedAuto,
            SmuImRanging.Im100mALimitedAuto,
            SmuImRanging.Im1ALimitedAuto,
            SmuImRanging.Im1pAFixed,
            SmuImRanging.Im10pAFixed,
            SmuImRanging.Im100pAFixed,
            SmuImRanging.Im1nAFixed,
            SmuImRanging.Im10nAFixed,
            SmuImRanging.Im100nAFixed,
            SmuImRanging.Im1uAFixed,
            SmuImRanging.Im10uAFixed,
            SmuImRanging.Im100uAFixed,
            SmuImRanging.Im1mAFixed,
            SmuImRanging.Im10mAFixed,
            SmuImRanging.Im100mAFixed,
            SmuImRanging.Im1AFixed});
        /// <summary>
        /// Voltage measurement, like current measurement in imRangings, allows both a limited-auto
        /// and a fixed ranging for each of the seven ranges, plus plain auto.
        /// </summary>
        private static readonly SmuVmRangingSet vmRangings = new SmuVmRangingSet(new SmuVmRanging[] {
            SmuVmRanging.VmAuto,
            SmuVmRanging.Vm500mVLimitedAuto,
            SmuVmRanging.Vm2VLimitedAuto,
            SmuVmRanging.Vm5VLimitedAuto,
            SmuVmRanging.Vm20VLimitedAuto,
            SmuVmRanging.Vm40VLimitedAuto,
            SmuVmRanging.Vm100VLimitedAuto,
            SmuVmRanging.Vm200VLimitedAuto,
            SmuVmRanging.Vm500mVFixed,
            SmuVmRanging.Vm2VFixed,
            SmuVmRanging.Vm5VFixed,
            SmuVmRanging.Vm20VFixed,
            SmuVmRanging.Vm40VFixed,
            SmuVmRanging.Vm100VFixed,
            SmuVmRanging.Vm200VFixed});

        // [TABLE-B1500-00036]電流制限設定
        private static readonly IsPair[] isRangeMap = new IsPair[] {
            new IsPair(SmuIsRanging.Is1pALimitedAuto, SmuIsRange.Is1pA),
            new IsPair(SmuIsRanging.Is10pALimitedAuto, SmuIsRange.Is10pA),
            new IsPair(SmuIsRanging.Is100pALimitedAuto, SmuIsRange.Is100pA),
            new IsPair(SmuIsRanging.Is1nALimitedAuto, SmuIsRange.Is1nA),
            new IsPair(SmuIsRanging.Is10nALimitedAuto, SmuIsRange.Is10nA),
            new IsPair(SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
            new IsPair(SmuIsRanging.Is1uALimitedAuto, SmuIsRange.Is1uA),
            new IsPair(SmuIsRanging.Is10uALimitedAuto, SmuIsRange.Is10uA),
            new IsPair(SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
            new IsPair(SmuIsRanging.Is1mALimitedAuto, SmuIsRange.Is1mA),
            new IsPair(SmuIsRanging.Is10mALimitedAuto, SmuIsRange.Is10mA),
            new IsPair(SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mA),
            new IsPair(SmuIsRanging.Is200mALimitedAuto, SmuIsRange.Is200mAMax),
            new IsPair(SmuIsRanging.Is1ALimitedAuto, SmuIsRange.Is1AMax)
        };

        // [TABLE-B1500-00036]パルス電流制限設定
        private static readonly IsPair[] pulsedIsRangeMap = new IsPair[] {
            new IsPair(SmuIsRanging.Is10nALimitedAuto, SmuIsRange.Is10nA),
            new IsPair(SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
            new IsPair(SmuIsRanging.Is1uALimitedAuto, SmuIsRange.Is1uA),
            new IsPair(SmuIsRanging.Is10uALimitedAuto, SmuIsRange.Is10uA),
            new IsPair(SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
            new IsPair(SmuIsRanging.Is1mALimitedAuto, SmuIsRange.Is1mA),
            new IsPair(SmuIsRanging.Is10mALimitedAuto, SmuIsRange.Is10mA),
            new IsPair(SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mA),
            new IsPair(SmuIsRanging.Is200mALimitedAuto, SmuIsRange.Is200mAMax),
            new IsPair(SmuIsRanging.Is1ALimitedAuto, SmuIsRange.Is1AMax)
        };

        // [TABLE-B1500-00037]VsRange mapping
        private static readonly VsPair[] vsRangeMap = new VsPair[] {
            new VsPair( SmuVsRanging.Vs500mVLimitedAuto, SmuVsRange.Vs500mV ),
            new VsPair( SmuVsRanging.Vs2VLimitedAuto, SmuVsRange.Vs2V ),
            new VsPair( SmuVsRanging.Vs5VLimitedAuto, SmuVsRange.Vs5V ),
            new VsPair( SmuVsRanging.Vs20VLimitedAuto, SmuVsRange.Vs20V ),
            new VsPair( SmuVsRanging.Vs40VLimitedAuto, SmuVsRange.Vs40V ),
            new VsPair( SmuVsRanging.Vs100VLimitedAuto, SmuVsRange.Vs100V ),
            new VsPair( SmuVsRanging.Vs200VLimitedAuto, SmuVsRange.Vs200V )
        };
        
        // [TABEL-B1500-00035]
        private static readonly PowerRange[] powerRanges = new PowerRange[] {
            new PowerRange(40, 2),
            new PowerRange(100, 0.125),
            new PowerRange(200, 0.05),
            new PowerRange(10000, 0.01)
        };

        // [TABLE-B1500-00043]
        private static readonly PowerRange[] vPulseBasePowerRanges = new PowerRange[] {
            new PowerRange(0, Is1500AOfIs2000A1ppm),
            new PowerRange(20, 40),
            new PowerRange(40, 2),
            new PowerRange(100, 0.125),
            new PowerRange(200, 0.05),
            new PowerRange(10000, 0.01)
        };
        /// <summary>
        /// Has the same four entries as powerRanges, but as a separate array. Editing the DC
        /// envelope therefore does not change the current-pulse-base envelope.
        /// vPulseBasePowerRanges differs because it adds entries at 0 and 20 before these.
        /// </summary>
        private static readonly PowerRange[] iPulseBasePowerRanges = new PowerRange[] {
            new PowerRange(40, 2),
            new PowerRange(100, 0.125),
            new PowerRange(200, 0.05),
            new PowerRange(10000, 0.01)
        };
        /// <summary>
        /// The first column rises from 63 to 10000 while the second does not fall steadily. One
        /// table serves four lookups: GetMaxVPulsePeakForICompliance and
        /// GetMaxVComplianceForIPulsePeak through SearchMaxVs, and GetMaxIPulsePeakForVCompliance
        /// and GetMaxIComplianceForVPulsePeak through SearchMaxIs.
        /// </summary>
        private static readonly PowerRange[] pulsePeakPowerRanges = new PowerRange[] {
            new PowerRange(Vs63VOfVs100V1ppm, Is1500AOfIs2000A1ppm),
            new PowerRange(100, 0.125),
            new PowerRange(200, 0.05),
            new PowerRange(Is1500AOfIs2000A1ppm, 2.5),
            new PowerRange(2200, 1.1),
            new PowerRange(10000, 0.01),
        };

        // [TABLE-B1500-00062]
        private static readonly KeyValuePair<double, double>[] iPulsePeakBases = new KeyValuePair<double, double>[] {
            new KeyValuePair<double, double>(2, 2),
            new KeyValuePair<double, double>(40, 0.2),
            new KeyValuePair<double, double>(Is1500AOfIs2000A1ppm, 0),
        };

        // [TABLE-B1500-00064]
        private static readonly KeyValuePair<double, SmuPulseTimingTraits>[] iPulsePeakTimings = new KeyValuePair<double, SmuPulseTimingTraits>[] {
        };

        // [TABLE-B1500-00070]Typical sources with modified digit order.
        // DO NOT include 5nA for modularity.
        private static readonly IQualifiedDouble[] typicalISources = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(-2),
            new FullScaleQualifiedDouble(-1),
            new FullScaleQualifiedDouble(-0.1),
            new FullScaleQualifiedDouble(-0.01),
            new FullScaleQualifiedDouble(-1E-3),
            new FullScaleQualifiedDouble(-0.1E-3),
            new FullScaleQualifiedDouble(-1E-5),
            new FullScaleQualifiedDouble(-1.0E-6),
            new FullScaleQualifiedDouble(-0.1E-6),
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(0.1E-6),
            new FullScaleQualifiedDouble(1.0E-6),
            new FullScaleQualifiedDouble(1E-5),
            new FullScaleQualifiedDouble(0.1E-3),
            new FullScaleQualifiedDouble(1E-3),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(2),
        };
        // For with modified order.
        private static readonly IQualifiedDouble[] typicalVSources = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(-10000),
            new FullScaleQualifiedDouble(-5000),
            new FullScaleQualifiedDouble(-3000),
            new FullScaleQualifiedDouble(-1500),
            new FullScaleQualifiedDouble(-750),
            new FullScaleQualifiedDouble(-500),
            new FullScaleQualifiedDouble(-200),
            new FullScaleQualifiedDouble(-100),
            new FullScaleQualifiedDouble(-10),
            new FullScaleQualifiedDouble(-1),
            new FullScaleQualifiedDouble(-0.1),
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(100),
            new FullScaleQualifiedDouble(200),
            new FullScaleQualifiedDouble(500),
            new FullScaleQualifiedDouble(750),
            new FullScaleQualifiedDouble(1500),
            new FullScaleQualifiedDouble(3000),
            new FullScaleQualifiedDouble(5000),
            new FullScaleQualifiedDouble(10000),
        };

        // [TABLE-B1500-00068]Typical limits
        private static readonly IQualifiedDouble[] typicalICompliances = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(0.1E-6),
            new FullScaleQualifiedDouble(1.0E-6),
            new FullScaleQualifiedDouble(1E-5),
            new FullScaleQualifiedDouble(0.1E-3),
            new FullScaleQualifiedDouble(1E-3),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(2),
        };
        // [TABLE-B1500-00068]Typical limits
        private static readonly IQualifiedDouble[] typicalVCompliances = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(100),
            new FullScaleQualifiedDouble(200),
            new FullScaleQualifiedDouble(Is500AOfIs2000A1ppm),
            new FullScaleQualifiedDouble(750),
            new FullScaleQualifiedDouble(Is1500AOfIs2000A1ppm),
            new FullScaleQualifiedDouble(3000),
        };
        // [TABLE-B1500-00069]
        private static readonly IQualifiedDouble[] typicalPowerCompliances = new IQualifiedDouble[] {
            CreatePowerComplianceOff(),
            new FullScaleQualifiedDouble(0.001),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(4),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(20),
            new FullScaleQualifiedDouble(40),
            new FullScaleQualifiedDouble(80),
            new FullScaleQualifiedDouble(100),
        };

        // Without Typical label
        private static readonly IQualifiedDouble[] typicalIPulsePeaks = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(-1500),
            new FullScaleQualifiedDouble(-1000),
            new FullScaleQualifiedDouble(-500),
            new FullScaleQualifiedDouble(-200),
            new FullScaleQualifiedDouble(-100),
            new FullScaleQualifiedDouble(-50),
            new FullScaleQualifiedDouble(-40),
            new FullScaleQualifiedDouble(-20),
            new FullScaleQualifiedDouble(-10),
            new FullScaleQualifiedDouble(-1),
            new FullScaleQualifiedDouble(-0.1),
            new FullScaleQualifiedDouble(-0.01),
            new FullScaleQualifiedDouble(-1E-3),
            new FullScaleQualifiedDouble(-0.1E-3),
            new FullScaleQualifiedDouble(-1E-5),
            new FullScaleQualifiedDouble(-1.0E-6),
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(1.0E-6),
            new FullScaleQualifiedDouble(1E-5),
            new FullScaleQualifiedDouble(0.1E-3),
            new FullScaleQualifiedDouble(1E-3),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(20),
            new FullScaleQualifiedDouble(40),
            new FullScaleQualifiedDouble(50),
            new FullScaleQualifiedDouble(100),
            new FullScaleQualifiedDouble(200),
            new FullScaleQualifiedDouble(Is500AOfIs2000A1ppm),
            new FullScaleQualifiedDouble(1000),
            new FullScaleQualifiedDouble(Is1500AOfIs2000A1ppm),
        };

        // [TABLE-B1500-00063]Detail limits
        private static readonly IQualifiedDouble[] typicalPulsedICompliances = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(1.0E-6),
            new FullScaleQualifiedDouble(1E-5),
            new FullScaleQualifiedDouble(0.1E-3),
            new FullScaleQualifiedDouble(1E-3),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(20),
            new FullScaleQualifiedDouble(40),
            new FullScaleQualifiedDouble(50),
            new FullScaleQualifiedDouble(100),
            new FullScaleQualifiedDouble(200),
            new FullScaleQualifiedDouble(Is500AOfIs2000A1ppm),
            new FullScaleQualifiedDouble(1000),
            new FullScaleQualifiedDouble(Is1500AOfIs2000A1ppm),
        };
        // [TABLE-B1500-00069]
        private static readonly IQualifiedDouble[] typicalPulsedPowerCompliances = new IQualifiedDouble[] {
            CreatePowerComplianceOff(),
            new FullScaleQualifiedDouble(0.001),
            new FullScaleQualifiedDouble(0.01),
            new FullScaleQualifiedDouble(0.1),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(20),
            new FullScaleQualifiedDouble(40),
            new FullScaleQualifiedDouble(100),
            new FullScaleQualifiedDouble(200),
            new FullScaleQualifiedDouble(400),
            new FullScaleQualifiedDouble(600),
            new FullScaleQualifiedDouble(800),
            new FullScaleQualifiedDouble(22500),
        };
        #endregion Static Fields

        #region SmuTraits Overrides
        #region Feature specific
        /// <summary>
        /// Returns the shared static qualifier, not a new object per call.
        /// </summary>
        public override SmuQualifier Qualifier
        {
            get { return qualifier; }
        }
        /// <summary>
        /// Direct sampling is always reported as supported; the two properties below give its fixed
        /// resolution and maximum count.
        /// </summary>
        public override bool SupportingDirectSampling
        {
            get { return true; }
        }
        public override double DirectSamplingResolution
        {
            get { return 2E-6; }
        }
        public override int MaxDirectSamplingCount
        {
            get { return 4001; }
        }
        /// <summary>
        /// Returns the shared set defined above. The same set is passed to SearchIsRange in
        /// GetIsRange, so what is offered and what is resolved stay consistent.
        /// </summary>
        public override SmuIsRangingSet IsRangings
        {
            get
            {
                return isRangings;
            }
        }

        /// <summary>
        /// Offers the shorter pulsed set, which GetPulsedIsRange also uses.
        /// </summary>
        public override SmuIsRangingSet PulsedIsRangings
        {
            get
            {
                return pulsedIsRangings;
            }
        }

        public override SmuVsRangingSet VsRangings
        {
            get
            {
                return vsRangings;
            }
        }
        /// <summary>
        /// Exposes imRangings; GetDefaultImRanging returns one of its members, Im1nALimitedAuto.
        /// </summary>
        public override SmuImRangingSet ImRangings
        {
            get
            {
                return imRangings;
            }
        }

        public override SmuVmRangingSet VmRangings
        {
            get
            {
                return vmRangings;
            }
        }
        /// <summary>
        /// 100 is also the largest entry of typicalPowerCompliances, so the typical list never goes
        /// beyond this limit.
        /// </summary>
        public override double MaxPower
        {
            get { return 100; }
        }
        /// <summary>
        /// 22500 is also the last entry of typicalPulsedPowerCompliances.
        /// </summary>
        public override double MaxPulsedPower
        {
            get { return 22500; }
        }
        public override double PowerResolution
        {
            get { return 0.001; }
        }
        /// <summary>
        /// Power compliance can be set; both typical power lists begin with the entry from
        /// CreatePowerComplianceOff, so "off" is offered as a first choice.
        /// </summary>
        public override bool PowerComplianceApplicable
        {
            get { return true; }
        }
        /// <summary>
        /// The upper bound for the comparison value comes from GetMaxOutputVoltageComparison, which
        /// returns 10000, the same magnitude as the outer entries of typicalVSources.
        /// </summary>
        public override bool OutputVoltageComparisonApplicable
        {
            get { return true; }
        }
        public override double MaxBipolarPulsedVs
        {
            get { return 0; }
        }
        /// <summary>
        /// Returns the shared VirtualSmu timing traits from SmuPulseTimingTraits, not a table
        /// lookup.
        /// </summary>
        public override SmuPulseTimingTraits PulseTiming
        {
            get { return SmuPulseTimingTraits.VirtualSmu; }
        }

        /// <summary>
        /// The base helper gets both the allowed rangings and the ranging-to-range map, so a
        /// ranging absent from isRangings or isRangeMap is handled by that helper's own rules.
        /// </summary>
        public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(isRangings, ranging, source, isRangeMap);
        }
        /// <summary>
        /// Same search as GetIsRange, but with the pulsed set and map, so pulsed sourcing cannot
        /// resolve below 10nA.
        /// </summary>
        public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(pulsedIsRangings, ranging, source, pulsedIsRangeMap);
        }
        /// <summary>
        /// Voltage sourcing resolves through vsRangeMap, which has one range per limited-auto
        /// ranging.
        /// </summary>
        public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
        {
            return SearchVsRange(vsRangings, ranging, source, vsRangeMap);
        }

        /// <summary>
        /// GetMaxVsFor and GetMaxIsFor read the same powerRanges table in opposite directions, so
        /// editing one entry changes both limits together.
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
        /// GetMaxVPulseBaseForICompliance and GetMaxIComplianceForVPulseBase are the two directions
        /// of vPulseBasePowerRanges.
        /// </summary>
        public override double GetMaxVPulseBaseForICompliance(double value)
        {
            return SearchMaxVs(vPulseBasePowerRanges, value);
        }

        public override double GetMaxVPulsePeakForICompliance(double value)
        {
            return SearchMaxVs(pulsePeakPowerRanges, value);
        }
        /// <summary>
        /// Reads iPulseBasePowerRanges; GetMaxVComplianceForIPulseBase reads the same table through
        /// SearchMaxVs.
        /// </summary>
        public override double GetMaxIPulseBaseForVCompliance(double value)
        {
            return SearchMaxIs(iPulseBasePowerRanges, value);
        }
        public override double GetMaxIPulsePeakForVCompliance(double value)
        {
            return SearchMaxIs(pulsePeakPowerRanges, value);
        }
        public override double GetMaxVPulseBaseForVPulsePeak(double value)
        {
            return SearchMaxVs(vPulseBasePowerRanges, 0);
        }
        /// <summary>
        /// Looks up the largest allowed current pulse base for a given peak magnitude, in steps.
        /// Example: a peak of -30 becomes 30, which is above 2 but within 40, so the result is 0.2.
        /// A peak of 1.5 gives 2, and a peak of 1000 gives 0.
        /// </summary>
        public override double GetMaxIPulseBaseForIPulsePeak(double value)
        {
            // The sign of the peak is dropped, so positive and negative peaks of the same size
            // share one limit.
            value = Math.Abs(value);
            foreach (var pair in iPulsePeakBases)
            {
                // The first key not less than the value wins, so iPulsePeakBases must stay in
                // ascending key order; an entry placed out of order would hide every entry after
                // it.
                if (value <= pair.Key) return pair.Value;
            }
            // Reached when the magnitude is above the last key, 1500, or is NaN, because every
            // comparison with NaN is false.
            throw new ArgumentOutOfRangeException();
        }
        public override double GetMaxIComplianceForVPulseBase(double value)
        {
            return SearchMaxIs(vPulseBasePowerRanges, value);
        }
        public override double GetMaxVComplianceForIPulseBase(double value)
        {
            return SearchMaxVs(iPulseBasePowerRanges, value);
        }
        /// <summary>
        /// Uses the same table as GetMaxIPulsePeakForVCompliance, so a pulse-peak limit and its
        /// compliance limit come from one envelope.
        /// </summary>
        public override double GetMaxIComplianceForVPulsePeak(double value)
        {
            return SearchMaxIs(pulsePeakPowerRanges, value);
        }
        public override double GetMaxVComplianceForIPulsePeak(double value)
        {
            return SearchMaxVs(pulsePeakPowerRanges, value);
        }

        /// <summary>
        /// Constant bound; it does not depend on range or current.
        /// </summary>
        public override double GetMaxOutputVoltageComparison()
        {
            return 10000;
        }

        /// <summary>
        /// Both timing lookups go through SearchIPulsePeakTiming, so a current pulse peak and a
        /// current compliance of equal magnitude get the same timing band.
        /// </summary>
        public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForIPulsePeak(double value)
        {
            return SearchIPulsePeakTiming(value);
        }
        public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForICompliance(double value)
        {
            return SearchIPulsePeakTiming(value);
        }

        /// <summary>
        /// Each call builds a new qualified value that carries the shared isResolutionTable and the
        /// given value.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(isResolutionTable, value);
        }
        /// <summary>
        /// Uses the pulsed ladder, which starts at 10nA, so the resolution for pulsed current comes
        /// from that shorter table.
        /// </summary>
        public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
        }
        public override IQualifiedDouble CreateAutoRangingVsValue(double value)
        {
            return new ResolutionRangingQualifiedDouble(vsResolutionTable, value);
        }

        /// <summary>
        /// Returns the static array itself, not a copy: any element a caller overwrites changes the
        /// list for every later call and every instance.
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

        /// <summary>
        /// Current pulse bases share the DC typical source list, from -2 to 2, instead of a list of
        /// their own.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalIPulseBases()
        {
            return typicalISources;
        }
        /// <summary>
        /// Peaks use a wider list, reaching ±1500 at the ends, with 1500 and 500 taken from the
        /// named constants.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalIPulsePeaks()
        {
            return typicalIPulsePeaks;
        }
        /// <summary>
        /// Pulsed voltage compliances reuse the DC list typicalVCompliances.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalPulsedVCompliances()
        {
            return typicalVCompliances;
        }
        /// <summary>
        /// Voltage pulse bases and peaks both return typicalVSources, so the two choices are
        /// identical.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalVPulseBases()
        {
            return typicalVSources;
        }
        public override IQualifiedDouble[] GetTypicalVPulsePeaks()
        {
            return typicalVSources;
        }
        /// <summary>
        /// From 0 up to 1500, this list is wider than the DC typicalICompliances, which stops at 2.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalPulsedICompliances()
        {
            return typicalPulsedICompliances;
        }
        /// <summary>
        /// Ends at 22500, which equals MaxPulsedPower.
        /// </summary>
        public override IQualifiedDouble[] GetTypicalPulsedPowerCompliances()
        {
            return typicalPulsedPowerCompliances;
        }

        /// <summary>
        /// Returns AdcType.Set unchanged, with no filtering for this SMU.
        /// </summary>
        public override AdcTypeSet GetAdcTypes()
        {
            return AdcType.Set;
        }
        /// <summary>
        /// Returns Cmm.SingleSideModes as is.
        /// </summary>
        public override DataModels.ISet<Cmm.Modes> GetMonitorables()
        {
            return Cmm.SingleSideModes;
        }
        /// <summary>
        /// The literal 0 converts implicitly to any enum in C#, so this returns the zero value of
        /// Cmm.Modes.
        /// </summary>
        public override Cmm.Modes GetDefaultMonitorable()
        {
            return 0;
        }
        /// <summary>
        /// The default is one of the imRangings entries, so it is always a member of the offered
        /// set.
        /// </summary>
        public override SmuImRanging GetDefaultImRanging()
        {
            return SmuImRanging.Im1nALimitedAuto;
        }
        /// <summary>
        /// Returns Switch.Set as is.
        /// </summary>
        public override SwitchSet GetSeriesResistorSwitches()
        {
            return Switch.Set;
        }
        /// <summary>
        /// The pulse filter starts switched off.
        /// </summary>
        public override Switch GetDefaultPulseFilterSwitch()
        {
            return Switch.Off;
        }

        #region Private methods
        /// <summary>
        /// Walks iPulsePeakTimings in order and returns the band that holds the magnitude. The band
        /// is given as a pair of the previous key, meaning the lower bound, and the timing of the
        /// first key not less than the value. The table must be in ascending key order.
        /// </summary>
        private KeyValuePair<double, SmuPulseTimingTraits> SearchIPulsePeakTiming(double value)
        {
            value = Math.Abs(value);
            // When the first entry matches, there is no lower bound, so NaN is returned in the key
            // of the pair.
            double prev = double.NaN;
            foreach (var pair in iPulsePeakTimings)
            {
                if (value <= pair.Key) return new KeyValuePair<double, SmuPulseTimingTraits>(prev, pair.Value);
                // Remembers this key so the next matching band can report it as its lower bound.
                prev = pair.Key;
            }
            // Thrown when no key is at least the magnitude, or when the value is NaN.
            throw new ArgumentOutOfRangeException();
        }
        #endregion Private methods
        #endregion Feature specific
        #region Of [TABLE-B1500-00454] SMU Command Executes Based on Output Value or Limit Function Setting
        /// <summary>
        /// Fixed current measurement ranging comes from the same isRangeMap that GetIsRange uses,
        /// so its ladder runs from 1pA to 1AMax, not the shorter pulsed one.
        /// </summary>
        public override SmuImRanging GetImFixedRanging(double source)
        {
            return this.SearchImFixedRanging(isRangeMap, source, false);
        }
        /// <summary>
        /// Fixed voltage measurement ranging is taken from vsRangeMap, the same table used for
        /// voltage sourcing.
        /// </summary>
        public override SmuVmRanging GetVmFixedRanging(double source)
        {
            return this.SearchVmFixedRanging(vsRangeMap, source);
        }
        #endregion Of [TABLE-B1500-00454] SMU Command Executes Based on Output Value or Limit Function Setting
        #endregion SmuTraits Overrides
    }
}
