/*
 * Supplies the PLC variant of the averaging setup. It owns an AitHsPlc object exposed to the base
 * class through AitHs, whose SetUp sends its coefficient negated with Av.Modes.Tcon. Its mode is
 * AveragingMode.Plc, the only mode in the time-base set.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// Setup information for the A/D converter averaging mode PLC.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute(Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class HsAdcPlcAveragingSetup : HsAdcAveragingSetup, IHsAdcPlcAveragingSetup
	{
		private AitHsPlc aitHsPlc = null;

		public HsAdcPlcAveragingSetup() : this( new NullSetupContext() ) { }

		public HsAdcPlcAveragingSetup( ISetupContext context ) : base( context )
		{
			this.aitHsPlc = new AitHsPlc();
		}

		protected HsAdcPlcAveragingSetup( HsAdcPlcAveragingSetup x ) : base( x )
		{
			// Deep-copies the holder so the clone's coefficient is independent of the source's.
			this.aitHsPlc = ( AitHsPlc )x.aitHsPlc.Clone();
		}

		[System.Xml.Serialization.XmlIgnore]
		public override IDescriptor Mode
		{
			get { return AveragingMode.Plc; }
		}

		public override Object Clone()
		{
			return ( new HsAdcPlcAveragingSetup( this ) );
		}

		protected override AitHs AitHs
		{
			get { return this.aitHsPlc; }
		}

		protected override Double GetEquivalentApertureTime()
		{
			// Reads the line frequency from the context at each call, so the result follows the
			// context's Cuio rather than a stored value.
			return this.aitHsPlc.ToSeconds( Context.Cuio.LineFrequency );
		}
	}
}
