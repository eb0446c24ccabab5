namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Selectorが構成情報に含まれるポートかどうかを判断するための状態を管理し、それらを照査して、
    /// 扱うべきSelectorのポートのインスタンスを返します。
    /// </summary>
    public interface ISelectorPortWrapperProviderCollector
    {
        /// <summary>
        /// モジュール N1258Aに内蔵されているSelector。HPSMU MUX TypeのSelectorです。
        /// </summary>
        ISelectorPortWrapperProvider AgN1258A { get; set; }

        /// <summary>
        /// モジュール B1520A/B1525Aに内蔵されているSelector。HCSMU MUX TypeのSelectorです。
        /// </summary>
        ISelectorPortWrapperProvider PowerFixture { get; set; }

        /// <summary>
        /// モジュール E5288Aに内蔵されているSelector。Force2、Sence2の12pin用のもの。
        /// </summary>
        ISelectorPortWrapperProvider Hvce { get; set; }


        /// <summary>
        /// 構成情報に含まれるポートがSelectorの配下かチェックするオブジェクトを生成して、返します。
        /// </summary>
        /// <remarks>
        /// Selectorが Port毎に Wrap する時は、ISelectorPortWrapperProvider をpublicなプロパティで
        /// アクセスして、生成時に切り替えを入れているが、Selectorが新規追加された時に毎回 InBoundassy
        /// */Driver を修正すると考えると、Driverを修正するのは避けたい。 そして、一度に生成されるオブジェクト
        /// をまとめたいので、SelectorPortWrapperCollector　にした。
        /// </remarks>
        /// <returns>生成されたオブジェクト</returns>
        SelectorPortWrapperCollector Create();
    }
}
