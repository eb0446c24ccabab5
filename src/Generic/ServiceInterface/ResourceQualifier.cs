using System;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
    /// <summary>
    /// Tells the kind of a resource (a channel unit); its name names the kind.
    /// Two qualifiers are equal when they are of the same kind and name.
    /// </summary>
    [Serializable]
    public abstract class ResourceQualifier : AutoMarshalByRefObject
    {
        private readonly string name;

        protected ResourceQualifier(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == GetType() && ((ResourceQualifier)obj).name == name;
        }

        public override int GetHashCode()
        {
            return name.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }
}
