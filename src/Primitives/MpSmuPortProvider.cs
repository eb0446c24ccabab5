/*
 * Maps MpSmu8A, MpSmu8B and MpSmu9A units to port objects. Standby-on builds SmuVStandbyPort or
 * SmuIStandbyPort from the unit held by a voltage or current step-bias intrinsic, and the three
 * other operations build a plain SmuPort from the unit. Any other unit type yields null. The
 * currentPort arguments are not read, so the result never depends on the port in use.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	using Agilent.B1500.Instrumentation.Bus;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

    /// Implementation of a port factory for the E5270B system, including:
    ///  SMU ports
    ///  SMU standby control ports
	public class MpSmuPortProvider : ISmuPortProvider
    {
		public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic)
		{
            // A null intrinsic returns null instead of throwing.
            if (intrinsic != null)
            {
                // Each is test is paired with an as cast to the same type, so the cast never
                // yields null and the constructor overload for that concrete unit type is chosen.
                if (intrinsic.Smu is MpSmu8A)
                    return new SmuVStandbyPort(intrinsic.Smu as MpSmu8A, intrinsic);
                else if(intrinsic.Smu is MpSmu8B)
                    return new SmuVStandbyPort(intrinsic.Smu as MpSmu8B, intrinsic);
                else if(intrinsic.Smu is MpSmu9A)
                    return new SmuVStandbyPort(intrinsic.Smu as MpSmu9A, intrinsic);
            }
            return null;
		}

		public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic)
		{
            if (intrinsic != null)
            {
                if (intrinsic.Smu is MpSmu8A)
                    return new SmuIStandbyPort(intrinsic.Smu as MpSmu8A, intrinsic);
                else if (intrinsic.Smu is MpSmu8B)
                    return new SmuIStandbyPort(intrinsic.Smu as MpSmu8B, intrinsic);
                else if (intrinsic.Smu is MpSmu9A)
                    return new SmuIStandbyPort(intrinsic.Smu as MpSmu9A, intrinsic);
            }
            return null;
		}

		public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			// A null unit fails every is test and falls through to the null return.
			if (unit is MpSmu8A)
				return new SmuPort(unit as MpSmu8A);
			else if (unit is MpSmu8B)
				return new SmuPort(unit as MpSmu8B);
			else if (unit is MpSmu9A)
				return new SmuPort(unit as MpSmu9A);
			return null;
		}

		/// <summary>
		/// Standby-off builds the same SmuPort as the non-standby methods.
		/// </summary>
		public ChannelUnitPort CreateStandbyOff(ChannelUnit unit)
		{
			if (unit is MpSmu8A)
				return new SmuPort(unit as MpSmu8A);
			else if (unit is MpSmu8B)
				return new SmuPort(unit as MpSmu8B);
			else if (unit is MpSmu9A)
				return new SmuPort(unit as MpSmu9A);
			return null;
		}

		public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			if (unit is MpSmu8A)
				return new SmuPort(unit as MpSmu8A);
			else if (unit is MpSmu8B)
				return new SmuPort(unit as MpSmu8B);
			else if (unit is MpSmu9A)
				return new SmuPort(unit as MpSmu9A);
			return null;
		}
	}
}
