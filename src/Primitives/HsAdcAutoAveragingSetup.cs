/*
 * Supplies the AUTO variant of the averaging setup. It owns an AitHsAuto object and hands it to
 * the base class through the AitHs override, so the inherited range check, SetUp and CommitSetting
 * all act on it. Its mode is AveragingMode.Auto, and it reports no equivalent aperture time.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// Setup information for the A/D converter averaging mode AUTO.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute(Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class HsAdcAutoAveragingSetup : HsAdcAveragingSetup, IHsAdcAutoAveragingSetup
	{
		private AitHsAuto aitHsAuto = null;

		public HsAdcAutoAveragingSetup() : this( new NullSetupContext() ) { }

		public HsAdcAutoAveragingSetup( ISetupContext context ) : base( context )
		{
			this.aitHsAuto = new AitHsAuto();
		}

		protected HsAdcAutoAveragingSetup( HsAdcAutoAveragingSetup x ) : base( x )
		{
			// Deep-copies the coefficient holder so the clone and the source can change their
			// coefficients independently.
			this.aitHsAuto = ( AitHsAuto )x.aitHsAuto.Clone();
		}

		[System.Xml.Serialization.XmlIgnore]
		public override IDescriptor Mode
		{
			get { return AveragingMode.Auto; }
		}

		public override Object Clone()
		{
			return ( new HsAdcAutoAveragingSetup( this ) );
		}

		protected override AitHs AitHs
		{
			get { return this.aitHsAuto; }
		}

		protected override Double GetEquivalentApertureTime()
		{
			// Callers of EquivalentApertureTime, including HsAdcSetup's, get NaN whenever AUTO is
			// the effective mode.
			return Double.NaN;
		}
	}
}
