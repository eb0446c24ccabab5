using System;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// Tells the kind of an SMU (its module type); its name names the kind in unit strings and messages.
    /// </summary>
    [Serializable]
    public abstract class SmuQualifier : ResourceQualifier, ISmuQualifier
    {
        protected SmuQualifier(string name)
            : base(name)
        {
        }
    }

    /// <summary>High power SMU (E5280A/B).</summary>
    [Serializable]
    public class HpSmuQualifier : SmuQualifier
    {
        public const string QualifierName = "HP";

        public HpSmuQualifier()
            : base(QualifierName)
        {
        }
    }

    /// <summary>Medium power SMU (E5281A/B).</summary>
    [Serializable]
    public class MpSmuQualifier : SmuQualifier
    {
        public const string QualifierName = "MP";

        public MpSmuQualifier()
            : base(QualifierName)
        {
        }
    }

    /// <summary>High resolution SMU (E5287A).</summary>
    [Serializable]
    public class HrSmuQualifier : SmuQualifier
    {
        public const string QualifierName = "HR";

        public HrSmuQualifier()
            : base(QualifierName)
        {
        }
    }

    /// <summary>High resolution SMU with the atto sense and switch unit (E5287A/E5288A).</summary>
    [Serializable]
    public class AsHrSmuQualifier : SmuQualifier
    {
        public const string QualifierName = "ASU";

        public AsHrSmuQualifier()
            : base(QualifierName)
        {
        }
    }

    /// <summary>Ground unit.</summary>
    [Serializable]
    public class GnduQualifier : SmuQualifier
    {
        public const string QualifierName = "GNDU";

        public GnduQualifier()
            : base(QualifierName)
        {
        }
    }

    /// <summary>An SMU that is not installed (its output is ignored).</summary>
    [Serializable]
    public class NullSmuQualifier : SmuQualifier
    {
        public const string QualifierName = "NULL";

        public NullSmuQualifier()
            : base(QualifierName)
        {
        }
    }

    /// <summary>An SMU that stands for any SMU (no module behind it).</summary>
    [Serializable]
    public class VirtualSmuQualifier : SmuQualifier
    {
        public const string QualifierName = "VIRTUAL";

        public VirtualSmuQualifier()
            : base(QualifierName)
        {
        }
    }
}
