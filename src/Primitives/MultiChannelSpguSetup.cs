/*
 * Inert SPGU setup: every input part reached through the interface is null, Operative is false,
 * and SetUp, Inspect and UpdateUnit do nothing. Align and Associate only run a null check on their
 * argument. Cloning and presetting go no further than the Setup base class.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class MultiChannelSpguSetup :
        Setup,
        IMultiChannelSpguSetup
    {
        #region constructor

        public MultiChannelSpguSetup()
            : this(new NullSetupContext())
        { }

        public MultiChannelSpguSetup(ISetupContext context)
            : base(context)
        { }

        protected MultiChannelSpguSetup(MultiChannelSpguSetup x)
            : base(x)
        {  }

        #endregion

        #region property - input

        /// <summary>
        /// These are explicit interface members that each return null, so any caller using the
        /// interface has to cope with a missing part.
        /// </summary>
        ISpguRunControlSetup IMultiChannelSpguSetup.RunControl
        {
            get { return null; }
        }

        IMultiChannelSpguLoadSetup IMultiChannelSpguSetup.Load
        {
            get { return null; }
        }

        IMultiChannelSpguPulseSetup IMultiChannelSpguSetup.Pulse
        {
            get { return null; }
        }

        IMultiChannelSpguAlwgSetup IMultiChannelSpguSetup.Alwg
        {
            get { return null; }
        }
        
        IMultiChannelSpguOutputImpedanceSetup IMultiChannelSpguSetup.OutputImpedance
        {
            get { return null; }
        }

        #endregion

        #region property - output

        /// <summary>
        /// Always false.
        /// </summary>
        public bool Operative
        {
            get { return false; }
        }

        #endregion

        #region method - ICloneable

        public override Object Clone()
        {
            return new MultiChannelSpguSetup(this);
        }

        #endregion

        #region method - ISetup

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
        }

        #endregion

        #region method - IMultiChannelSpguSetup 

        /// <summary>
        /// Performs only the argument check on bias; nothing is aligned.
        /// </summary>
        public void Align(MultiChannelBiasSetup bias)
        {
            Throw.ForNull(bias);
        }

        public void Associate(MultiChannelBiasSetup bias)
        {
            Throw.ForNull(bias);
        }

        public void UpdateUnit(MultiChannelBiasSetup bias)
        { }

        public void Inspect()
        { }

        #endregion

        #region method - IPortSetupSynchronization

        public override void SetUp()
        { }

        #endregion
    }
}
