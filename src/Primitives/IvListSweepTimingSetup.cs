/*
 * Holds the timing of an SMU list sweep by passing every property and command to an intrinsic
 * object, which is either a staircase or a pulse variant. Setting Pulsed swaps the intrinsic for
 * the other variant, which is built from the current one. Associate passes a pulse setup on only
 * when the pulse variant is active.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[Serializable]
	[XmlRoot( "IvListSweepTimingSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public class IvListSweepTimingSetup : Setup , IIvListSweepTimingSetup
	{
		private SmuListSweepTimingIntrinsic intrinsic;

		public IvListSweepTimingSetup ( ISetupContext context ) : base ( context )
								{ intrinsic = new SmuIvStaircaseListSweepTimingIntrinsic (); }

		protected IvListSweepTimingSetup ( IvListSweepTimingSetup x ) : base ( x )
									{ intrinsic = ( SmuListSweepTimingIntrinsic ) x.intrinsic.Clone (); }

		[ XmlIgnore ]
		public bool Pulsed
		{
			// Pulsed is read from the intrinsic's type and not stored separately.
			get { return intrinsic is SmuIvPulseListSweepTimingIntrinsic; }
			set { SetPulsed ( value ); }
		}

		[ XmlIgnore ]
		public virtual IQualifiedDouble HoldTime
			{ get { return intrinsic.HoldTime; } set { intrinsic.HoldTime = value; } }

		[ XmlIgnore ]
		public IQualifiedDouble [] HoldTimes { get { return intrinsic.HoldTimes; } }

		[ XmlIgnore ]
		public virtual QualifiedDoubleTable DelayTime { get { return intrinsic.DelayTime; } set
								{ intrinsic.DelayTime = value; } }

		[ XmlIgnore ]
		public IQualifiedDouble [] DelayTimes { get { return intrinsic.DelayTimes; } }

		[ XmlIgnore ]
		public virtual IQualifiedDouble DelayTimeSclr { get { return intrinsic.DelayTimeSclr; } set
										{ intrinsic.DelayTimeSclr = value; } }

		[ XmlIgnore ]
		public IQualifiedDouble [] DelayTimeSclrs { get { return intrinsic.DelayTimeSclrs; } }

		[ XmlIgnore ]
		public int Count { get { return intrinsic.Count; } }

		public void Inspect () { intrinsic.Inspect (); }

		public void Associate ( MultiChannelIvPulseSetup pulse )
		{
			// In staircase mode the pulse setup is ignored.
			if ( intrinsic is SmuIvPulseListSweepTimingIntrinsic )
				( ( SmuIvPulseListSweepTimingIntrinsic ) intrinsic ).Associate ( pulse );
		}

		public ICommand Step ( int index ) { return intrinsic.ToCommand ( index ); }

		private void SetPulsed ( bool pulsed )
		{
			if ( pulsed )
			{
				// A new intrinsic is built, from the current one, only when the variant changes;
				// setting the same value again leaves the intrinsic and its settings untouched.
				if ( !( intrinsic is SmuIvPulseListSweepTimingIntrinsic ) )
					intrinsic = new SmuIvPulseListSweepTimingIntrinsic ( intrinsic );
			}
			else
			{
				if ( intrinsic is SmuIvPulseListSweepTimingIntrinsic )
					intrinsic = new SmuIvStaircaseListSweepTimingIntrinsic ( intrinsic );
			}
		}

		public override object Clone () { return new IvListSweepTimingSetup ( this ); }

		/// <summary>
		/// SetUp only runs the intrinsic's inspection and writes nothing itself.
		/// </summary>
		public override void SetUp () { intrinsic.Inspect (); }
	}
}
