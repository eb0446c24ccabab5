using System.Xml.Serialization;
using MxCommand = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.ICommand;
using Xe = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.Xe;
using System.Threading;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("InternalTrigger", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class InternalTrigger : Setup
    {
        /// <summary>
        /// Serializes Trigger and Abort across threads. A Mutex can be re-acquired by the thread
        /// that already owns it.
        /// </summary>
        private Mutex mutex;
        private Xe xe;

        /// <summary>
        /// Constructs an instance using a null setup context.
        /// </summary>
        public InternalTrigger()
            : this(new NullSetupContext())
        {
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="context">setup context</param>
        public InternalTrigger(ISetupContext context)
            : base(context)
        {
            this.mutex = new Mutex();
            this.xe = new Xe();
        }

        /// <summary>
        /// Constructs an instance by copying an instance.
        /// </summary>
        /// <param name="x">instance to be copied</param>
        protected InternalTrigger(InternalTrigger x)
            : base(x)
        {
            // The copy gets its own mutex and does not share a lock with the source.
            this.mutex = new Mutex();
            this.xe = (Xe)x.xe.Clone();
        }

        /// <summary>
        /// Trigger
        /// </summary>
        public override void SetUp()
        {
            this.Trigger();
        }

        /// <summary>
        /// Trigger.
        /// </summary>
        public void Trigger()
        {
            // WaitOne without a timeout blocks until the mutex is acquired.
            if (this.mutex.WaitOne())
            {
                try
                {
                    // The buffer is cleared before the command is enqueued; keep this order so the
                    // command does not follow earlier buffered content.
                    this.Context.Cuio.ClearBuffer();
                    this.Context.Cuio.Enqueue(this.xe);
                }
                finally
                {
                    // Released in finally, so an exception from the context does not leave the
                    // mutex held.
                    this.mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Abort.
        /// </summary>
        public void Abort()
        {
            if (this.mutex.WaitOne())
            {
                try
                {
                    this.Context.Cuio.WriteAb();
                }
                finally
                {
                    this.mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Creates a copy of the instance.
        /// </summary>
        /// <returns>new instance</returns>
        public override object Clone()
        {
            return new InternalTrigger(this);
        }

        /// <summary>
        /// Creates an command.
        /// </summary>
        /// <returns>command</returns>
        public static MxCommand CreateCommand()
        {
            // Returns a fresh command that is independent of any instance.
            return new Xe();
        }
    }
}
