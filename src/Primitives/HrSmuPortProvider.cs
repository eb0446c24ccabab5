/*
 * Builds channel ports only for HrSmu units and returns null for any other unit. Standby-on
 * creates a voltage or current standby port that is tied to the step-bias intrinsic. The other
 * three cases return a plain SmuPort for the unit.
 */
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;



using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;



namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives

{
    public class HrSmuPortProvider : ISmuPortProvider

    {

        public ChannelUnitPort CreateStandbyOn( SmuVStepBiasIntrinsic intrinsic )

        {

            // The null check comes before the type test, so a null intrinsic returns null and does
            // not throw.
            if ( null != intrinsic && intrinsic.Smu is HrSmu )

            {

                return new SmuVStandbyPort( intrinsic.Smu as HrSmu, intrinsic );

            }



            return null;

        }



        public ChannelUnitPort CreateStandbyOn( SmuIStepBiasIntrinsic intrinsic )

        {

            if ( null != intrinsic && intrinsic.Smu is HrSmu )

            {

                return new SmuIStandbyPort( intrinsic.Smu as HrSmu, intrinsic );

            }



            return null;

        }



        /// <summary>
        /// The result depends only on the type of unit, and currentPort does not change which port
        /// is made.
        /// </summary>
        public ChannelUnitPort CreateNonStandbyOn( ChannelUnit unit, ChannelUnitPort currentPort )

        {

            if ( unit is HrSmu )

            {

                return new SmuPort( unit as HrSmu );

            }



            return null;

        }



        public ChannelUnitPort CreateStandbyOff( ChannelUnit unit )

        {

            if ( unit is HrSmu )

            {

                return new SmuPort( unit as HrSmu );

            }



            return null;

        }



        public ChannelUnitPort CreateNonStandbyOff( ChannelUnit unit, ChannelUnitPort currentPort )

        {

            if ( unit is HrSmu )

            {

                return new SmuPort( unit as HrSmu );

            }



            return null;

        }

    }

}
