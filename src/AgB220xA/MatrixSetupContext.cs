using System;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Instrumentation.Models.AgB220xA.Primitives
{
    /// <summary>
    /// What the setups know of the switching matrix: its configuration.
    /// </summary>
    public interface IMatrixSetupContext
    {
        MatrixConfiguration Configuration { get; }
    }

    /// <summary>
    /// Holds the switching matrix's configuration for the setups.
    /// </summary>
    public class MatrixSetupContext : AutoMarshalByRefObject, IMatrixSetupContext
    {
        private readonly MatrixConfiguration configuration;

        public MatrixSetupContext(MatrixConfiguration configuration)
        {
            this.configuration = Verify.NotNull(configuration);
        }

        public MatrixConfiguration Configuration
        {
            get { return configuration; }
        }
    }
}
