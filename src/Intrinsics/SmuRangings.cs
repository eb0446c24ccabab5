/*
 * Defines the fixed catalogues of SMU source ranges and of the source and measurement ranging
 * parameters whose integer codes the commands carry, plus lookups from a code back to its ranging
 * object. Each ranging family (current source, voltage source, current measurement, voltage
 * measurement) has an abstract base that holds static instances and a static Decode. Each Decode
 * searches its collections in a set order through the generic Decode in SmuRangingParameter. Auto
 * rangings use code 0 and limited auto rangings a positive code; fixed rangings use the negative
 * of that code, and names are built from the range label. Where two rangings share a code, the
 * order of the searched collections decides which one Decode returns.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Collections;
    using System.Globalization;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

    /// <summary>
    /// A source or measurement ranging of an SMU: its FLEX range code, its mode (auto, limited auto, fixed)
    /// and its range boundary.
    /// </summary>
    [Serializable]
    public abstract class SmuRangingParameter : MbrIntegralAsciiCommandParameter
    {
        /// <summary>
        /// The code and name reach the base constructor in swapped order, name first; the mode and
        /// boundary go into readonly fields, so they cannot change after construction.
        /// </summary>
        protected SmuRangingParameter(int code, string name, IDescriptor mode, IDescriptor boundary)
            : base(name, code)
        {
            this.mode = mode;
            this.boundary = boundary;
        }

        /// <summary>
        /// The mode descriptor chosen by the concrete subclass; in this file it is
        /// SmuRanging.Mode.Auto, LimitedAuto or Fixed.
        /// </summary>
        public IDescriptor Mode
        {
            get { return this.mode; }
        }

        /// <summary>
        /// Auto rangings carry the None boundary of their current or voltage family; limited auto
        /// and fixed rangings carry the boundary of their range label.
        /// </summary>
        public IDescriptor Boundary
        {
            get { return this.boundary; }
        }

        /// <summary>
        /// Returns the first ranging of the given code in the groups, in their order.
        /// </summary>
        protected static T Decode<T>(int code, params IEnumerable[] groups)
            where T : SmuRangingParameter
        {
            // Groups are searched one after another, so when a code appears in two groups the
            // earlier group wins; with no groups, or only empty ones, control falls straight
            // through to the exception.
            foreach (IEnumerable group in groups)
            {
                // The foreach casts each element of the untyped group to T, so an element of
                // another type throws InvalidCastException instead of being skipped.
                foreach (T ranging in group)
                {
                    // The integer code alone decides a match, so of two rangings that share a
                    // code, only the one reached first can ever be returned.
                    if (ranging.Code == code)
                        return ranging;
                }
            }
            // A code that matches nothing, such as 7 for current rangings, ends here with the
            // parameter name "code".
            throw new ArgumentOutOfRangeException("code");
        }

        private readonly IDescriptor mode;
        private readonly IDescriptor boundary;
    }

    #region Ranges

    /// <summary>
    /// A source range: its full scale and its setting resolution.
    /// </summary>
    [Serializable]
    public abstract class SmuSourceRange
    {
        /// <summary>
        /// Stores the display label, full scale and setting step as given, with no check relating
        /// them; the sealed subclasses build all their instances from literal values.
        /// </summary>
        protected SmuSourceRange(string name, double absMaxValue, double resolution)
        {
            this.name = name;
            this.absMaxValue = absMaxValue;
            this.resolution = resolution;
        }

        /// <summary>
        /// The largest magnitude the range can force, in amperes for SmuIsRange and volts for
        /// SmuVsRange, e.g. 0.1 for Is100mA.
        /// </summary>
        public double AbsMaxValue
        {
            get { return this.absMaxValue; }
        }

        /// <summary>
        /// For current ranges from 1pA to 100mA, the resolution is full scale divided by 1000, e.g.
        /// 1e-12 / 1e-15 = 1000.
        /// </summary>
        public double Resolution
        {
            get { return this.resolution; }
        }

        /// <summary>
        /// Returns the label passed to the constructor, such as "0.5V" for Vs500mV, not a formatted
        /// number.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }

        private readonly string name;
        private readonly double absMaxValue;
        private readonly double resolution;
    }

    /// <summary>
    /// A current source range: its full scale and its setting resolution.
    /// </summary>
    [Serializable]
    public sealed class SmuIsRange : SmuSourceRange
    {
        /// <summary>
        /// From 1pA to 100mA, each step up one decade multiplies both the full scale and the
        /// resolution by ten.
        /// </summary>
        public static readonly SmuIsRange Is1pA = new SmuIsRange("1pA", 1e-12, 1e-15);
        public static readonly SmuIsRange Is10pA = new SmuIsRange("10pA", 1e-11, 1e-14);
        public static readonly SmuIsRange Is100pA = new SmuIsRange("100pA", 1e-10, 1e-13);
        public static readonly SmuIsRange Is1nA = new SmuIsRange("1nA", 1e-9, 1e-12);
        public static readonly SmuIsRange Is10nA = new SmuIsRange("10nA", 1e-8, 1e-11);
        public static readonly SmuIsRange Is100nA = new SmuIsRange("100nA", 1e-7, 1e-10);
        public static readonly SmuIsRange Is1uA = new SmuIsRange("1uA", 1e-6, 1e-9);
        public static readonly SmuIsRange Is10uA = new SmuIsRange("10uA", 1e-5, 1e-8);
        public static readonly SmuIsRange Is100uA = new SmuIsRange("100uA", 1e-4, 1e-7);
        public static readonly SmuIsRange Is1mA = new SmuIsRange("1mA", 1e-3, 1e-6);
        public static readonly SmuIsRange Is10mA = new SmuIsRange("10mA", 1e-2, 1e-5);
        public static readonly SmuIsRange Is100mA = new SmuIsRange("100mA", 0.1, 1e-4);
        /// <summary>
        /// A separate object with the same label, full scale and resolution as Is100mA; a reference
        /// comparison tells the two apart, while their values do not.
        /// </summary>
        public static readonly SmuIsRange Is100mAMax = new SmuIsRange("100mA", 0.1, 1e-4);
        /// <summary>
        /// A resolution of 1e-4 over a 0.2 A full scale gives 2000 steps, twice the 1000 of the
        /// other current ranges.
        /// </summary>
        public static readonly SmuIsRange Is200mAMax = new SmuIsRange("200mA", 0.2, 1e-4);
        /// <summary>
        /// 1.0 / 1e-3 gives 1000 steps again.
        /// </summary>
        public static readonly SmuIsRange Is1AMax = new SmuIsRange("1A", 1.0, 1e-3);

        /// <summary>
        /// The private constructor limits instances to the static fields above, so other code can
        /// compare current ranges by reference.
        /// </summary>
        private SmuIsRange(string name, double absMaxValue, double resolution)
            : base(name, absMaxValue, resolution)
        {
        }
    }

    /// <summary>
    /// A voltage source range: its full scale and its setting resolution.
    /// </summary>
    [Serializable]
    public sealed class SmuVsRange : SmuSourceRange
    {
        /// <summary>
        /// Every voltage range here has a resolution of full scale divided by 20000, e.g. 0.5 /
        /// 25e-6 = 20000 and 200 / 10e-3 = 20000.
        /// </summary>
        public static readonly SmuVsRange Vs500mV = new SmuVsRange("0.5V", 0.5, 25e-6);
        public static readonly SmuVsRange Vs2V = new SmuVsRange("2V", 2, 100e-6);
        public static readonly SmuVsRange Vs5V = new SmuVsRange("5V", 5, 250e-6);
        public static readonly SmuVsRange Vs20V = new SmuVsRange("20V", 20, 1e-3);
        public static readonly SmuVsRange Vs40V = new SmuVsRange("40V", 40, 2e-3);
        public static readonly SmuVsRange Vs100V = new SmuVsRange("100V", 100, 5e-3);
        public static readonly SmuVsRange Vs200V = new SmuVsRange("200V", 200, 10e-3);

        /// <summary>
        /// As with current ranges, only the static fields above create instances.
        /// </summary>
        private SmuVsRange(string name, double absMaxValue, double resolution)
            : base(name, absMaxValue, resolution)
        {
        }
    }

    #endregion

    #region Current source rangings (DI, PI, WI, WSI, PWI, WNX; the compliance range of DV, WV...)

    /// <summary>
    /// A current source ranging: auto (code 0) or limited auto (the E5270B range code, 8 = 1 pA ... 20 = 1 A).
    /// </summary>
    [Serializable]
    public abstract class SmuIsRanging : SmuRangingParameter
    {
        /// <summary>
        /// Auto uses code 0 and the None current boundary; the limited auto codes below climb by
        /// one per decade, starting at 8 for 1 pA.
        /// </summary>
        public static readonly SmuIsRanging IsAuto = new SmuIsAutoRanging();
        public static readonly SmuIsRanging Is1pALimitedAuto = new SmuIsLimitedAutoRanging(8, "1pA", SmuRanging.IBoundary.I1pA);
        public static readonly SmuIsRanging Is10pALimitedAuto = new SmuIsLimitedAutoRanging(9, "10pA", SmuRanging.IBoundary.I10pA);
        public static readonly SmuIsRanging Is100pALimitedAuto = new SmuIsLimitedAutoRanging(10, "100pA", SmuRanging.IBoundary.I100pA);
        public static readonly SmuIsRanging Is1nALimitedAuto = new SmuIsLimitedAutoRanging(11, "1nA", SmuRanging.IBoundary.I1nA);
        public static readonly SmuIsRanging Is10nALimitedAuto = new SmuIsLimitedAutoRanging(12, "10nA", SmuRanging.IBoundary.I10nA);
        public static readonly SmuIsRanging Is100nALimitedAuto = new SmuIsLimitedAutoRanging(13, "100nA", SmuRanging.IBoundary.I100nA);
        public static readonly SmuIsRanging Is1uALimitedAuto = new SmuIsLimitedAutoRanging(14, "1uA", SmuRanging.IBoundary.I1uA);
        public static readonly SmuIsRanging Is10uALimitedAuto = new SmuIsLimitedAutoRanging(15, "10uA", SmuRanging.IBoundary.I10uA);
        public static readonly SmuIsRanging Is100uALimitedAuto = new SmuIsLimitedAutoRanging(16, "100uA", SmuRanging.IBoundary.I100uA);
        public static readonly SmuIsRanging Is1mALimitedAuto = new SmuIsLimitedAutoRanging(17, "1mA", SmuRanging.IBoundary.I1mA);
        public static readonly SmuIsRanging Is10mALimitedAuto = new SmuIsLimitedAutoRanging(18, "10mA", SmuRanging.IBoundary.I10mA);
        public static readonly SmuIsRanging Is100mALimitedAuto = new SmuIsLimitedAutoRanging(19, "100mA", SmuRanging.IBoundary.I100mA);
        /// <summary>
        /// Shares code 20 with Is1ALimitedAuto on the next line, so Decode never produces this
        /// instance; see the order of the all array.
        /// </summary>
        public static readonly SmuIsRanging Is200mALimitedAuto = new SmuIsLimitedAutoRanging(20, "200mA", SmuRanging.IBoundary.I200mA);
        public static readonly SmuIsRanging Is1ALimitedAuto = new SmuIsLimitedAutoRanging(20, "1A", SmuRanging.IBoundary.I1A);

        /// <summary>
        /// Listed after the instances because static field initializers run in textual order; if
        /// moved above them, the array would hold nulls and Decode would throw
        /// NullReferenceException. Is1ALimitedAuto comes before Is200mALimitedAuto here, so
        /// Decode(20) returns the 1 A ranging.
        /// </summary>
        private static readonly SmuIsRanging[] all = new SmuIsRanging[] {
            IsAuto, Is1pALimitedAuto, Is10pALimitedAuto, Is100pALimitedAuto, Is1nALimitedAuto, Is10nALimitedAuto,
            Is100nALimitedAuto, Is1uALimitedAuto, Is10uALimitedAuto, Is100uALimitedAuto, Is1mALimitedAuto,
            Is10mALimitedAuto, Is100mALimitedAuto, Is1ALimitedAuto, Is200mALimitedAuto
        };

        /// <summary>
        /// Protected, while the constructors of both concrete subclasses are internal, so outside
        /// this assembly new rangings can only come from new subclasses.
        /// </summary>
        protected SmuIsRanging(int code, string name, IDescriptor mode, IDescriptor boundary)
            : base(code, name, mode, boundary)
        {
        }

        /// <summary>
        /// Returns the ranging of a range code (code 20 is the 1 A range; the 200 mA range shares it).
        /// </summary>
        public static SmuIsRanging Decode(int code)
        {
            // For example, Decode(14) returns Is1uALimitedAuto; a negative code such as -14
            // throws, because current source rangings have no fixed mode.
            return Decode<SmuIsRanging>(code, all);
        }
    }

    /// <summary>
    /// The automatic current source ranging: code 0, mode Auto, the None boundary and the name
    /// "Auto".
    /// </summary>
    [Serializable]
    public sealed class SmuIsAutoRanging : SmuIsRanging
    {
        /// <summary>
        /// Internal, so other assemblies use the shared IsAuto instead of building their own.
        /// </summary>
        internal SmuIsAutoRanging()
            : base(0, "Auto", SmuRanging.Mode.Auto, SmuRanging.IBoundary.None)
        {
        }
    }

    /// <summary>
    /// A current source ranging with mode LimitedAuto and the boundary of its range label.
    /// </summary>
    [Serializable]
    public sealed class SmuIsLimitedAutoRanging : SmuIsRanging
    {
        /// <summary>
        /// The name is the label plus " Limited Auto"; for example, (14, "1uA", ...) yields "1uA
        /// Limited Auto", and the code is kept unchanged.
        /// </summary>
        internal SmuIsLimitedAutoRanging(int code, string range, IDescriptor boundary)
            : base(code, range + " Limited Auto", SmuRanging.Mode.LimitedAuto, boundary)
        {
        }
    }

    #endregion

    #region Voltage source rangings (DV, PV, WV, WSV, PWV, WNX; the compliance range of DI, WI...)

    /// <summary>
    /// A voltage source ranging: auto (code 0) or limited auto (the E5270B range code, 5 = 0.5 V, 20 = 2 V,
    /// 50 = 5 V, 200 = 20 V, 400 = 40 V, 1000 = 100 V, 2000 = 200 V).
    /// </summary>
    [Serializable]
    public abstract class SmuVsRanging : SmuRangingParameter
    {
        /// <summary>
        /// Voltage codes are ten times the full scale in volts: 0.5 V is 5, 20 V is 200 and 200 V
        /// is 2000.
        /// </summary>
        public static readonly SmuVsRanging VsAuto = new SmuVsAutoRanging();
        public static readonly SmuVsRanging Vs500mVLimitedAuto = new SmuVsLimitedAutoRanging(5, "0.5V", SmuRanging.VBoundary.V500mV);
        public static readonly SmuVsRanging Vs2VLimitedAuto = new SmuVsLimitedAutoRanging(20, "2V", SmuRanging.VBoundary.V2V);
        public static readonly SmuVsRanging Vs5VLimitedAuto = new SmuVsLimitedAutoRanging(50, "5V", SmuRanging.VBoundary.V5V);
        public static readonly SmuVsRanging Vs20VLimitedAuto = new SmuVsLimitedAutoRanging(200, "20V", SmuRanging.VBoundary.V20V);
        public static readonly SmuVsRanging Vs40VLimitedAuto = new SmuVsLimitedAutoRanging(400, "40V", SmuRanging.VBoundary.V40V);
        public static readonly SmuVsRanging Vs100VLimitedAuto = new SmuVsLimitedAutoRanging(1000, "100V", SmuRanging.VBoundary.V100V);
        public static readonly SmuVsRanging Vs200VLimitedAuto = new SmuVsLimitedAutoRanging(2000, "200V", SmuRanging.VBoundary.V200V);

        /// <summary>
        /// Declared after the instances for the same initialization-order reason as SmuIsRanging's
        /// all array; no code appears twice here, so the order does not change any Decode result.
        /// </summary>
        private static readonly SmuVsRanging[] all = new SmuVsRanging[] {
            VsAuto, Vs500mVLimitedAuto, Vs2VLimitedAuto, Vs5VLimitedAuto, Vs20VLimitedAuto, Vs40VLimitedAuto,
            Vs100VLimitedAuto, Vs200VLimitedAuto
        };

        protected SmuVsRanging(int code, string name, IDescriptor mode, IDescriptor boundary)
            : base(code, name, mode, boundary)
        {
        }

        /// <summary>
        /// Decode(400) returns Vs40VLimitedAuto and Decode(0) returns VsAuto; -400, or any code
        /// outside the list, throws ArgumentOutOfRangeException.
        /// </summary>
        public static SmuVsRanging Decode(int code)
        {
            return Decode<SmuVsRanging>(code, all);
        }
    }

    /// <summary>
    /// The automatic voltage source ranging: code 0, mode Auto, the None voltage boundary and the
    /// name "Auto".
    /// </summary>
    [Serializable]
    public sealed class SmuVsAutoRanging : SmuVsRanging
    {
        internal SmuVsAutoRanging()
            : base(0, "Auto", SmuRanging.Mode.Auto, SmuRanging.VBoundary.None)
        {
        }
    }

    /// <summary>
    /// A voltage source ranging with mode LimitedAuto and the boundary of its range label.
    /// </summary>
    [Serializable]
    public sealed class SmuVsLimitedAutoRanging : SmuVsRanging
    {
        /// <summary>
        /// Code 20 with the label "2V" yields the name "2V Limited Auto".
        /// </summary>
        internal SmuVsLimitedAutoRanging(int code, string range, IDescriptor boundary)
            : base(code, range + " Limited Auto", SmuRanging.Mode.LimitedAuto, boundary)
        {
        }
    }

    #endregion

    #region Current measurement rangings (RI)

    /// <summary>
    /// A current measurement ranging (RI): auto (0), limited auto (the positive range code) or fixed
    /// (the negative range code).
    /// </summary>
    [Serializable]
    public abstract class SmuImRanging : SmuRangingParameter, ISmuImRanging
    {
        /// <summary>
        /// Positive codes match the current source codes, and each fixed ranging below uses the
        /// negative of its limited auto code, e.g. 14 and -14 for 1 uA.
        /// </summary>
        public static readonly SmuImRanging ImAuto = new SmuImAutoRanging();
        public static readonly SmuImRanging Im1pALimitedAuto = new SmuImLimitedAutoRanging(8, "1pA", SmuRanging.IBoundary.I1pA);
        /// <summary>
        /// Built from its own sealed subclass, so a type test can single it out; its code, name and
        /// boundary follow the same pattern as the other limited auto rangings.
        /// </summary>
        public static readonly SmuImRanging Im10pALimitedAuto = new SmuIm10pALimitedAutoRanging();
        public static readonly SmuImRanging Im100pALimitedAuto = new SmuImLimitedAutoRanging(10, "100pA", SmuRanging.IBoundary.I100pA);
        /// <summary>
        /// Likewise built from a dedicated subclass, with code 11.
        /// </summary>
        public static readonly SmuImRanging Im1nALimitedAuto = new SmuIm1nALimitedAutoRanging();
        public static readonly SmuImRanging Im10nALimitedAuto = new SmuImLimitedAutoRanging(12, "10nA", SmuRanging.IBoundary.I10nA);
        public static readonly SmuImRanging Im100nALimitedAuto = new SmuImLimitedAutoRanging(13, "100nA", SmuRanging.IBoundary.I100nA);
        public static readonly SmuImRanging Im1uALimitedAuto = new SmuImLimitedAutoRanging(14, "1uA", SmuRanging.IBoundary.I1uA);
        public static readonly SmuImRanging Im10uALimitedAuto = new SmuImLimitedAutoRanging(15, "10uA", SmuRanging.IBoundary.I10uA);
        public static readonly SmuImRanging Im100uALimitedAuto = new SmuImLimitedAutoRanging(16, "100uA", SmuRanging.IBoundary.I100uA);
        public static readonly SmuImRanging Im1mALimitedAuto = new SmuImLimitedAutoRanging(17, "1mA", SmuRanging.IBoundary.I1mA);
        public static readonly SmuImRanging Im10mALimitedAuto = new SmuImLimitedAutoRanging(18, "10mA", SmuRanging.IBoundary.I10mA);
        public static readonly SmuImRanging Im100mALimitedAuto = new SmuImLimitedAutoRanging(19, "100mA", SmuRanging.IBoundary.I100mA);
        /// <summary>
        /// The 200 mA and 1 A rangings share code 20 here, and their fixed forms below share -20.
        /// </summary>
        public static readonly SmuImRanging Im200mALimitedAuto = new SmuImLimitedAutoRanging(20, "200mA", SmuRanging.IBoundary.I200mA);
        public static readonly SmuImRanging Im1ALimitedAuto = new SmuImLimitedAutoRanging(20, "1A", SmuRanging.IBoundary.I1A);
        public static readonly SmuImRanging Im1pAFixed = new SmuImFixedRanging(-8, "1pA", SmuRanging.IBoundary.I1pA);
        public static readonly SmuImRanging Im10pAFixed = new SmuImFixedRanging(-9, "10pA", SmuRanging.IBoundary.I10pA);
        public static readonly SmuImRanging Im100pAFixed = new SmuImFixedRanging(-10, "100pA", SmuRanging.IBoundary.I100pA);
        public static readonly SmuImRanging Im1nAFixed = new SmuImFixedRanging(-11, "1nA", SmuRanging.IBoundary.I1nA);
        public static readonly SmuImRanging Im10nAFixed = new SmuImFixedRanging(-12, "10nA", SmuRanging.IBoundary.I10nA);
        public static readonly SmuImRanging Im100nAFixed = new SmuImFixedRanging(-13, "100nA", SmuRanging.IBoundary.I100nA);
        public static readonly SmuImRanging Im1uAFixed = new SmuImFixedRanging(-14, "1uA", SmuRanging.IBoundary.I1uA);
        public static readonly SmuImRanging Im10uAFixed = new SmuImFixedRanging(-15, "10uA", SmuRanging.IBoundary.I10uA);
        public static readonly SmuImRanging Im100uAFixed = new SmuImFixedRanging(-16, "100uA", SmuRanging.IBoundary.I100uA);
        public static readonly SmuImRanging Im1mAFixed = new SmuImFixedRanging(-17, "1mA", SmuRanging.IBoundary.I1mA);
        public static readonly SmuImRanging Im10mAFixed = new SmuImFixedRanging(-18, "10mA", SmuRanging.IBoundary.I10mA);
        public static readonly SmuImRanging Im100mAFixed = new SmuImFixedRanging(-19, "100mA", SmuRanging.IBoundary.I100mA);
        public static readonly SmuImRanging Im200mAFixed = new SmuImFixedRanging(-20, "200mA", SmuRanging.IBoundary.I200mA);
        public static readonly SmuImRanging Im1AFixed = new SmuImFixedRanging(-20, "1A", SmuRanging.IBoundary.I1A);

        /// <summary>The rangings of the nA to 100 mA ranges.</summary>
        public static readonly SmuImRangingSet Set = new SmuImRangingSet(new SmuImRanging[] {
            ImAuto,
            Im1nALimitedAuto, Im10nALimitedAuto, Im100nALimitedAuto, Im1uALimitedAuto, Im10uALimitedAuto,
            Im100uALimitedAuto, Im1mALimitedAuto, Im10mALimitedAuto, Im100mALimitedAuto,
            Im1nAFixed, Im10nAFixed, Im100nAFixed, Im1uAFixed, Im10uAFixed,
            Im100uAFixed, Im1mAFixed, Im10mAFixed, Im100mAFixed
        });

        /// <summary>The rangings of the high power SMU's 1 A range.</summary>
        public static readonly SmuImRangingSet SetHp = new SmuImRangingSet(new SmuImRanging[] {
            Im1ALimitedAuto, Im1AFixed
        });

        /// <summary>The rangings of the pA ranges (high resolution SMU, ASU) and the 200 mA range.</summary>
        public static readonly SmuImRangingSet SetExtend = new SmuImRangingSet(new SmuImRanging[] {
            Im1pALimitedAuto, Im10pALimitedAuto, Im100pALimitedAuto, Im200mALimitedAuto,
            Im1pAFixed, Im10pAFixed, Im100pAFixed, Im200mAFixed
        });

        /// <summary>
        /// Set, SetHp and SetExtend are declared after the instances they list, so they are built
        /// from fields that are already initialized.
        /// </summary>
        protected SmuImRanging(int code, string name, IDescriptor mode, IDescriptor boundary)
            : base(code, name, mode, boundary)
        {
        }

        /// <summary>
        /// Searches Set, then SetHp, then SetExtend. Decode(20) finds Im1ALimitedAuto in SetHp
        /// before Im200mALimitedAuto in SetExtend, and -20 likewise gives Im1AFixed. Decode(9)
        /// misses the first two sets and returns Im10pALimitedAuto from SetExtend, and 0 gives
        /// ImAuto from Set.
        /// </summary>
        public static SmuImRanging Decode(int code)
        {
            return Decode<SmuImRanging>(code, Set, SetHp, SetExtend);
        }
    }

    /// <summary>
    /// The automatic current measurement ranging: code 0, mode Auto and the None current boundary.
    /// </summary>
    [Serializable]
    public sealed class SmuImAutoRanging : SmuImRanging
    {
        internal SmuImAutoRanging()
            : base(0, "Auto", SmuRanging.Mode.Auto, SmuRanging.IBoundary.None)
        {
        }
    }

    /// <summary>
    /// Left unsealed so that the 10 pA and 1 nA rangings can derive from it; its own constructor
    /// stays internal.
    /// </summary>
    [Serializable]
    public class SmuImLimitedAutoRanging : SmuImRanging
    {
        /// <summary>
        /// Code 8 with the label "1pA" yields the name "1pA Limited Auto".
        /// </summary>
        internal SmuImLimitedAutoRanging(int code, string range, IDescriptor boundary)
            : base(code, range + " Limited Auto", SmuRanging.Mode.LimitedAuto, boundary)
        {
        }
    }

    /// <summary>
    /// The 10 pA limited auto current measurement ranging (RI chnum,9).
    /// </summary>
    [Serializable]
    public sealed class SmuIm10pALimitedAutoRanging : SmuImLimitedAutoRanging
    {
        /// <summary>
        /// Public, unlike the other ranging constructors, so any caller can make a new instance; it
        /// has code 9 like Im10pALimitedAuto but is a different object.
        /// </summary>
        public SmuIm10pALimitedAutoRanging()
            : base(9, "10pA", SmuRanging.IBoundary.I10pA)
        {
        }
    }

    /// <summary>
    /// The 1 nA limited auto current measurement ranging (RI chnum,11).
    /// </summary>
    [Serializable]
    public sealed class SmuIm1nALimitedAutoRanging : SmuImLimitedAutoRanging
    {
        /// <summary>
        /// Also public; each call makes an object with code 11 that is distinct from
        /// Im1nALimitedAuto.
        /// </summary>
        public SmuIm1nALimitedAutoRanging()
            : base(11, "1nA", SmuRanging.IBoundary.I1nA)
        {
        }
    }

    /// <summary>
    /// The fixed current measurement ranging: mode Fixed with a negative code.
    /// </summary>
    [Serializable]
    public sealed class SmuImFixedRanging : SmuImRanging
    {
        /// <summary>
        /// The name is the label plus " Fixed", e.g. (-17, "1mA", ...) gives "1mA Fixed"; the
        /// caller supplies the negative code.
        /// </summary>
        internal SmuImFixedRanging(int code, string range, IDescriptor boundary)
            : base(code, range + " Fixed", SmuRanging.Mode.Fixed, boundary)
        {
        }
    }

    #endregion

    #region Voltage measurement rangings (RV)

    /// <summary>
    /// A voltage measurement ranging (RV): auto (0), limited auto (the positive range code) or fixed
    /// (the negative range code).
    /// </summary>
    [Serializable]
    public abstract class SmuVmRanging : SmuRangingParameter, ISmuVmRanging
    {
        /// <summary>
        /// Codes follow the voltage source rangings, ten times the full scale in volts, and are
        /// negated for the fixed rangings below.
        /// </summary>
        public static readonly SmuVmRanging VmAuto = new SmuVmAutoRanging();
        public static readonly SmuVmRanging Vm500mVLimitedAuto = new SmuVmLimitedAutoRanging(5, "0.5V", SmuRanging.VBoundary.V500mV);
        public static readonly SmuVmRanging Vm2VLimitedAuto = new SmuVmLimitedAutoRanging(20, "2V", SmuRanging.VBoundary.V2V);
        public static readonly SmuVmRanging Vm5VLimitedAuto = new SmuVmLimitedAutoRanging(50, "5V", SmuRanging.VBoundary.V5V);
        public static readonly SmuVmRanging Vm20VLimitedAuto = new SmuVmLimitedAutoRanging(200, "20V", SmuRanging.VBoundary.V20V);
        public static readonly SmuVmRanging Vm40VLimitedAuto = new SmuVmLimitedAutoRanging(400, "40V", SmuRanging.VBoundary.V40V);
        public static readonly SmuVmRanging Vm100VLimitedAuto = new SmuVmLimitedAutoRanging(1000, "100V", SmuRanging.VBoundary.V100V);
        public static readonly SmuVmRanging Vm200VLimitedAuto = new SmuVmLimitedAutoRanging(2000, "200V", SmuRanging.VBoundary.V200V);
        /// <summary>
        /// The fixed 0.5 V ranging is -5, the negative of Vm500mVLimitedAuto's code.
        /// </summary>
        public static readonly SmuVmRanging Vm500mVFixed = new SmuVmFixedRanging(-5, "0.5V", SmuRanging.VBoundary.V500mV);
        public static readonly SmuVmRanging Vm2VFixed = new SmuVmFixedRanging(-20, "2V", SmuRanging.VBoundary.V2V);
        public static readonly SmuVmRanging Vm5VFixed = new SmuVmFixedRanging(-50, "5V", SmuRanging.VBoundary.V5V);
        public static readonly SmuVmRanging Vm20VFixed = new SmuVmFixedRanging(-200, "20V", SmuRanging.VBoundary.V20V);
        public static readonly SmuVmRanging Vm40VFixed = new SmuVmFixedRanging(-400, "40V", SmuRanging.VBoundary.V40V);
        public static readonly SmuVmRanging Vm100VFixed = new SmuVmFixedRanging(-1000, "100V", SmuRanging.VBoundary.V100V);
        public static readonly SmuVmRanging Vm200VFixed = new SmuVmFixedRanging(-2000, "200V", SmuRanging.VBoundary.V200V);

        /// <summary>The rangings of the 2 V to 200 V ranges.</summary>
        public static readonly SmuVmRangingSet Set = new SmuVmRangingSet(new SmuVmRanging[] {
            VmAuto,
            Vm2VLimitedAuto, Vm20VLimitedAuto, Vm40VLimitedAuto, Vm100VLimitedAuto, Vm200VLimitedAuto,
            Vm2VFixed, Vm20VFixed, Vm40VFixed, Vm100VFixed, Vm200VFixed
        });

        /// <summary>The rangings of the 0.5 V and 5 V ranges (high resolution SMU).</summary>
        public static readonly SmuVmRangingSet SetExtend = new SmuVmRangingSet(new SmuVmRanging[] {
            Vm500mVLimitedAuto, Vm5VLimitedAuto, Vm500mVFixed, Vm5VFixed
        });

        protected SmuVmRanging(int code, string name, IDescriptor mode, IDescriptor boundary)
            : base(code, name, mode, boundary)
        {
        }

        /// <summary>
        /// Searches Set, then SetExtend; no code occurs twice, so Decode(50) reaches
        /// Vm5VLimitedAuto in SetExtend, Decode(-2000) returns Vm200VFixed from Set, and a code
        /// such as 10 throws.
        /// </summary>
        public static SmuVmRanging Decode(int code)
        {
            return Decode<SmuVmRanging>(code, Set, SetExtend);
        }
    }

    /// <summary>
    /// The automatic voltage measurement ranging: code 0, mode Auto and the None voltage boundary.
    /// </summary>
    [Serializable]
    public sealed class SmuVmAutoRanging : SmuVmRanging
    {
        internal SmuVmAutoRanging()
            : base(0, "Auto", SmuRanging.Mode.Auto, SmuRanging.VBoundary.None)
        {
        }
    }

    /// <summary>
    /// A voltage measurement ranging with mode LimitedAuto and a positive code.
    /// </summary>
    [Serializable]
    public sealed class SmuVmLimitedAutoRanging : SmuVmRanging
    {
        /// <summary>
        /// Code 1000 with the label "100V" yields the name "100V Limited Auto".
        /// </summary>
        internal SmuVmLimitedAutoRanging(int code, string range, IDescriptor boundary)
            : base(code, range + " Limited Auto", SmuRanging.Mode.LimitedAuto, boundary)
        {
        }
    }

    /// <summary>
    /// A voltage measurement ranging with mode Fixed; its code is negative.
    /// </summary>
    [Serializable]
    public sealed class SmuVmFixedRanging : SmuVmRanging
    {
        /// <summary>
        /// The name is the label plus " Fixed", e.g. (-200, "20V", ...) gives "20V Fixed".
        /// </summary>
        internal SmuVmFixedRanging(int code, string range, IDescriptor boundary)
            : base(code, range + " Fixed", SmuRanging.Mode.Fixed, boundary)
        {
        }
    }

    #endregion
}
