/*
 * Holds the source side of a list sweep: a primary list sweep, a secondary sweep on a given SMU,
 * and an optional index datum that numbers every point. Each call goes to the primary and then to
 * the secondary. Inspect and SetUp end by checking that the total point count is in range, and a
 * disabled secondary sweep counts as one step. CollectData declares every datum the setup can
 * produce, and SelectData returns generators for the requested subset.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[Serializable]
	[XmlRoot( "IvListSweepSourceSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public class IvListSweepSourceSetup : Setup , IIvListSweepSourceSetup
	{
		private PrimaryIvListSweepSetup primary;
		private SecondaryIvListSweepSetup secondary;
		private string indexName;

		public IvListSweepSourceSetup ( ISetupContext context,
			ServiceInterface.SmuDescriptor secondarySmu ) : base ( context )
		{
			Throw.ForNull ( secondarySmu );
			primary = new PrimaryIvListSweepSetup ( context );
			secondary = new SecondaryIvListSweepSetup ( context, secondarySmu );
			indexName = string.Empty;
		}

		protected IvListSweepSourceSetup ( ISetupContext context,
			PrimaryIvListSweepSetup primary, SecondaryIvListSweepSetup secondary ) : base ( context )
		{
			Throw.ForNullArgs ( primary, secondary );
			this.primary = primary;
			// Setups passed in are preset with the same context before they are stored.
			this.primary.Preset ( context );
			this.secondary = secondary;
			this.secondary.Preset ( context );
			indexName = string.Empty;
		}

		protected IvListSweepSourceSetup ( IvListSweepSourceSetup x ) : base ( x )
		{
			primary = ( PrimaryIvListSweepSetup ) x.primary.Clone ();
			secondary = ( SecondaryIvListSweepSetup ) x.secondary.Clone ();
			indexName = x.indexName;
		}

		[ XmlIgnore ]
		IPrimaryIvListSweepSetup IIvListSweepSourceSetup.Primary { get { return primary; } }

		[ XmlIgnore ]
		public PrimaryIvListSweepSetup Primary { get { return primary; } }

		[ XmlIgnore ]
		ISecondaryIvListSweepSetup IIvListSweepSourceSetup.Secondary { get { return secondary; } }

		[ XmlIgnore ]
		public SecondaryIvListSweepSetup Secondary { get { return secondary; } }

		[ XmlIgnore ]
		public string IndexName
		{
			get { return indexName; }
			// Null or blank names become empty, which disables the index datum; other names are
			// trimmed.
			set { indexName = value == null || ( value = value.Trim () ).Length == 0 ? string.Empty : value; }
		}

		public override object Clone () { return new IvListSweepSourceSetup ( this ); }

		public void Inspect ()
		{
			primary.Inspect ();
			secondary.Inspect ();
			AssertMonitoringTotalCountInRange ();
		}

		public void ConfineSourceRange ()
		{
			primary.ConfineSourceRange ();
			secondary.ConfineSourceRange ();
		}

		public void CollectData ( DatumDescriptorSet collection )
		{
			Throw.ForNull ( collection );
			primary.CollectData ( collection );
			// Secondary sweep data is declared only while that sweep is enabled, the same
			// condition that SelectData uses.
			if ( secondary.Sweep.Enabled ) secondary.Sweep.CollectData ( collection );
			if ( indexName.Length > 0 )
			{
				DatumDescriptor index = CreateIndex ();
				// A name already in the collection is rejected with DuplicateDataNameException.
				if ( collection.IndexOf ( index ) >= 0 ) throw new DuplicateDataNameException ( index.Name );
				collection.Add ( index );
			}
		}

		public IChannelDataReader SelectData ( DatumDescriptorSet selection )
		{
			Throw.ForNull ( selection );
			ChannelDataGeneratorSet channelDataGeneratorSet = primary.SelectData ( selection );
			if ( secondary.Sweep.Enabled )
			{
				// Passes primary.Count, the same per-step count that CreateIndex multiplies by.
				ChannelDataGenerator secondaryChannelDataGenerator = secondary.Sweep.SelectDatum ( selection,
					primary.Count );
				if ( secondaryChannelDataGenerator != null )
					try{ channelDataGeneratorSet.Add ( secondaryChannelDataGenerator ); }
					catch ( ArgumentException )
						{ throw new DuplicateDataNameException ( secondaryChannelDataGenerator.DatumDscr.Name ); }
			}
			if ( indexName.Length > 0 )
			{
				DatumDescriptor index = CreateIndex ();
				// The index generator is added only when the index datum was actually selected.
				if ( selection.IndexOf ( index ) >= 0 )
					try{ channelDataGeneratorSet.Add ( new IndexDataGenerator ( index ) ); }
					catch ( ArgumentException ) { throw new DuplicateDataNameException ( index.Name ); }
			}
			return channelDataGeneratorSet;
		}

		public override void SetUp ()
		{
			primary.SetUp ();
			secondary.SetUp ();
			AssertMonitoringTotalCountInRange ();
		}

		public override void Preset ( ISetupContext context )
		{
			base.Preset ( context );
			// Runs after base.Preset, so both parts are preset with Context as it stands after the
			// base call.
			Preset ();
		}

		protected void AssertMonitoringTotalCountInRange ()
		{
			IvSweepMeasurementTraits.AssertInRange ( primary.Count,
				secondary.Sweep.Enabled ? secondary.Sweep.Count : 1 );
		}

		private void Preset ()
		{
			primary.Preset ( Context );
			secondary.Preset ( Context );
		}

		private DatumDescriptor CreateIndex ()
		{
			// For example, 10 primary points and an enabled 3-step secondary sweep give 30; with
			// the secondary disabled the total is 10.
			int totalCount = primary.Count * ( secondary.Sweep.Enabled ? secondary.Sweep.Count : 1 );
			return IndexDataGenerator.CreateDatum ( indexName, 1, totalCount );
		}
	}
}
