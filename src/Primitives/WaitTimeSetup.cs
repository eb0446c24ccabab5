/*
 * Holds two wait-time settings, a Wat of type Src and a Wat of type Mon, and writes both to the
 * control unit when SetUp runs. Coefficient and offset setters range-check the value and store it
 * on the matching Wat. SourceIO and MonitorIO copy whole Wat objects in and out, so a Wat a caller
 * holds is not the one the setup holds. Clone goes through the copy constructor, which clones both
 * Wat objects.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

using Verify = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Verifier;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// XML serialization reads and writes this root element name and namespace, so saved setups
    /// only load back while both strings stay the same.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("WaitTimeSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class WaitTimeSetup : Setup, IWaitTimeSetup
    {
        private Wat source;
        private Wat monitor;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one supplies a NullSetupContext as
        /// the context.
        /// </summary>
        public WaitTimeSetup()
            : this(new NullSetupContext()) { }

        public WaitTimeSetup(ISetupContext context)
            : base(context)
        {
            // Each Wat gets its type at creation. The property setters below force the same types
            // again, so Src and Mon stay attached to the right field.
            this.source = new Wat();
            this.source.Type = Wat.Types.Src;
            this.monitor = new Wat();
            this.monitor.Type = Wat.Types.Mon;
        }

        public WaitTimeSetup(WaitTimeSetup x)
            : base(x)
        {
            // Cloning both Wat objects keeps the copy from holding the same instances as x.
            this.source = (Wat)x.source.Clone();
            this.monitor = (Wat)x.monitor.Clone();
        }

        public Wat SourceIO
        {
            get
            {
                // Returns a clone, so changes to the returned Wat reach this setup only if it is
                // assigned back.
                return (Wat)source.Clone();
            }
            set
            {
                // The value passes through Verify.NotNull and is cloned. Its type is then forced
                // to Src, so a Wat of the other type assigned here still becomes the source
                // setting.
                source = (Wat)Verify.NotNull(value).Clone();
                source.Type = Wat.Types.Src;
            }
        }

        public Wat MonitorIO
        {
            get
            {
                return (Wat)monitor.Clone();
            }
            set
            {
                // Same copy rule as SourceIO; the type is forced to Mon.
                monitor = (Wat)Verify.NotNull(value).Clone();
                monitor.Type = Wat.Types.Mon;
            }
        }

        /// <summary>
        /// Left out of XML; the coefficient is stored on the Wat that SourceIO exposes.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble SourceCoeff
        {
            get { return source.Coeff; }
            set 
            {
                // Null is stored without a check. Any other value must lie strictly between -0.1
                // and 10.1, so 10.05 is kept while 10.1 throws. The exception is given the bounds
                // 0 and 10.
                if (value != null && !InCoeffRange(value.Value))
                {
                    throw new WaitTimeSourceCoeffOutOfRangeException(0d, 10d);
                }
                source.Coeff = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble SourceOffset
        {
            get { return source.Offset; }
            set 
            {
                // Null skips the check. Otherwise 1.00005 is kept and 1.0001 throws, with the
                // exception given the bounds 0 and 1.
                if (value != null && !InOffsetRange(value.Value))
                {
                    throw new WaitTimeSourceOffsetOutOfRangeException(0d, 1d);
                }
                source.Offset = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual IDescriptor SourceStat
        {
            // Always reports Switch.On and ignores assigned values, so this property cannot switch
            // the source wait time off.
            get { return Switch.On; }
            set { }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IDescriptorSet SourceStats
        {
            // Set of Switch descriptors offered next to SourceStat.
            get { return Switch.Set; }
        }


        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble MonitorCoeff
        {
            get { return monitor.Coeff; }
            set
            {
                // Same bounds as SourceCoeff: null skips the check, and values outside -0.1 to
                // 10.1 (exclusive) throw.
                if (value != null && !InCoeffRange(value.Value))
                {
                    throw new WaitTimeMonitorCoeffOutOfRangeException(0d, 10d);
                }
                monitor.Coeff = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble MonitorOffset
        {
            get { return monitor.Offset; }
            set
            {
                // Same bounds as SourceOffset: values outside -0.0001 to 1.0001 (exclusive) throw.
                if (value != null && !InOffsetRange(value.Value))
                {
                    throw new WaitTimeMonitorOffsetOutOfRangeException(0d, 1d);
                }
                monitor.Offset = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual IDescriptor MonitorStat
        {
            // Always On; assigned values are dropped, as for SourceStat.
            get { return Switch.On; }
            set { }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IDescriptorSet MonitorStats
        {
            get { return Switch.Set; }
        }


        public override object Clone()
        {
            return new WaitTimeSetup(this);
        }

        public override void SetUp() 
        {
            // Writes the source setting before the monitor setting, each Wat sent as a command
            // through the context's control unit.
            Context.Cuio.Write(source);
            Context.Cuio.Write(monitor);
        }

        /// <summary>
        /// True only strictly between -0.1 and 10.1, a margin of 0.1 around 0 to 10. NaN fails both
        /// comparisons and is rejected.
        /// </summary>
        private static bool InCoeffRange(double value)
        {
            return value > -0.1 && value < 10.1;
        }

        /// <summary>
        /// True only strictly between -0.0001 and 1.0001, a margin of 0.0001 around 0 to 1. NaN is
        /// rejected.
        /// </summary>
        private static bool InOffsetRange(double value)
        {
            return value > -0.0001 && value < 1.0001;
        }
    }
}
