using System;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives
{
    /// <summary>
    /// The configuration of the switching matrix (B220xA) used with the mainframe;
    /// a new one stands for no matrix.
    /// </summary>
    [Serializable]
    [XmlRoot("MatrixConfiguration", Namespace = "Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives")]
    public class MatrixConfiguration : ICloneable
    {
        public MatrixConfiguration()
        {
        }

        protected MatrixConfiguration(MatrixConfiguration x)
        {
            Verify.NotNull(x);
        }

        public virtual object Clone()
        {
            return new MatrixConfiguration(this);
        }
    }
}
