using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// Describes a datum a measurement yields: its name, unit and the range of its values.
    /// Two datum descriptors are equal when their names are.
    /// </summary>
    [Serializable]
    public class DatumDescriptor : Descriptor
    {
        private IQualifiedDoubleRange range;

        public DatumDescriptor()
            : this(string.Empty)
        {
        }

        public DatumDescriptor(string name)
            : this(name, null, PhysicalUnit.None, new QualifiedDoubleRange())
        {
        }

        public DatumDescriptor(string name, string description, PhysicalUnit unit, IQualifiedDoubleRange range)
            : base(name, description)
        {
            this.range = range ?? new QualifiedDoubleRange();
        }

        public IQualifiedDoubleRange Range
        {
            get { return range; }
        }

        public override object Clone()
        {
            var result = (DatumDescriptor)base.Clone();
            result.range = (IQualifiedDoubleRange)range.Clone();
            return result;
        }
    }
}
