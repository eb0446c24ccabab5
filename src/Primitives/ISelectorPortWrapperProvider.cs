namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Selectorの状態を照査したうえで、Selectorのラッパーを返します。
    /// </summary>
    public interface ISelectorPortWrapperProvider
    {
        /// <summary>
        /// Selectorが実装されているかをチェックします。
        /// </summary>
        bool IsNull { get; }

        /// <summary>
        /// ISelectorPortWrapperを取得します。  
        /// </summary>
        /// <returns>Selector未実装なら NullSelectorPortWrapper を返す</returns>
        ISelectorPortWrapper Create();
    }
}
