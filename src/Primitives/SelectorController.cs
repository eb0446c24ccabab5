/*
 * Drives the SMU selector for a setup context in two ways. SwitchToSmu and SwitchToAux write a
 * command to the control unit I/O at once. Clear, SetSmuFixedFor and SetAuxBasedFor instead store
 * a selector port object on each SMU channel's entry in the configuration's port map. SMU
 * descriptors come from the configuration map and are resolved through MapInCtxt, whose channel
 * indexes that port map. Activate and Inactivate only flip the SelectorSetting flag shared on the
 * context, and SetUp does nothing.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using AgInt = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

	public class SelectorController : Setup, ISelectorController {

		public SelectorController (ISetupContext context)
			: base (context)
		{
			// Do nothing
		}

		public bool Available {
			get { return GetSelectorAvailability(); }
		}

		/// <summary>
		/// Copies the map's SMU descriptors one by one into a new set, so changing the returned
		/// set's membership leaves the map's own set alone.
		/// </summary>
		public ResourceDescriptorSet GetSmuDscrs ()
		{
			ResourceDescriptorSet result = new ResourceDescriptorSet();
			SmuDescriptorSet smus = Context.Configuration.Map.GetSmuDescriptors();
			for (int i = 0; i < smus.Count; i++) {
				result.Add (smus[i]);
			}
			return result;
		}

		public void Clear ()
		{
			ChannelUnitPortMap ports = Context.Configuration.Ports;
			SmuDescriptorSet smus = Context.Configuration.Map.GetSmuDescriptors();
			for (int i = 0; i < smus.Count; i++) {
				Smu smu = MapInCtxt (smus[i]);
				// Each SMU channel gets a fresh null selector port; channels not listed as SMUs
				// keep whatever port they had.
				ports[smu.Channel].SelectorPort = new NullSelectorPort();
			}
		}

		public void Activate ()
		{
			// Only the context flag changes here; no command is sent.
			Context.SelectorSetting = true;
		}

		public void Inactivate ()
		{
			Context.SelectorSetting = false;
		}

		public void SwitchToSmu (AgInt.SelectorChannel ch)
		{
			// Unlike the Set... methods, this writes the connect command immediately instead of
			// storing a port for later.
			Context.Cuio.Write (SelectorPort.ConnectSmu(ch));
		}

		public void SwitchToAux (AgInt.SelectorChannel ch)
		{
			Context.Cuio.Write (SelectorPort.ConnectAux(ch));
		}

		public void SetSmuFixedFor (AgInt.SelectorChannel ch, IResourceDescriptor unit)
		{
			SmuDescriptorSet smus = Context.Configuration.Map.GetSmuDescriptors();
			int index = smus.IndexOf (unit);
			// A unit that is not among the configuration's SMU descriptors is rejected before any
			// port is touched.
			if (index < 0) throw new System.ArgumentException();

			Smu smu = MapInCtxt (smus[index]);
			ChannelUnitPortMap ports = Context.Configuration.Ports;
			ports[smu.Channel].SelectorPort = new SmuFixedSelectorPort (ch);
		}

		public void SetAuxBasedFor (AgInt.SelectorChannel ch, IResourceDescriptor unit)
		{
			SmuDescriptorSet smus = Context.Configuration.Map.GetSmuDescriptors();
			int index = smus.IndexOf (unit);
			if (index < 0) throw new System.ArgumentException();

			Smu smu = MapInCtxt (smus[index]);
			ChannelUnitPortMap ports = Context.Configuration.Ports;
			// Same lookup and rejection as SetSmuFixedFor; only the installed port type differs.
			ports[smu.Channel].SelectorPort = new AuxBasedSelectorPort (ch);
		}

		public override void SetUp()
		{
		}

		private bool GetSelectorAvailability()
		{
			return false;
		}
	}
}
