using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// Tells whether a qualified value is valid, and why not (or what was noticed) as a reason text.
    /// </summary>
    [Serializable]
    public class ValidityQualifier : ICloneable
    {
        private readonly bool valid;
        private readonly string reason;

        public ValidityQualifier(bool valid)
            : this(valid, string.Empty)
        {
        }

        public ValidityQualifier(bool valid, string reason)
        {
            this.valid = valid;
            this.reason = reason ?? string.Empty;
        }

        public bool Valid
        {
            get { return valid; }
        }

        public string Reason
        {
            get { return reason; }
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            var x = obj as ValidityQualifier;
            return x != null && x.valid == valid && x.reason == reason;
        }

        public override int GetHashCode()
        {
            return valid.GetHashCode() ^ reason.GetHashCode();
        }

        public override string ToString()
        {
            return valid ? reason : "Invalid" + (reason.Length == 0 ? string.Empty : " (" + reason + ")");
        }
    }

    /// <summary>
    /// The qualifier of a valid value.
    /// </summary>
    [Serializable]
    public class ValidValidityQualifier : ValidityQualifier
    {
        public ValidValidityQualifier()
            : base(true)
        {
        }
    }

    /// <summary>
    /// The qualifier of an invalid value.
    /// </summary>
    [Serializable]
    public class InvalidValidityQualifier : ValidityQualifier
    {
        public InvalidValidityQualifier()
            : base(false)
        {
        }
    }
}
