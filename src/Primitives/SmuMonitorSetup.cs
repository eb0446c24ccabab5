/*
 * Abstract base for a setup that monitors one SMU. It holds the SMU descriptor and a cached Smu
 * handle, and leaves ADC type, measurement storage and datum decoding to derived types. ADC type
 * and measurement each appear twice: as typed properties and as code forms (an int code, a
 * string). The code forms are the ones not excluded from XML serialization, and both forms go
 * through the same abstract accessors. The available measurements are meant to come from the SMU
 * traits' monitorable modes, but MeasurementTypes maps every mode and every string to one
 * Compliance Side descriptor.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using static Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Cmm;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("SmuMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class SmuMonitorSetup : Setup, ISmuMonitorSetup
    {
        /// <summary>
        /// smu is a cache that stays null until GetSmu, Preset or the SmuDscr setter fills it.
        /// </summary>
        private SmuDescriptor smuDscr; private Smu smu;

        [XmlIgnore]
        public abstract string DatumName { get; }

        public abstract SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection);

        public abstract SmuMonitorSetup CloneForPulsed();

        protected abstract AdcType GetAdcType(); protected abstract void SetAdcType(IAdcType value);

        protected abstract AdcTypeSet GetAdcTypes();

        protected abstract Modes GetComplianceSideCmmMode();

        protected abstract IDescriptor SecureMeasurement(); protected abstract void SetMeasurement(IDescriptor value);

        /// <summary>
        /// Gives derived types a parameterless path, as XML serialization needs, using a null
        /// context and a virtual SMU descriptor.
        /// </summary>
        public SmuMonitorSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public SmuMonitorSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            this.smuDscr = Verify.NotNull(smuDscr);

            // Resolving is deferred, so creating the setup does not call SecureSmu.
            this.smu = null;
        }

        protected SmuMonitorSetup(SmuMonitorSetup x)
            : base(x)
        {
            this.smuDscr = x.smuDscr.Clone();

            // The descriptor is cloned, but the resolved Smu reference is shared with the source.
            this.smu = x.smu;
        }

        public SmuDescriptor SmuDscr
        {
            get
            {
                return this.smuDscr;
            }
            set
            {
                // The descriptor is checked and stored first, and then resolved at once, so the
                // cached Smu never lags behind a new descriptor.
                this.smu = SecureSmu(this.smuDscr = Verify.NotNull(value));
            }
        }

        [XmlIgnore]
        public Smu Smu
        {
            get
            {
                return GetSmu();
            }
        }

        [XmlIgnore]
        IAdcType ISmuMonitorSetup.AdcType
        {
            get
            {
                return GetAdcType();
            }
            set
            {
                SetAdcType(value);
            }
        }

        [XmlIgnore]
        public AdcType AdcType
        {
            get
            {
                return GetAdcType();
            }
            set
            {
                SetAdcType(value);
            }
        }

        public int AdcTypeCode
        {
            get
            {
                return GetAdcType().Code;
            }
            set
            {
                // The integer is converted back through AdcType.Decode before reaching the same
                // setter as the typed property.
                SetAdcType(AdcType.Decode(value));
            }
        }

        IAdcTypeSet ISmuMonitorSetup.AdcTypes
        {
            get
            {
                return GetAdcTypes();
            }
        }

        [XmlIgnore]
        public virtual IDescriptor Measurement
        {
            get
            {
                return SecureMeasurement();
            }
            set
            {
                SetMeasurement(value);
            }
        }

        public string MeasurementCode
        {
            get
            {
                return SecureMeasurement().ToString();
            }
            set
            {
                // MeasurementTypes.Decode ignores the string, so any serialized value restores
                // Compliance Side.
                SetMeasurement(MeasurementTypes.Decode(value));
            }
        }

        [XmlIgnore]
        public IDescriptorSet Measurements
        {
            get
            {
                return GetMeasurements();
            }
        }

        public virtual bool Mutable
        {
            get
            {
                // Defaults to true; derived types can override it to report that the setup cannot
                // be changed.
                return true;
            }
        }

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);

            Preset();
        }

        public virtual void Inspect()
        {
        }

        protected Smu GetSmu()
        {
            // Resolves on first use and reuses the cached value afterward.
            return this.smu != null ? this.smu : (this.smu = SecureSmu(this.smuDscr));
        }

        private void Preset()
        {
            this.smu = SecureSmu(this.smuDscr);
        }

        /// <summary>
        /// The argument is ignored; every descriptor maps to the compliance-side mode that the
        /// derived type supplies.
        /// </summary>
        protected Modes DecodeToCmmMode(IDescriptor value)
        {
            return GetComplianceSideCmmMode();
        }

        protected Modes GetDefaultMonitorable()
        {
            return this.GetSmu().Traits.GetDefaultMonitorable();
        }

        protected ISet<Modes> GetMonitorables()
        {
            return this.GetSmu().Traits.GetMonitorables();
        }

        protected IDescriptor SecureMeasurement(Modes mode)
        {
            // Chooses the compliance-side mode when the given mode is not monitorable. Because
            // Encode ignores its mode, the result is Compliance Side in either case.
            return MeasurementTypes.Encode(GetMonitorables().Contains(mode) ? mode : GetComplianceSideCmmMode());
        }

        private IDescriptorSet GetMeasurements()
        {
            return MeasurementTypes.Convert(GetMonitorables());
        }

        protected static AdcType DefaultAdcTypeFor(SmuQualifier qualifier)
        {
            // Builds an SMU from the qualifier only to read its traits, and prefers HrAdc when it
            // is supported, otherwise HsAdc.
            return CreateSmu(qualifier).Traits.GetAdcTypes().Contains(AdcType.HrAdc) ? AdcType.HrAdc : AdcType.HsAdc;
        }

        public class MeasurementTypes
        {
            public static readonly IDescriptor ComplianceSide = new Descriptor("Compliance Side");

            /// <summary>
            /// The modes are not read; the result always holds only Compliance Side.
            /// </summary>
            public static IDescriptorSet Convert(ISet<Modes> modes)
            {
                var selection = new DescriptorSet(); selection.Add(ComplianceSide);

                return selection;
            }

            public static IDescriptor Encode(Modes mode)
            {
                return ComplianceSide;
            }

            public static IDescriptor Decode(string value)
            {
                return ComplianceSide;
            }
        }
    }
}
