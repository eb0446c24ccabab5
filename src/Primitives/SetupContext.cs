/*
 * Shared state handed to setups: unit configuration, control unit I/O, matrix context, retained
 * ports, two ADC settings and the selector flag. It serves as both this model's and the Spa
 * ISetupContext, returning the same cuio through both. Clone gives the copy its own configuration
 * clone and its own retention collection, shares the I/O and matrix objects, keeps the selector
 * flag and resets both ADC settings to null.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using AgIntrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using AgB220xAPrim = Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives;
using SpaPrim = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using SpaService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {

	public class SetupContext : ISetupContext, SpaPrim.ISetupContext, ICloneable {

		public SetupContext (UnitConfiguration config, IControlUnitIO cuio, AgB220xAPrim.IMatrixSetupContext matrix)
		{
			Verify.NotNull (config);

			configuration = config;
			// Both dependencies are stored from the verifier's return value after the null check.
			this.cuio = Verify.NotNull (cuio);
			this.matrix = AgB220xAPrim.Verify.NotNull (matrix);
			retention = new ChannelUnitPortCollection();
			hsAdcSetting = null;
			hrAdcSetting = null;
			selectorSetting = false;
		}

		protected SetupContext (SetupContext x)
		{
			configuration = (UnitConfiguration)x.configuration.Clone();
			cuio = x.cuio;
			matrix = x.matrix;
			// Built from an array, so adding or removing ports in the copy leaves the source's
			// retention unchanged.
			retention = new ChannelUnitPortCollection (x.retention.ToArray());
			// ADC settings are not carried into a copy; it starts with none until they are set
			// again.
			hsAdcSetting = null;
			hrAdcSetting = null;
			selectorSetting = x.selectorSetting;
		}

		public UnitConfiguration Configuration {
			get { return configuration; }
		}

		public IControlUnitIO Cuio {
			get { return cuio; }
		}

		SpaPrim.IControlUnitIO SpaPrim.ISetupContext.Cuio {
			get { return cuio; }
		}

		public AgB220xAPrim.IMatrixSetupContext Matrix {
			get { return matrix; }
		}

		public ChannelUnitPortCollection Retention {
			get { return retention; }
		}

		public AgIntrinsics.AitHs HsAdcSetting {
			get { return hsAdcSetting; }
			set { hsAdcSetting = value; }
		}

		public AgIntrinsics.AitHr HrAdcSetting {
			get { return hrAdcSetting; }
			set { hrAdcSetting = value; }
		}

		public bool SelectorSetting {
			get { return selectorSetting; }
			set { selectorSetting = value; }
		}

		public ResourceDescriptorSet GetResourceDescriptors()
		{
			return configuration.Map.GetResourceDescriptors();
		}

		public void BuildProc()
		{
			// Works on MasklessMap, whereas GetResourceDescriptors reads Map.
			configuration.MasklessMap.BuildProc();
		}

		public object Clone()
		{
			return new SetupContext (this);
		}


		private UnitConfiguration configuration;
		private IControlUnitIO cuio;
		private AgB220xAPrim.IMatrixSetupContext matrix;
		private ChannelUnitPortCollection retention;

		private AgIntrinsics.AitHs hsAdcSetting;
		private AgIntrinsics.AitHr hrAdcSetting;
		private bool selectorSetting;
	}
}
