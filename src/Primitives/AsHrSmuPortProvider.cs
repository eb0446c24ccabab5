/*
 * Implements ISmuPortProvider for AsHrSmu units by building the port object that matches each
 * standby or non-standby transition. Every method returns null when the intrinsic or unit is not
 * an AsHrSmu, or when the current port is not of the expected kind.
 */
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class AsHrSmuPortProvider : ISmuPortProvider
	{

		public ChannelUnitPort 	CreateStandbyOn( SmuVStepBiasIntrinsic intrinsic ) {
			if ( intrinsic != null && intrinsic.Smu is AsHrSmu )
				return new SmuVStandbyFixedAsuPort( intrinsic.Smu as AsHrSmu, intrinsic );
			else
				return null;	
		}
		
		public ChannelUnitPort 	CreateStandbyOn( SmuIStepBiasIntrinsic intrinsic ) {
			if ( intrinsic != null && intrinsic.Smu is AsHrSmu )
				return new SmuIStandbyFixedAsuPort( intrinsic.Smu as AsHrSmu, intrinsic );
			else
				return null;	
		}

		/// <summary>
		/// Only a unit currently on an AuxBasedAsuPort moves to the aux standby variant; any other
		/// current port yields null.
		/// </summary>
		public ChannelUnitPort	CreateNonStandbyOn( ChannelUnit unit, ChannelUnitPort currentPort ) {
			if ( unit is AsHrSmu && currentPort is AuxBasedAsuPort )
				return new AuxBasedAsuStandbyPort( unit as AsHrSmu );
			else
				return null;
		}

		public ChannelUnitPort	CreateStandbyOff( ChannelUnit unit ) {
			if ( unit is AsHrSmu )
				return new SmuFixedAsuPort( unit as AsHrSmu );
			else
				return null;
		}

		/// <summary>
		/// This is the reverse of CreateNonStandbyOn and applies only when the current port is the
		/// aux standby port.
		/// </summary>
		public ChannelUnitPort	CreateNonStandbyOff( ChannelUnit unit, ChannelUnitPort currentPort ) {
			if ( unit is AsHrSmu && currentPort is AuxBasedAsuStandbyPort )
				return new AuxBasedAsuPort( unit as AsHrSmu );
			else
				return null;
		}
	}
}
