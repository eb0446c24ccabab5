/*
 * An SMU whose traits object is fixed at construction, taken either from the caller or from a
 * process-wide default that PresetDefaultTraits can replace. The monitor data decoders it creates
 * are virtual variants that ignore ranging and integration arguments. Its descriptor is a virtual
 * one numbered by the caller, its model string is empty, and its current auto-ranging equivalent
 * is always a new SmuIm10pALimitedAutoRanging.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using Agilent.B1500.DataModels;
    using ServiceInterface;

    /// <summary>
    /// Represents SMU as a parameter of virtual object.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("VirtualSmu", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class VirtualSmu
        : Smu
    {
        #region fields and initializations

        /// <summary>
        /// Shared by all instances and read only when the parameterless constructor runs. Each
        /// instance keeps its own readonly traits, so changing the default later does not affect
        /// existing objects.
        /// </summary>
        private static SmuTraits defaultTraits;
        private readonly SmuTraits traits;

        static VirtualSmu()
        {
            defaultTraits = new VirtualSmuTraits();
        }

        /// <summary>
        /// The three overloads accept only these trait types as the default; null throws
        /// ArgumentNullException and keeps the previous default.
        /// </summary>
        public static void PresetDefaultTraits(VirtualSmuTraits traits)
        {
            Throw.ForNull(traits);
            defaultTraits = traits;
        }

        public static void PresetDefaultTraits(VirtualSmuQuavaRixTraits traits)
        {
            Throw.ForNull(traits);
            defaultTraits = traits;
        }

        public static void PresetDefaultTraits(VirtualSmuAgE5270BTraits traits)
        {
            Throw.ForNull(traits);
            defaultTraits = traits;
        }

        #endregion construction


        #region constructors
        /// <summary>
        /// Takes whatever default is set at the moment of construction.
        /// </summary>
        public VirtualSmu()
            : this(defaultTraits)
        {
        }

        public VirtualSmu(VirtualSmuTraits traits)
            : this((SmuTraits)traits)
        {
        }

        public VirtualSmu(VirtualSmuAgE5270BTraits traits)
            : this((SmuTraits)traits)
        {
        }

        public VirtualSmu(VirtualSmuQuavaRixTraits traits)
            : this((SmuTraits)traits)
        {
        }
        /// <summary>
        /// The casts in the public constructors select this overload; null traits throw
        /// ArgumentNullException here.
        /// </summary>
        private VirtualSmu(SmuTraits traits)
        {
            Throw.ForNull(traits);
            this.traits = traits;
        }

        #endregion constructors

        #region public interface

        public override SmuTraits Traits { get { return traits; } }


        public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
        {
            return new VirtualSmuImDataDecoder(datumDscr);
        }


        /// <summary>
        /// The ranging and ait arguments are ignored, so the result is the same as from the
        /// single-argument overload.
        /// </summary>
        public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr,
            Intrinsics.SmuImRanging ranging, Intrinsics.Ait ait)
        {
            return new VirtualSmuImDataDecoder(datumDscr);
        }


        public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
        {
            return new VirtualSmuVmDataDecoder(datumDscr);
        }


        public override SmuDescriptor CreateDescriptor(int number)
        {
            return SmuDescriptor.CreateVirtual(number);
        }
        #endregion public interface


        #region private implementation

        protected override string GetModel()
        {
            // Always returns an empty model string.
            return string.Empty;
        }

        protected override Intrinsics.SmuImLimitedAutoRanging GetImAutoRangingEquivalent()
        {
            return new Intrinsics.SmuIm10pALimitedAutoRanging();
        }

        #endregion private implementation
    }
}
