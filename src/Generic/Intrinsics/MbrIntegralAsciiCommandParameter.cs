/*
 * Pairs a descriptor name with an integer code that is written into a command as invariant-culture
 * text. Instances are immutable, so Clone returns the same object. Equality is stricter than
 * Descriptor's name-only rule.
 */
namespace Agilent.B1500.Instrumentation.Models.Generic.Intrinsics
{
    using System;
    using System.Globalization;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

    /// <summary>
    /// A named command parameter written as an integer code (a range code...).
    /// </summary>
    [Serializable]
    public class MbrIntegralAsciiCommandParameter : Descriptor, ICommandParameter
    {
        public MbrIntegralAsciiCommandParameter(string name, int code)
            : base(name)
        {
            this.code = code;
        }

        public int Code
        {
            get { return this.code; }
        }

        public int IntegralValue
        {
            get { return this.code; }
        }

        public override object Clone()
        {
            // The name and code cannot change, so the same instance serves as its clone.
            return this;
        }

        public override bool Equals(object obj)
        {
            MbrIntegralAsciiCommandParameter x = obj as MbrIntegralAsciiCommandParameter;
            // Needs the same runtime type, code and name; a subclass instance with equal code and
            // name is unequal.
            return x != null && x.GetType() == GetType() && x.code == this.code && x.Name == Name;
        }

        public override int GetHashCode()
        {
            return this.code;
        }

        public string ToParameterString()
        {
            // Code 12 is written as "12" in any culture.
            return this.code.ToString(CultureInfo.InvariantCulture);
        }

        private readonly int code;
    }
}
