using System;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// Names one SMU: its unit name, its kind and the datum names of its current and its voltage.
    /// </summary>
    [Serializable]
    public class SpaSmuDescriptor : ResourceDescriptor, ISmuDescriptor
    {
        internal string iName; // set after construction only by SmuDescriptor.Unit (XML)
        internal string vName;

        public SpaSmuDescriptor(string name, ResourceQualifier qualifier, string iName, string vName)
            : base(name, qualifier)
        {
            if (iName == null) throw new ArgumentNullException("iName");
            if (vName == null) throw new ArgumentNullException("vName");
            this.iName = iName;
            this.vName = vName;
        }

        /// <summary>
        /// The datum name of the SMU's current (e.g. "I1").
        /// </summary>
        public string IName
        {
            get { return this.iName; }
        }

        /// <summary>
        /// The datum name of the SMU's voltage (e.g. "V1").
        /// </summary>
        public string VName
        {
            get { return this.vName; }
        }

        ISmuQualifier ISmuDescriptor.Qualifier
        {
            get { return Qualifier as ISmuQualifier; }
        }
    }
}
