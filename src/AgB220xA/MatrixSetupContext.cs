using System;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives
{
    /// <summary>
    /// What the setups know of the switching matrix: its configuration.
    /// </summary>
    public interface IMatrixSetupContext
    {
    }

    /// <summary>
    /// Holds the switching matrix's configuration for the setups.
    /// </summary>
    public class MatrixSetupContext : AutoMarshalByRefObject, IMatrixSetupContext
    {
        public MatrixSetupContext(MatrixConfiguration configuration)
        {
            Verify.NotNull(configuration);
        }
    }
}
