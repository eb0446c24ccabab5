/*
 * Combines a primary and a secondary I-V sweep setup into one source setup, and forwards
 * inspection, range confinement, preset and set-up to both, primary first. It declares the data
 * the sweep produces and builds the matching data generators. An index datum is added to both when
 * IndexName is non-empty. The total monitored point count is the primary sample count times the
 * secondary step count, or times 1 when the secondary sweep is disabled. Inspect and SetUp check
 * that this count is in range only after both children have run.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Xml = System.Xml.Serialization;
using Ax = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// 1段目のI-V SMUと2段目のI-V SMUの設定リストです。
	/// </summary>
	[Xml.XmlRoot("IvSweepSourceSetup", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
	public class IvSweepSourceSetup : Setup, Ax.IIvSweepSourceSetup
	{
		private PrimaryIvSweepSetup primary;
		private SecondaryIvSweepSetup secondary;
		private string indexName;

		/// <summary>
		/// XmlSerializer needs a parameterless constructor; this one supplies a null context and
		/// two virtual SMU descriptors so the instance is still fully formed.
		/// </summary>
		public IvSweepSourceSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual(), SmuDescriptor.CreateVirtual()) {}

		public IvSweepSourceSetup(ISetupContext context, SmuDescriptor primarySmu, SmuDescriptor secondarySmu)
			: base(context)
		{
			Throw.ForNullArgs(primarySmu, secondarySmu);

			primary = new PrimaryIvSweepSetup(context, primarySmu);
			secondary = new SecondaryIvSweepSetup(context, secondarySmu);
			indexName = string.Empty;
		}

		/// <summary>
		/// Unlike the public constructor, the given child setups are adopted as they are, not
		/// cloned, and each is preset with the context before use.
		/// </summary>
		protected IvSweepSourceSetup(ISetupContext context, PrimaryIvSweepSetup primary, SecondaryIvSweepSetup secondary)
			: base(context)
		{
			Throw.ForNullArgs(primary, secondary);

			this.primary = primary;
			this.primary.Preset(context);
			this.secondary = secondary;
			this.secondary.Preset(context);
			indexName = string.Empty;
		}

		/// <summary>
		/// Both children are cloned, so the copy and the source never share child setups.
		/// </summary>
		protected IvSweepSourceSetup(IvSweepSourceSetup x)
			: base(x)
		{
			primary = (PrimaryIvSweepSetup)x.primary.Clone();
			secondary = (SecondaryIvSweepSetup)x.secondary.Clone();
			indexName = x.indexName;
		}

		[Xml.XmlIgnore]
		Ax.IPrimaryIvSweepSetup Ax.IIvSweepSourceSetup.Primary
		{
			get { return primary; }
		}

		/// <summary>
		/// 取得します。
		/// </summary>
		[Xml.XmlIgnore]
		public PrimaryIvSweepSetup Primary
		{
			// Returns the live child, so changes made through it affect this setup; PrimaryIO's
			// setter, by contrast, stores a clone of what it is given.
			get { return primary; }
		}

		/// <summary>
		/// 1段目のI-V SMUの設定を取得または設定します。
		/// </summary>
		public virtual PrimaryIvSweepSetup PrimaryIO
		{
			get { return primary; }
			// Verify.NotNull rejects null, and a clone is stored so later changes to the caller's
			// object do not reach this setup.
			set { primary = (PrimaryIvSweepSetup)Verify.NotNull(value).Clone(); }
		}

		[Xml.XmlIgnore]
		Ax.ISecondaryIvSweepSetup Ax.IIvSweepSourceSetup.Secondary
		{
			get { return secondary; }
		}

		/// <summary>
		/// 取得します。
		/// </summary>
		[Xml.XmlIgnore]
		public SecondaryIvSweepSetup Secondary
		{
			get { return secondary; }
		}

		/// <summary>
		/// 2段目のI-V SMUの設定を取得または設定します。
		/// </summary>
		public virtual SecondaryIvSweepSetup SecondaryIO
		{
			get { return secondary; }
			set { secondary = (SecondaryIvSweepSetup)Verify.NotNull(value).Clone(); }
		}

		/// <summary>
		/// 指標データの識別名を取得または設定します。
		/// 既定値は、空文字列です。
		/// </summary>
		public string IndexName
		{
			get { return indexName; }
			// Null becomes an empty string and other values are trimmed, so "  Idx " is stored as
			// "Idx" and a whitespace-only name turns the index datum off.
			set { indexName = (value == null ? null : value.Trim()) ?? string.Empty; }
		}

		public override object Clone()
		{
			return new IvSweepSourceSetup(this);
		}

		public void Inspect()
		{
			primary.Inspect();
			secondary.Inspect();
			AssertMonitoringTotalCountInRange();
		}

		public void ConfineSourceRange()
		{
			primary.ConfineSourceRange();
			secondary.ConfineSourceRange();
		}

		public void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			// This order fixes the order in which descriptors are appended: the primary sweep, its
			// synchronous output if enabled, the secondary sweep if enabled, then the index.
			primary.Sweep.CollectData(collection);
			if (primary.Sweep.Synchronous.Enabled)
				primary.Sweep.Synchronous.CollectData(collection);

			if (secondary.Sweep.Enabled)
				secondary.Sweep.CollectData(collection);

			// 単一ポイント測定では指標データは生成しません。
			if (indexName.Length > 0)
			{
				DatumDescriptor datumDscr = CreateIndex();
				// インデクス名は測定データの名前の候補から
				// 漏れている可能性があるので検査します。
				if (collection.IndexOf(datumDscr) >= 0)
					throw new Ax.DuplicateDataNameException(datumDscr.Name);
				collection.Add(datumDscr);
			}
		}

		public IChannelDataReader SelectData(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			// Generators are added in the same order as in CollectData; an ArgumentException from
			// Add is rethrown as DuplicateDataNameException naming the clashing datum.
			ChannelDataGeneratorSet reader = new ChannelDataGeneratorSet();

			ChannelDataGenerator generator = primary.Sweep.SelectDatum(selection);
			if (generator != null)
			{
				try { reader.Add(generator); }
				catch (System.ArgumentException) { throw new Ax.DuplicateDataNameException(generator.DatumDscr.Name); }
			}

			if (primary.Sweep.Synchronous.Enabled)
			{
				ChannelDataGenerator syncGenerator = primary.Sweep.Synchronous.SelectDatum(selection);
				if (syncGenerator != null)
				{
					try { reader.Add(syncGenerator); }
					catch (System.ArgumentException) { throw new Ax.DuplicateDataNameException(syncGenerator.DatumDscr.Name); }
				}
			}

			if (secondary.Sweep.Enabled)
			{
				// The secondary generator is given the primary sample count, the same factor that
				// CreateIndex multiplies by.
				ChannelDataGenerator secondaryGenerator = secondary.Sweep.SelectDatum(selection, primary.Sweep.SampleCount);
				if (secondaryGenerator != null)
				{
					try { reader.Add(secondaryGenerator); }
					catch (System.ArgumentException) { throw new Ax.DuplicateDataNameException(secondaryGenerator.DatumDscr.Name); }
				}
			}

			// 単一ポイント測定では指標データのジェネレータは生成しません。
			if (indexName.Length > 0)
			{
				DatumDescriptor datumDscr = CreateIndex();
				// 測定データの名前の候補にインデクス名が含まれている場合にかぎり、
				// 測定実行のパラメータに含まれるので作って良い。
				if (selection.IndexOf(datumDscr) >= 0)
				{
					try { reader.Add(new IndexDataGenerator(datumDscr)); }
					catch (System.ArgumentException) { throw new Ax.DuplicateDataNameException(datumDscr.Name); }
				}
			}

			return reader;
		}

		public override void SetUp()
		{
			primary.SetUp();
			secondary.SetUp();
			AssertMonitoringTotalCountInRange();
		}

		// COMMAND ENTITY

		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		protected void AssertMonitoringTotalCountInRange()
		{
			// Passes the two factors of the total count separately; when the secondary sweep is
			// disabled its factor is 1.
			IvSweepMeasurementTraits.AssertInRange(primary.Sweep.SampleCount, secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);
		}

		// PROCEDURE

		private void Preset()
		{
			// Uses the Context property as it stands after base.Preset(context) has run.
			primary.Preset(Context);
			secondary.Preset(Context);
		}

		// CONVERTER

		private DatumDescriptor CreateIndex()
		{
			// Example: 101 primary samples and a 5-step secondary sweep give 505 index points;
			// with the secondary disabled the count is 101.
			int monitoringTotalCount = primary.Sweep.SampleCount * (secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);
			return IndexDataGenerator.CreateDatum(indexName, 1, monitoringTotalCount);
		}
	}
}
