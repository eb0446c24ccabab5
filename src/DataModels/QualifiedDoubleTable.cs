/*
 * Stores equal-length columns of plain doubles with one qualifier that applies to every value.
 * Columns and qualifier are copied in, and each column is copied again on read. As a result, no
 * caller can change a table after it is built.
 */
using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// A table of values: columns of the same depth, each value qualified as the table's qualifier says.
    /// </summary>
    [Serializable]
    public class QualifiedDoubleTable : ICloneable
    {
        private readonly double[][] columns;
        private readonly IQualifiedDouble qualifier;

        public QualifiedDoubleTable(double[] values, IQualifiedDouble qualifier)
            : this(new[] { values }, qualifier)
        {
        }

        public QualifiedDoubleTable(double[][] columns, IQualifiedDouble qualifier)
        {
            if (columns == null) throw new ArgumentNullException("columns");
            if (qualifier == null) throw new ArgumentNullException("qualifier");
            this.columns = new double[columns.Length][];
            for (int i = 0; i < columns.Length; ++i)
            {
                if (columns[i] == null) throw new ArgumentNullException("columns");
                // Every column must match column 0; lengths 3 and 4 throw ArgumentException, and a
                // null column throws ArgumentNullException.
                if (columns[i].Length != columns[0].Length) throw new ArgumentException("columns");
                this.columns[i] = (double[])columns[i].Clone();
            }
            this.qualifier = (IQualifiedDouble)qualifier.Clone();
        }

        /// <summary>
        /// The source's columns and qualifier go through the main constructor, which copies them
        /// again.
        /// </summary>
        protected QualifiedDoubleTable(QualifiedDoubleTable x)
            : this(x.columns, x.qualifier)
        {
        }

        /// <summary>Number of values in each column.</summary>
        public int Depth
        {
            // An empty column array is allowed and gives a depth of 0.
            get { return columns.Length == 0 ? 0 : columns[0].Length; }
        }

        /// <summary>A copy of the column.</summary>
        public double[] this[int column]
        {
            // Returns a copy, so writing into the array leaves the table unchanged.
            get { return (double[])columns[column].Clone(); }
        }

        public virtual object Clone()
        {
            return new QualifiedDoubleTable(this);
        }
    }
}
