using System;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// An error of the instrument or of its setup.
    /// </summary>
    [Serializable]
    public class InstrumentException : System.Exception
    {
        public InstrumentException(string message)
            : base(message)
        {
        }

        public InstrumentException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The operation needs an instrument, and there is none (the control unit is offline).
    /// </summary>
    [Serializable]
    public class OfflineOperationException : InstrumentException
    {
        public OfflineOperationException()
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.OfflineOperation))
        {
        }
    }

    /// <summary>
    /// A setup can not be set up as asked, or the instrument refused it.
    /// </summary>
    [Serializable]
    public class SetupException : InstrumentException
    {
        public SetupException(string message)
            : base(message)
        {
        }

        public SetupException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The instrument reported an error code (ERR?) while setting up.
    /// </summary>
    [Serializable]
    public class GenericSetupException : SetupException
    {
        private readonly int code;

        public GenericSetupException(int code, string note)
            : base(NationalLanguageSupport.Message(NationalLanguageSupport_String.GenericSetup, code, note))
        {
            this.code = code;
        }

        /// <summary>
        /// The error code the instrument reported.
        /// </summary>
        public int Code
        {
            get { return this.code; }
        }
    }
}
