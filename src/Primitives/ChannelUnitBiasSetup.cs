/*
 * Defines the abstract bias setup for one channel unit and the factory path that creates such
 * setups from resource descriptors. The setup reaches its channel unit and descriptor through
 * protected abstract getters and setters, and both the public and the service-interface properties
 * route through those same methods. ChannelUnitBiasSetupProviderSet tries a fixed list of
 * providers in order and returns the first setup one of them produces.
 */
using System;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using DatumDescriptorSet = Agilent.B1500.DataModels.DatumDescriptorSet;
using ISetupContext = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ISetupContext;
using ResourceDescriptor = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptor;
using ResourceDescriptorSet = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptorSet;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[System.Xml.Serialization.XmlRoot("ChannelUnitBiasSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public abstract class ChannelUnitBiasSetup : Setup, Instrumentation.Models.Spa.Primitives.ServiceInterface.IChannelUnitBiasSetup
	{
		#region BiasSetup definition

		public abstract bool  Dependent { get; set;}

		public abstract bool Mutable { get; }

		public abstract void CollectData(DatumDescriptorSet data);

		public abstract Spa.Primitives.ChannelDataGenerator SelectDatum(DatumDescriptorSet data);

		public abstract void Inspect();

		/// <summary>
		/// Derived properties are kept out of XML serialization; they are computed from the
		/// subclass on each read.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		Spa.Primitives.ServiceInterface.IChannelUnit Spa.Primitives.ServiceInterface.IChannelUnitBiasSetup.ChannelUnit { get { return GetChannelUnit(); } }

		[System.Xml.Serialization.XmlIgnore]
		public ChannelUnit ChannelUnit { get { return GetChannelUnit(); } }

		[System.Xml.Serialization.XmlIgnore]
		Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.IResourceDescriptor Spa.Primitives.ServiceInterface.IChannelUnitBiasSetup.ResDscr { get { return GetResDscr(); } }

		[System.Xml.Serialization.XmlIgnore]
		public Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptor ResDscr { get { return GetResDscr(); } set { SetResDscr(value); } }

		/// <summary>
		/// Stores and returns the same result: Dependent becomes true exactly when the given set
		/// contains this setup's descriptor; a null set throws.
		/// </summary>
		public bool Subordinate(Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptorSet dscrs)
		{
			return Dependent = Verify.NotNull(dscrs).Contains(GetResDscr());
		}

		/// <summary>
		/// Hook for subclasses; by default it leaves the source range unchanged.
		/// </summary>
		public virtual void ConfineSourceRange()
		{
			// do nothing
		}

		/// <summary>
		/// By default, wrapping up just runs SetUp from the Setup base class.
		/// </summary>
		public virtual void WrapUp()
		{
			SetUp();
		}
		#endregion BiasSetup definition

		protected abstract ChannelUnit GetChannelUnit();

		protected abstract Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptor GetResDscr();

		protected abstract void SetResDscr(Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptor value);

		protected ChannelUnitBiasSetup(ISetupContext context) : base(context) {}

		protected ChannelUnitBiasSetup(ChannelUnitBiasSetup x) : base(x) {}
    }

	#region ChannelUnitBiasSetupProvider definition

	public abstract class ChannelUnitBiasSetupProvider
	{
		/// <summary>
		/// The provider set below calls only Create, so a provider must signal "not mine" by
		/// returning null from Create.
		/// </summary>
		public abstract bool Test(ResourceDescriptor dscr);
		public abstract ChannelUnitBiasSetup Create(ISetupContext context, IResourceDescriptor dscr);
	}



	public class ChannelUnitBiasSetupProviderSet
	{
		/// <summary>
		/// A static array shared by every provider set instance; it currently holds one provider.
		/// </summary>
		private static readonly ChannelUnitBiasSetupProvider[] setupProviders = new ChannelUnitBiasSetupProvider[]
		{ 
			new SmuIvBiasSetupProvider(),
		};

		/// <summary>
		/// Order decides: the first provider that returns a non-null setup wins, and null comes
		/// back when none does.
		/// </summary>
		public ChannelUnitBiasSetup Create(ISetupContext context, IResourceDescriptor dscr)
		{
			ChannelUnitBiasSetupProvider[]	providers = GetProviders();
        
			foreach(ChannelUnitBiasSetupProvider provider in providers)
			{
				ChannelUnitBiasSetup setup = provider.Create(context, dscr);

				if (setup != null) return setup;
			}
			
			return null;
		}

		/// <summary>
		/// Subclasses can override this to supply a different provider list without changing
		/// Create.
		/// </summary>
		protected virtual ChannelUnitBiasSetupProvider[] GetProviders()
		{
			return setupProviders;
		}
	}

	#endregion

}
