/*
 * Models a pulsed voltage sweep on a primary SMU, optionally paired with a synchronous voltage
 * sweep on a second SMU, and turns it into instrument commands. Settings live in two command
 * objects, _pwv for the primary and _wsv for the synchronous channel, plus the sweep scale.
 * Numeric fields hold NaN to mean unset, and the Secure helpers swap NaN for a limit-bounded
 * default when values are read through the getters. The overridden getters and setters let the
 * base sweep class read and edit these values, and the setters check limits through the Verify
 * helpers. Inspect writes the qualified values back into the fields and throws on range, polarity
 * or power violations, while ToCommands fills in defaults and channels and returns one or two
 * commands.
 */
#region Using Directives

using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

#endregion

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
        /// <summary>
        /// XmlSerializer matches this root element name and namespace when reading and writing the
        /// type, so changing either stops previously written documents from loading into it.
        /// </summary>
        [XmlRoot("SmuPrimVPulseSweepIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
        public class SmuPrimVPulseSweepIntrinsic : SmuVSweepIntrinsic, ISmuVPulseIntrinsic
        {
                #region Fields

                /// <summary>
                /// Primary channel settings: mode, step count, ranging, pulse base, pulse peak
                /// start and stop, current compliance and channel. ToCommands returns this object
                /// directly as an ICommand.
                /// </summary>
                private Pwv _pwv;
                /// <summary>
                /// Synchronous channel settings: ranging, start, stop, current compliance, power
                /// compliance and channel. During Inspect, SetSyncDomain overwrites start and stop
                /// from the primary peaks.
                /// </summary>
                private Wsv _wsv;
                /// <summary>
                /// Sweep scale. SetScale keeps _pwv.Mode in the matching linear or log family, and
                /// RecalcStep reads this field to decide whether the step count is derived from the
                /// peaks.
                /// </summary>
                private Series _scale;

                #endregion

                #region Constructors & Finalizer

                /// <summary>
                /// Defaults layered on the base defaults. No constructor assigns PulseBase to a
                /// field; it only serves as the fallback that SecurePrimBase passes alongside the
                /// trait limit when _pwv.PulseBase is NaN.
                /// </summary>
                public class Default : SmuVSweepIntrinsic.Default
                {
                        public static readonly SweepMode Mode = SweepMode.LinearSingle;
                        public static readonly Series Scale = SweepScale.Linear;
                        public const double PulseBase = 0;
                }


                /// <summary>
                /// XmlSerializer needs this parameterless form. It builds on a VirtualSmu with no
                /// sync SMU, and the deserializer then sets state through the public IO properties.
                /// </summary>
                public SmuPrimVPulseSweepIntrinsic()
                        : this(new VirtualSmu(), default(Smu))
                {
                }


                /// <summary>
                /// Primary-only form that supplies no sync SMU.
                /// </summary>
                public SmuPrimVPulseSweepIntrinsic(Smu primSmu)
                        : this(primSmu, default(Smu))
                {
                }


                /// <summary>
                /// Every numeric setting starts as NaN, meaning unset, and resolves to a
                /// limit-bounded default only when read through the Secure helpers, so this
                /// constructor itself does not consult trait limits. Both channels begin with the
                /// default ranging, and mode and scale begin as linear single.
                /// </summary>
                public SmuPrimVPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
                        : base(primSmu, syncSmu)
                {
                        _pwv = new Pwv();
                        _wsv = new Wsv();

                        _pwv.Mode = Default.Mode;
                        _pwv.Step = Default.Step;
                        _pwv.Ranging = _wsv.Ranging = Default.Ranging;
                        _pwv.PulseBase = Double.NaN;
                        _pwv.PulsePeakStart = _wsv.Start = Double.NaN;
                        _pwv.PulsePeakStop = _wsv.Stop = Double.NaN;
                        _pwv.Compliance = _wsv.Compliance = Double.NaN;
                        _wsv.PowerCompliance = Double.NaN;

                        _scale = Default.Scale;
                }


                /// <summary>
                /// Converts a general voltage sweep into this pulsed form. Each setting is read
                /// through the primitive and sync interface views of x and copied inside its own
                /// try block. A value the pulsed primary rejects, or one whose getter throws, falls
                /// back to NaN or to the default ranging, and the rest of the conversion still
                /// runs.
                /// </summary>
                public SmuPrimVPulseSweepIntrinsic(SmuVSweepIntrinsic x)
                        : base(x)
                {
                        _pwv = new Pwv();
                        _wsv = new Wsv();

                        _pwv.Mode = x.Mode;
                        _pwv.Step = x.Step;

                        { // Fix _pwv
                                // Converting to this interface selects the primary view of x,
                                // which supplies the ranging, start, stop and compliance below.
                                ISmuPrimVSweepIntrinsic primX = x;

                                #region Fix Ranging

                                try
                                {
                                        SetPrimRanging(primX.RangingValue);
                                }
                                catch
                                {
                                        _pwv.Ranging = Default.Ranging;
                                }

                                #endregion

                                #region Fix PulseBase

                                // The general sweep carries no pulse base, so the base always
                                // starts unset and resolves to the secured default when read.
                                _pwv.PulseBase = Double.NaN;

                                #endregion

                                #region Fix PulsePeakStart

                                try
                                {
                                        // The start peak must lie within the pulse peak limit for
                                        // a compliance of 0. For example, with a limit of 10, a
                                        // start of 12 throws and the peak stays NaN.
                                        _pwv.PulsePeakStart = VerifyPrimPeak(primX.StartValue);
                                        RecalcStep();
                                }
                                catch
                                {
                                        _pwv.PulsePeakStart = Double.NaN;
                                }

                                #endregion

                                #region Fix PulsePeakStop

                                try
                                {
                                        _pwv.PulsePeakStop = VerifyPrimPeak(primX.StopValue);
                                        RecalcStep();
                                }
                                catch
                                {
                                        _pwv.PulsePeakStop = Double.NaN;
                                }

                                #endregion

                                #region Fix Compliance

                                try
                                {
                                        _pwv.Compliance = VerifyPrimCompliance(primX.ComplianceValue);
                                }
                                catch
                                {
                                        _pwv.Compliance = Double.NaN;
                                }

                                #endregion
                        }

                        { // Fix _wsv
                                // The sync view is copied with the same per-field fallback. Start
                                // and stop are taken as they are with no limit check, while
                                // compliance and power compliance go through the sync Verify
                                // helpers.
                                ISmuSyncVSweepIntrinsic syncX = x;

                                #region Fix Ranging

                                try
                                {
                                        SetSyncRanging(syncX.RangingValue);
                                }
                                catch
                                {
                                        _wsv.Ranging = Default.Ranging;
                                }

                                #endregion

                                #region Fix Start

                                try
                                {
                                        _wsv.Start = syncX.StartValue;
                                }
                                catch
                                {
                                        _wsv.Start = Double.NaN;
                                }

                                #endregion

                                #region Fix Stop

                                try
                                {
                                        _wsv.Stop = syncX.StopValue;
                                }
                                catch
                                {
                                        _wsv.Stop = Double.NaN;
                                }

                                #endregion

                                #region Fix Compliance

                                try
                                {
                                        _wsv.Compliance = VerifySyncCompliance(syncX.ComplianceValue);
                                }
                                catch
                                {
                                        _wsv.Compliance = Double.NaN;
                                }

                                #endregion

                                #region Fix PowerCompliance

                                try
                                {
                                        _wsv.PowerCompliance = VerifySyncPowerCompliance(syncX.PowerComplianceValue);
                                }
                                catch
                                {
                                        _wsv.PowerCompliance = Double.NaN;
                                }

                                #endregion
                        }

                        // Mode was copied from x at the top rather than derived through SetScale,
                        // so mode and scale both stay as x had them.
                        _scale = x.Scale;
                }


                /// <summary>
                /// Copy constructor used by Clone. _pwv and _wsv come from their own Clone results
                /// rather than being shared with x, while _scale is the same reference.
                /// </summary>
                protected SmuPrimVPulseSweepIntrinsic(SmuPrimVPulseSweepIntrinsic x)
                        : base(x)
                {
                        _pwv = (Pwv)x._pwv.Clone();
                        _wsv = (Wsv)x._wsv.Clone();
                        _scale = x._scale;
                }


                #endregion

                /// <summary>
                /// Each read wraps the base traits in a new PulsedSmuTraits, so the limits used
                /// across this class are the pulsed ones. CreatePrimLeadBias is the exception and
                /// reads base.PrimTraits directly.
                /// </summary>
                [XmlIgnore]
                public override SmuTraits PrimTraits
                {
                        get { return new PulsedSmuTraits(base.PrimTraits); }
                }


                #region Properties

                #region for IO

                /// <summary>
                /// Serialization view of the primary settings. Reading runs FixPwv, which writes
                /// the channel and secured values into the live field before the Clone result is
                /// returned, so even a getter call changes internal state. Writing stores the Clone
                /// result of the value passed to Verify.NotNull.
                /// </summary>
                public Pwv PwvIO
                {
                        get { return (Pwv)FixPwv().Clone(); }
                        set { _pwv = (Pwv)Verify.NotNull(value).Clone(); }
                }


                /// <summary>
                /// Same pattern for the sync settings through FixWsv. The channel written is
                /// SyncSmu.Channel, even when that is Channel.Null.
                /// </summary>
                public Wsv WsvIO
                {
                        get { return (Wsv)FixWsv().Clone(); }
                        set { _wsv = (Wsv)Verify.NotNull(value).Clone(); }
                }


                /// <summary>
                /// These attributes list the concrete Series types XmlSerializer may write or read
                /// here, and a scale of any other type cannot be serialized through this property.
                /// The setter assigns directly and, unlike SetScale, leaves _pwv.Mode and Step
                /// unchanged.
                /// </summary>
                [XmlElement(typeof(Decadal10Series))]
                [XmlElement(typeof(LinearSeries))]
                [XmlElement(typeof(Decadal25Series))]
                [XmlElement(typeof(Decadal50Series))]
                public Series ScaleIO
                {
                        get { return _scale; }
                        set { _scale = Verify.NotNull(value); }
                }

                #endregion

                #region for direct access

                /// <summary>
                /// Pulse base as a qualified value. The getter turns NaN into the secured default
                /// and attaches the resolution of the range covering the base and both peaks. The
                /// setter checks the pulse base limit, and a null value re-stores the current
                /// secured base.
                /// </summary>
                [XmlIgnore]
                public DataModels.IQualifiedDouble PulseBase
                {
                        get { return GetPulseBase(); }
                        set { SetPulseBase(value); }
                }

                #endregion

                #endregion

                #region Methods

                /// <summary>
                /// Goes through the protected copy constructor, so the result holds separate Clone
                /// results of both command objects.
                /// </summary>
                public override object Clone()
                {
                        return new SmuPrimVPulseSweepIntrinsic(this);
                }


                /// <summary>
                /// A validation pass that also normalises state. Each check stores the qualified
                /// getter's value into the field before verifying it, so when a check throws, the
                /// fields already hold every value written up to that point. The order matters:
                /// limits first, then the polarity and power checks that read the fields just
                /// written, then the sync channel only when a sync SMU channel is set, and last the
                /// log-sweep sign check.
                /// </summary>
                public override SmuVSweepIntrinsic Inspect()
                {
                        //
                        // 値域チェック (Vpls が有効域、Ipk OK が有効域)
                        //
                        VerifyPrimBase(_pwv.PulseBase = GetPulseBase().Value);
                        VerifyPrimPeak(_pwv.PulsePeakStart = GetPrimStart().Value);
                        VerifyPrimPeak(_pwv.PulsePeakStop = GetPrimStop().Value);
                        VerifyPrimCompliance(_pwv.Compliance = GetPrimCompliance().Value);

                        //
                        // 符号チェック (ピーク双方の符号が一致したとき、零レベルと符号が一致するか)
                        //
                        AssertPrimVPulsePolarityConsistency();

                        //
                        // 制限出力値チェック (実出力値の制限出力値が有効域)
                        //
                        AssertPrimPowerInRangeForBase();
                        AssertPrimPowerInRangeForPeak();

                        //
                        // 副チャネルの構造が設定された
                        //
                        if (!SyncSmu.Channel.Equals(Channel.Null))
                        {
                                // Sync start and stop are derived from the primary peaks before
                                // being secured and checked, so values set directly on _wsv are
                                // replaced here.
                                SetSyncDomain();

                                //
                                // 値域チェック (Vsrc が有効域、Icmp が有効域)
                                //
                                VerifySyncSource(_wsv.Start = GetSyncStart().Value);
                                VerifySyncSource(_wsv.Stop = GetSyncStop().Value);
                                VerifySyncCompliance(_wsv.Compliance = GetSyncCompliance().Value);
                                VerifySyncPowerCompliance(_wsv.PowerCompliance = GetSyncPowerCompliance().Value);

                                //
                                // 制限出力値チェック (実出力値の制限出力値が有効域)
                                //
                                AssertSyncPowerInRange();
                        }

                        //
                        // 注記: これらの項目は判定しない
                        // MaxBipolarPulsedIs
                        // MaxLinearSweepStep
                        //

                        #region Assertion: LogSweepPolarityConsistency

                        //
                        // 符号チェック
                        //
                        AssertLogSweepPolarityConsistency();

                        #endregion

                        return this;
                }


                /// <summary>
                /// FixPwv and FixWsv run first, so any NaN field is replaced by its secured default
                /// before the commands go out. The sync command is added only when a sync channel
                /// exists and differs from the primary channel. For example, a sync on the same
                /// channel as the primary, or a Channel.Null sync, yields just _pwv.
                /// </summary>
                public override /*virtual*/ ICommand[] ToCommands()
                {
                        FixPwv();
                        FixWsv();

                        if (!_wsv.Channel.Equals(Channel.Null) && !_pwv.Channel.Equals(_wsv.Channel))
                        {
                                return new ICommand[]
                                        {
                                                _pwv, _wsv
                                        };
                        }
                        else
                        {
                                return new ICommand[]
                                        {
                                                _pwv
                                        };
                        }
                }


                protected override Intrinsics.SweepMode /*virtual*/ GetMode()
                {
                        return _pwv.Mode;
                }


                /// <summary>
                /// The locus is read from the mode object itself, so SetLocus changes the locus by
                /// swapping in another mode.
                /// </summary>
                protected override DataModels.IDescriptor /*virtual*/ GetLocus()
                {
                        return _pwv.Mode.Locus;
                }


                /// <summary>
                /// Changing the locus keeps the sweep family: a linear mode stays linear and a log
                /// mode stays log. It picks Double when the value equals that family's double locus
                /// and Single for anything else. An equal locus returns at once, and a mode of
                /// neither family is left unchanged.
                /// </summary>
                protected override void /*virtual*/ SetLocus(DataModels.IDescriptor value)
                {
                        if (_pwv.Mode.Locus.Equals(value))
                        {
                                return;
                        }

                        if (_pwv.Mode is LinearSweepMode)
                        {
                                _pwv.Mode = LinearSweepMode.Double.Locus.Equals(value)
                                                    ? LinearSweepMode.Double : LinearSweepMode.Single;
                        }
                        else if (_pwv.Mode is LogSweepMode)
                        {
                                _pwv.Mode = LogSweepMode.Double.Locus.Equals(value)
                                                    ? LogSweepMode.Double : LogSweepMode.Single;
                        }
                }


                protected override Series /*virtual*/ GetScale()
                {
                        return _scale;
                }


                /// <summary>
                /// Mode follows the scale family while keeping the current single or double locus.
                /// A series that is neither linear nor exponential resets both mode and scale to
                /// linear single. RecalcStep then runs, so switching to an exponential scale
                /// replaces the step count with the sample count computed from the secured peaks.
                /// </summary>
                protected override void /*virtual*/ SetScale(Series value)
                {
                        if (value is LinearSeries)
                        {
                                _pwv.Mode = LinearSweepMode.Double.Locus.Equals(_pwv.Mode.Locus)
                                                    ? LinearSweepMode.Double : LinearSweepMode.Single;
                                _scale = value;
                        }
                        else if (value is ExponentialSeries)
                        {
                                _pwv.Mode = LogSweepMode.Double.Locus.Equals(_pwv.Mode.Locus)
                                                    ? LogSweepMode.Double : LogSweepMode.Single;
                                _scale = value;
                        }
                        else
                        {
                                _pwv.Mode = LinearSweepMode.Single;
                                _scale = SweepScale.Linear;
                        }

                        RecalcStep();
                }


                /// <summary>
                /// The offered scales always come from SweepScale.Set, whatever the current mode.
                /// </summary>
                protected override SeriesSet GetScales()
                {
                        return SweepScale.Set;
                }


                protected override Int32 /*virtual*/ GetStep()
                {
                        return _pwv.Step;
                }


                /// <summary>
                /// Stored as given with no range check; a later RecalcStep overwrites it whenever
                /// the scale is exponential.
                /// </summary>
                protected override void /*virtual*/ SetStep(Int32 value)
                {
                        _pwv.Step = value;
                }


                protected override Intrinsics.SmuVsRanging /*virtual*/ GetPrimRanging()
                {
                        return _pwv.Ranging;
                }


                protected override void /*virtual*/ SetPrimRanging(Intrinsics.SmuVsRanging value)
                {
                        _pwv.Ranging = value;
                }


                /// <summary>
                /// The offered primary rangings come from the pulsed traits.
                /// </summary>
                protected override Intrinsics.SmuVsRangingSet /*virtual*/ GetPrimRangings()
                {
                        return PrimTraits.VsRangings;
                }


                /// <summary>
                /// IsPwrCmpOff, evaluated with 0 because the primary keeps no power compliance,
                /// decides between the two predicates. The sweep predicate sees the base, start and
                /// stop; the spot predicate sees only the base.
                /// </summary>
                protected override ISmuVsRangePredicate /*virtual*/ CreatePrimRangePredicate()
                {
                        if (IsPwrCmpOff(0))
                        {
                                return new SmuVPulseSweepRangePredicate(
                                        PrimTraits, GetPrimRanging(), SecurePrimBase(), SecurePrimStart(), SecurePrimStop());
                        }
                        else
                        {
                                return new SmuVPulseSpotRangePredicate(
                                        PrimTraits, GetPrimRanging(), SecurePrimBase());
                        }
                }


                /// <summary>
                /// The value is the secured start. Its resolution comes either from the range
                /// spanning base, start and stop, or from the range for base and start alone, using
                /// the same IsPwrCmpOff(0) test as CreatePrimRangePredicate.
                /// </summary>
                protected override DataModels.IQualifiedDouble /*virtual*/ GetPrimStart()
                {
                        return CreateQualifiedDouble(SecurePrimStart(),
                                                     IsPwrCmpOff(0)
                                                             ? GetPrimSourceRange().Resolution
                                                             : GetPrimStartRange().Resolution);
                }


                /// <summary>
                /// A null value re-verifies and re-stores the current secured start. Verification
                /// runs before the assignment, so an out-of-range value throws and leaves the field
                /// unchanged. RecalcStep follows because an exponential scale derives the step
                /// count from the peaks.
                /// </summary>
                protected override void /*virtual*/ SetPrimStart(DataModels.IQualifiedDouble value)
                {
                        _pwv.PulsePeakStart = VerifyPrimPeak((value == null) ? SecurePrimStart() : value.Value);
                        RecalcStep();
                }


                /// <summary>
                /// Mirrors GetPrimStart for the stop peak, using the range for base and stop alone
                /// in the second case.
                /// </summary>
                protected override DataModels.IQualifiedDouble /*virtual*/ GetPrimStop()
                {
                        return CreateQualifiedDouble(SecurePrimStop(),
                                                     IsPwrCmpOff(0)
                                                             ? GetPrimSourceRange().Resolution
                                                             : GetPrimStopRange().Resolution);
                }


                protected override void /*virtual*/ SetPrimStop(DataModels.IQualifiedDouble value)
                {
                        _pwv.PulsePeakStop = VerifyPrimPeak((value == null) ? SecurePrimStop() : value.Value);
                        RecalcStep();
                }


                /// <summary>
                /// When power compliance counts as off, the compliance comes back as an
                /// auto-ranging pulsed current value from the traits. Otherwise it is a plain
                /// qualified double built with 0 and false.
                /// </summary>
                protected override DataModels.IQualifiedDouble /*virtual*/ GetPrimCompliance()
                {
                        if (IsPwrCmpOff(0))
                        {
                                return PrimTraits.CreateAutoRangingPulsedIsValue(SecurePrimCompliance());
                        }
                        else
                        {
                                return CreateQualifiedDouble(SecurePrimCompliance(), 0, false);
                        }
                }


                protected override void SetPrimCompliance(DataModels.IQualifiedDouble value)
                {
                        _pwv.Compliance = VerifyPrimCompliance((value == null) ? SecurePrimCompliance() : value.Value);
                }


                /// <summary>
                /// Primary power compliance is not stored. It is always built from PrimSmu and 0,
                /// matching GetPrimPowerComplianceValue.
                /// </summary>
                protected override DataModels.IQualifiedDouble /*virtual*/ GetPrimPowerCompliance()
                {
                        return CreatePwrCmp(PrimSmu, 0);
                }


                protected override void SetPrimPowerCompliance(DataModels.IQualifiedDouble value)
                {
                }


                protected override Intrinsics.SmuVsRanging /*virtual*/ GetSyncRanging()
                {
                        return _wsv.Ranging;
                }


                protected override void /*virtual*/ SetSyncRanging(Intrinsics.SmuVsRanging value)
                {
                        _wsv.Ranging = value;
                }


                protected override Intrinsics.SmuVsRangingSet /*virtual*/ GetSyncRangings()
                {
                        return SyncTraits.VsRangings;
                }


                /// <summary>
                /// Same split as the primary predicate, but the sync side tests its own secured
                /// power compliance, and its predicates take start and stop with no base.
                /// </summary>
                protected override ISmuVsRangePredicate /*virtual*/ CreateSyncRangePredicate()
                {
                        if (IsPwrCmpOff(SecureSyncPowerCompliance()))
                        {
                                return new SmuVSweepRangePredicate(
                                        SyncTraits, GetSyncRanging(), SecureSyncStart(), SecureSyncStop());
                        }
                        else
                        {
                                return new SmuVSpotRangePredicate(
                                        SyncTraits, GetSyncRanging());
                        }
                }


                /// <summary>
                /// Sync start and stop follow the primary peaks linearly through offset and ratio.
                /// For example, offset 1 and ratio 2 with peaks 3 and -2 give a sync sweep from 7
                /// to -3. The raw peaks are used, so a NaN peak gives a NaN sync value, which the
                /// Secure helpers replace later.
                /// </summary>
                protected override void /*virtual*/ SetSyncDomain()
                {
                        _wsv.Start = offset + ratio * _pwv.PulsePeakStart;
                        _wsv.Stop = offset + ratio * _pwv.PulsePeakStop;
                }


                /// <summary>
                /// Picks the sync range the sweep needs. With power compliance off, the range must
                /// cover the larger magnitude. Otherwise it uses the smaller magnitude when start
                /// and stop share a sign, and 0 when they do not: start 2 and stop 5 give 2, while
                /// start -2 and stop 5 give 0. Any exception falls back to the auto-ranging range
                /// for GetMaxVsFor(0).
                /// </summary>
                protected override Intrinsics.SmuVsRange /*virtual*/ GetMinimumSyncSourceRange()
                {
                        try
                        {
                                Double start = SecureSyncStart();
                                Double stop = SecureSyncStop();

                                return SyncTraits.GetVsRange(
                                        _wsv.Ranging,
                                        IsPwrCmpOff(SecureSyncPowerCompliance())
                                                ? Math.Max(Math.Abs(start), Math.Abs(stop))
                                                : (start * stop > 0
                                                           ? Math.Min(Math.Abs(start), Math.Abs(stop))
                                                           : 0));
                        }
                        catch
                        {
                                return SyncTraits.GetVsRange(
                                        Intrinsics.SmuVsRanging.VsAuto,
                                        SyncTraits.GetMaxVsFor(0));
                        }
                }


                /// <summary>
                /// Sync counterpart of GetPrimStart with no pulse base in the range; the
                /// IsPwrCmpOff test uses the secured sync power compliance.
                /// </summary>
                protected override DataModels.IQualifiedDouble /*virtual*/ GetSyncStart()
                {
                        return CreateQualifiedDouble(SecureSyncStart(),
                                                     IsPwrCmpOff(SecureSyncPowerCompliance())
                                                             ? GetSyncSourceRange().Resolution
                                                             : GetSyncStartRange().Resolution
                               );
                }


                protected override DataModels.IQualifiedDouble /*virtual*/ GetSyncStop()
                {
                        return CreateQualifiedDouble(SecureSyncStop(),
                                                     IsPwrCmpOff(SecureSyncPowerCompliance())
                                                             ? GetSyncSourceRange().Resolution
                                                             : GetSyncStopRange().Resolution
                               );
                }


                /// <summary>
                /// Returns an auto-ranging current value from the sync traits when power compliance
                /// is off, and otherwise a plain qualified double built with 0 and false.
                /// </summary>
                protected override DataModels.IQualifiedDouble /*virtual*/ GetSyncCompliance()
                {
                        if (IsPwrCmpOff(SecureSyncPowerCompliance()))
                        {
                                return SyncTraits.CreateAutoRangingIsValue(SecureSyncCompliance());
                        }
                        else
                        {
                                return CreateQualifiedDouble(SecureSyncCompliance(), 0, false);
                        }
                }


                /// <summary>
                /// A null value re-verifies and stores the current secured compliance, and an
                /// out-of-range value throws before the field changes.
                /// </summary>
                protected override void /*virtual*/ SetSyncCompliance(DataModels.IQualifiedDouble value)
                {
                        _wsv.Compliance = VerifySyncCompliance((value == null) ? SecureSyncCompliance() : value.Value);
                }


                /// <summary>
                /// Built from SyncSmu and the secured power compliance, so an unset value appears
                /// as its default.
                /// </summary>
                protected override DataModels.IQualifiedDouble /*virtual*/ GetSyncPowerCompliance()
                {
                        return CreatePwrCmp(SyncSmu, SecureSyncPowerCompliance());
                }


                /// <summary>
                /// A null value re-stores the current secured power compliance once the sync power
                /// check passes.
                /// </summary>
                protected override void /*virtual*/ SetSyncPowerCompliance(DataModels.IQualifiedDouble value)
                {
                        _wsv.PowerCompliance = VerifySyncPowerCompliance((value == null)
                                                                                 ? SecureSyncPowerCompliance()
                                                                                 : value.Value);
                }


                //
                // for master/mirror duality
                //
                protected override Intrinsics.SmuVsRanging /*virtual*/ GetPrimRangingValue()
                {
                        // These raw value getters return the fields as stored, NaN included,
                        // unlike the Get methods above, which secure and qualify them.
                        return _pwv.Ranging;
                }


                protected override Double /*virtual*/ GetPrimStartValue()
                {
                        return _pwv.PulsePeakStart;
                }


                protected override Double /*virtual*/ GetPrimStopValue()
                {
                        return _pwv.PulsePeakStop;
                }


                protected override Double /*virtual*/ GetPrimComplianceValue()
                {
                        return _pwv.Compliance;
                }


                protected override Double /*virtual*/ GetPrimPowerComplianceValue()
                {
                        // Always 0, because _pwv keeps no primary power compliance.
                        return 0;
                }


                protected override Intrinsics.SmuVsRanging /*virtual*/ GetSyncRangingValue()
                {
                        return _wsv.Ranging;
                }


                protected override Double /*virtual*/ GetSyncStartValue()
                {
                        return _wsv.Start;
                }


                protected override Double /*virtual*/ GetSyncStopValue()
                {
                        return _wsv.Stop;
                }


                protected override Double /*virtual*/ GetSyncComplianceValue()
                {
                        return _wsv.Compliance;
                }


                protected override Double /*virtual*/ GetSyncPowerComplianceValue()
                {
                        return _wsv.PowerCompliance;
                }


                //
                // Lead intrinsics
                //
                protected override SmuVBiasIntrinsic /*virtual*/ CreatePrimLeadBias()
                {
                        // The primary lead bias is a step bias at the pulse base, not at the first
                        // peak. SetupIntrinsic derives its compliance from that base and the
                        // primary compliances, using base.PrimTraits rather than the pulsed
                        // traits.
                        SmuVStepBiasIntrinsic primLead = new SmuVStepBiasIntrinsic(PrimSmu);
                        primLead.Source = GetPulseBase();
                        primLead.Compliance = SetupIntrinsic.PredicatePulseBaseICompliance(
                                base.PrimTraits, primLead.Source, GetPrimCompliance(), GetPrimPowerCompliance());

                        return primLead;
                }


                protected override SmuVBiasIntrinsic /*virtual*/ CreateSyncLeadBias()
                {
                        // The sync lead bias starts at the sync start value, with compliance
                        // derived from the sync current and power compliances.
                        SmuVStepBiasIntrinsic syncLead = new SmuVStepBiasIntrinsic(SyncSmu);
                        syncLead.Source = GetSyncStart();
                        syncLead.Compliance = SetupIntrinsic.PredicateCompliance(
                                syncLead.Source, GetSyncCompliance(), GetSyncPowerCompliance());

                        return syncLead;
                }


                /// <summary>
                /// A null value keeps the current secured start. No limit check is made here,
                /// unlike in the primary setters.
                /// </summary>
                private void SetSyncStart(DataModels.IQualifiedDouble value)
                {
                        _wsv.Start = (value == null) ? SecureSyncStart() : value.Value;
                }


                private void SetSyncStop(DataModels.IQualifiedDouble value)
                {
                        _wsv.Stop = (value == null) ? SecureSyncStop() : value.Value;
                }


                /// <summary>
                /// The range must hold every level the pulse reaches, so it is chosen for the
                /// largest magnitude among base, start and stop: base 0, start -3 and stop 5 give
                /// 5. Any exception falls back to the auto-ranging range for GetMaxVsFor(0).
                /// </summary>
                private Intrinsics.SmuVsRange GetPrimSourceRange()
                {
                        try
                        {
                                Double max =
                                        Math.Max(Math.Abs(SecurePrimStart()), Math.Abs(SecurePrimStop()));

                                return PrimTraits.GetVsRange(_pwv.Ranging,
                                                             Math.Max(max, Math.Abs(SecurePrimBase())));
                        }
                        catch
                        {
                                return PrimTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto,
                                                             PrimTraits.GetMaxVsFor(0));
                        }
                }


                /// <summary>
                /// Range for the levels seen at the start point only, that is, the larger magnitude
                /// of base and start.
                /// </summary>
                private Intrinsics.SmuVsRange GetPrimStartRange()
                {
                        try
                        {
                                return PrimTraits.GetVsRange(_pwv.Ranging,
                                                             Math.Max(Math.Abs(SecurePrimBase()),
                                                                      Math.Abs(SecurePrimStart())));
                        }
                        catch
                        {
                                return PrimTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto,
                                                             PrimTraits.GetMaxVsFor(0));
                        }
                }


                private Intrinsics.SmuVsRange GetPrimStopRange()
                {
                        try
                        {
                                return PrimTraits.GetVsRange(_pwv.Ranging,
                                                             Math.Max(Math.Abs(SecurePrimBase()),
                                                                      Math.Abs(SecurePrimStop())));
                        }
                        catch
                        {
                                return PrimTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto,
                                                             PrimTraits.GetMaxVsFor(0));
                        }
                }


                /// <summary>
                /// Sync range for the larger magnitude of start and stop, since the sync channel
                /// has no base.
                /// </summary>
                private Intrinsics.SmuVsRange GetSyncSourceRange()
                {
                        try
                        {
                                return SyncTraits.GetVsRange(_wsv.Ranging,
                                                             Math.Max(Math.Abs(SecureSyncStart()),
                                                                      Math.Abs(SecureSyncStop())));
                        }
                        catch
                        {
                                return SyncTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, SyncTraits.GetMaxVsFor(0));
                        }
                }


                /// <summary>
                /// Range chosen from the secured sync start on its own, with the same auto-ranging
                /// fallback on any exception.
                /// </summary>
                private Intrinsics.SmuVsRange GetSyncStartRange()
                {
                        try
                        {
                                return SyncTraits.GetVsRange(_wsv.Ranging, SecureSyncStart());
                        }
                        catch
                        {
                                return SyncTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, SyncTraits.GetMaxVsFor(0));
                        }
                }


                private Intrinsics.SmuVsRange GetSyncStopRange()
                {
                        try
                        {
                                return SyncTraits.GetVsRange(_wsv.Ranging, SecureSyncStop());
                        }
                        catch
                        {
                                return SyncTraits.GetVsRange(Intrinsics.SmuVsRanging.VsAuto, SyncTraits.GetMaxVsFor(0));
                        }
                }


                /// <summary>
                /// Only an exponential scale derives the step count, from the secured peaks through
                /// CalcSampleCount; with any other scale the stored step is kept.
                /// </summary>
                private void RecalcStep()
                {
                        ExponentialSeries series = _scale as ExponentialSeries;

                        if (series != null)
                        {
                                _pwv.Step = series.CalcSampleCount(SecurePrimStart(), SecurePrimStop());
                        }
                }


                private DataModels.IQualifiedDouble GetPulseBase()
                {
                        return CreateQualifiedDouble(
                                SecurePrimBase(),
                                GetPrimSourceRange().Resolution);
                }


                private void SetPulseBase(DataModels.IQualifiedDouble value)
                {
                        _pwv.PulseBase = VerifyPrimBase((value == null) ? SecurePrimBase() : value.Value);
                }


                /// <summary>
                /// Each Secure method reads one raw field. When it is NaN, the method substitutes
                /// AbsMin of the trait limit at zero and the class default. A set value comes back
                /// unchanged even when out of range, because range checks live in the Verify
                /// methods.
                /// </summary>
                private Double SecurePrimBase()
                {
                        return SecurePrimBase(_pwv.PulseBase, Default.PulseBase);
                }


                private Double SecurePrimStart()
                {
                        return SecurePrimPeak(_pwv.PulsePeakStart, Default.Start);
                }


                private Double SecurePrimStop()
                {
                        return SecurePrimPeak(_pwv.PulsePeakStop, Default.Stop);
                }


                private Double SecurePrimCompliance()
                {
                        return SecurePrimCompliance(_pwv.Compliance, Default.Compliance);
                }


                private Double SecureSyncStart()
                {
                        return SecureSyncSource(_wsv.Start, Default.Start);
                }


                private Double SecureSyncStop()
                {
                        return SecureSyncSource(_wsv.Stop, Default.Stop);
                }


                private Double SecureSyncCompliance()
                {
                        return SecureSyncCompliance(_wsv.Compliance, Default.Compliance);
                }


                private Double SecureSyncPowerCompliance()
                {
                        return SecureSyncPowerCompliance(_wsv.PowerCompliance, Default.PowerCompliance);
                }


                /// <summary>
                /// NaN is the only case substituted; infinities and every other value pass through
                /// as they are.
                /// </summary>
                private Double SecurePrimBase(Double value, Double fallback)
                {
                        return Double.IsNaN(value)
                                       ? AbsMin(PrimTraits.GetMaxVPulseBaseForICompliance(0), fallback)
                                       : value;
                }


                private Double SecurePrimPeak(Double value, Double fallback)
                {
                        return Double.IsNaN(value)
                                       ? AbsMin(PrimTraits.GetMaxVPulsePeakForICompliance(0), fallback)
                                       : value;
                }


                private Double SecurePrimCompliance(Double value, Double fallback)
                {
                        return Double.IsNaN(value)
                                       ? AbsMin(PrimTraits.GetMaxIComplianceForVPulsePeak(0), fallback)
                                       : value;
                }


                private Double SecurePrimPowerCompliance(Double value, Double fallback)
                {
                        return Double.IsNaN(value)
                                       ? AbsMin(PrimTraits.MaxPulsedPower, fallback)
                                       : value;
                }


                //
                // 副メソッド
                //
                private Double SecureSyncSource(Double value, Double fallback)
                {
                        // The sync Secure helpers follow the same rule with limits from the sync
                        // traits.
                        return Double.IsNaN(value)
                                       ? AbsMin(SyncTraits.GetMaxVsFor(0), fallback)
                                       : value;
                }


                private Double SecureSyncCompliance(Double value, Double fallback)
                {
                        return Double.IsNaN(value)
                                       ? AbsMin(SyncTraits.GetMaxIsFor(0), fallback)
                                       : value;
                }


                private Double SecureSyncPowerCompliance(Double value, Double fallback)
                {
                        return Double.IsNaN(value)
                                       ? AbsMin(SyncTraits.MaxPower, fallback)
                                       : value;
                }


                /// <summary>
                /// Symmetric limit check: the magnitude may equal the limit but not exceed it. With
                /// a limit of 10, both -10 and 10 pass, while 10.5 throws with the range -10 to 10.
                /// A NaN passes, because any comparison with NaN is false.
                /// </summary>
                private Double VerifyPrimBase(Double value)
                {
                        Double max = PrimTraits.GetMaxVPulseBaseForICompliance(0);

	                if (Math.Abs(value) > max)
		                throw new SmuVPulseOutOfRangeException(
                                                PrimTraits.Qualifier.Name, -max, max);

	                return value;
                }


                private Double VerifyPrimPeak(Double value)
                {
                        Double max = PrimTraits.GetMaxVPulsePeakForICompliance(0);

	                if (Math.Abs(value) > max)
		                throw new SmuVPulseOutOfRangeException(
                                                PrimTraits.Qualifier.Name, -max, max);

	                return value;
                }


                /// <summary>
                /// The same symmetric check, applied to the peak current compliance against the
                /// limit for a peak of 0.
                /// </summary>
                private Double VerifyPrimCompliance(Double value)
                {
                        Double max = PrimTraits.GetMaxIComplianceForVPulsePeak(0);

	                if (Math.Abs(value) > max)
		                throw new SmuVPulsePeakICmpOutOfRangeException(
                                                PrimTraits.Qualifier.Name, -max, max);

	                return value;
                }


                private Double VerifyPrimPowerCompliance(Double value)
                {
                        return VerifyPowerCompliance(new PulsedSmuTraits(base.PrimTraits), value);
                }


                //
                // 副メソッド
                //
                private Double VerifySyncSource(Double value)
                {
                        // Sync source check; its exception carries only the maximum, not a signed
                        // range.
                        Double max = SyncTraits.GetMaxVsFor(0);

                        if (Math.Abs(value) > max)
                                throw new SmuVSrcOutOfRangeException(SyncTraits.Qualifier.Name, max);

                        return value;
                }


                private Double VerifySyncCompliance(Double value)
                {
                        Double max = SyncTraits.GetMaxIsFor(0);

                        if (Math.Abs(value) > max)
                                throw new SmuICmpOutOfRangeException(SyncTraits.Qualifier.Name, max);

                        return value;
                }


                private Double VerifySyncPowerCompliance(Double value)
                {
                        return VerifyPowerCompliance(SyncTraits, value);
                }


                /// <summary>
                /// The bipolar limit applies only when the base and a peak have opposite signs; a
                /// zero on either side gives a product of 0 and counts as consistent. For example,
                /// base -1 and start 2 give -2, so all three magnitudes must then be within
                /// MaxBipolarPulsedVs. The check reads the fields directly, so Inspect must have
                /// written them first.
                /// </summary>
                private void AssertPrimVPulsePolarityConsistency()
                {
                        if (_pwv.PulseBase * _pwv.PulsePeakStart < 0 || _pwv.PulseBase * _pwv.PulsePeakStop < 0)
                        {
                                Double max = PrimTraits.MaxBipolarPulsedVs;
	
	                        if (Math.Max(Math.Abs(_pwv.PulseBase), Math.Max(Math.Abs(_pwv.PulsePeakStart), Math.Abs(_pwv.PulsePeakStop))) > max)
		                        throw new SmuPulsedVSrcPolarityException(
                                                        PrimTraits.Qualifier.Name, max);
                        }
                }


                /// <summary>
                /// The base voltage must fit the power limit at the present compliance. When it
                /// does not, the exception reports the largest compliance the present base allows,
                /// not the voltage limit.
                /// </summary>
                private void AssertPrimPowerInRangeForBase()
                {
                        Double max = PrimTraits.GetMaxVPulseBaseForICompliance(_pwv.Compliance);

	                if (Math.Abs(_pwv.PulseBase) > max)
	                {
                                Double upperLimit = PrimTraits.GetMaxIComplianceForVPulseBase(_pwv.PulseBase);

		                throw new SmuICmpOutOfPowerRangeException(
                                                PrimTraits.Qualifier.Name, upperLimit);
	                }
                }


                /// <summary>
                /// The compliance must fit both ends of the sweep, so the tighter of the two limits
                /// applies: limits of 0.1 at start and 0.05 at stop allow at most 0.05.
                /// </summary>
                private void AssertPrimPowerInRangeForPeak()
                {
                        Double max = Math.Min(PrimTraits.GetMaxIComplianceForVPulsePeak(_pwv.PulsePeakStart),
                                              PrimTraits.GetMaxIComplianceForVPulsePeak(_pwv.PulsePeakStop));

	                if (Math.Abs(_pwv.Compliance) > max)
                        {
		                throw new SmuVPulsePeakICmpOutOfPowerRangeException(
                                                PrimTraits.Qualifier.Name, -max, max);
	                }
                }


                /// <summary>
                /// A positive power compliance skips this check entirely. Otherwise the sync
                /// compliance must fit the current limit at both the start and stop voltages.
                /// </summary>
                private void AssertSyncPowerInRange()
                {
                        if (_wsv.PowerCompliance > 0)
                                return;

                        Double max = Math.Min(SyncTraits.GetMaxIsFor(_wsv.Start),
                                              SyncTraits.GetMaxIsFor(_wsv.Stop));

                        if (Math.Abs(_wsv.Compliance) > max)
                                throw new SmuICmpOutOfPowerRangeException(SyncTraits.Qualifier.Name, max);
                }


                #region Assertion: LogSweepPolarityConsistency

                /// <summary>
                /// Log sweeps cannot cross or touch zero, so both peaks must share a strict sign:
                /// 0.1 to 10 passes, while 0 to 10 or -1 to 1 throws. Linear modes skip the check,
                /// and the sync channel is checked the same way only when its channel is set.
                /// </summary>
                private void AssertLogSweepPolarityConsistency()
                {
                        if (!(_pwv.Mode is LogSweepMode))
                                return;

                        #region primitive smu

                        if (_pwv.PulsePeakStart * _pwv.PulsePeakStop <= 0)
                                throw new SmuLogSweepPolarityException();

                        #endregion

                        //
                        // 副チャネル
                        //
                        if (SyncSmu.Channel.Equals(Channel.Null))
                                return;

                        #region sync smu

                        if (_wsv.Start * _wsv.Stop <= 0)
                                throw new SmuLogSweepPolarityException();

                        #endregion # sync smu
                }

                #endregion


                /// <summary>
                /// Writes the primary channel and secured values into _pwv itself and returns that
                /// same object, leaving mode, step and ranging as stored. ToCommands and PwvIO call
                /// it so that no NaN value is emitted.
                /// </summary>
                private Pwv FixPwv()
                {
                        _pwv.Channel = PrimSmu.Channel;
                        _pwv.PulseBase = SecurePrimBase();
                        _pwv.PulsePeakStart = SecurePrimStart();
                        _pwv.PulsePeakStop = SecurePrimStop();
                        _pwv.Compliance = SecurePrimCompliance();

                        return _pwv;
                }


                /// <summary>
                /// Sync counterpart that runs even when the sync channel is Channel.Null; in that
                /// case ToCommands leaves _wsv out.
                /// </summary>
                private Wsv FixWsv()
                {
                        _wsv.Channel = SyncSmu.Channel;
                        _wsv.Start = SecureSyncStart();
                        _wsv.Stop = SecureSyncStop();
                        _wsv.Compliance = SecureSyncCompliance();
                        _wsv.PowerCompliance = SecureSyncPowerCompliance();

                        return _wsv;
                }

                #endregion
        }
}
