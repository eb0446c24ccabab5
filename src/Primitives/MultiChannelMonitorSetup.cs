/*
 * Abstract base for monitor setups that keep an ordered sequence of per-channel monitor setups. It
 * presets the sequence with the setup's context on construction and on Preset, and clones it on
 * copy. It exposes the sequence as an array for XML serialization and leaves SelectData to
 * subclasses.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[Serializable]
	[XmlRoot( "MultiChannelMonitorSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public abstract class MultiChannelMonitorSetup : Setup , IMultiChannelMonitorSetup
	{
		protected internal MonitorSetupSequence sequence;

		protected MultiChannelMonitorSetup ( ISetupContext context , MonitorSetupSequence sequence ) : base ( context )
				{
					Throw.ForNull ( sequence );
					this.sequence = sequence;
					this.sequence.Preset ( context );
				}

		protected MultiChannelMonitorSetup ( MultiChannelMonitorSetup x ) : base ( x )
					{ sequence = ( MonitorSetupSequence ) x.sequence.Clone (); }

		[ XmlArrayItem ( typeof ( SmuIvMonitorSetup ) ) ]
		public virtual ChannelUnitMonitorSetup [] SetupSequenceIO
						{
							get { return sequence.ToArray (); }
							// Assigning the property replaces the whole sequence through
							// CreateSequence, which subclasses may override.
							set { sequence = CreateSequence ( value ); }
						}

		[ XmlIgnore ]
		IMonitorSetupSequence IMultiChannelMonitorSetup.Sequence { get { return sequence; } }

		[ XmlIgnore ]
		public MonitorSetupSequence Sequence { get { return sequence; } }

		public override void Preset ( ISetupContext context )
		{
			base.Preset ( context );
			// The sequence is preset after base.Preset, using Context as it stands after that
			// call.
			Preset ();
		}

		public abstract IChannelDataReader SelectData ( DatumDescriptorSet data );

		protected virtual MonitorSetupSequence CreateSequence ( ChannelUnitMonitorSetup [] setups )
							{ return new MonitorSetupSequence ( setups ); }

		protected void Preset () { sequence.Preset ( Context ); }
	}
}
