/*
 * Supplies the MANUAL variant of the averaging setup. It owns an AitHsManual object and exposes it
 * to the base class through AitHs, where the coefficient is range-checked and sent by SetUp with
 * Av.Modes.Tcon. Its mode is AveragingMode.Manual, and its equivalent aperture time comes from the
 * holder's ToSeconds conversion.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Setup information for the A/D converter averaging mode MANUAL.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute( Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives" )]
    public class HsAdcManualAveragingSetup : HsAdcAveragingSetup, IHsAdcManualAveragingSetup
    {
        private AitHsManual aitHsManual = null;

        public HsAdcManualAveragingSetup() : this( new NullSetupContext() ) { }

        public HsAdcManualAveragingSetup( ISetupContext context ) : base( context )
        {
            this.aitHsManual = new AitHsManual();
        }

        protected HsAdcManualAveragingSetup( HsAdcManualAveragingSetup x ) : base( x )
        {
            // Deep-copies the holder so a cloned setup never shares its coefficient with the
            // source.
            this.aitHsManual = ( AitHsManual )x.aitHsManual.Clone();
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IDescriptor Mode
        {
            get { return AveragingMode.Manual; }
        }

        public override Object Clone()
        {
            return ( new HsAdcManualAveragingSetup( this ) );
        }

        protected override AitHs AitHs
        {
            get { return this.aitHsManual; }
        }

        protected override Double GetEquivalentApertureTime()
        {
            // Needs no line frequency, unlike the PLC variant, which passes
            // Context.Cuio.LineFrequency to its conversion.
            return this.aitHsManual.ToSeconds();
        }
    }
}
