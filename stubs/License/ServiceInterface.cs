// Stand-in for the product's licence service (Agilent.B1500.License.ServiceInterface): a claimed feature, a feature
// name, and the exception thrown when a function is not licensed (which the stand-in always throws on a claim).
namespace Agilent.B1500.License.ServiceInterface
{
    using System;

    public interface IFeatureDescriptor
    {
        string Name { get; }
    }

    /// <summary>A claimed licence feature; disposing it releases the claim.</summary>
    public interface IFeature : IDisposable
    {
    }

    [Serializable]
    public class FunctionNotLicensedException : ApplicationException
    {
        public FunctionNotLicensedException(string feature, string function)
            : base(string.Format("'{0}' is not licensed (feature: {1}).", function, feature))
        {
            this.feature = feature;
        }

        public string Feature
        {
            get { return this.feature; }
        }

        private readonly string feature;
    }
}
