using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
    /// <summary>
    /// A value forced in auto ranging: its resolution is that of the range the source picks for it.
    /// </summary>
    [Serializable]
    public class ResolutionRangingQualifiedDouble : QualifiedDoubleBase
    {
        public ResolutionRangingQualifiedDouble(ResolutionTable table, double value)
            : base(value, int.MaxValue, ResolutionOf(table, value), new ValidValidityQualifier())
        {
        }

        protected ResolutionRangingQualifiedDouble(ResolutionRangingQualifiedDouble x)
            : base(x)
        {
        }

        public override object Clone()
        {
            return new ResolutionRangingQualifiedDouble(this);
        }

        private static double ResolutionOf(ResolutionTable table, double value)
        {
            if (table == null) throw new ArgumentNullException("table");
            return table.GetResolution(value);
        }
    }
}
