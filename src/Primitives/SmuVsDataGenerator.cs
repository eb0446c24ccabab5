/*
 * Base for voltage data generators. It stores a range predicate and turns a raw voltage into a
 * qualified value whose resolution is that of the range the predicate picks. When the predicate
 * rejects the voltage, the resolution comes from the traits' auto-ranging result instead.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// 電圧ソース機能を有するＳＭＵのデータジェネレータの基底クラスです。
  /// </summary>
  public abstract class SmuVsDataGenerator : SmuSourceDataGenerator
  {
    #region prop:ranging
    private readonly ISmuVsRangePredicate ranging;
    #endregion

    /// <summary>
    /// 電圧ソース機能を有するＳＭＵのデータジェネレータの基底クラスを初期化します。
    /// </summary>
    /// <param name="datumDscr">ＳＭＵのデータ名、およびそのソート踏み台の順序を定める識別子。</param>
    /// <param name="traits">ＳＭＵの能力表。</param>
    /// <param name="ranging">電圧レンジの決定を代行する述語。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="datumDscr"/>または<paramref name="traits"/>または<paramref name="ranging"/>に参照ヌルが指定されている場合。</exception>
    protected SmuVsDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, ISmuVsRangePredicate ranging)
      : base(datumDscr, traits)
    {
      #region 引数の検証
      // The predicate is required; datumDscr and traits are handed to the base constructor.
      this.ranging = Verify.NotNull(ranging);
      #endregion
    }

    protected QualifiedDouble CreateVsValue(double value)
    {
      return CreateValue(value, PredicateResolution(value));
    }

    #region Predicate Resolver
    private double PredicateResolution(double value)
    {
      // Only ArgumentOutOfRangeException triggers the auto-ranging fallback; any other exception
      // from the predicate propagates to the caller of CreateVsValue.
      try { return ranging.Range(value).Resolution; }
      catch (System.ArgumentOutOfRangeException) { return traits.CreateAutoRangingVsValue(value).Resolution; }
    }
    #endregion
  }
}
