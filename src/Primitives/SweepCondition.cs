/*
 * Keeps a Wm template together with a sweep stop criterion and keeps the two consistent. Every Wm
 * handed out is a clone whose AutoSweepAbort is Off for SweepStopCriterion.None and On for any
 * other criterion. Recall maps a stored switch back to a criterion. When power compliance is in
 * use, a None criterion is promoted to StopAnyAbnormal before it is read or written out.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>SMU Sweep Condition.</summary>
    public class SweepCondition
    {
        private Wm wm;
        private IDescriptor condition;

        public SweepCondition()
        {
            wm = new Wm();
            condition = SweepStopCriterion.None;
        }

        protected SweepCondition(SweepCondition x)
        {
            wm = (Wm)x.wm.Clone();
            condition = x.condition;
        }

        public Wm Wm
        {
            // Returns a fresh clone each time, so editing the result does not change the stored
            // template.
            get { return CreateWm(); }
            set { Recall(value); }
        }

        public PostSweepOutput PostSweepOutput
        {
            get { return wm.PostSweepOutput; }
            set { wm.PostSweepOutput = value; }
        }

        public Object Clone()
        {
            return new SweepCondition(this);
        }

        public IDescriptor GetCondition (bool powerCompliant)
        {
            AdjustCondition (powerCompliant);
            return condition;
        }

        public void SetCondition (IDescriptor value)
        {
            // Matches by name in SweepStopCriterion.Set and stores the set's own descriptor; a
            // name not in the set throws and keeps the current criterion.
            IDescriptor descriptor = DescriptorFinder.Find(value.Name, SweepStopCriterion.Set);

            if (descriptor == null)
                throw new SmuSweepStopConditionOutOfOptionsException(value, SweepStopCriterion.Set);

            condition = descriptor;
        }

        public IDescriptorSet GetConditions(bool powerCompliant)
        {
            return powerCompliant ? SweepStopCriterion.PowerCompliantSet : SweepStopCriterion.Set;
        }

        public void SetUp (ISetupContext context, bool powerCompliant)
        {
            AdjustCondition (powerCompliant);
            context.Cuio.Write (CreateWm());
        }

        #region Helper

        private void AdjustCondition (bool powerCompliant)
        {
            // The promotion is stored, so it remains after power compliance is no longer in use.
            if (powerCompliant && condition.Equals(SweepStopCriterion.None))
                condition = SweepStopCriterion.StopAnyAbnormal;
        }

        private Wm CreateWm()
        {
            Wm wm = (Wm)this.wm.Clone();

            wm.AutoSweepAbort = condition.Equals(SweepStopCriterion.None) ? AutoSweepAbortSwitch.Off : AutoSweepAbortSwitch.On;

            return wm;
        }

        private void Recall (Wm wm)
        {
            // Null is ignored and leaves both the template and the criterion unchanged.
            if (wm == null)
                return;

            this.wm = (Wm)wm.Clone();

            // Off maps to None; On keeps SkipAnyAbnormal and turns any other criterion into
            // StopAnyAbnormal; any other switch value leaves the criterion as it is.
            if (wm.AutoSweepAbort.Equals(AutoSweepAbortSwitch.Off))
                condition = SweepStopCriterion.None;
            else
            if (wm.AutoSweepAbort.Equals(AutoSweepAbortSwitch.On) && !condition.Equals(SweepStopCriterion.SkipAnyAbnormal))
                condition = SweepStopCriterion.StopAnyAbnormal;
        }

        #endregion

        #region Utility

        public static IDescriptor FindStopCondition (string stopCondition)
        {
            return SweepStopCriterion.FindInSet(stopCondition);
        }

        #endregion
    }
}
