/*
 * Holds three selector port wrapper providers and turns them into a SelectorPortWrapperCollector.
 * Each slot starts as a null provider, and assigning null puts a null provider back. Because of
 * this, Create can always call all three providers without a null check.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
	public class SelectorPortWrapperProviderCollector : ISelectorPortWrapperProviderCollector {

		public SelectorPortWrapperProviderCollector ()
		{
			agN1258ASelectorPortWrapperProvider = new NullSelectorPortWrapperProvider();
			powerFixtureDrainPortWrapperProvider = new NullSelectorPortWrapperProvider();
			hvceRoutePortWrapperProvider = new NullSelectorPortWrapperProvider();
		}

		public ISelectorPortWrapperProvider AgN1258A {
			get { return agN1258ASelectorPortWrapperProvider; }
			set {
				// A null assignment is replaced by a new null provider, so the field is never
				// null.
				agN1258ASelectorPortWrapperProvider = (value == null) ? new NullSelectorPortWrapperProvider() : value;
			}
		}

		public ISelectorPortWrapperProvider PowerFixture {
			get { return powerFixtureDrainPortWrapperProvider; }
			set {
				powerFixtureDrainPortWrapperProvider = (value == null) ? new NullSelectorPortWrapperProvider() : value;
			}
		}

		public ISelectorPortWrapperProvider Hvce {
			get { return hvceRoutePortWrapperProvider; }
			set {
				hvceRoutePortWrapperProvider = (value == null) ? new NullSelectorPortWrapperProvider() : value;
			}
		}

		/// <summary>
		/// Each call asks the current providers for new wrappers; the argument order must match the
		/// collector constructor's (N1258A, power fixture, HVCE).
		/// </summary>
		public SelectorPortWrapperCollector Create()
		{
			return new SelectorPortWrapperCollector (
				agN1258ASelectorPortWrapperProvider.Create(),
				powerFixtureDrainPortWrapperProvider.Create(),
				hvceRoutePortWrapperProvider.Create()
			);
		}


		private ISelectorPortWrapperProvider agN1258ASelectorPortWrapperProvider;
		private ISelectorPortWrapperProvider powerFixtureDrainPortWrapperProvider;
		private ISelectorPortWrapperProvider hvceRoutePortWrapperProvider;
	}
}
