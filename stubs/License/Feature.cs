// Stand-in for the product's licence service (Agilent.B1500.License): claiming a licensed feature. There is no
// licence server here, so every claim is refused with FunctionNotLicensedException. No key or setting lets it pass.
namespace Agilent.B1500.License
{
    using System;
    using Agilent.B1500.License.ServiceInterface;

    public static class Feature
    {
        public static IFeature Claim(IFeatureDescriptor descriptor)
        {
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");
            throw new FunctionNotLicensedException(descriptor.Name, "Feature.Claim");
        }
    }
}
