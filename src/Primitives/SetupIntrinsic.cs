/*
 * Static helpers that build qualified doubles and check power compliance, plus an abstract
 * cloneable base for setup intrinsics. Power compliance counts as off when the number is exactly
 * zero or NaN, or when the text trims to "OFF". Off values are built as a zero carrying the "OFF"
 * alias. The protected helpers compare values by magnitude. AbsClip caps a value at a maximum
 * magnitude, and PredicateCompliance caps a compliance at |power / source| unless power compliance
 * is off. The pulse-base predicates chain the two: they first clip the pulse peak compliance to
 * the tighter of two traits limits, then apply the power limit with the pulse base as the source.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using System.Xml.Serialization;
    using Agilent.B1500.InterOpModels;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

    [XmlRoot("SetupIntrinsic", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public abstract class SetupIntrinsic : AutoMarshalByRefObject, ICloneable
    {
        /// <summary>
        /// Shortcut for the three-argument form with the value marked valid.
        /// </summary>
        public static IQualifiedDouble CreateQualifiedDouble(double value, double resolution)
        {
            return CreateQualifiedDouble(value, resolution, true);
        }

        /// <summary>
        /// Value and resolution are the same in both branches; the flag only chooses which validity
        /// qualifier is attached.
        /// </summary>
        public static IQualifiedDouble CreateQualifiedDouble(double value, double resolution, bool valid)
        {
            return valid
                   ? new QualifiedDouble(value, int.MaxValue, resolution, new ValidValidityQualifier())
                   : new QualifiedDouble(value, int.MaxValue, resolution, new InvalidValidityQualifier());
        }

        /// <summary>
        /// IsPowerComplianceOff(string) compares trimmed input against this text exactly, so the
        /// match is case-sensitive and "off" is not recognised.
        /// </summary>
        public const string PwrCmpOff = "OFF";

        /// <summary>
        /// Accepts only the off symbol and returns zero, the numeric form of off. Any other text,
        /// including null, throws ArgumentException, so callers that may hold numeric text should
        /// test with IsPwrCmpOff(string) first.
        /// </summary>
        public static IQualifiedDouble ParseAsPwrCmp(string symbol)
        {
            if (!IsPowerComplianceOff(symbol)) throw new ArgumentException();
            return new FullScaleQualifiedDouble(0d);
        }

        /// <summary>
        /// Has the same text as PwrCmpOff but is a separate constant, used only by
        /// CreateOutputVoltageComparisonOff.
        /// </summary>
        public const string OutputVoltageComparisonOff = "OFF";

        /// <summary>
        /// Builds the off marker: value 0 with the "OFF" alias, using the caller's resolution and
        /// validity.
        /// </summary>
        public static IQualifiedDouble CreatePwrCmpOff(double resolution, bool valid)
        {
            return valid
                   ? new QualifiedDoubleWithAlias(0.0d, int.MaxValue, resolution, new ValidValidityQualifier(), PwrCmpOff)
                   : new QualifiedDoubleWithAlias(0.0d, int.MaxValue, resolution, new InvalidValidityQualifier(), PwrCmpOff);
        }

        /// <summary>
        /// Overload that marks the result valid.
        /// </summary>
        public static IQualifiedDouble CreatePwrCmp(Smu smu, double value)
        {
            return CreatePwrCmp(smu, value, true);
        }
        /// <summary>
        /// Resolution always comes from the SMU's power resolution. A value of 0 or NaN yields the
        /// aliased zero "OFF" form, so NaN is stored as 0. Any other value is kept as given,
        /// including a negative one. For example, 0.5 gives a plain 0.5, while NaN gives 0 labelled
        /// "OFF". The null check on smu runs before any traits access.
        /// </summary>
        public static IQualifiedDouble CreatePwrCmp(Smu smu, double value, bool valid)
        {
            Throw.ForNull(smu);
            return IsPowerComplianceOff(value)
                   ? valid
                     ? new QualifiedDoubleWithAlias(0.0d, int.MaxValue, smu.Traits.PowerResolution, new ValidValidityQualifier(), PwrCmpOff)
                     : new QualifiedDoubleWithAlias(0.0d, int.MaxValue, smu.Traits.PowerResolution, new InvalidValidityQualifier(), PwrCmpOff)
                   : valid
                     ? new QualifiedDouble(value, int.MaxValue, smu.Traits.PowerResolution, new ValidValidityQualifier())
                     : new QualifiedDouble(value, int.MaxValue, smu.Traits.PowerResolution, new InvalidValidityQualifier());
        }

        /// <summary>
        /// Public wrappers over the protected checks, so code outside this hierarchy applies the
        /// same off rule.
        /// </summary>
        public static bool IsPwrCmpOff(double value)
        {
            return IsPowerComplianceOff(value);
        }

        public static bool IsPwrCmpOff(string symbol)
        {
            return IsPowerComplianceOff(symbol);
        }

        /// <summary>
        /// Checks traits for null, then applies the rules in VerifyPowerCompliance.
        /// </summary>
        public static double VerifyPwrCmp(SmuTraits traits, double value)
        {
            Throw.ForNull(traits);
            return VerifyPowerCompliance(traits, value);
        }


        /// <summary>
        /// Built from the alias text alone, unlike the other factories here, which also pass a
        /// value, resolution and validity.
        /// </summary>
        public static IQualifiedDouble CreateOutputVoltageComparisonOff()
        {
            return new QualifiedDoubleWithAlias(OutputVoltageComparisonOff);
        }


        protected SetupIntrinsic()
        {
        }

        /// <summary>
        /// Only null-checks the source; this class holds no instance state, so derived classes copy
        /// their own fields.
        /// </summary>
        protected SetupIntrinsic(SetupIntrinsic x)
        {
            Throw.ForNull(x);
        }

        public abstract Object Clone();

        /// <summary>
        /// Returns whichever argument is smaller in magnitude and keeps that argument's sign; on a
        /// tie b wins. Example: AbsMin(-2, 3) returns -2.
        /// </summary>
        protected static double AbsMin(double a, double b)
        {
            return AbsLessThan(a, b) ? a : b;
        }

        /// <summary>
        /// Strict comparison of magnitudes; if either side is NaN the result is false.
        /// </summary>
        protected static bool AbsLessThan(double a, double b)
        {
            return Math.Abs(a) < Math.Abs(b);
        }

        /// <summary>
        /// When |value| is not above |maximum|, the same instance is returned untouched. Otherwise
        /// a clone receives maximum exactly as passed, so its sign comes from maximum: value -5
        /// with maximum 3 yields 3. The input is never modified.
        /// </summary>
        protected static IQualifiedDouble AbsClip(IQualifiedDouble value, double maximum)
        {
            if (!AbsLessThan(maximum, value.Value)) return value;
            IQualifiedDouble result = (IQualifiedDouble)value.Clone();
            result.Value = maximum;
            return result;
        }
        /// <summary>
        /// Keeps the compliance instance when power compliance is off or |compliance| &lt; |power /
        /// source|; otherwise a clone takes |power / source|. Example: power 0.2 and source 10 give
        /// a limit of 0.02, so a compliance of 0.1 becomes 0.02. A source of 0 makes the limit
        /// infinite, so the compliance is kept.
        /// </summary>
        protected static IQualifiedDouble PredicateCompliance(IQualifiedDouble source, IQualifiedDouble compliance, IQualifiedDouble powerCompliance)
        {
            if (IsPowerComplianceOff(powerCompliance.Value) || AbsLessThan(compliance.Value, powerCompliance.Value / source.Value)) return compliance;
            IQualifiedDouble result = (IQualifiedDouble)compliance.Clone();
            result.Value = Math.Abs(powerCompliance.Value / source.Value);
            return result;
        }

        /// <summary>
        /// Clips the pulse peak compliance to the smaller-magnitude of two traits limits, one
        /// derived from the pulse base value and one from the peak compliance itself. The result is
        /// either the input instance or a clone.
        /// </summary>
        protected static IQualifiedDouble PredicatePulseBaseICompliance(SmuTraits traits, IQualifiedDouble pulseBase, IQualifiedDouble pulsePeakCompliance)
        {
            return AbsClip(pulsePeakCompliance,
                    AbsMin(traits.GetMaxIPulseBaseForVCompliance(
                            pulseBase.Value),
                        traits.GetMaxIPulseBaseForIPulsePeak(
                            pulsePeakCompliance.Value)));
        }

        /// <summary>
        /// Applies the traits clip first, then the power limit with the pulse base as the source,
        /// so the tightest of the three limits wins.
        /// </summary>
        protected static IQualifiedDouble PredicatePulseBaseICompliance(SmuTraits traits, IQualifiedDouble pulseBase, IQualifiedDouble pulsePeakCompliance, IQualifiedDouble powerCompliance)
        {
            return PredicateCompliance(
                    pulseBase,
                    PredicatePulseBaseICompliance(traits, pulseBase, pulsePeakCompliance),
                    powerCompliance);
        }

        /// <summary>
        /// Voltage counterpart of the current version above, built the same way from the V limits.
        /// </summary>
        protected static IQualifiedDouble PredicatePulseBaseVCompliance(SmuTraits traits, IQualifiedDouble pulseBase, IQualifiedDouble pulsePeakCompliance)
        {
            return AbsClip(pulsePeakCompliance,
                    AbsMin(traits.GetMaxVPulseBaseForICompliance(
                            pulseBase.Value),
                        traits.GetMaxVPulseBaseForVPulsePeak(
                            pulsePeakCompliance.Value)));
        }

        protected static IQualifiedDouble PredicatePulseBaseVCompliance(SmuTraits traits, IQualifiedDouble pulseBase, IQualifiedDouble pulsePeakCompliance, IQualifiedDouble powerCompliance)
        {
            return PredicateCompliance(
                    pulseBase,
                    PredicatePulseBaseVCompliance(traits, pulseBase, pulsePeakCompliance),
                    powerCompliance);
        }

        /// <summary>
        /// Support is checked before normalising, so an off value passes even when power compliance
        /// is not applicable. NaN then becomes 0 and negatives become their magnitude before the
        /// comparison with MaxPower, and a value equal to the maximum is accepted. Example with
        /// MaxPower 2: -1.5 returns 1.5, while -3 throws.
        /// </summary>
        protected static double VerifyPowerCompliance(SmuTraits traits, double value)
        {
            if (!traits.PowerComplianceApplicable && !IsPowerComplianceOff(value)) throw new SmuPwrCmpNotSupportedException(traits.Qualifier.Name);
            value = double.IsNaN(value) ? 0d : Math.Abs(value);
            double max = traits.MaxPower;
            if (value > max) throw new SmuPwrCmpOutOfRangeException(traits.Qualifier.Name, max);
            return value;
        }

        /// <summary>
        /// Only exact zero or NaN counts; any tiny nonzero value means power compliance is on.
        /// </summary>
        protected static bool IsPowerComplianceOff(double value)
        {
            return value == 0d || double.IsNaN(value);
        }

        /// <summary>
        /// Null gives false, and surrounding whitespace is ignored.
        /// </summary>
        protected static bool IsPowerComplianceOff(string symbol)
        {
            return symbol != null && symbol.Trim() == PwrCmpOff;
        }

    }
}
