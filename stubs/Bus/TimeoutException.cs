// Stand-in for the product's instrument bus (Agilent.B1500.Instrumentation.Bus.ServiceInterface): the exception a
// device I/O session throws when the device does not answer within the I/O timeout.
namespace Agilent.B1500.Instrumentation.Bus.ServiceInterface
{
    using System;

    [Serializable]
    public class TimeoutException : ApplicationException
    {
        public TimeoutException(int timeout)
            : base(string.Format("I/O timeout ({0} ms).", timeout))
        {
        }
    }
}
