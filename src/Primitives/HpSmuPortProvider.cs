/*
 * Builds the channel port for an SMU as standby is switched on or off, choosing by the unit's
 * runtime type among HpSmu8A, HpSmu8B and HpSmu9A. Standby-on takes a voltage or current step-bias
 * intrinsic and returns a SmuVStandbyPort or SmuIStandbyPort that carries it. Non-standby-on and
 * both off paths return a plain SmuPort for the unit. Any other unit type, and a null intrinsic or
 * unit, gives null, so callers must handle a null port.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class HpSmuPortProvider : ISmuPortProvider
	{
        /// <summary>
        /// Tests the intrinsic's Smu in the order 8A, 8B, 9A, and the first match wins; a null Smu
        /// fails every test and gives null.
        /// </summary>
        public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic)
        {
            if (intrinsic != null)
            {
                if (intrinsic.Smu is HpSmu8A)
                {
                    return new SmuVStandbyPort(intrinsic.Smu as HpSmu8A, intrinsic: intrinsic);
                }
                else if (intrinsic.Smu is HpSmu8B)
                {
                    return new SmuVStandbyPort(intrinsic.Smu as HpSmu8B, intrinsic: intrinsic);
                }
                else if (intrinsic.Smu is HpSmu9A)
                {
                    return new SmuVStandbyPort(intrinsic.Smu as HpSmu9A, intrinsic: intrinsic);
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors the voltage overload above, but builds a current standby port from a current
        /// step-bias intrinsic.
        /// </summary>
        public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic)
        {
            if (intrinsic != null)
            {
                if (intrinsic.Smu is HpSmu8A)
                {
                    return new SmuIStandbyPort(intrinsic.Smu as HpSmu8A, intrinsic: intrinsic);
                }
                else if (intrinsic.Smu is HpSmu8B)
                {
                    return new SmuIStandbyPort(intrinsic.Smu as HpSmu8B, intrinsic: intrinsic);
                }
                else if (intrinsic.Smu is HpSmu9A)
                {
                    return new SmuIStandbyPort(intrinsic.Smu as HpSmu9A, intrinsic: intrinsic);
                }
            }
            return null;
        }

        /// <summary>
        /// The result depends only on the unit's type, not on currentPort.
        /// </summary>
        public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort)
        {
            if (unit is HpSmu8A)
            {
                return new SmuPort(unit as HpSmu8A);
            }
            else if (unit is HpSmu8B)
            {
                return new SmuPort(unit as HpSmu8B);
            }
            else if (unit is HpSmu9A)
            {
                return new SmuPort(unit as HpSmu9A);
            }
            return null;
        }

        /// <summary>
        /// Returns the same kind of plain SmuPort as the non-standby paths, so switching standby
        /// off keeps no intrinsic.
        /// </summary>
        public ChannelUnitPort CreateStandbyOff(ChannelUnit unit)
        {
            if (unit is HpSmu8A)
            {
                return new SmuPort(unit as HpSmu8A);
            }
            else if (unit is HpSmu8B)
            {
                return new SmuPort(unit as HpSmu8B);
            }
            else if (unit is HpSmu9A)
            {
                return new SmuPort(unit as HpSmu9A);
            }
            return null;
        }

        /// <summary>
        /// Built the same way as CreateNonStandbyOn; currentPort does not affect the result.
        /// </summary>
        public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
        {
            if (unit is HpSmu8A)
            {
                return new SmuPort(unit as HpSmu8A);
            }
            else if (unit is HpSmu8B)
            {
                return new SmuPort(unit as HpSmu8B);
            }
            else if (unit is HpSmu9A)
            {
                return new SmuPort(unit as HpSmu9A);
            }
            return null;
        }
    }
}
