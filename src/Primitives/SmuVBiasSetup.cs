/*
 * Configures one SMU as a voltage bias, holding a SmuVBiasIntrinsic that is either the step or the
 * pulse variant. Changing Pulsed, entering common mode or calling Reset can build a new variant
 * from the current one. For a measurement it declares a voltage datum and, unless
 * maskingComplianceSide is set, a current datum; it then builds a generator for its own voltage
 * datum. SetUp and WrapUp inspect the intrinsic before enqueuing its commands. In common mode the
 * output is set to 0 V with the maximum allowed compliance, and later edits to source and
 * compliance are ignored.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// 電圧バイアス用ＳＭＵの設定を担うクラスです。
  /// </summary>
  [XmlRoot(nameof(SmuVBiasSetup), Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
  public class SmuVBiasSetup : SmuBiasSetup, ISmuVBiasSetup
  {
    #region fld:CommonModeVoltage=0V
    public const double CommonModeVoltage = 0.0;
    #endregion

    #region prop:intrinsic
    /// <summary>
    /// Never null: it starts as a step intrinsic and every replacement is a new object or a clone.
    /// Its runtime type alone tells whether the bias is pulsed.
    /// </summary>
    private SmuVBiasIntrinsic intrinsic;
    #endregion
    #region prop:inCommonMode
    private bool inCommonMode;
    #endregion

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor; this one uses a NullSetupContext and
    /// a virtual SMU descriptor.
    /// </summary>
    public SmuVBiasSetup()
      : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
    {
    }

    /// <summary>
    /// 新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="context">セットアップ情報。</param>
    /// <param name="smuDscr">ＳＭＵの機種名および、機種が同じものが接続された複数のスロットからユーザーが選択した設置スロット名。</param>
    public SmuVBiasSetup(ISetupContext context, SmuDescriptor smuDscr)
      : base(context, smuDscr)
    {
      intrinsic = new SmuVStepBiasIntrinsic();
      intrinsic.Smu = SecureSmu(smuDscr);
      inCommonMode = false;
    }

    protected SmuVBiasSetup(SmuVBiasSetup x) : base(x)
    {
      // The intrinsic is cloned so that the copy and the original can be changed independently.
      intrinsic = (SmuVBiasIntrinsic)x.intrinsic.Clone();
      inCommonMode = x.inCommonMode;
    }

    #region prop:intrinsic
    /// <summary>
    /// 出力の単バイアス／パルスバイアスの別に依存しない、全プロパティを記述したオブジェクトを取得／設定します。
    /// </summary>
    /// <value>全プロパティを記述したオブジェクト。</value>
    [XmlElement(typeof(SmuVPulseBiasIntrinsic))]
    [XmlElement(typeof(SmuVStepBiasIntrinsic))]
    public SmuVBiasIntrinsic IntrinsicIO
    {
      // Both directions clone, so callers never hold the live intrinsic; the two XmlElement
      // attributes let the serializer write and read either concrete variant.
      get { return (SmuVBiasIntrinsic)intrinsic.Clone(); }
      set { intrinsic = (SmuVBiasIntrinsic)Verify.NotNull(value).Clone(); }
    }
    #endregion

    #region prop:Pulsed
    /// <summary>
    /// 単バイアス／パルスバイアスの別を取得／設定します。
    /// </summary>
    /// <value><c>true</c>ならパルス出力。<c>false</c>なら単バイアス出力。</value>
    [XmlIgnore]
    public override bool Pulsed
    {
      get { return intrinsic is SmuVPulseBiasIntrinsic; }
      set { SetPulsed(value); }
    }
    #endregion

    #region prop:MultiChannelPulsed
    [XmlIgnore]
    public override bool MultiChannelPulsed
    {
      // A voltage bias never reports multi-channel pulsing; assignments are ignored.
      get { return false; }
      set { }
    }
    #endregion

    #region prop:Sampling
    [XmlIgnore]
    public override bool Sampling
    {
      // Sampling is always reported as false here; assignments are ignored.
      get { return false; }
      set { }
    }
    #endregion

    #region prop:InCommonMode
    /// <summary>
    /// この電圧出力がキャリブレーションなどの都合で同軸になり同電位になる事態下か否かを取得／設定します。
    /// </summary>
    /// <value>この電圧出力がキャリブレーションなどの都合で同軸になり同電位になる事態下なら<c>true</c>。</value>
    public bool InCommonMode
    {
      get { return inCommonMode; }
      // The assignment inside the condition stores the flag first, so SetPulsed sees it and forces
      // a step intrinsic; SetToCommonMode then applies 0 V and the matching compliance. Setting
      // false only clears the flag and leaves the common mode source and compliance in place.
      set { if (inCommonMode = value) { SetPulsed(false); SetMultiChannelPulsed(false); SetToCommonMode(); } }
    }
    #endregion

    #region Proprioceptive
    #region prop:DatumName
    /// <summary>
    /// ＳＭＵから計測ユニットに送られてくるデータの名前を取得します。
    /// </summary>
    /// <value>データ名。</value>
    [XmlIgnore]
    public override string DatumName { get { return SmuDscr.VName; } }
    #endregion

    #region prop:IName
    [XmlIgnore]
    public override string IName { get { return maskingComplianceSide ? string.Empty : SmuDscr.IName; } }
    #endregion

    #region prop:VName
    [XmlIgnore]
    public override string VName { get { return SmuDscr.VName; } }
    #endregion
    #endregion

    #region prop:SourceMode
    [XmlIgnore]
    public override IDescriptor SourceMode { get { return SmuOpModes.VSourceMode; } } // Vsrc
    #endregion

    #region prop:Base
    [XmlIgnore]
    public override IQualifiedDouble Base { get { return GetBase(); } set { SetBase(value); } }
    #endregion

    #region prop:Bases
    [XmlIgnore]
    public IQualifiedDouble[] Bases { get { return GetBases(); } }
    #endregion

    #region prop:Source
    [XmlIgnore]
    public override IQualifiedDouble Source { get { return intrinsic.Source; } set { if (!inCommonMode) intrinsic.Source = value; } }
    #endregion

    #region prop:Sources
    [XmlIgnore]
    public IQualifiedDouble[] Sources { get { return !inCommonMode ? intrinsic.Traits.GetTypicalVSources() : new IQualifiedDouble[0]; } }
    #endregion

    #region prop:Compliance
    [XmlIgnore]
    public override IQualifiedDouble Compliance { get { return intrinsic.Compliance; } set { if (!inCommonMode) intrinsic.Compliance = value; } }
    #endregion

    #region prop:Compliances
    [XmlIgnore]
    public IQualifiedDouble[] Compliances { get { return !inCommonMode ? intrinsic.Traits.GetTypicalICompliances() : new IQualifiedDouble[0]; } }
    #endregion

    #region methods
    #region method:Reset
    /// <summary>
    /// まっさらな電圧バイアスに設定し直します。
    /// </summary>
    /// <param name="x">イントリンシック機能から源泉に選ばれるオブジェクト。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="x"/>が<c>null</c>の場合。</exception>
    public void Reset(SmuVBiasIntrinsic x)
    {
      #region 引数の検証
      Throw.ForNull(x);
      #endregion
      // Always yields a step intrinsic built from x, even if x or the current object is pulsed;
      // common mode values are not re-applied here.
      intrinsic = new SmuVStepBiasIntrinsic(x);
    }
    #endregion

    #region method:Associate
    /// <summary>
    /// パルス出力の単出力を関連付けます。
    /// </summary>
    /// <param name="setup">パルス出力の単出力データ。</param>
    /// <returns>関連付けが成功すれば<c>true</c>。それ以外は<c>false</c>。</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="setup"/>が<c>null</c>の場合。</exception>
    public bool Associate(SmuVPulseSetup setup)
    {
      #region 引数の検証
      Throw.ForNull(setup);
      #endregion
      // Association needs a current intrinsic that implements ISmuVPulseIntrinsic and a pulse
      // setup on the same SMU descriptor; otherwise nothing changes and false is returned.
      var associated = intrinsic as ISmuVPulseIntrinsic;
      if (associated == null || !setup.SmuDscr.Equals(this.SmuDscr)) return false;
      setup.Associate(associated);
      return true;
    }

    /// <summary>
    /// パルス出力の群出力を関連付けます。
    /// </summary>
    /// <param name="setup">パルス出力の群出力データ。</param>
    /// <returns>関連付けが成功すれば<c>true</c>。それ以外は<c>false</c>。</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="setup"/>が<c>null</c>の場合。</exception>
    public bool Associate(SmuVPulseChannelSetup setup)
    {
      #region 引数の検証
      Throw.ForNull(setup);
      #endregion
      // Same rules as the single-output overload.
      var associated = intrinsic as ISmuVPulseIntrinsic;
      if (associated == null || !setup.SmuDscr.Equals(this.SmuDscr)) return false;
      setup.Associate(associated);
      return true;
    }
    #endregion

    #region method:ConfineSourceRange
    /// <summary>
    /// 電圧出力時の電圧レンジを確定や、誤りないことの検査をを行います。
    /// </summary>
    public override void ConfineSourceRange()
    {
      var pulsedIntrinsic = intrinsic as SmuVPulseBiasIntrinsic;
      if (pulsedIntrinsic != null)
      {
        // A pulse must fit the range at both its base and its peak, so the larger magnitude
        // decides; base -3 and peak 5 confine the range with 5.
        intrinsic.Smu.ConfineVsRange(pulsedIntrinsic.Ranging, Math.Max(Math.Abs(pulsedIntrinsic.PulseBase.Value), Math.Abs(pulsedIntrinsic.Source.Value)));
      }
      else intrinsic.Smu.ConfineVsRange(intrinsic.Ranging, Math.Abs(intrinsic.Source.Value));
    }
    #endregion

    #region method:CollectData
    /// <summary>
    /// 戻ってくる自己由来のデータを識別する看板を集めます。
    /// </summary>
    /// <param name="collection">看板の集まり。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="collection"/>が<c>null</c>の場合。</exception>
    /// <exception cref="DuplicateDataNameException">データ名に衝突が起きた場合。</exception>
    public override void CollectData(DatumDescriptorSet collection)
    {
      #region 引数の検証
      Throw.ForNull(collection);
      #endregion
      // The voltage datum is always declared; if its name is already in the collection, the method
      // throws before anything is added.
      var dataInfo = CreateVSrcDatum();
      if (collection.IndexOf(dataInfo) >= 0) throw new DuplicateDataNameException(dataInfo.Name);
      collection.Add(dataInfo);
      if (!maskingComplianceSide)
      {
        // If this current datum clashes, the voltage datum has already been added by the time the
        // exception is thrown.
        var icmpDataInfo = CreateICmpDatum();
        if (collection.IndexOf(icmpDataInfo) >= 0) throw new DuplicateDataNameException(icmpDataInfo.Name);
        collection.Add(icmpDataInfo);
      }
    }
    #endregion

    #region method:SelectDatum
    /// <summary>
    /// 集まる看板のなかから自分のデータを選択し、データジェネレータを作ります。
    /// </summary>
    /// <param name="selection">データの看板の集まり。</param>
    /// <returns>新しいデータジェネレータ。自分のデータが見つからなければ<c>null</c>。</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="selection"/>が<c>null</c>の場合。</exception>
    public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
    {
      #region 引数の検証
      Throw.ForNull(selection);
      #endregion

      // Matching is by the voltage datum name only; when that name is absent, no generator is made
      // and null is returned.
      int index = selection.IndexOf(new DatumDescriptor(DatumName));
      if (index >= 0)
        return CreateDataGenerator(selection[index]);
      return null;
    }
    #endregion

    #region method:Inspect
    /// <summary>
    /// 被測定パラメータや、出力形態に矛盾があるか、不釣合いな落差はないかを検査して、矛盾や修正要があれば、例外、不釣合いなら、適宜調整を行います。
    /// </summary>
    public override void Inspect()
    {
      intrinsic.Inspect();
    }
    #endregion

    #region method SetUp
    /// <summary>
    /// 自分が必要とする状態にするコマンドを出力キューに入れます。
    /// </summary>
    /// <exception cref="SmuVSrcOutOfRangeException">電圧出力値が設定レンジで表わせない場合。</exception>
    /// <exception cref="SmuICmpOutOfRangeException">電流測定制限値が設定レンジで表わせない場合。</exception>
    public override void SetUp()
    {
      // Inspect runs before any command is queued, so nothing is enqueued if it throws.
      intrinsic.Inspect();
      if (intrinsic is SmuVPulseBiasIntrinsic)
      {
        // For a pulse, the lead bias command goes into the queue ahead of the pulse command
        // itself.
        Context.Cuio.Enqueue(intrinsic.CreateLeadBias().ToCommand());
        Context.Cuio.Enqueue(intrinsic.ToCommand());
      }
      else Context.Cuio.Enqueue(intrinsic.ToCommand());
    }

    /// <summary>
    /// 自分が必要とする状態にするコマンドを出力キューに入れます。
    /// </summary>
    /// <param name="outputOrder">出力順。</param>
    /// <returns><paramref name="outputOrder"/>で指定した順番。</returns>
    public override int SetUp(int outputOrder)
    {
      SetUp();
      // The order number is returned unchanged.
      return outputOrder;
    }
    #endregion

    #region method WrapUp
    /// <summary>
    /// 自分の状態を、必要とする前より前の状態に復帰するコマンドを出力キューに入れます。
    /// </summary>
    public override void WrapUp()
    {
      intrinsic.Inspect();
      // Unlike SetUp, only the intrinsic's own command is queued, with no lead bias even for a
      // pulse.
      Context.Cuio.Enqueue(intrinsic.ToCommand());
    }

    /// <summary>
    /// 自分の状態を、必要とする前より前の状態に復帰するコマンドを出力キューに入れます。
    /// </summary>
    /// <param name="outputOrder">出力順。</param>
    /// <returns><paramref name="outputOrder"/>で指定した順番。</returns>
    public override int WrapUp(int outputOrder)
    {
      WrapUp();
      return outputOrder;
    }
    #endregion
    #endregion

    #region Impl:ICloneable
    public override object Clone()
    {
      return new SmuVBiasSetup(this);
    }
    #endregion

    #region Agent.GetterSetter
    /// <summary>
    /// 「セットアップへの」ＳＭＵ参照を取得します。
    /// </summary>
    /// <returns>「セットアップへの」ＳＭＵ参照。</returns>
    protected override Smu GetSmu()
    {
      return intrinsic.Smu;
    }
    /// <summary>
    /// ＳＭＵ参照を設定します。
    /// </summary>
    /// <param name="smu">ＳＭＵ参照。</param>
    protected override void SetSmu(Smu smu)
    {
      intrinsic.Smu = smu;
      // Compliance in common mode depends on the SMU's maximum current, so it is recomputed for
      // the new SMU.
      if (inCommonMode) SetToCommonMode();
    }
    /// <summary>
    /// 単バイアス／パルスバイアスの別を設定します。
    /// </summary>
    /// <param name="pulsed"><c>true</c>ならパルス出力。<c>false</c>なら単バイアス出力。</param>
    private void SetPulsed(bool pulsed)
    {
      // Pulsing is granted only outside common mode. Any other request turns a pulse intrinsic
      // into a step one, while a step intrinsic is kept as it is and not rebuilt.
      if (pulsed && !inCommonMode)
      {
        if (!(intrinsic is SmuVPulseBiasIntrinsic)) { intrinsic = new SmuVPulseBiasIntrinsic(intrinsic); }
      }
      else if (intrinsic is SmuVPulseBiasIntrinsic) { intrinsic = new SmuVStepBiasIntrinsic(intrinsic); }
    }

    /// <summary>
    /// 群パルス出力機能の全般を設定します。
    /// </summary>
    /// <param name="pulsed"><c>true</c>なら群パルス出力。<c>false</c>なら群パルス出力以外。</param>
    private void SetMultiChannelPulsed(bool pulsed)
    {
      // Rebuilds a step intrinsic from the current one whatever the argument is, even when it is
      // already a step.
      intrinsic = new SmuVStepBiasIntrinsic(intrinsic);
    }

    /// <summary>
    /// ＳＭＵから計測ユニットに送られてくるバイアス電圧値データの看板を作ります。
    /// </summary>
    /// <returns>データの看板。</returns>
    private DatumDescriptor CreateVSrcDatum()
    {
      var vinfo = new QualifiedDoubleRange();
      // Starts from the SMU's maximum voltage at 0.0 and narrows to the range picked for the
      // current ranging and source when GetVsRange accepts them; an ArgumentOutOfRangeException
      // keeps the default.
      double absMaxV = intrinsic.Traits.GetMaxVsFor(0.0);
      try { absMaxV = intrinsic.Traits.GetVsRange(intrinsic.Ranging, intrinsic.Source.Value).AbsMaxValue; }
      catch (ArgumentOutOfRangeException) { }
      // The span is symmetric, e.g. an absolute maximum of 20 gives -20 to 20.
      vinfo.MinValue.Value = -1.0 * absMaxV;
      vinfo.MaxValue.Value = absMaxV;
      return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, vinfo);
    }

    /// <summary>
    /// ＳＭＵから計測ユニットに送られてくる電流値データの看板を作ります。
    /// </summary>
    /// <returns>データの看板。</returns>
    private DatumDescriptor CreateICmpDatum()
    {
      var iinfo = new QualifiedDoubleRange();
      // The compliance magnitude bounds the current in both directions, so a compliance of -0.1 or
      // 0.1 gives -0.1 to 0.1.
      double absI = Math.Abs(intrinsic.Compliance.Value);
      iinfo.MinValue.Value = -1.0 * absI;
      iinfo.MaxValue.Value = absI;
      return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, iinfo);
    }

    #region method:SetToCommonMode
    /// <summary>
    /// この電圧出力がキャリブレーションなどの都合で同軸になり、電位が同じになる（アナログ回路のグランドになる）事態下にします。
    /// </summary>
    private void SetToCommonMode()
    {
      // A virtual SMU is left as it is; only other SMUs are forced to the common mode values.
      if (intrinsic.Smu is VirtualSmu) return;
      intrinsic.Source = new FullScaleQualifiedDouble(CommonModeVoltage);
      // Compliance becomes the maximum current the traits allow at the common mode voltage.
      intrinsic.Compliance = new FullScaleQualifiedDouble(intrinsic.Traits.GetMaxIsFor(CommonModeVoltage));
    }
    #endregion

    #region method:CreateDataGenerator
    /// <summary>
    /// 数値データを生成する機械への参照を作ります。
    /// </summary>
    /// <param name="datum">測定値の看板。</param>
    /// <returns>データジェネレータ。</returns>
    private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
    {
      // The source value is read now and passed as a plain double, so later changes to the setup
      // do not reach this generator.
      return new SmuVBiasDataGenerator(datum, intrinsic.Traits, intrinsic.CreateRangePredicate(), intrinsic.Source.Value);
    }

    private IQualifiedDouble GetBase()
    {
      // A voltage bias has no base value: an invalid value is returned, the setter does nothing,
      // and Bases is empty.
      return CreateInvalidBaseValue();
    }
    private void SetBase(IQualifiedDouble value)
    {
    }
    private IQualifiedDouble[] GetBases()
    {
      return new IQualifiedDouble[0];
    }
    #endregion
    #endregion
  }
}
