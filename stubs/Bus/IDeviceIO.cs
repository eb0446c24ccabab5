// Stand-in for the product's instrument bus (Agilent.B1500.Instrumentation.Bus.ServiceInterface): the device I/O
// interface through which ControlUnitIO talks to the mainframe (a GPIB/VISA session on the real system).
// Only the members the library calls. The one implementation here is LormeTix.Simulator.SimulatedMainFrame.
namespace Agilent.B1500.Instrumentation.Bus.ServiceInterface
{
    using Agilent.B1500.Instrumentation.Bus;

    public interface IDeviceIO
    {
        /// <summary>Raised when the device requests service; carries the status byte.</summary>
        event SrqEventHandler SrqAsserted;

        /// <summary>I/O timeout in milliseconds.</summary>
        int Timeout { get; set; }

        /// <summary>Separator used by <see cref="ReadListAsStringArray"/>.</summary>
        string ListSeparator { get; set; }

        void Write(string value);

        void Write(byte[] value);

        string ReadAsString();

        int ReadAsInt();

        string[] ReadListAsStringArray();

        byte[] ReadAsByteArray(int count);

        byte ReadStatusByte();

        /// <summary>Device clear.</summary>
        void Clear();

        /// <summary>Discards the unread output of the device.</summary>
        void ClearReadBuffer();

        void Close();

        /// <summary>Throws the bus's <see cref="TimeoutException"/> for the current <see cref="Timeout"/>.</summary>
        void ThrowTimeoutException();
    }
}
