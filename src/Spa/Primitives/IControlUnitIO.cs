namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// The input and output of an instrument's control unit, as the parameter analyzer layer sees it.
    /// </summary>
    public interface IControlUnitIO
    {
        /// <summary>
        /// Makes sure the control unit is online (an instrument is there and may be used).
        /// </summary>
        /// <exception cref="ServiceInterface.OfflineOperationException">There is no instrument.</exception>
        void AssertOnline();
    }
}
