// Stand-in for the product's instrument bus (Agilent.B1500.Instrumentation.Bus): the service request (SRQ) event
// a device I/O session raises, with the status byte read by the serial poll.
namespace Agilent.B1500.Instrumentation.Bus
{
    using System;

    public delegate void SrqEventHandler(object sender, SrqEventArgs args);

    public class SrqEventArgs : EventArgs
    {
        public SrqEventArgs(byte statusByte)
        {
            this.statusByte = statusByte;
        }

        public byte StatusByte
        {
            get { return this.statusByte; }
        }

        private readonly byte statusByte;
    }
}
