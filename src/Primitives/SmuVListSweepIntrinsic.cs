/*
 * Abstract base for a list sweep of voltages on one SMU. It keeps the SMU reference and exposes
 * ranging, the table of list voltages, current compliance and power compliance as properties that
 * forward to protected abstract accessors. Plain-typed getters for the same settings are provided
 * alongside. The constants bound a list to between 1 and 1001 points, and Default gathers starting
 * values. The static helpers index, measure and copy the raw voltage arrays.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// 電圧印加駆引のリスト方式スイープを担うＳＭＵのイントリンシック機能です。
  /// </summary>
  [XmlRoot(nameof(SmuVListSweepIntrinsic), Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
  public abstract class SmuVListSweepIntrinsic : SetupIntrinsic, ISmuVListSweepIntrinsic
  {
    #region 制約
    /// <summary>
    /// リストモード編成可能な下限です。
    /// </summary>
    public const int MinCount = 1;

    /// <summary>
    /// リストモード編成可能な上限です。
    /// </summary>
    public const int MaxCount = 1001;
    #endregion
    #region fld:Default*
    /// <summary>
    /// Starting values for the sweep: 0 V source, auto voltage ranging, a single 0 V list point,
    /// 0.1 compliance and 0.0 power compliance.
    /// </summary>
    public class Default
    {
      public const double Source = 0.0;
      public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
      /// <summary>
      /// readonly fixes only the reference; the single-element array itself is shared by every user
      /// and its element can still be written.
      /// </summary>
      public static readonly double[] Sources = new double[] { 0.0 };
      public const double Compliance = 0.1;
      public const double PowerCompliance = 0.0;
    }
    #endregion

    #region prop:smu
    /// <summary>
    /// Held non-null by the constructor and the Smu setter; the copy constructor takes the SMU of
    /// an object that was already built.
    /// </summary>
    private Smu smu;
    #endregion

    #region method:abstract
    public abstract ISmuVsRangePredicate CreateRangePredicate();

    /// <summary>
    /// ＳＭＵのリスト方式スイープ出力のための準備と後始末にだけ用いる、出力準備用および出力後始末用オブジェクトを作成します。
    /// </summary>
    /// <returns>新しい出力準備用および出力後始末用オブジェクト。</returns>
    public abstract SmuVBiasIntrinsic CreateLeadBias();

    public abstract SmuVListSweepIntrinsic Inspect();

    public abstract ICommand ToCommand(int outputIndex);
    public abstract ICommand ToCommand(int outputIndex, int outputOrder);

    protected abstract SmuVsRanging GetRanging();
    protected abstract void SetRanging(SmuVsRanging value);
    protected abstract SmuVsRangingSet GetRangings();
    protected abstract QualifiedDoubleTable GetSources();
    protected abstract void SetSources(QualifiedDoubleTable value);
    protected abstract IQualifiedDouble GetCompliance();
    protected abstract void SetCompliance(IQualifiedDouble value);
    protected abstract IQualifiedDouble GetPowerCompliance();
    protected abstract void SetPowerCompliance(IQualifiedDouble value);
    #endregion
    #region method:abstract value
    /// <summary>
    /// These feed the plain-typed properties Count, RangingValue, SourcesValue, ComplianceValue and
    /// PowerComplianceValue.
    /// </summary>
    protected abstract int GetCount();
    protected abstract SmuVsRanging GetRangingValue();
    protected abstract double[] GetSourcesValue();
    protected abstract double GetComplianceValue();
    protected abstract double GetPowerComplianceValue();
    #endregion

    /// <summary>
    /// 電圧印加駆引のリスト方式スイープを担うＳＭＵのイントリンシック機能を初期化します。
    /// </summary>
    /// <param name="smu">電圧ソースをもつ機器のＳＭＵです。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="smu"/>が<c>null</c>の場合。</exception>
    protected SmuVListSweepIntrinsic(Smu smu)
    {
      #region 引数の検証
      Throw.ForNull(smu);
      #endregion
      // The SMU is stored as given; Traits and every limit derived from it follow this reference.
      this.smu = smu;
    }

    /// <summary>
    /// 複製オブジェクトを初期化します。
    /// </summary>
    /// <param name="x">複製元のオブジェクト。</param>
    protected SmuVListSweepIntrinsic(SmuVListSweepIntrinsic x)
      : base(x)
    {
      smu = x.smu;
    }

    #region prop:smu
    /// <summary>
    /// ＳＭＵを取得／設定します。
    /// </summary>
    /// <value>ＳＭＵを表わすオブジェクト。</value>
    /// <exception cref="System.ArgumentNullException"><paramref name="value"/>が<c>null</c>の場合。</exception>
    [XmlIgnore]
    public Smu Smu
    {
      get { return smu; }
      set { smu = Verify.NotNull(value); }
    }
    #endregion
    #region prop:Traits
    /// <summary>
    /// ＳＭＵの能力を表わすオブジェクトを取得します。
    /// </summary>
    /// <value>ＳＭＵの能力を表わすオブジェクト。</value>
    [XmlIgnore]
    public virtual SmuTraits Traits
    {
      // Read through Smu on every access, so it follows any SMU replacement.
      get { return Smu.Traits; }
    }
    #endregion
    #region prop:Ranging
    /// <summary>
    /// 電圧出力レンジ／電圧測定レンジを取得／設定します。
    /// </summary>
    /// <value>電圧出力レンジ／電圧測定レンジ。</value>
    [XmlIgnore]
    public SmuVsRanging Ranging
    {
      get { return GetRanging(); }
      set { SetRanging(value); }
    }
    #endregion
    #region prop:Rangings
    /// <summary>
    /// 設定可能な電圧出力レンジ／電圧測定レンジの配列を取得します。
    /// </summary>
    /// <value>電圧出力レンジ／電圧測定レンジの配列。</value>
    [XmlIgnore]
    public SmuVsRangingSet Rangings
    {
      get { return GetRangings(); }
    }
    #endregion
    #region prop:Sources
    /// <summary>
    /// すべてのリスト点の電圧出力値を取得／設定します。
    /// </summary>
    /// <value>リスト方式出力時に各ステップに出力するだろう電圧出力値。</value>
    [XmlIgnore]
    public QualifiedDoubleTable Sources
    {
      get { return GetSources(); }
      set { SetSources(value); }
    }
    #endregion
    #region prop:SourcesRange
    /// <summary>
    /// リスト最大長さの情報を取得します。
    /// </summary>
    /// <value>出力最大点数のレンジ。</value>
    [XmlIgnore]
    public IQualifiedDoubleRange SourcesRange
    {
      // A new range is built on each read, running from MinCount to MaxCount, that is, from 1 to
      // 1001 points.
      get { return new QualifiedDoubleRange(new QualifiedDouble(MinCount, int.MaxValue, 1.0, new ValidValidityQualifier()), new QualifiedDouble(MaxCount, int.MaxValue, 1.0, new ValidValidityQualifier())); }
    }
    #endregion
    #region prop:Compliance
    /// <summary>
    /// 電流測定値の制限値を取得／設定します。
    /// </summary>
    /// <value>電流測定値の制限値。</value>
    [XmlIgnore]
    public IQualifiedDouble Compliance
    {
      get { return GetCompliance(); }
      set { SetCompliance(value); }
    }
    #endregion
    #region prop:PowerCompliance
    /// <summary>
    /// 電力測定値の制限値を取得／設定します。
    /// </summary>
    /// <value>電力測定値の制限値。</value>
    [XmlIgnore]
    public IQualifiedDouble PowerCompliance
    {
      get { return GetPowerCompliance(); }
      set { SetPowerCompliance(value); }
    }
    #endregion

    #region prop:Count
    /// <summary>
    /// 出力点の総数の設定値を取得します。
    /// </summary>
    /// <value>出力点の総数の設定値。</value>
    [XmlIgnore]
    public int Count { get { return GetCount(); } }
    #endregion
    #region prop:RangingValue
    /// <summary>
    /// 電圧出力レンジ／電圧測定レンジの値を取得します。
    /// </summary>
    /// <value>電圧出力レンジ／電圧測定レンジの値。</value>
    [XmlIgnore]
    public SmuVsRanging RangingValue { get { return GetRangingValue(); } }
    #endregion
    #region prop:SourcesValue
    /// <summary>
    /// すべてのリスト点の電圧出力値を取得します。
    /// </summary>
    /// <value>リスト方式出力時に各ステップに出力する電圧出力値。</value>
    [XmlIgnore]
    public double[] SourcesValue { get { return GetSourcesValue(); } }
    #endregion
    #region prop:ComplianceValue
    /// <summary>
    /// 電流測定値の制限値を取得します。
    /// </summary>
    /// <value>電流測定値の制限値。</value>
    [XmlIgnore]
    public double ComplianceValue { get { return GetComplianceValue(); } }
    #endregion
    #region prop:PowerComplianceValue
    /// <summary>
    /// 電力測定値の制限値を取得します。
    /// </summary>
    /// <value>電力測定値の制限値。</value>
    [XmlIgnore]
    public double PowerComplianceValue { get { return GetPowerComplianceValue(); } }
    #endregion

    #region method:static value
    protected static double GetValue(double[] source, int index)
    {
      // The index wraps by remainder, so for a three-element array, index 4 reads element 1. An
      // empty array throws DivideByZeroException, and a negative index gives a negative remainder,
      // which throws IndexOutOfRangeException.
      return source[index % source.Length];
    }
    protected static double GetPeak(double[] source)
    {
      // Returns the largest magnitude, e.g. {-3, 2} gives 3; element 0 seeds the maximum, so an
      // empty array throws IndexOutOfRangeException.
      double max = Math.Abs(source[0]);
      for (int index = 0; index < source.Length; ++index) { if (max < Math.Abs(source[index])) { max = Math.Abs(source[index]); } }
      return max;
    }
    #endregion

    #region method:static clone
    protected static double[] Clone(double[] source)
    {
      // A new array with the same elements is returned, so later changes to either array do not
      // affect the other; a null source throws at source.Length.
      var destination = new double[source.Length];
      source.CopyTo(destination, 0);
      return destination;
    }
    #endregion
  }
}
