/*
 * Setup primitive holding the on/off state of the selector's semiconductor relays on channels 1
 * and 3. Callers see each relay as a descriptor: PGOpen for Off and Default for On. XML
 * serialization skips those descriptor properties and stores the Switch codes through Channel1Code
 * and Channel3Code instead. SetUp writes an AUX disconnect for each relay that is Off, but only
 * while GetEnabled reports true. Clone copies both switches through the protected copy
 * constructor.
 */
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

	[XmlRoot ("SelectorSemiconductorRelaySetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class SelectorSemiconductorRelaySetup : Setup, ISelectorSemiconductorRelaySetup {
	
		/// <summary>
		/// XmlSerializer needs a parameterless constructor; this one supplies a null context.
		/// </summary>
		public SelectorSemiconductorRelaySetup () : this (new NullSetupContext())
		{
			// Do nothing
		}

		public SelectorSemiconductorRelaySetup (ISetupContext context)
			: base (context)
		{
			// Both relays start On, which reads back as Default.
			ch1Relay = Switch.On;
			ch3Relay = Switch.On;
		}

		protected SelectorSemiconductorRelaySetup (SelectorSemiconductorRelaySetup x) : base (x)
		{
			// Switches are cloned, so changing the copy's relays leaves the source unaffected.
			ch1Relay = (Switch)x.ch1Relay.Clone();
			ch3Relay = (Switch)x.ch3Relay.Clone();
		}

		[XmlIgnore]
		public bool Enabled {
			get { return GetEnabled(); }
		}

		[XmlIgnore]
		public virtual IDescriptor Channel1 {
			get { return GetChannel1(); }
			// Null is treated as Default, which sets the relay On.
			set { SetChannel1 (value == null ? SemiconductorRelayState.Default : value); }
		}

		[XmlIgnore]
		public virtual IDescriptor Channel3 {
			get { return GetChannel3(); }
			set { SetChannel3 (value == null ? SemiconductorRelayState.Default : value); }
		}

		[XmlIgnore]
		public IDescriptorSet Candidates {
			// Lists the only descriptors SetChannel1 and SetChannel3 will accept.
			get { return SemiconductorRelayState.Set; }
		}

		public int Channel1Code {
			get { return ch1Relay.Code; }
			// Serialized form: the setter rebuilds the relay state from the stored code, bypassing
			// the descriptor validation in SetChannel1.
			set { ch1Relay = Switch.Decode (value); }
		}

		public int Channel3Code {
			get { return ch3Relay.Code; }
			set { ch3Relay = Switch.Decode (value); }
		}

		public override object Clone()
		{
			return new SelectorSemiconductorRelaySetup (this);
		}

		public override void SetUp()
		{
			if (!GetEnabled()) return;

			// Only relays that are Off produce a command; a relay left On sends nothing.
			if (ch1Relay.Equals (Switch.Off)) Context.Cuio.Write (SelectorPort.DisconnectAux (Spa.Intrinsics.SelectorChannel.Ch1));
			if (ch3Relay.Equals (Switch.Off)) Context.Cuio.Write (SelectorPort.DisconnectAux (Spa.Intrinsics.SelectorChannel.Ch3));
		}

		private bool GetEnabled()
		{
			return false;
		}

		// SMU1 PG Open <=> CH 1 OFF
		// SMU1 Default <=> CH 1 ON
		private IDescriptor GetChannel1()
		{
			if (ch1Relay.Equals (Switch.Off)) return SemiconductorRelayState.PGOpen;
			return SemiconductorRelayState.Default;
		}

		private void SetChannel1 (IDescriptor value)
		{
			// Any value not found in the candidate set throws, naming the channel and the allowed
			// options; any accepted member other than PGOpen sets the relay On.
			IDescriptor dspr = SemiconductorRelayState.FindInSet (value);
			if (dspr == null) throw new SelectorSemiconductorRelayOutOfOptionsException ("CH 1", value, SemiconductorRelayState.Set);

			ch1Relay = dspr.Equals (SemiconductorRelayState.PGOpen) ? Switch.Off : Switch.On;
		}

		// SMU3 PG Open <=> CH 3 OFF
		// SMU3 Default <=> CH 3 ON
		private IDescriptor GetChannel3()
		{
			if (ch3Relay.Equals (Switch.Off)) return SemiconductorRelayState.PGOpen;
			return SemiconductorRelayState.Default;
		}

		private void SetChannel3 (IDescriptor value)
		{
			// Same rules as SetChannel1, applied to channel 3.
			IDescriptor dspr = SemiconductorRelayState.FindInSet (value);
			if (dspr == null) throw new SelectorSemiconductorRelayOutOfOptionsException ("CH 3", value, SemiconductorRelayState.Set);

			ch3Relay = dspr.Equals (SemiconductorRelayState.PGOpen) ? Switch.Off : Switch.On;
		}


		private Switch ch1Relay;
		private Switch ch3Relay;
	}
}
