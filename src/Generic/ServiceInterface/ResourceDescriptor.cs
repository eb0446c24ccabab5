using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
    /// <summary>
    /// Names a resource (a channel unit) of the instrument.
    /// </summary>
    public interface IResourceDescriptor : IDescriptor
    {
    }

    /// <summary>
    /// Names a resource (a channel unit) of the instrument and tells its kind.
    /// Two descriptors are equal when their names are.
    /// </summary>
    [Serializable]
    public class ResourceDescriptor : Descriptor, IResourceDescriptor
    {
        internal ResourceQualifier qualifier; // set after construction only by SmuDescriptor.Unit (XML)

        public ResourceDescriptor(string name, ResourceQualifier qualifier)
            : base(name)
        {
            if (qualifier == null) throw new ArgumentNullException("qualifier");
            this.qualifier = qualifier;
        }

        public ResourceQualifier Qualifier
        {
            get { return qualifier; }
        }
    }
}
