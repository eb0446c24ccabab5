/*
 * Supplies the default translators, and each getter builds a new instance on every access, so no
 * two callers share one.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

	public class DefaultParameterTranslatorSet : IParameterTranslatorSet
	{
		public IUnitTranslator Unit
		{
			get { return new UnitTranslator(); }
		}

		public ISmuMonitorSetupTranslator SmuMonitorSetup
		{
			get { return new SmuMonitorSetupTranslator(); }
		}
	}
}
