/*
 * Configures a current-forcing primary sweep on one SMU, keeping the sweep data in a replaceable
 * intrinsic object, a companion synchronous sweep setup, and an optional linked I-Bias. Most
 * properties forward to the intrinsic through ISmuPrimISweepIntrinsic. Whenever the intrinsic is
 * replaced, cloned or deserialized, the synchronous setup is re-associated with the new instance
 * so both refer to the same sweep data. SetUp writes the intrinsic's commands to the context's
 * command writer, then resets the linked bias, then sets up the synchronous sweep if it is
 * enabled. CollectData and SelectDatum publish a current datum for the source and a voltage datum
 * for its compliance.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using SpaSmuDescriptor = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SpaSmuDescriptor;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// データモデルを表すクラスです。
	/// </summary>
	[XmlRoot( nameof( SmuPrimaryISweepSetup ), Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
	public class SmuPrimaryISweepSetup
		: SmuPrimarySweepSetup, ISmuPrimaryISweepSetup
	{
		/// <summary>
		/// リニア掃引のステップ幅として選択可能な値です。
		/// </summary>
		protected static readonly IQualifiedDouble[] typicalLinearStepWidths = new IQualifiedDouble[]
		{
			new FullScaleQualifiedDouble( 1e-08 ),
			new FullScaleQualifiedDouble( 1e-07 ),
			new FullScaleQualifiedDouble( 1e-06 ),
			new FullScaleQualifiedDouble( 1e-05 ),
			new FullScaleQualifiedDouble( 0.0001 ),
			new FullScaleQualifiedDouble( 0.001 ),
			new FullScaleQualifiedDouble( 0.01 ),
		};

		/// <summary>
		/// ログ掃引のステップ幅として選択可能な値です。
		/// </summary>
		private static readonly IQualifiedDouble[] typicalExponentialStepWidths = new IQualifiedDouble[ 0 ];

		/// <summary>
		/// Descriptor of the SMU that forces the sweep; SetSmuDscr keeps intrinsic.PrimSmu derived
		/// from it.
		/// </summary>
		private Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor smuDscr;
		/// <summary>
		/// Concrete type encodes the pulse state (staircase, primary pulse or synchronous pulse);
		/// toggling pulse replaces the object rather than mutating it.
		/// </summary>
		private SmuISweepIntrinsic intrinsic;
		private SmuSynchronousISweepSetup synchronous;
		/// <summary>
		/// Optional I-Bias linked by Associate(SmuIBiasSetup); while null, FixUpBias does nothing.
		/// </summary>
		private SmuIBiasSetup bias;

		/// <summary>
		/// 指定したインスタンスを複製して、SmuPrimaryISweepSetup クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="x">複製したいインスタンスです。</param>
		protected SmuPrimaryISweepSetup( SmuPrimaryISweepSetup x )
			: base( x )
		{
			// Everything is cloned and the cloned synchronous setup is then associated with the
			// cloned intrinsic, so the copy shares no sweep data with the source.
			smuDscr = x.smuDscr.Clone();
			intrinsic = ( SmuISweepIntrinsic )x.intrinsic.Clone();
			synchronous = ( SmuSynchronousISweepSetup )x.synchronous.Clone();
			synchronous.Associate( intrinsic );
			// A copy starts unlinked from any I-Bias; it must be associated again.
			bias = null;
		}

		/// <summary>
		/// SmuPrimaryISweepSetup クラスの新しいインスタンスを初期化します。
		/// </summary>
		public SmuPrimaryISweepSetup()
			: this( new NullSetupContext(), Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual() )
		{
		}

		/// <summary>
		/// SmuPrimaryISweepSetup クラスの新しいインスタンスを初期化します。
		/// </summary>
		public SmuPrimaryISweepSetup( ISetupContext context, Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor smuDscr )
			: base( context )
		{
			Throw.ForNull( smuDscr );

			this.smuDscr = smuDscr;

			// A new setup always starts as a non-pulsed staircase sweep.
			intrinsic = new SmuIStaircaseSweepIntrinsic();
			intrinsic.PrimSmu = SecureSmu( SmuDscr );

			// The synchronous setup gets a virtual descriptor until a real SMU is assigned to it.
			synchronous = new SmuSynchronousISweepSetup( context, Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual(), intrinsic );

			bias = null;
		}

		/// <summary>
		/// SmuPrimaryISweepSetup クラスの新しいインスタンスを初期化します。
		/// </summary>
		protected SmuPrimaryISweepSetup( ISetupContext context, Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor smuDscr, SmuSynchronousISweepSetup synchronous )
			: base( context )
		{
			Throw.ForNullArgs( smuDscr, synchronous );

			this.smuDscr = smuDscr;

			intrinsic = new SmuIStaircaseSweepIntrinsic();
			intrinsic.PrimSmu = SecureSmu( SmuDscr );

			// The caller's synchronous instance is kept as is, not cloned; it is preset and only
			// then associated, the same order used by the private Preset.
			this.synchronous = synchronous;
			this.synchronous.Preset( context );
			this.synchronous.Associate( intrinsic );

			bias = null;
		}

		/// <summary>
		/// このシーケンスで作られる固有データが持つデータ名を取得します。
		/// </summary>
		[XmlIgnore]
		public override string DatumName => SmuDscr.IName;

		/// <summary>
		/// IModelConverter インスタンスが持つ固有データを表すデータモデルを取得、設定します。
		/// </summary>
		[XmlElement( typeof( SmuIStaircaseSweepIntrinsic ) )]
		[XmlElement( typeof( SmuPrimIPulseSweepIntrinsic ) )]
		[XmlElement( typeof( SmuSyncIPulseSweepIntrinsic ) )]
		public SmuISweepIntrinsic IntrinsicIO
		{
			get
			{
				// Returns a clone so callers and the serializer cannot change the live intrinsic.
				return ( SmuISweepIntrinsic )intrinsic.Clone();
			}
			set
			{
				// Null is rejected; a clone of the value is stored and the synchronous setup is
				// re-bound to it.
				intrinsic = ( SmuISweepIntrinsic )Verify.NotNull( value ).Clone();
				synchronous.Associate( intrinsic );
			}
		}
		
		/// <summary>
		/// SMU のシーケンスがパルス掃引であることを示す値を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override bool PrimaryPulsed
		{
			get
			{
				// Both pulse flags are read from the one intrinsic type, so PrimaryPulsed and
				// SynchronousPulsed are never true together.
				return ( intrinsic is SmuPrimIPulseSweepIntrinsic );
			}
			set
			{
				SetPrimaryPulsed( value );
			}
		}

		/// <summary>
		/// 同期 SMU のシーケンスがパルス掃引であることを示す値を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override bool SynchronousPulsed
		{
			get
			{
				return ( intrinsic is SmuSyncIPulseSweepIntrinsic );
			}
			set
			{
				SetSynchronousPulsed( value );
			}
		}

		/// <summary>
		/// 掃引のローカスを取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override IDescriptor Locus
		{
			get
			{
				return GetLocus();
			}
			set
			{
				SetLocus( value );
			}
		}

		/// <summary>
		/// 掃引の選択可能なローカスを取得します。
		/// </summary>
		[XmlIgnore]
		public override IDescriptorSet Loci
		{
			get
			{
				return GetLoci();
			}
		}

		/// <summary>
		/// 掃引のスケールを取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override IDescriptor Scale
		{
			get
			{
				return GetScale();
			}
			set
			{
				SetScale( value );
			}
		}

		/// <summary>
		/// 掃引の選択可能なスケールを取得します。
		/// </summary>
		[XmlIgnore]
		public override IDescriptorSet Scales
		{
			get
			{
				return GetScales();
			}
		}

		/// <summary>
		/// 掃引開始時の値を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble Start
		{
			get
			{
				return GetStart();
			}
			set
			{
				SetStart( value );
			}
		}

		/// <summary>
		/// 掃引開始時の値として選択可能な値を取得します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble[] Starts
		{
			get
			{
				// Start and stop share the same typical current list from the primary SMU's
				// traits.
				return intrinsic.PrimTraits.GetTypicalISources();
			}
		}

		/// <summary>
		/// 掃引終了時の値を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble Stop
		{
			get
			{
				return GetStop();
			}
			set
			{
				SetStop( value );
			}
		}

		/// <summary>
		/// 掃引終了時の値として選択可能な値を取得します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble[] Stops
		{
			get
			{
				return intrinsic.PrimTraits.GetTypicalISources();
			}
		}

		/// <summary>
		/// ステップ幅を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble StepWidth
		{
			get
			{
				return CalcStepWidth();
			}
			set
			{
				SetStepWidth( value );
			}
		}

		/// <summary>
		/// ステップ幅として選択可能な値を取得します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble[] StepWidths
		{
			get
			{
				// A LogSweepMode gets the empty list; any other mode gets the fixed decade list
				// from 1e-08 to 0.01.
				if ( ((ISmuPrimISweepIntrinsic)intrinsic).Mode is LogSweepMode )
					return typicalExponentialStepWidths;

				return typicalLinearStepWidths;
			}
		}
		
		/// <summary>
		/// 掃引のステップ数を取得します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble StepCount
		{
			get
			{
				return GetStepCount();
			}
		}

		/// <summary>
		/// sampleコマンドなどにより作られる配列の大きさを取得します。
		/// </summary>
		[XmlIgnore]
		public override int SampleCount
		{
			get
			{
				return intrinsic.SampleCount;
			}
		}

		/// <summary>
		/// 補償値を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble Compliance
		{
			get
			{
				return GetCompliance();
			}
			set
			{
				SetCompliance( value );
			}
		}

		/// <summary>
		/// 補償値として選択可能な値を取得します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble[] Compliances
		{
			get
			{
				// Compliance of a current source is a voltage, hence the voltage list.
				return intrinsic.PrimTraits.GetTypicalVCompliances();
			}
		}

		/// <summary>
		/// 電力補償値を取得、設定します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble PowerCompliance
		{
			get
			{
				return GetPowerCompliance();
			}
			set
			{
				SetPowerCompliance( value );
			}
		}

		/// <summary>
		/// 電力補償値として選択可能な値を取得します。
		/// </summary>
		[XmlIgnore]
		public override IQualifiedDouble[] PowerCompliances
		{
			get
			{
				return intrinsic.PrimTraits.GetTypicalPowerCompliances();
			}
		}

		/// <summary>
		/// 同期 SMU シーケンスを実現するオブジェクトを取得します。
		/// </summary>
		[XmlIgnore]
		public override SmuSynchronousSweepSetup Synchronous
		{
			get
			{
				return synchronous;
			}
		}

		/// <summary>
		/// 同期シーケンスパラメーターを取得します。
		/// </summary>
		[XmlIgnore]
		ISmuSynchronousISweepSetup ISmuPrimaryISweepSetup.Synchronous
		{
			get
			{
				return synchronous;
			}
		}

		/// <summary>
		/// 同期シーケンスパラメーターを取得、設定します。
		/// </summary>
		public virtual SmuSynchronousISweepSetup SynchronousIO
		{
			get
			{
				// Unlike IntrinsicIO, the getter hands out the live instance.
				return synchronous;
			}
			set
			{
				// Null is rejected; the stored clone is then bound to the current intrinsic.
				synchronous = ( SmuSynchronousISweepSetup )Verify.NotNull( value ).Clone();
				synchronous.Associate( intrinsic );
			}
		}

		/// <summary>
		/// インスタンスの複製を生成します。
		/// </summary>
		/// <returns>このインスタンスのコピー。</returns>
		public override object Clone()
		{
			return new SmuPrimaryISweepSetup( this );
		}

		/// <summary>
		/// 同期シーケンスを無効化して、仕様を削除します。
		/// </summary>
		public override void ClearSynchronous()
		{
			// Disables the synchronous sweep, detaches it to a virtual SMU, and turns a
			// synchronous-pulse intrinsic back into a staircase.
			synchronous.Enabled = false;
			synchronous.SmuDscr = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual();
			SetSynchronousPulsed( false );
		}

		/// <summary>
		/// システムを制御する上での問題を検知します。
		/// </summary>
		public override void Inspect()
		{
			intrinsic.Inspect();
		}

		/// <summary>
		/// 測定データリストに含まれるべきデータを返します。
		/// </summary>
		/// <param name="collection">データを追加する測定データリスト。</param>
		public override void CollectData( DatumDescriptorSet collection )
		{
			Throw.ForNull( collection );

			// Adds the source current datum first and the compliance voltage datum second; a
			// duplicate name throws DuplicateDataNameException, so a clash on the voltage name is
			// reported after the current datum is already in the collection.
			var iSrcDatum = CreateISrcDatum();
			if ( collection.IndexOf( iSrcDatum ) >= 0 )
				throw new DuplicateDataNameException( iSrcDatum.Name );

			collection.Add( iSrcDatum );

			var vCmpDatum = CreateVCmpDatum();
			if ( collection.IndexOf( vCmpDatum ) >= 0 )
				throw new DuplicateDataNameException( vCmpDatum.Name );

			collection.Add( vCmpDatum );
		}
				
		/// <summary>
		/// 選択された測定データのうち、このシーケンスのデータ名を持つものについてデータ列を生成するオブジェクトを返します。
		/// </summary>
		/// <param name="selection">選択された測定データのリスト。</param>
		/// <returns>データ列を生成するオブジェクト。該当するデータがなければ null。</returns>
		public override SmuSourceDataGenerator SelectDatum( DatumDescriptorSet selection )
		{
			Throw.ForNull( selection );

			// Looks up an entry matching a descriptor built from DatumName alone; with no match
			// the result is null.
			int idx = selection.IndexOf( new DatumDescriptor( DatumName ) );
			if ( idx >= 0 )
				return CreateDataGenerator( selection[ idx ] );

			return null;
		}

		/// <summary>
		/// シーケンスの状態を、プリセット値であるデフォルトの状態にします。
		/// </summary>
		/// <param name="context">パラメーター設定時のシステムの状態。</param>
		public override void Preset( ISetupContext context )
		{
			base.Preset( context );

			// After the base preset, re-derives PrimSmu and presets and re-binds the synchronous
			// setup.
			Preset();
		}

		/// <summary>
		/// パルス荷重の設定を、この掃引のパルス固有データと関連付けます。
		/// </summary>
		/// <param name="setup">関連付ける荷重の設定です。</param>
		/// <returns>要求が受理されたかどうか。</returns>
		public bool Associate( SmuIPulseSetup setup )
		{
			Throw.ForNull( setup );

			// Only pulse intrinsics can take a pulse setup; a staircase sweep returns false
			// without change.
			ISmuIPulseIntrinsic isweep = intrinsic as ISmuIPulseIntrinsic;
			if ( isweep == null )
				return false;

			var forceSmuDscr = setup.SmuDscr;
			if ( !forceSmuDscr.Equals( smuDscr )
				&& !forceSmuDscr.Equals( synchronous.SmuDscr ) )
				return false; // 掃引 SMU か同期 SMU の荷重ではない

			// Reached only when the pulse setup's SMU is the sweep SMU or the synchronous SMU.
			setup.Associate( isweep );

			return true;
		}

		/// <summary>
		/// 基準となるデータと I-Bias をリンクさせます。
		/// </summary>
		/// <param name="bias">リンクさせる I-Bias です。</param>
		public void Associate( SmuIBiasSetup bias )
		{
			// Passing null unlinks the bias.
			this.bias = bias;
		}

		/// <summary>
		/// SMU の設定情報をコマンドに変換して、アナライザへ転送します。
		/// </summary>
		public override void SetUp()
		{
			// Inspect runs before the commands are produced, and the bias is fixed up only after
			// the sweep commands are written.
			var commands = intrinsic.Inspect().ToCommands();
			foreach ( var command in commands )
				( ( ICommandWriter )Context.Cuio ).Write( command );

			FixUpBias();

			if ( synchronous.Enabled )
				synchronous.SetUp();
		}

		/// <summary>
		/// SMU 描述子を取得します。
		/// </summary>
		protected override Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor GetSmuDscr()
		{
			return smuDscr;
		}

		/// <summary>
		/// SMU 描述子を設定します。
		/// </summary>
		protected override void SetSmuDscr(Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.SmuDescriptor value)
		{
			// Stores the new descriptor, then derives PrimSmu from it.
			intrinsic.PrimSmu = SecureSmu( smuDscr = value );
		}

		/// <summary>
		/// ステップ幅を、リニア掃引の過渡状態の情報が整うように、必要に応じて修整します。
		/// </summary>
		/// <param name="value">設定しようとするステップ幅。</param>
		protected void FixStepWidth( IQualifiedDouble value )
		{
			ISmuPrimISweepIntrinsic ip = intrinsic;
			// Only linear sweeps are corrected; the step count goes by ref to the base helper and
			// is written back, since the helper may change it.
			if ( ip.Mode is LinearSweepMode )
			{
				var step = ip.Step;
				FixStepWidth( value, ip.Start, ip.Stop, ref step );
				ip.Step = step;
			}
		}

		/// <summary>
		/// 現在のステップ数に基づいて、リニア掃引のステップ幅を計算して返します。
		/// </summary>
		/// <returns>ステップ幅。</returns>
		protected IQualifiedDouble CalcStepWidthForLinearSeries()
		{
			return CalcStepWidthForLinearSeries( intrinsic );
		}

		/// <summary>
		/// ステップ数を指定されたリニア掃引のステップ幅から算出して、設定します。
		/// </summary>
		/// <param name="value">ステップ幅。</param>
		protected void SetStepWidthForLinearSeries( IQualifiedDouble value )
		{
			SetStepWidthForLinearSeries( intrinsic, value );
		}

		#region 非公開メソッド
			private void Preset()
			{
				intrinsic.PrimSmu = SecureSmu( smuDscr );

				synchronous.Preset( Context );
				synchronous.Associate( intrinsic );
			}

			private void SetPrimaryPulsed( bool pulsed )
			{
				if ( pulsed )
				{
					if ( !( intrinsic is SmuPrimIPulseSweepIntrinsic ) )
					{
						// The new intrinsic is built from the old one; if the current one is a
						// synchronous pulse, switching primary pulse on replaces it, keeping the
						// flags exclusive. Already-matching state is left alone.
						intrinsic = new SmuPrimIPulseSweepIntrinsic( intrinsic );
						synchronous.Associate( intrinsic );
					}
				}
				else if ( intrinsic is SmuPrimIPulseSweepIntrinsic )
				{
					intrinsic = new SmuIStaircaseSweepIntrinsic( intrinsic );
					synchronous.Associate( intrinsic );
				}
			}

			private void SetSynchronousPulsed( bool pulsed )
			{
				if ( pulsed )
				{
					// Mirror of SetPrimaryPulsed for the synchronous-pulse type; turning it on
					// replaces a primary-pulse intrinsic.
					if ( !( intrinsic is SmuSyncIPulseSweepIntrinsic ) )
					{
						intrinsic = new SmuSyncIPulseSweepIntrinsic( intrinsic );
						synchronous.Associate( intrinsic );
					}
				}
				else if ( intrinsic is SmuSyncIPulseSweepIntrinsic )
				{
					intrinsic = new SmuIStaircaseSweepIntrinsic( intrinsic );
					synchronous.Associate( intrinsic );
				}
			}

			private IDescriptor GetLocus()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.Locus;
			}

			private void SetLocus( IDescriptor value )
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				ip.Locus = value;
			}

			private IDescriptorSet GetLoci()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.Loci;
			}

			private IDescriptor GetScale()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.Scale;
			}

			private void SetScale( IDescriptor value )
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				// A value that is not a Series becomes null here.
				ip.Scale = value as Series;
			}

			private IDescriptorSet GetScales()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.Scales;
			}

			private IQualifiedDouble GetStart()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.Start;
			}

			private void SetStart( IQualifiedDouble value )
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				ip.Start = value;
			}

			private IQualifiedDouble GetStop()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.Stop;
			}

			private void SetStop( IQualifiedDouble value )
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				ip.Stop = value;
			}

			private IQualifiedDouble CalcStepWidth()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				if ( ip.Mode is LogSweepMode )
					return new FullScaleQualifiedDouble( double.NaN, new InvalidValidityQualifier() );

				return CalcStepWidthForLinearSeries( ip );
			}

			private IQualifiedDouble CalcStepWidthForLinearSeries( ISmuPrimISweepIntrinsic prim )
			{
				var step = prim.Step;
				// The base helper may adjust the step count, so reading StepWidth can write a new
				// Step back into the intrinsic.
				var stepWidth = CalcStepWidth( prim.Start, prim.Stop, ref step );
				prim.Step = step;

				return stepWidth;
			}

			private void SetStepWidth( IQualifiedDouble value )
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				if ( ip.Mode is LinearSweepMode )
					SetStepWidthForLinearSeries( ip, value );
			}

			private void SetStepWidthForLinearSeries( ISmuPrimISweepIntrinsic prim, IQualifiedDouble value )
			{
				var step = prim.Step;
				// The base helper derives a step count from the width and the start and stop
				// values, and it is written back.
				SetStepWidth( value, prim.Start, prim.Stop, ref step );
				prim.Step = step;
			}

			private IQualifiedDouble GetStepCount()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				// The step count is reported as an integer value carrying an invalid qualifier.
				return new IntegralQualifiedDouble( ip.Step, new InvalidValidityQualifier() );
			}

			private IQualifiedDouble GetCompliance()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.Compliance;
			}

			private void SetCompliance( IQualifiedDouble value )
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				ip.Compliance = value;
			}

			private IQualifiedDouble GetPowerCompliance()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				return ip.PowerCompliance;
			}

			private void SetPowerCompliance( IQualifiedDouble value )
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				ip.PowerCompliance = value;
			}

			private DatumDescriptor CreateISrcDatum()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				var specification = new QualifiedDoubleRange();

				// The range takes start as minimum and stop as maximum as given, so a falling
				// sweep yields a minimum above the maximum.
				specification.MinValue.Value = ip.Start.Value;
				specification.MaxValue.Value = ip.Stop.Value;

				return new DatumDescriptor( DatumName, null, PhysicalUnit.Current, specification );
			}

			private DatumDescriptor CreateVCmpDatum()
			{
				ISmuPrimISweepIntrinsic ip = intrinsic;
				var specification = new QualifiedDoubleRange();

				// The range is symmetric around zero; a compliance of -2 gives -2 to 2.
				var absValue = Math.Abs( ip.Compliance.Value );
				specification.MinValue.Value = -1.0 * absValue;
				specification.MaxValue.Value = absValue;

				return new DatumDescriptor( SmuDscr.VName, null, PhysicalUnit.Voltage, specification );
			}

			private SmuSourceDataGenerator CreateDataGenerator( DatumDescriptor datum )
			{
				ISmuPrimISweepIntrinsic isweep = intrinsic;
				// Fewer than two steps is treated as a constant source; with Step 1 the generator
				// yields the start value only.
				if ( intrinsic.Step < 2 )
					return new SmuIBiasDataGenerator( datum, intrinsic.PrimTraits, isweep.CreateRangePredicate(), isweep.Start.Value );

				var isLog = intrinsic.Mode is LogSweepMode;
				// Double-sweep modes go out and back, so the generator is told to add the retrace.
				var hasRetrace = intrinsic.Mode is LinearDoubleSweepMode || intrinsic.Mode is LogDoubleSweepMode;
				return new SmuISweepDataGenerator( datum, intrinsic.PrimTraits, isweep.CreateRangePredicate(), isLog, hasRetrace, isweep.Start.Value, isweep.Stop.Value, intrinsic.Step );
			}

			private void FixUpBias()
			{
				if ( bias == null )
					return;

				ISmuPrimISweepIntrinsic sweep = intrinsic;
				// The linked bias is reset from the lead bias the sweep creates.
				bias.Reset( sweep.CreateLeadBias() );
			}
		#endregion
	}
}
