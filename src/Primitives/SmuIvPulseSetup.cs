using System;
using System.Xml.Serialization;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    /// <summary>
	/// Represents a configuration, trigger and timing for a pulse generator which is associated with a SMU.
	/// </summary>
    [XmlRoot("SmuIvPulseSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class SmuIvPulseSetup : Setup, Spa.ISmuIvPulseSetup
	{
		#region Public types    //-------------------------------------------------
        /// <summary>
		/// Effective object.
		/// </summary>
		[XmlType(Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.SmuIvPulseSetup")]
		public enum SetupSwitch : int
		{
			/// <summary>
			/// Current pulse.
			/// </summary>
			IPulse,

			/// <summary>
			/// Voltage pulse.
			/// </summary>
			VPulse
		}
        #endregion
        #region Fields          //-------------------------------------------------

		// IPulse.
		private SmuIPulseSetup  iPulse;

		// VPulse.
		private SmuVPulseSetup  vPulse;

		// Effective pulse switch.
		private SetupSwitch effective;
        #endregion
        #region Construction/destruction //--------------------------------------

		/// <summary>
		/// Default construction.
		/// </summary>
        public SmuIvPulseSetup() : this(new NullSetupContext(), ServiceInterface.SmuDescriptor.CreateVirtual())
        {
        }

		/// <summary>
		/// Object construction.
		/// </summary>
		/// <param name="context">Setup data worker.</param>
		/// <param name="smuDscr">SMU descriptor.</param>
		public SmuIvPulseSetup(ISetupContext context, ServiceInterface.SmuDescriptor smuDscr)
			: base(context)
		{
			// Verify sanity.
            Throw.ForNull(smuDscr);

            // Initialize variables.
			this.iPulse           = new SmuIPulseSetup(context, smuDscr);
			// Both pulse setups always exist, and Effective picks the one in use. IPulse is the
			// default.
			this.vPulse           = new SmuVPulseSetup(context, smuDscr);
			this.effective        = SetupSwitch.IPulse;            
		}

		/// <summary>
        /// Object construction.
		/// </summary>
        /// <param name="context">Setup data worker.</param>
        /// <param name="smuDscr">SMU descriptor.</param>
		/// <param name="iPulse">IPulse.</param>
		/// <param name="vPulse">VPulse.</param>
		protected SmuIvPulseSetup(ISetupContext context, ServiceInterface.SmuDescriptor smuDscr, SmuIPulseSetup iPulse, SmuVPulseSetup vPulse) : base(context)
		{
			// Verify sanity.
            Throw.ForNullArgs(smuDscr, iPulse, vPulse);

            // Initialize variables.
			(this.iPulse = iPulse).Preset(context);
            // The passed setups are kept by reference, not cloned. They are re-preset to this
            // context and given this SMU descriptor.
            this.iPulse.SmuDscr = smuDscr;
			(this.vPulse = vPulse).Preset(context);
			this.vPulse.SmuDscr = smuDscr;
			this.effective      = SetupSwitch.IPulse;
		}
		/// <summary>
		/// Copy construction.
		/// </summary>
		/// <param name="x">Object to be copied.</param>
		protected SmuIvPulseSetup(SmuIvPulseSetup x) : base(x)
		{
			// Take over setup data.
			this.iPulse           = (SmuIPulseSetup)x.iPulse.Clone();
			// Both setups are cloned, so edits on the copy never reach the original. The effective
			// choice is kept as well.
			this.vPulse           = (SmuVPulseSetup)x.vPulse.Clone();
			this.effective        = x.effective;
		}
		#endregion
		#region Public properties //---------------------------------------------

		// Explicit.
		[XmlIgnore]
		Spa.ISmuPulseSetup Spa.ISmuIvPulseSetup.Pulse
		{
			get{return this.Pulse;}
		}

		/// <summary>
		/// Gets or sets effective Pulse configuration.
		/// The default is the IPulse.
		/// </summary>
        [XmlIgnore]
		public SmuPulseSetup Pulse
		{
			// The getter returns the held object itself, not a copy. The setter accepts only one
			// of the two held objects.
			get{return GetEffectivePulse();}
			set{SetEffectivePulse(value);}
		}

		/// <summary>
		/// Gets or sets effective Pulse.
		/// The default is the IPulse.
		/// </summary>
		public SetupSwitch Effective
		{
			get{return this.effective;}
			// The value is not checked. An undefined enum value makes Pulse and SetUp throw
			// InvalidOperationException.
			set{this.effective = value;}
		}

		// Explicit.
		[XmlIgnore]
		Spa.ISmuIPulseSetup Spa.ISmuIvPulseSetup.IPulse
		{
			get{return this.IPulse;}
		}

		/// <summary>
        /// Gets IPulse configuration of SMU.
		/// This property may be null.
		/// </summary>
        [XmlIgnore]
		public SmuIPulseSetup IPulse
		{
			get{return this.iPulse;}
		}

		/// <summary>
		/// Returns a clone of the IPulse configuration of SMU for touch via GUI.
		/// This property may be null.
		/// </summary>
		public virtual SmuIPulseSetup IPulseIO
		{
			// The getter returns a clone and the setter stores a clone. References obtained
			// earlier from IPulse or Pulse then point to the replaced object.
			get{return (SmuIPulseSetup)this.iPulse.Clone();}
			set{this.iPulse = (SmuIPulseSetup)Verify.NotNull(value).Clone();}
		}

		// Explicit.
        [XmlIgnore]
		Spa.ISmuVPulseSetup Spa.ISmuIvPulseSetup.VPulse
		{
			get{return this.VPulse;}
		}

		/// <summary>
        /// Gets VPulse configuration of SMU.
		/// This property may be null.
		/// </summary>
        [XmlIgnore]
		public SmuVPulseSetup VPulse
		{
			get{return this.vPulse;}
		}

		/// <summary>
		/// Returns a clone of the VPulse configuration of SMU for touch via GUI.
		/// This property may be null.
		/// </summary>
		public virtual SmuVPulseSetup VPulseIO
		{
			// The same cloning rules as IPulseIO apply. A clone obtained here cannot be assigned
			// to Pulse, because it is not the held object.
			get{return (SmuVPulseSetup)this.vPulse.Clone();}
			set{this.vPulse = (SmuVPulseSetup)Verify.NotNull(value).Clone();}
		}

		#endregion
		#region Public operations   //-------------------------------------------

		// Overridden.
		public override object Clone()
		{
			// Construct and return the object.
			return new SmuIvPulseSetup(this);
		}

		/// <summary>
		/// Disables both pulse setups.
		/// </summary>
		public void Disable()
		{
            // Both setups are disabled, whichever one is effective.
            this.iPulse.Disable();
            this.vPulse.Disable();
        }

		// Overridden.
		public override void Preset(ISetupContext context)
		{
			// Preset self.
			base.Preset(context);
			// The base is preset first, so Context is already updated when both child setups are
			// preset with it.
			this.Preset();
		}

        // Overridden.
        public override void SetUp()
        {
            // Only the effective setup is configured, and nothing happens when it is disabled. It
            // is preset each time so it uses the current Context.
            SmuPulseSetup pulse = GetEffectivePulse();
            if (pulse.Enabled)
            {
                pulse.Preset(this.Context);
                pulse.SetUp();
            }
        }
		#endregion
		#region Private operations  //-------------------------------------------

	    // Presets both pulse setups.
        private void Preset()
        {
		    this.iPulse.Preset(this.Context);
		    this.vPulse.Preset(this.Context);
        }

		// Gets effective setup object.
		private SmuPulseSetup GetEffectivePulse()
		{
			switch(this.effective)
			{
				case SetupSwitch.IPulse:
					return this.iPulse;
				case SetupSwitch.VPulse:
					return this.vPulse;
				default:
					throw new InvalidOperationException();
			}
		}

		// Sets effective Pulse.
		private void SetEffectivePulse(SmuPulseSetup x)
		{
			// This is reference identity, not equality. The cast to object bypasses any overloaded
			// == operator.
			if((object)x == (object)this.iPulse)
			{
				this.effective = SetupSwitch.IPulse;
                return;
            }

			if((object)x == (object)this.vPulse)
			{
				this.effective = SetupSwitch.VPulse; 
                return;
            }

		    // Any other object, including null or a clone of a held setup, is rejected.
		    throw new ArgumentException();
        }
		#endregion
	}
}
