/*
 * Configures how SMU channels are monitored during a multi-channel list sweep and builds the
 * reader that decodes the resulting ASCII data. SelectData must run first: it matches the
 * requested data against each entry of the inherited sequence, sets each entry's Enabled flag and
 * the tsc time-stamp switch, and fixes the decoder order. SetUp then relies on that state: it
 * presets the sequence, loads the monitored channels into the Mm16 command and writes the commands
 * to Context.Cuio. Only the MultiChanneled mode is accepted.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[Serializable]
	[XmlRoot( "IvListSweepMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public class IvListSweepMonitorSetup : MultiChannelMonitorSetup , IIvListSweepMonitorSetup , IMultiChannelSmuMonitorSetup
	{
		public enum Modes { MultiChanneled, Pulsed }

		private Mm mm;
		private Tsc tsc;
		private string timeStampName;
		Modes mode;

		public IvListSweepMonitorSetup ( ISetupContext context ) : this ( context, new MonitorSetupSequence () )
		{ }

		protected IvListSweepMonitorSetup ( ISetupContext context , MonitorSetupSequence sequence ) :
			base ( context, sequence )
		{
			mm = new Mm16 ();
			tsc = new Tsc ();
			timeStampName = string.Empty;
			mode = Modes.MultiChanneled;
		}

		protected IvListSweepMonitorSetup ( IvListSweepMonitorSetup x ) : base ( x )
		{
			mm = ( Mm ) x.mm.Clone ();
			tsc = ( Tsc ) x.tsc.Clone ();
			timeStampName = x.timeStampName;
		}

		[ XmlIgnore ]
		IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence { get { return Sequence; } }

		[ XmlIgnore ]
		public Modes Mode { get { return GetMode (); } set { SetMode ( value ); } }

		[ XmlIgnore ]
		public string TimeStampName
		{
			get { return timeStampName; }
			// Null or whitespace-only names become empty, which leaves the time stamp off; other
			// names are trimmed, so "  ts " is stored as "ts".
			set { timeStampName = value == null || ( value = value.Trim () ).Length == 0 ? string.Empty : value; }
		}

		public override object Clone () { return new IvListSweepMonitorSetup ( this ); }

		public void CollectTimeStampData ( DatumDescriptorSet collection )
		{
			Throw.ForNull ( collection );
			if ( timeStampName.Length > 0 )
			{
				DatumDescriptor timeStamp = CreateTimeStamp ();
				// A name already present in the collection is rejected with
				// DuplicateDataNameException rather than added twice.
				if ( collection.IndexOf ( timeStamp ) >= 0 ) throw new DuplicateDataNameException ( timeStamp.Name );
				collection.Add ( timeStamp );
			}
		}

		public override IChannelDataReader SelectData ( DatumDescriptorSet selection )
		{
			ArrayList ar = new ArrayList ();
			DatumDescriptor timeStamp = ( timeStampName.Length > 0 ) ? CreateTimeStamp () : null;
			// The time stamp is switched on only when the descriptor built from timeStampName is
			// part of the selection.
			tsc.TimeStamp = ( selection.IndexOf ( timeStamp ) < 0 ) ? Switch.Off : Switch.On;
			for ( int i = 0; i < sequence.Count; i++ )
			{
				ChannelDataDecoder [] channelDataDecoders = sequence [ i ].SelectDatumSet ( selection );
				// An entry that contributes no selected data is disabled so that SetUp skips it.
				if ( channelDataDecoders.Length < 1 )
					sequence [ i ].Enabled = false;
				else if ( !( sequence [ i ].ChannelUnit is NullSmu ) )
				{
					// With time stamps on, every contributing channel gets a leading slot. The
					// first channel gets the named time-stamp decoder and timeStamp is then set to
					// null, so later channels get a NullChannelDataDecoder in that slot instead.
					if ( tsc.TimeStamp.Equals ( Switch.On ) )
						if ( timeStamp != null )
						{
							try{ ar.Add ( new TimeStampDataDecoder ( timeStamp ) ); }
							catch ( ArgumentException ) { throw new DuplicateDataNameException ( timeStamp.Name ); }
							timeStamp = null;
						}
						else
							ar.Add ( new NullChannelDataDecoder () );
					// Only non-NullSmu entries with selected data are enabled; NullSmu entries
					// keep their earlier Enabled value and add no decoders.
					sequence [ i ].Enabled = true;
					for ( int j = 0; j < channelDataDecoders.Length; j++ )
						try{ ar.Add ( channelDataDecoders [ j ] ); }
						catch ( ArgumentException ) { throw new DuplicateDataNameException ( channelDataDecoders [ j ].DatumDscr.Name ); }
				}
			}
			return new DataFmtAscH13DReader ( Context.Cuio, ( ChannelDataDecoder [] ) ar.ToArray ( typeof ( ChannelDataDecoder ) ) );
		}

		public override void SetUp ()
		{
			Preset ();
			ChannelCollection monitored = sequence.GetMonitoredChannels ();
			PresetMm ( monitored );
			for ( int i = 0; i < sequence.Count; i++ )
			{
				ChannelUnitMonitorSetup unitMonitorSetup = sequence [ i ];
				// Enabled comes from the last SelectData call, which is why SelectData must
				// precede SetUp.
				if ( !( unitMonitorSetup.ChannelUnit is NullSmu ) && unitMonitorSetup.Enabled ) unitMonitorSetup.SetUp ();
			}
			// Write order is the measurement mode with its channels, then the data format, the
			// time-stamp switch and a Tsr command.
			Context.Cuio.Write ( mm );
			Context.Cuio.Write ( DataFmtAscH13DReader.GetFmt () );
			Context.Cuio.Write ( tsc );
			Context.Cuio.Write ( new Tsr () );
		}

		private void PresetMm ( ChannelCollection monitored )
		{
			if ( mm is Mm16 ) PresetMm16 ( mm as Mm16, monitored );
			else throw new InvalidOperationException ();
		}

		private Modes GetMode ()
		{
			return mode;
		}

		private void SetMode ( Modes mode )
		{
			this.mode = mode;
			// MultiChanneled replaces mm with a fresh Mm16, so channels set on the old one are
			// dropped until SetUp assigns them again. Pulsed and any other value throw
			// ArgumentException.
			switch ( mode )
			{
				case Modes.MultiChanneled:
					mm = new Mm16 ();
					break;
				default:
					throw new ArgumentException ();
			}
		}

		private DatumDescriptor CreateTimeStamp ()
		{
			return TimeStampDataDecoder.CreateDatum ( timeStampName, 0, 1 );
		}

		private static void PresetMm16 ( Mm16 mm16, ChannelCollection monitored )
		{
			// Throws before any command is written when no channel is monitored.
			if ( monitored.Count == 0 ) throw new ServiceInterface.IvListSweepMonitoringException ();
			mm16.Channels = monitored;
		}
	}
}
