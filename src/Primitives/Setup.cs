/*
 * Base for instrument setup objects that run against an ISetupContext, which gives access to the
 * control unit I/O and the configuration map. The parameterless constructor captures a
 * process-wide static context, and a static delegate supplies parameter translators per model.
 * Error checking sends error queries until the instrument reports code 0, converts each reported
 * code into a SetupException subtype and throws the first. Helpers look up SMUs and channel units
 * in the map, create a fresh SMU for an unmapped descriptor, and wrap calls in an I/O lock or
 * extended command mode.
 */
using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    [System.Xml.Serialization.XmlRoot("Setup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class Setup : VolatileObject, ISetup {
    
        #region Constants
        public const int DefaultOpcQueryTimeout = 10000;
        public const int DefaultErrorQueryTimeout = 10000;
        #endregion

        #region Staics
        /// <summary>
        /// Read at construction time by the parameterless constructor, so PresetGlobal affects only
        /// setups created afterwards.
        /// </summary>
        private static ISetupContext globalContext = new NullSetupContext();
        /// <summary>
        /// Never null, because SetTranslatorSetQuery replaces a null delegate with the fallback
        /// that returns a DefaultParameterTranslatorSet.
        /// </summary>
        private static TranslatorSetQuery queryTranslatorSet = TranslatorSetQueryFallback;
        #endregion

        #region Instance Fields
        private ISetupContext context;
        /// <summary>
        /// Reused by QueryErrorNotes. The copy constructor gives each copy its own clone, while the
        /// context is shared with the source.
        /// </summary>
        private ErrQ errQ;
        #endregion

        #region Constructors
        protected Setup()
            : this(globalContext) {
        }

        protected Setup(ISetupContext context) {
            this.context = Verify.NotNull(context);
            errQ = new ErrQ(ErrQ.Modes.Clear);
        }

        protected Setup(Setup x)
            : base(x) {
            context = x.context;
            errQ = (ErrQ)x.errQ.Clone();
        }
        #endregion
       
        #region Static Properties
        [System.Xml.Serialization.XmlIgnore]
        public static ISetupContext GlobalContext {
            get { return globalContext; }
        }
        #endregion

        #region Static Methods
        public static ISetupContext PresetGlobal(ISetupContext context) {
            return globalContext = Verify.NotNull(context);
        }

        public static IParameterTranslatorSet GetTranslatorSetFrom(string model) {
            return queryTranslatorSet(model);
        }

        public static void SetTranslatorSetQuery(TranslatorSetQuery query) {
            queryTranslatorSet = query ?? TranslatorSetQueryFallback;
        }
        #endregion

        #region Properties
        protected ISetupContext Context {
            get { return context; }
        }

        protected IResourceDescriptorSet ResDscrsInCtxt {
            get { return context.Configuration.Map.ResourceDescriptors; }
        }

        protected ISmuDescriptorSet SmuDscrsInCtxt {
            get { return context.Configuration.Map.SmuDescriptors; }
        }
        #endregion

        #region Methodes
        public virtual void Preset(ISetupContext context) {
            this.context = Verify.NotNull(context);
        }

        /// <summary>
        /// The using block releases the I/O lock even if func throws.
        /// </summary>
        public void ExecWithCuioLockContext(ExecFunc func) {
            using(context.Cuio.LockContext()) {
                func();
            }
        }

        public virtual void WaitForCompletion() {
            WaitForCompletion(DefaultOpcQueryTimeout);
        }

        /// <summary>
        /// Clears pending input, then waits on the operation-complete query until a reply or the
        /// timeout. The parsed reply is not used; the call serves only to wait.
        /// </summary>
        public void WaitForCompletion(int timeout) {
            context.Cuio.ClearBuffer();
            OpcQR.Parse(context.Cuio.QueryAsString(new OpcQ(), timeout));
        }

        public abstract void SetUp();

        public virtual void ThrowOnError() {
            ThrowOnError(DefaultErrorQueryTimeout);
        }

        /// <summary>
        /// Reads out every queued error and throws the first mapped SetupException, if any. The
        /// finally block clears the I/O error state whether or not anything was thrown.
        /// </summary>
        public void ThrowOnError(int timeout) {
            context.Cuio.ClearBuffer();
            List<ErrQR> errors = QueryErrors(context, timeout);
            try {
                ThrowSetupException(errors);
            } finally {
                context.Cuio.ClearError();
            }
        }

        /// <summary>
        /// Unlike ThrowOnError(), this skips both the buffer clear and the final ClearError, and it
        /// uses the default timeout with no mask.
        /// </summary>
        public void ThrowOnErrorNoClear() {
            ThrowOnError(context);
        }

        public static void ThrowOnError(ISetupContext context) {
            ThrowOnError(context, null);
        }

        public static void ThrowOnError(ISetupContext context, params ErrorCode[] mask) {
            ThrowOnError(context, DefaultErrorQueryTimeout, mask);
        }

        /// <summary>
        /// Only the first queued error is compared against the mask. If its number matches any
        /// non-null entry, nothing is thrown, even when later errors were read. For example, with
        /// errors 305 then 303 and a mask holding 305, both are drained and the method returns
        /// quietly. A null mask disables masking.
        /// </summary>
        public static void ThrowOnError(ISetupContext context, int timeout, ErrorCode[] mask) {
            Throw.ForNull(context);
            List<ErrQR> errror = QueryErrors(context, timeout);
            if(errror.Count == 0) {
                return;
            }
            if(mask != null) {
                foreach(var code in mask) {
                    if(code != null && code.Number == errror[0].ErrorCode.Number) {
                        return;
                    }
                }
            }
            ThrowSetupException(errror);
        }

        protected ResourceDescriptor GetResDscrInCtxt(int index) {
            return context.Configuration.Map.GetResourceDescriptor(index);
        }

        protected SmuDescriptor GetSmuDscrInCtxt(int index) {
            return context.Configuration.Map.GetSmuDescriptor(index);
        }

        protected ChannelUnit MapInCtxt(IResourceDescriptor descriptor) {
            return context.Configuration.Map[descriptor];
        }

        protected Smu MapInCtxt(ISmuDescriptor descriptor) {
            return context.Configuration.Map[descriptor];
        }

        /// <summary>
        /// Picks the SMU class from the qualifier's runtime type, testing in the order written. A
        /// null or unlisted qualifier ends in ArgumentException.
        /// </summary>
        protected static Smu CreateSmu(ISmuQualifier qualifier) {
            if(qualifier is HpSmuQualifier) {
                return new HpSmu9A();
            }
            if(qualifier is MpSmuQualifier) {
                return new MpSmu8B();
            }
            if(qualifier is HrSmuQualifier) {
                return new HrSmu();
            }
            if(qualifier is AsHrSmuQualifier) {
                return new AsHrSmu();
            }
            if(qualifier is VirtualSmuQualifier) {
                return new VirtualSmu();
            }
            if(qualifier is GnduQualifier) {
                return new GnduSmu();
            }
            if(qualifier is NullSmuQualifier) {
                return new NullSmu();
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// Falls back to a new, unmapped SMU when the map reports the descriptor as out of range.
        /// Other exceptions from the lookup propagate.
        /// </summary>
        protected Smu SecureSmu(ISmuDescriptor descriptor) {
            try {
                return MapInCtxt(descriptor);
            } catch(ArgumentOutOfRangeException) {
                return CreateSmu(descriptor.Qualifier);
            }
        }

        /// <summary>
        /// Appends one "(n) ; " fragment per queued error until code 0; for example, errors 305 and
        /// 303 give "(305) ; (303) ; ". It uses the shared errQ and no explicit timeout.
        /// </summary>
        protected string QueryErrorNotes() {
            string notes = String.Empty;
            while(true) {
                ErrQR rsp = ErrQR.Parse(context.Cuio.QueryAsString(errQ));
                if(rsp.ErrorCode.Number == 0) {
                    break;
                }
                notes += ComposeErrorNote(rsp.ErrorCode);
            }
            return notes;
        }

        /// <summary>
        /// Each pass sends a fresh clearing error query. The loop stops at the first reply with
        /// code 0 and returns the nonzero replies in arrival order, so an empty list means no
        /// errors were queued.
        /// </summary>
        private static List<ErrQR> QueryErrors(ISetupContext context, int timeout) {
            List<ErrQR> errors = new List<ErrQR>();
            while(true) {
                ErrQR rsp = ErrQR.Parse(context.Cuio.QueryAsString(new ErrQ(ErrQ.Modes.Clear), timeout));
                if(rsp.ErrorCode.Number == 0) {
                    break;
                }
                errors.Add(rsp);
            }
            return errors;
        }

        /// <summary>
        /// Converts each code by throwing and catching it. ExternalResourceCommunicationException
        /// results are dropped, other SetupExceptions are collected, and only the first collected
        /// one is thrown. If nothing was collected, the method returns normally.
        /// </summary>
        private static void ThrowSetupException(List<ErrQR> errQRs) {
            IList<SetupException> exceptions = new List<SetupException>();
            foreach(var e in errQRs) {
                try {
                    ThrowSetupException(e.ErrorCode.Number);
                } catch(ExternalResourceCommunicationException) {
                } catch(SetupException ex) {
                    exceptions.Add(ex);
                }
            }
            if(exceptions.Count > 0) {
                throw exceptions[0];
            }
        }

        /// <summary>
        /// Code 0 returns without throwing. Listed codes map to specific exception types, most
        /// wrapping a GenericSetupException with an empty note, and any other code throws
        /// GenericSetupException itself.
        /// </summary>
        private static void ThrowSetupException(int code) {
            string note = string.Empty;
            switch(code) {
                case 0:
                    return;
                case 202:
                    throw new InterlockOpenException(42.0);
                case 152:
                    throw new FailedUnitSetupException(new GenericSetupException(code, note));
                case 303:
                    throw new OvervoltageException(new GenericSetupException(code, note));
                case 305:
                    throw new OvercurrentException(new GenericSetupException(code, note));
                case 310:
                    throw new MainFrameResetException(new GenericSetupException(code, note));
                case 656:
                    throw new SmuSeriesResistorIn1ARangeException(new GenericSetupException(code, note));
                default:
                    throw new GenericSetupException(code, note);
            }
        }

        private static string ComposeErrorNote(ErrorCode code) {
            return "(" + code.Number + ") ; ";
        }

        private static IParameterTranslatorSet TranslatorSetQueryFallback(string model) {
            return new DefaultParameterTranslatorSet();
        }
        #endregion

        #region Nested Classes And Delegate Types
        public delegate IParameterTranslatorSet TranslatorSetQuery(string model);
        public delegate void ExecFunc();
        /// <summary>
        /// Enters extended command mode on construction and exits it on Dispose. Dispose is
        /// reachable only through IDisposable, such as at the end of a using block.
        /// </summary>
        public sealed class ExtendedCommandMode : IDisposable {
            private IControlUnitIO cuio;
            public ExtendedCommandMode(IControlUnitIO cuio) {
                (this.cuio = Typesafe.ThrowForNull(cuio)).EnterExtendedCommandMode();
            }
            void IDisposable.Dispose() {
                cuio.ExitExtendedCommandMode();
            }
        }
        #endregion
    }
}
