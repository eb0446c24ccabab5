/*
 * Abstract base for the voltage bias settings of one SMU. It keeps the SMU reference and exposes
 * ranging, source and compliance as public properties that forward to protected abstract
 * accessors, so derived classes supply the storage. The protected Secure, Verify and Assert
 * helpers test values against limits taken from the SMU's Traits. Secure methods replace a NaN,
 * which marks an unset value, with AbsMin of a trait limit and a fallback. Verify and Assert
 * methods throw a limit-specific exception when a magnitude is too large.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// 電圧バイアスを担うＳＭＵのイントリンシック機能です。
  /// </summary>
  [XmlRoot(nameof(SmuVBiasIntrinsic), Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
  public abstract class SmuVBiasIntrinsic : SetupIntrinsic, ISmuVBiasIntrinsic
  {
    #region prop:smu
    /// <summary>
    /// Kept non-null: the first constructor and the Smu setter reject null, and the copy
    /// constructor takes the SMU of an object that was already built.
    /// </summary>
    private Smu smu;
    #endregion

    #region property SourceValue:double
    [XmlIgnore]
    public abstract double SourceValue
    {
      get;
    }
    #endregion

    #region property ComplianceValue:double
    [XmlIgnore]
    public abstract double ComplianceValue
    {
      get;
    }
    #endregion

    /// <summary>
    /// SmuVBiasSetup calls this from its own Inspect, and before building commands in SetUp and
    /// WrapUp.
    /// </summary>
    public abstract SmuVBiasIntrinsic Inspect();

    /// <summary>
    /// 電圧レンジの決定を代行する述語を作成します。
    /// </summary>
    /// <returns>新しい電圧レンジの決定を代行する述語。</returns>
    public abstract ISmuVsRangePredicate CreateRangePredicate();

    /// <summary>
    /// ＳＭＵのパルス電圧出力の前準備用に設定されていないオブジェクトを作成します。
    /// </summary>
    /// <returns>新しい前準備用オブジェクト。</returns>
    public abstract SmuVBiasIntrinsic CreateLeadBias();

    /// <summary>
    /// Its result is what SmuVBiasSetup enqueues on the context's command queue.
    /// </summary>
    public abstract ICommand ToCommand();

    #region method:abstract
    protected abstract SmuVsRanging GetRanging();
    protected abstract void SetRanging(SmuVsRanging value);
    protected abstract SmuVsRangingSet GetRangings();
    protected abstract IQualifiedDouble GetSource();
    protected abstract void SetSource(IQualifiedDouble value);
    protected abstract IQualifiedDouble GetCompliance();
    protected abstract void SetCompliance(IQualifiedDouble value);
    protected abstract SmuVBiasIntrinsic AdjustToPowerCompliance(IQualifiedDouble value);
    #endregion

    /// <summary>
    /// 電圧バイアスを担うＳＭＵのイントリンシック機能を初期化します。
    /// </summary>
    /// <param name="smu">電圧ソースをもつ機器のＳＭＵです。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="smu"/>が<c>null</c>の場合。</exception>
    protected SmuVBiasIntrinsic(Smu smu)
    {
      #region 引数の検証
      Throw.ForNull(smu);
      #endregion

      this.smu = smu;
    }

    /// <summary>
    /// 複製オブジェクトを初期化します。
    /// </summary>
    /// <param name="x">複製元のオブジェクト。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="x"/>が<c>null</c>の場合。</exception>
    protected SmuVBiasIntrinsic(SmuVBiasIntrinsic x)
      : base(x)
    {
      smu = x.smu;
    }

    #region prop:smu
    /// <summary>
    /// ＳＭＵを取得／設定します。
    /// </summary>
    /// <value>ＳＭＵを表わすオブジェクト。</value>
    /// <exception cref="System.ArgumentNullException"><paramref name="value"/>に<c>null</c>が指定された場合。</exception>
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
      // Read through the Smu property on every access, so replacing Smu changes every limit the
      // helpers below use.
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

    #region prop:Source
    /// <summary>
    /// 電圧出力値を取得／設定します。
    /// </summary>
    /// <value>電圧出力値。</value>
    [XmlIgnore]
    public IQualifiedDouble Source
    {
      get { return GetSource(); }
      set { SetSource(value); }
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

    /// <summary>
    /// 電力制限の適合を試みます。
    /// </summary>
    /// <param name="value">ＳＭＵの電力制限。</param>
    /// <returns>このオブジェクト。</returns>
    public SmuVBiasIntrinsic ConformToPowerCompliance(IQualifiedDouble value)
    {
      // The object returned by AdjustToPowerCompliance is not used; this instance is returned so
      // calls can be chained.
      AdjustToPowerCompliance(value);
      return this;
    }

    #region secure/verify value
    /// <summary>
    /// A real value passes through untouched, e.g. 2.5 gives 2.5; only NaN is replaced, by AbsMin
    /// over the maximum source voltage taken at 0.0 and the fallback.
    /// </summary>
    protected double SecureSource(double value, double fallback) // MaxVs
    {
      if (!double.IsNaN(value)) return value;
      return AbsMin(Traits.GetMaxVsFor(0.0), fallback);
    }

    protected double VerifySource(double value) // MaxVs
    {
      var max = Traits.GetMaxVsFor(0.0);
      // Magnitude is compared, so with a maximum of 100 both -100 and 100 pass while -100.1
      // throws; NaN also passes, because any comparison with NaN is false.
      if (Math.Abs(value) > max) throw new SmuVSrcOutOfRangeException(Traits.Qualifier.Name, max);
      return value;
    }

    /// <summary>
    /// Same pattern as SecureSource, with the maximum current taken at 0.0 as the limit.
    /// </summary>
    protected double SecureCompliance(double value, double fallback) // MaxIs
    {
      if (!double.IsNaN(value)) return value;
      return AbsMin(Traits.GetMaxIsFor(0.0), fallback);
    }

    protected double VerifyCompliance(double value) // MaxIs
    {
      var max = Traits.GetMaxIsFor(0.0);
      if (Math.Abs(value) > max) throw new SmuICmpOutOfRangeException(Traits.Qualifier.Name, max);
      return value;
    }

    /// <summary>
    /// Here the current limit is taken at the actual source value rather than at 0.0, so the
    /// outcome can differ from VerifyCompliance for the same compliance.
    /// </summary>
    protected void AssertPowerInRange(double source, double compliance) // MaxIs
    {
      var max = Traits.GetMaxIsFor(source);
      if (Math.Abs(compliance) > max) throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, max);
    }

    protected double SecurePulseBase(double value, double fallback) // MaxVPulseBaseForICompliance
    {
      if (!double.IsNaN(value)) return value;
      return AbsMin(Traits.GetMaxVPulseBaseForICompliance(0.0), fallback);
    }

    protected double VerifyPulseBase(double value) // MaxVPulseBaseForICompliance
    {
      var max = Traits.GetMaxVPulseBaseForICompliance(0.0);
      // The pulse exceptions carry both bounds, -max and max, where the source and compliance
      // exceptions carry only max.
      if (Math.Abs(value) > max) throw new SmuVPulseOutOfRangeException(Traits.Qualifier.Name, -max, max);
      return value;
    }

    protected double SecurePulsePeak(double value, double fallback) // MaxVPulsePeakForICompliance
    {
      if (!double.IsNaN(value)) return value;
      return AbsMin(Traits.GetMaxVPulsePeakForICompliance(0.0), fallback);
    }

    protected double VerifyPulsePeak(double value) // MaxVPulsePeakForICompliance
    {
      var max = Traits.GetMaxVPulsePeakForICompliance(0.0);
      if (Math.Abs(value) > max) throw new SmuVPulseOutOfRangeException(Traits.Qualifier.Name, -max, max);
      return value;
    }

    protected double SecurePulseCompliance(double value, double fallback) // MaxIComplianceForVPulsePeak
    {
      if (!double.IsNaN(value)) return value;
      return AbsMin(Traits.GetMaxIComplianceForVPulsePeak(0.0), fallback);
    }

    protected double VerifyPulseCompliance(double value) // MaxIComplianceForVPulsePeak
    {
      var max = Traits.GetMaxIComplianceForVPulsePeak(0.0);
      if (Math.Abs(value) > max) throw new SmuVPulsePeakICmpOutOfRangeException(Traits.Qualifier.Name, -max, max);
      return value;
    }

    protected void AssertVPulsePolarityConsistency(double pulseBase, double pulsePeak)
    {
      // The product is negative only when the two values have opposite signs and neither is zero.
      // For example, base -5 and peak 10 give -50, so the larger magnitude, 10, is then checked
      // against MaxBipolarPulsedVs; a zero base or a same-sign pair skips the check.
      if (pulseBase * pulsePeak < 0.0)
      {
        var max = Traits.MaxBipolarPulsedVs;
        if (Math.Max(Math.Abs(pulseBase), Math.Abs(pulsePeak)) > max) throw new SmuPulsedVSrcPolarityException(Traits.Qualifier.Name, max);
      }
    }

    protected void AssertPowerInRangeForPulseBase(double pulseBase, double compliance)
    {
      // The base magnitude is tested against the base limit for this compliance, but the exception
      // reports the compliance limit for this base instead.
      var max = Traits.GetMaxVPulseBaseForICompliance(compliance);
      if (Math.Abs(pulseBase) > max) { var limit = Traits.GetMaxIComplianceForVPulseBase(pulseBase); throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, limit); }
    }

    protected void AssertPowerInRangeForPulsePeak(double pulsePeak, double compliance)
    {
      // Here the direction is reversed: the compliance magnitude is tested against the limit that
      // this peak voltage allows.
      var max = Traits.GetMaxIComplianceForVPulsePeak(pulsePeak);
      if (Math.Abs(compliance) > max) throw new SmuVPulsePeakICmpOutOfPowerRangeException(Traits.Qualifier.Name, -max, max);
    }
    #endregion
  }
}
