/*
 * Groups the selector ports of one channel and sends port operations to them, with the first
 * element acting as the lead port. Activate, Damp, Stabilize and Resume use the lead port alone.
 * Activate first has every port acquire the route semaphore for the lead's target. Idle and
 * Inactivate use the lead alone when there is a single port or every port is dominant; otherwise
 * each port acts through its route. All operations need at least one port, since they read
 * this[0].
 */
using System;
using System.Collections.Generic;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class MultiSelectorChannelUnitPort : List<SelectorChannelUnitPort>
    {
        #region constructor

        public MultiSelectorChannelUnitPort()
        { }

        #endregion

        #region method - PortCircuit

        public void Idle( IControlUnitIO cuio )
        {
            // Example: three ports with one non-dominant port leads to IdleByRoute on each of the
            // three; all dominant leads to Idle on the lead only.
            if (Count == 1 || IsAllDominantPort())
            {
                this[0].Idle(cuio);
            }
            else
            {
                foreach (SelectorChannelUnitPort port in this)
                {
                    port.IdleByRoute(cuio);
                }
            }
        }

        public void Activate( IControlUnitIO cuio )
        {
            foreach (SelectorChannelUnitPort port in this)
            {
                // Every port, including the lead, acquires the semaphore for this[0].Target before
                // the lead is activated.
                port.AquireRouteSemaphore(this[0].Target);
            }

            this[0].Activate(cuio);
        }

        public void Inactivate( IControlUnitIO cuio )
        {
            if (Count == 1 || IsAllDominantPort())
            {
                this[0].Inactivate(cuio);
            }
            else
            {
                foreach (SelectorChannelUnitPort port in this)
                {
                    port.InactivateByRoute(cuio);
                }
            }
        }

        public void Damp( IControlUnitIO cuio )
        {
            this[0].Damp(cuio);
        }

        public void Stabilize( IControlUnitIO cuio )
        {
            this[0].Stabilize(cuio);
        }

        public void Resume(IControlUnitIO cuio)
        {
            this[0].Resume(cuio);
        }

        #endregion

        #region method

        /// <summary>
        /// Returns true for an empty list, because no port fails the test.
        /// </summary>
        private Boolean IsAllDominantPort()
        {
            foreach (SelectorChannelUnitPort port in this)
            {
                if (!port.IsDominantPort()) return false;
            }
            return true;
        }

        #endregion
    }
}
