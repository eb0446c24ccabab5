/*
 * Combines a high-speed and a high-resolution ADC setup under one setup context, and can switch
 * the high-resolution part off. The nullHrAdc field acts as that switch. While it is null, the HR
 * ADC is enabled, interface callers see the real HrAdcSetup, and SetUp configures it. Once
 * DisableHrAdc sets it, interface callers get a shared null setup and SetUp skips it. Both
 * children are re-preset with the current context before SetUp configures them.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.ObjectModels;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    [System.Xml.Serialization.XmlRoot("AdcSetup", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class AdcSetup : Setup, IAdcSetup {

        private static readonly NullHrAdcSetup NullHrAdc = new NullHrAdcSetup();

        private HsAdcSetup hsAdc;
        private HrAdcSetup hrAdc;
        /// <summary>
        /// Non-null only while the HR ADC is disabled; code reads it only through null checks.
        /// </summary>
        private NullHrAdcSetup nullHrAdc;

        public AdcSetup()
            : this(new NullSetupContext()) {
        }

        public AdcSetup(ISetupContext context)
            : base(context) {
            hsAdc = new HsAdcSetup(context);
            hrAdc = new HrAdcSetup(context);
            nullHrAdc = null;
        }

        protected AdcSetup(ISetupContext context, HsAdcSetup hsAdc, HrAdcSetup hrAdc)
            : base(context) {
            this.hsAdc = Verify.NotNull(hsAdc);
            this.hrAdc = Verify.NotNull(hrAdc);
            nullHrAdc = null;
        }

        /// <summary>
        /// The two child setups are copied through Clone(), while the disable marker is carried
        /// over by reference, so the copy keeps the same enabled or disabled state.
        /// </summary>
        protected AdcSetup(AdcSetup x)
            : base(x) {
            hsAdc = (HsAdcSetup)x.hsAdc.Clone();
            hrAdc = (HrAdcSetup)x.hrAdc.Clone();
            nullHrAdc = x.nullHrAdc;

        }

        #region IAdcSetup
        [System.Xml.Serialization.XmlIgnore]
        IHsAdcSetup Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IAdcSetup.HsAdc {
            get { return hsAdc; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual HsAdcSetup HsAdc { get { return hsAdc; } }
        /// <summary>
        /// Public read-write form that XML serialization goes through, since HsAdc is ignored. The
        /// setter rejects null and stores the result of Clone() on the given value, not the value
        /// itself.
        /// </summary>
        public virtual HsAdcSetup HsAdcIO {
            get { return hsAdc; }
            set { hsAdc = (HsAdcSetup)Verify.NotNull(value).Clone(); }
        }

        [System.Xml.Serialization.XmlIgnore]
        IHrAdcSetup Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IAdcSetup.HrAdc {
            get { return GetNullableHrAdc(); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public HrAdcSetup HrAdc { get { return hrAdc; } }
        public virtual HrAdcSetup HrAdcIO {
            get { return hrAdc; }
            set { hrAdc = (HrAdcSetup)Verify.NotNull(value).Clone(); }
        }

        public void EnableHrAdc() {
            nullHrAdc = null;
        }

        public void DisableHrAdc() {
            nullHrAdc = GetNullHrAdc();
        }
        #endregion

        public override void Preset(ISetupContext context) {
            base.Preset(context);
            Preset();
        }

        /// <summary>
        /// Preset runs first so both children pick up the current Context before their own SetUp.
        /// The HR child is configured only while nullHrAdc is null.
        /// </summary>
        public override void SetUp() {
            Preset();

            hsAdc.SetUp();
            if(nullHrAdc == null) {
                hrAdc.SetUp();
            }
        }

        public override object Clone() {
            return new AdcSetup(this);
        }

        protected IHrAdcSetup GetNullableHrAdc() {
            if(nullHrAdc != null) {
                return GetNullHrAdc();
            }

            return hrAdc;
        }

        /// <summary>
        /// Virtual so a derived setup can supply its own null HR ADC object. The default is one
        /// static instance shared by every AdcSetup.
        /// </summary>
        protected virtual NullHrAdcSetup GetNullHrAdc() {
            return NullHrAdc;
        }

        private void Preset() {
            hsAdc.Preset(Context);
            hrAdc.Preset(Context);
        }
    }
}
