/*
 * Holds three selector port wrappers and lets each try to wrap a channel port, collecting every
 * wrapper that applied into one multi-selector port.
 */
using System.Collections.Generic;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
	public class SelectorPortWrapperCollector {

		public SelectorPortWrapperCollector (ISelectorPortWrapper agN1258A, ISelectorPortWrapper powerFixture, ISelectorPortWrapper hvce)
		{
			agN1258ASelector = agN1258A;
			powerFixtureSelector = powerFixture;
			hvceSelector = hvce;
		}

		public bool IsSubordinate (ChannelUnitPort port)
		{
			// The HVCE wrapper is asked first, and the remaining wrappers are skipped as soon as
			// one claims the port.
			return hvceSelector.IsSubordinate (port)
				|| agN1258ASelector.IsSubordinate (port)
				|| powerFixtureSelector.IsSubordinate (port);
		}

		public MultiSelectorChannelUnitPort Wrap (ChannelUnitPort port)
		{
			List<ISelectorPortWrapper> wrappers = new List<ISelectorPortWrapper>();
			// The other two wrappers receive this list, which holds only the HVCE wrapper.
			wrappers.Add (hvceSelector);

			MultiSelectorChannelUnitPort result = new MultiSelectorChannelUnitPort();
			SelectorChannelUnitPort raw = new SelectorChannelUnitPort (port);

			SelectorChannelUnitPort temp = hvceSelector.Wrap (raw);
			// A returned object that is the very same raw port counts as not applied and is left
			// out of the result.
			if (temp != raw) result.Add (temp);

			// Each wrapper gets the original raw port, not a previous wrapper's output, so results
			// sit side by side rather than nested.
			temp = agN1258ASelector.Wrap (raw, wrappers);
			if (temp != raw) result.Add (temp);

			temp = powerFixtureSelector.Wrap (raw, wrappers);
			if (temp != raw) result.Add (temp);

			// When no wrapper applied, the result still holds exactly one entry, the unwrapped
			// port.
			if (result.Count == 0) result.Add (raw);
			return result;
		}


		private ISelectorPortWrapper agN1258ASelector;
		private ISelectorPortWrapper powerFixtureSelector;
		private ISelectorPortWrapper hvceSelector;

	}
}
