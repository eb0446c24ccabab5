/*
 * Keeps a collection of one kind of multi-purpose SMU unit and the fixed capability tables that
 * describe that unit's ranges and limits. MpSmu9ACollection is a thin wrapper around an
 * MpSmu9ACollectionCore; each constructor and ToCore clone the core, so a caller never shares the
 * wrapper's live list, while GetCore hands the live core to the base class. Units enter through
 * the two Collect overloads, which reject a wrong model or a slot that is already taken.
 * MpSmu9ATraits holds only static tables, filled once per type, plus one per-instance flag; its
 * methods return those tables or pass them to search helpers inherited from UniformSmuTraits.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using ChannelUnit = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ChannelUnit;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using IMpSmuCollection = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.IMpSmuCollection;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Wrapper whose unit list lives entirely in the core field; the base class reaches it through
    /// GetCore.
    /// </summary>
    public class MpSmu9ACollection : ChannelUnitCollection, IChannelUnitCollectable, IMpSmuCollection
    {
        /// <summary>
        /// Owned by this instance; nothing outside can hold a reference to it, because every path
        /// that takes or returns a core clones it.
        /// </summary>
        private MpSmu9ACollectionCore core;

        public MpSmu9ACollection()
        {
            this.core = new MpSmu9ACollectionCore();
        }

        /// <summary>
        /// Clones the given core after the null check, so later changes to the caller's core do not
        /// show up here, and the reverse.
        /// </summary>
        public MpSmu9ACollection(MpSmu9ACollectionCore core)
        {
            this.core = (MpSmu9ACollectionCore)Verify.NotNull(core).Clone();
        }

        /// <summary>
        /// Copy constructor used by Clone; the core is cloned as well, so the copy and the original
        /// can be collected into independently.
        /// </summary>
        protected MpSmu9ACollection(MpSmu9ACollection x)
            : base(x)
        {
            this.core = (MpSmu9ACollectionCore)x.core.Clone();
        }

        /// <summary>
        /// Explicit interface indexer returning the same element as the typed indexer, seen through
        /// the IMpSmu interface.
        /// </summary>
        IMpSmu IMpSmuCollection.this[int index]
        {
            get { return this.core[index]; }
        }

        public MpSmu9A this[int index]
        {
            get { return this.core[index]; }
        }

        public override object Clone()
        {
            return new MpSmu9ACollection(this);
        }

        /// <summary>
        /// Returns a clone, so edits to the result do not reach this collection; to add units, use
        /// Collect.
        /// </summary>
        public MpSmu9ACollectionCore ToCore()
        {
            return (MpSmu9ACollectionCore)this.core.Clone();
        }

        /// <summary>
        /// Explicit interface form that returns the typed array as ChannelUnit[], relying on array
        /// covariance.
        /// </summary>
        ChannelUnit[] IChannelUnitCollectable.ToArray()
        {
            return this.ToArray();
        }

        public MpSmu9A[] ToArray()
        {
            return this.core.ToArray();
        }

        /// <summary>
        /// Adds a new unit for the slot only when the reported model matches the one this
        /// collection accepts and no existing unit holds that slot; returns true only when it adds.
        /// For example, a second call with the same slot returns false and leaves the collection
        /// unchanged.
        /// </summary>
        public bool Collect(Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.ModuleSlot slot, UntQR untQR)
        {
            try
            {
                // The model check runs first. Because of short-circuit evaluation, IndexOf is
                // skipped when the model does not match.
                if (untQR.Model != "E5291A" || this.core.IndexOf(slot) >= 0) 
                {
                    return false;
                }

                // The new unit takes its revision from the same query result that passed the model
                // check.
                this.core.Add(new MpSmu9A(slot, untQR.Revision));
                return true;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Adds an existing unit unless its slot is already taken. Duplicates are detected by slot
        /// alone, not by object identity, so two different units with the same slot cannot both be
        /// added.
        /// </summary>
        public bool Collect(MpSmu9A mpSmu)
        {
            try
            {
                // A null mpSmu throws here when Slot is read, and the catch below turns that into
                // ArgumentNullException.
                if (this.core.IndexOf(mpSmu.Slot) >= 0)
                {
                    return false;
                }

                this.core.Add(mpSmu);
                return true;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Returns the live core rather than a copy, so the base class can read and change this
        /// collection's contents directly.
        /// </summary>
        protected override ChannelUnitCollectionCore GetCore()
        {
            return this.core;
        }
    }

    /// <summary>
    /// Typed list of MpSmu9A units. The XmlRoot attribute and the public read-write MpSmu9As
    /// property give XmlSerializer a form it can read and write.
    /// </summary>
    [XmlRoot("MpSmu9ACollectionCore", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class MpSmu9ACollectionCore : ChannelUnitCollectionCore
    {
        public MpSmu9ACollectionCore()
        {
        }

        protected MpSmu9ACollectionCore(MpSmu9ACollectionCore x)
            : base(x)
        {
        }

        /// <summary>
        /// The getter returns a fresh typed array. The setter replaces the whole contents.
        /// </summary>
        public MpSmu9A[] MpSmu9As
        {
            get { return this.ToArray(); }
            set
            {
                // Runs before Clear, so if the check throws on a null or duplicate entry, the
                // current contents are left as they were.
                VerifyNoNullNoDup(value);

                this.Clear();
                this.AddRange(value);
            }
        }

        /// <summary>
        /// Casts the base element to MpSmu9A. This holds as long as units are added only through
        /// the typed Add and the MpSmu9As setter.
        /// </summary>
        public MpSmu9A this[int index]
        {
            get { return (MpSmu9A)base[index]; }
        }

        public override object Clone()
        {
            return new MpSmu9ACollectionCore(this);
        }

        /// <summary>
        /// Asks the base for an array of element type MpSmu9A, so the cast to MpSmu9A[] matches the
        /// runtime array type.
        /// </summary>
        public MpSmu9A[] ToArray()
        {
            return (MpSmu9A[])this.ToArray(typeof(MpSmu9A));
        }

        /// <summary>
        /// Narrows the parameter type so callers of this overload can add only MpSmu9A units.
        /// </summary>
        public void Add(MpSmu9A unit)
        {
            base.Add(unit);
        }
    }

    /// <summary>
    /// Fixed capability data for this SMU type. Everything except hiSpeedFlag is static and shared
    /// by every instance, so instances differ only in that flag.
    /// </summary>
    public class MpSmu9ATraits : UniformSmuTraits
    {
        private static readonly MpSmuQualifier qualifier = new MpSmuQualifier();
        /// <summary>
        /// Autoranging choices offered for current sourcing: full auto plus one limited-auto entry
        /// per current range, from 100nA to 200mA.
        /// </summary>
        private static readonly SmuIsRangingSet isRangings =
            new SmuIsRangingSet(
                new SmuIsRanging[]
                {
                    SmuIsRanging.IsAuto,
                    SmuIsRanging.Is100nALimitedAuto,
                    SmuIsRanging.Is1uALimitedAuto,
                    SmuIsRanging.Is10uALimitedAuto,
                    SmuIsRanging.Is100uALimitedAuto,
                    SmuIsRanging.Is1mALimitedAuto,
                    SmuIsRanging.Is10mALimitedAuto,
                    SmuIsRanging.Is100mALimitedAuto,
                    SmuIsRanging.Is200mALimitedAuto,
                });
        /// <summary>
        /// Resolution table that CreateAutoRangingIsValue uses to qualify current source values. It
        /// covers the same eight ranges that isRangeMap targets.
        /// </summary>
        private static readonly Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ResolutionTable isResolutionTable =
            CreateResolutionTable(
                new[] {
                    SmuIsRange.Is100nA,
                    SmuIsRange.Is1uA,
                    SmuIsRange.Is10uA,
                    SmuIsRange.Is100uA,
                    SmuIsRange.Is1mA,
                    SmuIsRange.Is10mA,
                    SmuIsRange.Is100mAMax,
                    SmuIsRange.Is200mAMax,
                });
        /// <summary>
        /// Holds the same entries as isRangings, so pulsed and DC current sourcing offer identical
        /// choices unless one of the two lists is edited.
        /// </summary>
        private static readonly SmuIsRangingSet pulsedIsRangings =
            new SmuIsRangingSet(
                new SmuIsRanging[]
                {
                    SmuIsRanging.IsAuto,
                    SmuIsRanging.Is100nALimitedAuto,
                    SmuIsRanging.Is1uALimitedAuto,
                    SmuIsRanging.Is10uALimitedAuto,
                    SmuIsRanging.Is100uALimitedAuto,
                    SmuIsRanging.Is1mALimitedAuto,
                    SmuIsRanging.Is10mALimitedAuto,
                    SmuIsRanging.Is100mALimitedAuto,
                    SmuIsRanging.Is200mALimitedAuto,
                });
        /// <summary>
        /// Same ranges as isResolutionTable, used by CreateAutoRangingPulsedIsValue.
        /// </summary>
        private static readonly Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ResolutionTable pulsedIsResolutionTable =
            CreateResolutionTable(
                new[] {
                    SmuIsRange.Is100nA,
                    SmuIsRange.Is1uA,
                    SmuIsRange.Is10uA,
                    SmuIsRange.Is100uA,
                    SmuIsRange.Is1mA,
                    SmuIsRange.Is10mA,
                    SmuIsRange.Is100mAMax,
                    SmuIsRange.Is200mAMax,
                });
        /// <summary>
        /// Voltage source autoranging: full auto plus limited auto at each of the four voltage
        /// ranges listed in vsRangeMap.
        /// </summary>
        private static readonly SmuVsRangingSet vsRangings =
            new SmuVsRangingSet(
                new SmuVsRanging[]
                {
                    SmuVsRanging.VsAuto,
                    SmuVsRanging.Vs2VLimitedAuto,
                    SmuVsRanging.Vs20VLimitedAuto,
                    SmuVsRanging.Vs40VLimitedAuto,
                    SmuVsRanging.Vs100VLimitedAuto,
                });
        private static readonly Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ResolutionTable vsResolutionTable =
            CreateResolutionTable(
                new[] {
                    SmuVsRange.Vs2V,
                    SmuVsRange.Vs20V,
                    SmuVsRange.Vs40V,
                    SmuVsRange.Vs100V,
                });
        /// <summary>
        /// Current measurement rangings. Unlike the source sets, these include a fixed variant for
        /// every range as well as the limited-auto ones.
        /// </summary>
        private static readonly SmuImRangingSet imRangings =
            new SmuImRangingSet(
                new SmuImRanging[]
                {
                    SmuImRanging.ImAuto,
                    SmuImRanging.Im100nALimitedAuto,
                    SmuImRanging.Im1uALimitedAuto,
                    SmuImRanging.Im10uALimitedAuto,
                    SmuImRanging.Im100uALimitedAuto,
                    SmuImRanging.Im1mALimitedAuto,
                    SmuImRanging.Im10mALimitedAuto,
                    SmuImRanging.Im100mALimitedAuto,
                    SmuImRanging.Im200mALimitedAuto,
                    SmuImRanging.Im100nAFixed,
                    SmuImRanging.Im1uAFixed,
                    SmuImRanging.Im10uAFixed,
                    SmuImRanging.Im100uAFixed,
                    SmuImRanging.Im1mAFixed,
                    SmuImRanging.Im10mAFixed,
                    SmuImRanging.Im100mAFixed,
                    SmuImRanging.Im200mAFixed,
                });
        /// <summary>
        /// Voltage measurement rangings, with limited-auto and fixed entries for each of the four
        /// voltage ranges.
        /// </summary>
        private static readonly SmuVmRangingSet vmRangings =
            new SmuVmRangingSet(
                new SmuVmRanging[]
                {
                    SmuVmRanging.VmAuto,
                    SmuVmRanging.Vm2VLimitedAuto,
                    SmuVmRanging.Vm20VLimitedAuto,
                    SmuVmRanging.Vm40VLimitedAuto,
                    SmuVmRanging.Vm100VLimitedAuto,
                    SmuVmRanging.Vm2VFixed,
                    SmuVmRanging.Vm20VFixed,
                    SmuVmRanging.Vm40VFixed,
                    SmuVmRanging.Vm100VFixed,
                });
        /// <summary>
        /// Maps each limited-auto current ranging to its range. IsAuto has no entry; GetIsRange and
        /// GetPulsedIsRange both search this one map, and GetImFixedRanging reuses it.
        /// </summary>
        private static readonly SmuTraits.IsPair[] isRangeMap =
            new SmuTraits.IsPair[]
            {
                new SmuTraits.IsPair(SmuIsRanging.Is100nALimitedAuto, SmuIsRange.Is100nA),
                new SmuTraits.IsPair(SmuIsRanging.Is1uALimitedAuto, SmuIsRange.Is1uA),
                new SmuTraits.IsPair(SmuIsRanging.Is10uALimitedAuto, SmuIsRange.Is10uA),
                new SmuTraits.IsPair(SmuIsRanging.Is100uALimitedAuto, SmuIsRange.Is100uA),
                new SmuTraits.IsPair(SmuIsRanging.Is1mALimitedAuto, SmuIsRange.Is1mA),
                new SmuTraits.IsPair(SmuIsRanging.Is10mALimitedAuto, SmuIsRange.Is10mA),
                new SmuTraits.IsPair(SmuIsRanging.Is100mALimitedAuto, SmuIsRange.Is100mAMax),
                new SmuTraits.IsPair(SmuIsRanging.Is200mALimitedAuto, SmuIsRange.Is200mAMax),
            };
        /// <summary>
        /// Maps each limited-auto voltage ranging to its range. VsAuto has no entry; GetVsRange and
        /// GetVmFixedRanging both search this map.
        /// </summary>
        private static readonly SmuTraits.VsPair[] vsRangeMap =
            new SmuTraits.VsPair[]
            {
                new SmuTraits.VsPair(SmuVsRanging.Vs2VLimitedAuto, SmuVsRange.Vs2V),
                new SmuTraits.VsPair(SmuVsRanging.Vs20VLimitedAuto, SmuVsRange.Vs20V),
                new SmuTraits.VsPair(SmuVsRanging.Vs40VLimitedAuto, SmuVsRange.Vs40V),
                new SmuTraits.VsPair(SmuVsRanging.Vs100VLimitedAuto, SmuVsRange.Vs100V),
            };
        /// <summary>
        /// Four pairs in ascending order of the first value, with the second value never
        /// increasing. GetMaxVsFor and GetMaxIsFor both search this same table, from opposite
        /// sides.
        /// </summary>
        private static readonly SmuTraits.PowerRange[] powerRanges =
            new SmuTraits.PowerRange[]
            {
                new SmuTraits.PowerRange(2, 0.200),
                new SmuTraits.PowerRange(20, 0.200),
                new SmuTraits.PowerRange(40, 0.050),
                new SmuTraits.PowerRange(100, 0.020),
            };
        /// <summary>
        /// These five arrays are assigned only in the static constructor. The getters below return
        /// the arrays themselves, so every caller shares one instance of each.
        /// </summary>
        private static readonly Agilent.B1500.DataModels.IQualifiedDouble[] typicalISources;
        private static readonly Agilent.B1500.DataModels.IQualifiedDouble[] typicalVSources;
        private static readonly Agilent.B1500.DataModels.IQualifiedDouble[] typicalICompliances;
        private static readonly Agilent.B1500.DataModels.IQualifiedDouble[] typicalVCompliances;
        private static readonly Agilent.B1500.DataModels.IQualifiedDouble[] typicalPowerCompliances;
        /// <summary>
        /// The only per-instance state in this class. It is set through HiSpeedFlag and has no
        /// getter.
        /// </summary>
        private bool hiSpeedFlag;

        /// <summary>
        /// Runs once per type, after the static field initializers above, which are evaluated first
        /// in textual order.
        /// </summary>
        static MpSmu9ATraits()
        {
            // Decade steps from -100E-3 to 100E-3, symmetric around zero, 13 entries.
            typicalISources =
                new Agilent.B1500.DataModels.IQualifiedDouble[]
                {
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-100E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-10E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-1E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-100E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-10E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-1E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(0),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(10E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(10E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100E-3),
                };
            // Decade steps from -100 to 100, symmetric around zero, 9 entries.
            typicalVSources =
                new Agilent.B1500.DataModels.IQualifiedDouble[]
                {
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-100),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-10),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-1),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(-100E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(0),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(10),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100),
                };
            // Compliances are non-negative: zero, then decade steps up to 100E-3.
            typicalICompliances =
                new Agilent.B1500.DataModels.IQualifiedDouble[]
                {
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(0),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(10E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100E-6),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(10E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100E-3),
                };
            typicalVCompliances =
                new Agilent.B1500.DataModels.IQualifiedDouble[]
                {
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(0),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(10),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100),
                };
            // The first entry is the "off" value from CreatePowerComplianceOff; the rest rise from
            // 1E-3 to 2.
            typicalPowerCompliances =
                new Agilent.B1500.DataModels.IQualifiedDouble[]
                {
                    CreatePowerComplianceOff(),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(10E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(100E-3),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(1),
                    new Agilent.B1500.DataModels.FullScaleQualifiedDouble(2),
                };
        }

        public override SmuQualifier Qualifier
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

        /// <summary>
        /// Fixed for this type; it does not depend on the power range table or on hiSpeedFlag.
        /// </summary>
        public override double MaxPower
        {
            get { return 4; }
        }

        public override double PowerResolution
        {
            get { return 1E-3; }
        }

        public override bool PowerComplianceApplicable
        {
            get { return true; }
        }

        public override SmuPulseTimingTraits PulseTiming
        {
            get { return SmuPulseTimingTraits.AfSmu; }
        }

        /// <summary>
        /// Write-only property; the stored value is never read anywhere in this class.
        /// </summary>
        public bool HiSpeedFlag
        {
            set { this.hiSpeedFlag = value; }
        }

        /// <summary>
        /// Searches isRangings and isRangeMap for the given ranging and source value. Pulsed
        /// sourcing uses the same map below, with its own ranging set.
        /// </summary>
        public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(isRangings, ranging, source, isRangeMap);
        }

        public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
        {
            return SearchIsRange(pulsedIsRangings, ranging, source, isRangeMap);
        }

        public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
        {
            return SearchVsRange(vsRangings, ranging, source, vsRangeMap);
        }

        /// <summary>
        /// Looks up powerRanges by source current. GetMaxIsFor searches the same table by source
        /// voltage.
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
        /// Wraps the value with the DC current resolution table. The pulsed and voltage variants
        /// below differ only in the table they pass.
        /// </summary>
        public override Agilent.B1500.DataModels.IQualifiedDouble CreateAutoRangingIsValue(double value)
        {
            return new Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ResolutionRangingQualifiedDouble(isResolutionTable, value);
        }

        public override Agilent.B1500.DataModels.IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
        {
            return new Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ResolutionRangingQualifiedDouble(pulsedIsResolutionTable, value);
        }

        public override Agilent.B1500.DataModels.IQualifiedDouble CreateAutoRangingVsValue(double value)
        {
            return new Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ResolutionRangingQualifiedDouble(vsResolutionTable, value);
        }

        /// <summary>
        /// Returns the shared static array, not a copy, so changing an element would affect every
        /// caller.
        /// </summary>
        public override Agilent.B1500.DataModels.IQualifiedDouble[] GetTypicalISources()
        {
            return typicalISources;
        }

        public override Agilent.B1500.DataModels.IQualifiedDouble[] GetTypicalVCompliances()
        {
            return typicalVCompliances;
        }

        public override Agilent.B1500.DataModels.IQualifiedDouble[] GetTypicalVSources()
        {
            return typicalVSources;
        }

        public override Agilent.B1500.DataModels.IQualifiedDouble[] GetTypicalICompliances()
        {
            return typicalICompliances;
        }

        public override Agilent.B1500.DataModels.IQualifiedDouble[] GetTypicalPowerCompliances()
        {
            return typicalPowerCompliances;
        }

        /// <summary>
        /// This type reports a single ADC type set.
        /// </summary>
        public override Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.AdcTypeSet GetAdcTypes()
        {
            return AdcType.HsAdcSingleton;
        }

        /// <summary>
        /// Monitorable modes are limited to the single-side set, and ComplianceSide is the default
        /// from that set.
        /// </summary>
        public override Agilent.B1500.DataModels.ISet<Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Cmm.Modes> GetMonitorables()
        {
            return Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Cmm.SingleSideModes;
        }

        public override Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Cmm.Modes GetDefaultMonitorable()
        {
            return Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Cmm.Modes.ComplianceSide;
        }

        /// <summary>
        /// Default current measurement ranging; it is one of the entries in imRangings.
        /// </summary>
        public override SmuImRanging GetDefaultImRanging()
        {
            return SmuImRanging.Im100nALimitedAuto;
        }

        /// <summary>
        /// Offers the full switch set for the series resistor, while the pulse filter defaults to
        /// On.
        /// </summary>
        public override Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.SwitchSet GetSeriesResistorSwitches()
        {
            return Switch.Set;
        }

        public override Switch GetDefaultPulseFilterSwitch()
        {
            return Switch.On;
        }

        /// <summary>
        /// Derives the fixed measurement ranging from the source current through isRangeMap,
        /// passing false for the helper's last argument.
        /// </summary>
        public override SmuImRanging GetImFixedRanging(double source)
        {
            return SearchImFixedRanging(isRangeMap, source, false);
        }
        /// <summary>
        /// Voltage counterpart, derived through vsRangeMap. The helper takes no extra flag here.
        /// </summary>
        public override SmuVmRanging GetVmFixedRanging(double source)
        {
            return SearchVmFixedRanging(vsRangeMap, source);
        }
    }
}
