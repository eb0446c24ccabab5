// Stand-in for the product's licence service (Agilent.B1500.License): the licence server can't be had here.
// GetHostId reports this machine's host name; CreateFeatureDescriptor names a feature. Claims always fail (see Feature).
namespace Agilent.B1500.License
{
    using System;
    using Agilent.B1500.License.ServiceInterface;

    public static class LicenseServiceProvider
    {
        public static string GetHostId()
        {
            return Environment.MachineName;
        }

        public static IFeatureDescriptor CreateFeatureDescriptor(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            return new FeatureDescriptor(name);
        }

        private sealed class FeatureDescriptor : IFeatureDescriptor
        {
            public FeatureDescriptor(string name)
            {
                this.name = name;
            }

            public string Name
            {
                get { return this.name; }
            }

            private readonly string name;
        }
    }
}
