/*
 * Produces voltage samples from a list in which each value is held for sampleCountPerStep
 * consecutive Generate calls before the next one is used. The index counts steps, is never reset,
 * and is mapped onto the array by CirculateIndex. With sources {1, 2} and a count of 3, the first
 * six calls yield 1, 1, 1, 2, 2, 2.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
  /// <summary>
  /// 電圧印加駆引のリスト方式ステッパ端子用ＳＭＵのデータジェネレータです。
  /// </summary>
  public class SmuVListStepDataGenerator : SmuVsDataGenerator
  {
    #region prop:sources
    private readonly double[] sources;
    #endregion
    #region prop:index
    private int index;
    #endregion
    #region prop:sampleCountPerStep
    private readonly int sampleCountPerStep;
    #endregion
    #region prop:sampleIndex
    private int sampleIndex;
    #endregion

    /// <summary>
    /// 新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="datumDscr">ＳＭＵのデータ名、およびそのソート踏み台の順序を定める識別子。</param>
    /// <param name="traits">ＳＭＵの能力表。</param>
    /// <param name="ranging">電圧レンジの決定を代行する述語。</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="datumDscr"/>または<paramref name="traits"/>または<paramref name="ranging"/>が<c>null</c>の場合。</exception>
    /// <exception cref="System.ArgumentNullException"><paramref name="sources"/>が<c>null</c>の場合。</exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="sources"/>の長さと<paramref name="sampleCountPerStep"/>の中に、自然数以外の整数があった場合。</exception>
    public SmuVListStepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, ISmuVsRangePredicate ranging, double[] sources, int sampleCountPerStep)
      : base(datumDscr, traits, ranging)
    {
      #region 引数の検証
      Throw.ForNull(sources);
      // Both the list length and the per-step count must be at least 1; a count of 0 would make
      // the modulo in Generate divide by zero.
      if (sources.Length < 1 || sampleCountPerStep < 1) throw new System.ArgumentOutOfRangeException();
      #endregion
      // The caller's array is kept, not copied.
      this.sources = sources;
      index = 0;
      this.sampleCountPerStep = sampleCountPerStep;
      sampleIndex = 0;
    }

    public override IQualifiedDouble Generate()
    {
      var value = CreateVsValue(sources[CirculateIndex(index, sources.Length)]);
      // sampleIndex is raised before the test, so with a count of 3 the third call is the one that
      // advances index.
      if ((sampleIndex = sampleIndex + 1) % sampleCountPerStep == 0) index++;
      return value;
    }
  }
}
