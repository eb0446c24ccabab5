/*
 * Supplies a fixed bias voltage as data: the value is turned into a qualified double once, in the
 * constructor, and every Generate call hands back that same object, so each sample reports the
 * identical voltage and resolution.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// 電圧バイアス用ＳＭＵのデータジェネレータです。
  /// </summary>
  public class SmuVBiasDataGenerator : SmuVsDataGenerator
  {
    #region prop:source
    private readonly QualifiedDouble source;
    #endregion

    /// <summary>
    /// 新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="datumDscr">ＳＭＵのデータ名、およびそのソート踏み台の順序を定める識別子。</param>
    /// <param name="traits">ＳＭＵの能力表。</param>
    /// <param name="ranging">電圧レンジの決定を代行する述語。</param>
    /// <param name="value">電圧出力値。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="datumDscr"/>または<paramref name="traits"/>または<paramref name="ranging"/>が<c>null</c>の場合。</exception>
    public SmuVBiasDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, ISmuVsRangePredicate ranging, double value)
      : base(datumDscr, traits, ranging)
    {
      // Resolution is settled here, once, through the base class's range predicate and its
      // auto-ranging fallback.
      source = CreateVsValue(value);
    }

    public override IQualifiedDouble Generate()
    {
      return source;
    }
  }
}
