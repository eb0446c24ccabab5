using System;
using System.Xml.Serialization;

using Agilent.B1500.Nls;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Represents a setup for a channel expected to output a pulse voltage but not to be measured.
    /// </summary>
    [XmlRoot("SmuVPulseChannelSetup", Namespace = PrimitivesDefaults.XmlNamespace)]
    public class
    SmuVPulseChannelSetup
    : SmuPulseChannelSetup
    , ISmuVPulseChannelSetup
    {
        //
        // Constructor
        //
        #region SmuVPulseChannelSetup
        /// <summary>
        /// Constructs objects with default setups.
        /// </summary>
        public
        SmuVPulseChannelSetup()
        :
        this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }
        /// <summary>
        /// Constructs objects with default setups.
        /// </summary>
        ///
        /// <param name="context">
        /// A setup context that governs and allows to build setup consistency among models.
        /// </param>
        public
        SmuVPulseChannelSetup(ISetupContext context, SmuDescriptor smuDscr)
        : base(context, smuDscr)
        {
            // The setup stays unassociated until Associate is called. Until then pulse-base reads
            // return 0.0 and writes are dropped.
            vPulse = null;
        }
        #endregion

        //
        // Copy constructor
        //
        #region SmuVPulseChannelSetup (copy)
        /// <summary>
        /// Copy constructor.
        /// </summary>
        protected
        SmuVPulseChannelSetup(SmuVPulseChannelSetup x)
        : base(x)
        {
            // The association is deliberately not copied, so the copy never drives the original's
            // intrinsic. Whoever copies must call Associate on the copy.
            vPulse = null;  // The copier should reassociate.
        }
        #endregion

        //
        // Properties
        //
        #region PulseBases
        /// <summary>
        /// Gets the typical pulse-base voltages.
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble[]
        PulseBases
        {
            get
            {
                // The typical bases come from the SMU traits, not from the associated model.
                return GetSmu().Traits.GetTypicalVPulseBases();
            }
        }
        #endregion

        //
        // Coimplementation of ICloneable
        //
        #region ICloneable Members
        public override object
        Clone()
        {
            return new SmuVPulseChannelSetup(this);
        }
        #endregion

        //
        // Extensions
        //
        #region Associate
        /// <summary>
        /// Associates a voltage source model that sets up voltage outputs.
        /// </summary>
        public void
        Associate(ISmuVPulseIntrinsic vPulse)
        {
            Throw.ForNull(vPulse);
            // A later Associate replaces the earlier model. From then on, all pulse-base reads and
            // writes go to the new one.
            this.vPulse = vPulse;
        }
        #endregion

        #region GetPulseBase
        /// <summary>
        /// Gets the least voltage value to be generated while pulsing.
        /// </summary>
        ///
        /// <returns>
        /// Returns the pulse-base of the associated model.
        /// If any object for the setup is not associated, returns the default pulse-base.
        /// </returns>
        protected override IQualifiedDouble
        GetPulseBase()
        {
            // An unassociated setup reports a pulse base of 0.0 with resolution 0.0.
            return vPulse == null
            ? SetupIntrinsic.CreateQualifiedDouble(0.0, 0.0, false)
            : vPulse.PulseBase;
        }
        #endregion
        #region SetPulseBase
        /// <summary>
        /// Sets the least voltage value to be generated while pulsing.
        /// </summary>
        ///
        /// <param name="value">
        /// A base voltage of pulsing. It is ignored while the setup is unassociated.
        /// </param>
        protected override void
        SetPulseBase(IQualifiedDouble value)
        {
            // While unassociated, the value is discarded with no error.
            if (vPulse != null) vPulse.PulseBase = value;
        }
        #endregion

        //
        // Internal implementation
        //
        #region Internal data
        private ISmuVPulseIntrinsic vPulse;
        #endregion
    }
}
