/*
 * A channel unit port that wraps another port and forwards every channel operation and the
 * zero-bias check to it. The route-based idle and inactivate calls and the semaphore hooks are
 * empty here for subclasses to fill. Passing a semaphore lets several ports share one; otherwise
 * each port creates its own.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class SelectorChannelUnitPort : ChannelUnitPort
    {
        protected ChannelUnitPort target;
        protected SelectorOutputSemaphore semaphore;

        /// <summary>
        /// The base port takes the target's Channel at construction.
        /// </summary>
        public SelectorChannelUnitPort(ChannelUnitPort target, SelectorOutputSemaphore semaphore)
            : base(target.Channel)
        {
            Throw.ForNullArgs(target, semaphore);

            this.target  = target;
            this.semaphore = semaphore;
        }

        public SelectorChannelUnitPort(ChannelUnitPort target)
            : base(target.Channel)
        {
            Throw.ForNullArgs(target);

            this.target = target;
            semaphore = new SelectorOutputSemaphore();
        }

        /// <summary>
        /// Replacing the target redirects later forwarded calls but keeps the Channel taken from
        /// the original target.
        /// </summary>
        public ChannelUnitPort Target
        {
            get { return this.target; }
            set { this.target = value; }
        }


        /// <summary>
        /// Checks for null, then calls an overridable hook that does nothing in this class.
        /// </summary>
        public void IdleByRoute(IControlUnitIO cuio)
        {
            Throw.ForNull(cuio);
            IdleChannelByRoute(cuio);
        }

        public void InactivateByRoute(IControlUnitIO cuio)
        {
            Throw.ForNull(cuio);
            InactivateChannelByRoute(cuio);
        }

        protected virtual void IdleChannelByRoute(IControlUnitIO cuio)
        {
        }

        protected virtual void InactivateChannelByRoute(IControlUnitIO cuio)
        {
        }

        protected override void IdleChannel(IControlUnitIO cuio)
        {
            target.Idle(cuio);
        }
		
        protected override void ActivateChannel(IControlUnitIO cuio)
        {
            target.Activate(cuio);
        }
		
        protected override void InactivateChannel(IControlUnitIO cuio)
        {
            target.Inactivate(cuio);
        }
		
        protected override void DampChannel(IControlUnitIO cuio)
        {
            target.Damp(cuio);
        }
		
        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            target.Stabilize(cuio);
        }
		
        protected override void ResumeChannel(IControlUnitIO cuio)
        {
            target.Resume(cuio);
        }
		
        /// <summary>
        /// Reports the target's zero-bias state rather than keeping any state of its own.
        /// </summary>
        protected override bool PredicateZeroBias()
        {
            return target.ZeroBiased;
        }

        /// <summary>
        /// Does nothing with its argument here; IsDominantPort likewise defaults to false.
        /// </summary>
        public virtual void AquireRouteSemaphore(ChannelUnitPort target) 
        {
        }

        public virtual bool IsDominantPort()
        {
            return false;
        }
    }
}
