/*
 * Configures channel monitoring for a staircase, pulsed or pulse-biased SMU sweep and builds the
 * ASCII data reader for it. The mode is not stored: it is read from the type of the mm command
 * (Mm2 staircase, Mm4 pulsed, Mm5 pulse-biased), and setting the mode replaces mm. SelectData
 * decides which sequence entries are enabled and whether tsc time stamps are on. SetUp then loads
 * the monitored channels into mm, within the channel count the mode permits, and writes mm, the
 * data format, tsc and a Tsr command to Context.Cuio.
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
	[XmlRoot( "IvSweepMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public class IvSweepMonitorSetup : MultiChannelMonitorSetup , IIvSweepMonitorSetup , IMultiChannelSmuMonitorSetup
	{
		[ XmlType ( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.IvSweepMonitorSetup" ) ]
		public enum Modes { Staircase, Pulsed, PulseBiased }

		private Mm mm;
		private Tsc tsc;
		private string timeStampName;

		/// <summary>
		/// Gives the type the parameterless constructor that XmlSerializer requires, backed by a
		/// NullSetupContext.
		/// </summary>
		public IvSweepMonitorSetup () : this ( new NullSetupContext () )
		{ }

		public IvSweepMonitorSetup ( ISetupContext context ) : this ( context, new MonitorSetupSequence () )
		{ }

		protected IvSweepMonitorSetup ( ISetupContext context , MonitorSetupSequence sequence ) :
			base ( context, sequence )
		{
			// A new setup starts in Staircase mode.
			mm = new Mm2 ();
			tsc = new Tsc ();
			timeStampName = string.Empty;
		}

		protected IvSweepMonitorSetup ( IvSweepMonitorSetup x ) : base ( x )
		{
			mm = ( Mm ) x.mm.Clone ();
			tsc = ( Tsc ) x.tsc.Clone ();
			timeStampName = x.timeStampName;
		}

		[ XmlIgnore ]
		IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence { get { return Sequence; } }

		/// <summary>
		/// Setting Mode always builds a new mm, so channels assigned to the old one are lost until
		/// SetUp assigns them again.
		/// </summary>
		public Modes Mode { get { return GetMode (); } set { SetMode ( value ); } }

		public string TimeStampName
		{
			get { return timeStampName; }
			set { timeStampName = value == null || ( value = value.Trim () ).Length == 0 ? string.Empty : value; }
		}

		public override object Clone () { return new IvSweepMonitorSetup ( this ); }

		public void CollectTimeStampData ( DatumDescriptorSet collection )
		{
			Throw.ForNull ( collection );
			if ( timeStampName.Length > 0 )
			{
				DatumDescriptor timeStamp = CreateTimeStamp ();
				if ( collection.IndexOf ( timeStamp ) >= 0 ) throw new DuplicateDataNameException ( timeStamp.Name );
				collection.Add ( timeStamp );
			}
		}

		public override IChannelDataReader SelectData ( DatumDescriptorSet selection )
		{
			ArrayList ar = new ArrayList ();
			DatumDescriptor timeStamp = ( timeStampName.Length > 0 ) ? CreateTimeStamp () : null;
			// Switched on only when the time-stamp descriptor is in the selection.
			tsc.TimeStamp = ( selection.IndexOf ( timeStamp ) < 0 ) ? Switch.Off : Switch.On;
			for ( int i = 0; i < sequence.Count; i++ )
			{
				ChannelDataDecoder [] channelDataDecoders = sequence [ i ].SelectDatumSet ( selection );
				// Entries without selected data are disabled. NullSmu entries that have data keep
				// their Enabled value and add no decoders.
				if ( channelDataDecoders.Length < 1 ) sequence [ i ].Enabled = false;
				else if ( !( sequence [ i ].ChannelUnit is NullSmu ) )
				{
					// The first contributing channel gets the time-stamp decoder. Later channels
					// get a NullChannelDataDecoder placeholder in the same leading slot.
					if ( tsc.TimeStamp.Equals ( Switch.On ) )
						if ( timeStamp != null )
						{
							try{ ar.Add ( new TimeStampDataDecoder ( timeStamp ) ); }
							catch ( ArgumentException ) { throw new DuplicateDataNameException ( timeStamp.Name ); }
							timeStamp = null;
						}
						else
							ar.Add ( new NullChannelDataDecoder () );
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
				// Depends on the Enabled flags set by the last SelectData call.
				if ( !( unitMonitorSetup.ChannelUnit is NullSmu ) && unitMonitorSetup.Enabled ) unitMonitorSetup.SetUp ();
			}
			Context.Cuio.Write ( mm );
			Context.Cuio.Write ( DataFmtAscH13DReader.GetFmt () );
			Context.Cuio.Write ( tsc );
			Context.Cuio.Write ( new Tsr () );
		}

		private void PresetMm ( ChannelCollection monitored )
		{
			// Each mm type has its own rule for the channel count; an unrecognised type throws
			// InvalidOperationException.
			if ( mm is Mm2 ) PresetMm2 ( mm as Mm2, monitored );
			else if ( mm is Mm4 ) PresetMm4 ( mm as Mm4, monitored );
			else if ( mm is Mm5 ) PresetMm5 ( mm as Mm5, monitored );
			else throw new InvalidOperationException ();
		}

		private Modes GetMode ()
		{
			if ( mm is Mm2 ) return Modes.Staircase;
			if ( mm is Mm4 ) return Modes.Pulsed;
			if ( mm is Mm5 ) return Modes.PulseBiased;
			throw new InvalidOperationException ();
		}

		private void SetMode ( Modes mode )
		{
			switch ( mode )
			{
				case Modes.Staircase:
					mm = new Mm2 ();
					break;
				case Modes.Pulsed:
					mm = new Mm4 ();
					break;
				case Modes.PulseBiased:
					mm = new Mm5 ();
					break;
				default:
					throw new ArgumentException ();
			}
		}

		private DatumDescriptor CreateTimeStamp ()
		{
			return TimeStampDataDecoder.CreateDatum ( timeStampName, 0, 1 );
		}

		private static void PresetMm2 ( Mm2 mm2, ChannelCollection monitored )
		{
			// Staircase mode accepts any non-zero number of channels.
			if ( monitored.Count == 0 ) throw new IvStaircaseSweepMonitoringException ();
			mm2.Channels = monitored;
		}

		private static void PresetMm4 ( Mm4 mm4, ChannelCollection monitored )
		{
			// Pulsed mode needs exactly one monitored channel; zero or two channels throw
			// IvPulseSweepMonitoringException.
			if ( monitored.Count != 1 ) throw new IvPulseSweepMonitoringException ();
			mm4.Channel = monitored [ 0 ];
		}

		private static void PresetMm5 ( Mm5 mm5, ChannelCollection monitored )
		{
			// Pulse-biased mode likewise needs exactly one monitored channel.
			if ( monitored.Count != 1 ) throw new IvPulseBiasedSweepMonitoringException ();
			mm5.Channel = monitored [ 0 ];
		}
	}
}
