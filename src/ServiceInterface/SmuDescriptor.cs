/*
 * Identifies one SMU by a unit string built from its number and qualifier, plus current and
 * voltage datum names built the same way. Each factory method picks a qualifier class. Parse
 * reverses the composition by splitting the uppercased string at the colon and matching the suffix
 * against qualifier names. The Unit property runs Parse so XML deserialization can rebuild a
 * descriptor created by the parameterless constructor.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface
{
    /// <summary>
    /// Names one SMU of the mainframe: the unit string ("SMU1:HP", "GNDU"), the kind of SMU
    /// (<see cref="Qualifier"/>) and the datum names of its current and voltage ("I1", "V1").
    /// Two descriptors are equal when their unit strings are.
    /// </summary>
    [Serializable]
    public class SmuDescriptor : SpaSmuDescriptor, ICloneable
    {
        /// <summary>
        /// These are the pieces of the unit string: prefix, number, separator and qualifier name;
        /// GNDU stands alone with no number.
        /// </summary>
        private const string SmuPrefix = "SMU";
        private const string GnduName = "GNDU";
        private const char Separator = ':';

        private int number;

        /// <summary>
        /// Creates the descriptor of a virtual SMU (number 0).
        /// </summary>
        public SmuDescriptor()
            : this(0, new VirtualSmuQualifier())
        {
        }

        /// <summary>
        /// A null qualifier throws in ComposeName, the first base argument evaluated, before the
        /// datum names are built.
        /// </summary>
        protected SmuDescriptor(int number, SmuQualifier qualifier)
            : base(ComposeName(number, qualifier), qualifier, ComposeDatumName("I", number, qualifier), ComposeDatumName("V", number, qualifier))
        {
            this.number = number;
        }

        /// <summary>
        /// The copy gets the same qualifier object, not a new one, and rebuilds its names from the
        /// number and qualifier.
        /// </summary>
        protected SmuDescriptor(SmuDescriptor x)
            : this(x.number, x.Qualifier)
        {
        }

        /// <summary>
        /// The unit string ("SMU1:HP"), as a descriptor is written to XML and read back through <see cref="Parse"/>.
        /// </summary>
        [XmlText]
        public string Unit
        {
            get { return Name; }
            // Parse runs before any field is written, so a malformed string throws FormatException
            // and leaves this descriptor as it was; otherwise every field, base fields included,
            // is replaced.
            set { SmuDescriptor x = Parse(value); name = x.name; qualifier = x.qualifier; iName = x.iName; vName = x.vName; number = x.number; }
        }

        /// <summary>
        /// The kind of SMU.
        /// </summary>
        public new SmuQualifier Qualifier
        {
            get { return (SmuQualifier)base.Qualifier; }
        }

        public static SmuDescriptor CreateHp(int number)
        {
            return new SmuDescriptor(number, new HpSmuQualifier());
        }

        public static SmuDescriptor CreateMp(int number)
        {
            return new SmuDescriptor(number, new MpSmuQualifier());
        }

        public static SmuDescriptor CreateHr(int number)
        {
            return new SmuDescriptor(number, new HrSmuQualifier());
        }

        public static SmuDescriptor CreateAsHr(int number)
        {
            return new SmuDescriptor(number, new AsHrSmuQualifier());
        }

        public static SmuDescriptor CreateVirtual()
        {
            return CreateVirtual(0);
        }

        public static SmuDescriptor CreateVirtual(int number)
        {
            return new SmuDescriptor(number, new VirtualSmuQualifier());
        }

        public static SmuDescriptor CreateNullSmu(int number)
        {
            return new SmuDescriptor(number, new NullSmuQualifier());
        }

        /// <summary>
        /// ComposeName and ComposeDatumName ignore the number for GNDU and give "GNDU", "IGNDU" and
        /// "VGNDU".
        /// </summary>
        public static SmuDescriptor CreateGndu()
        {
            return new SmuDescriptor(0, new GnduQualifier());
        }

        /// <summary>
        /// Converts a unit string ("SMU1:HP", "SMU2:MP", "SMU3:HR", "SMU4:ASU", "GNDU", ...) to its descriptor.
        /// </summary>
        /// <exception cref="ArgumentNullException">unit is null.</exception>
        /// <exception cref="FormatException">unit names no SMU.</exception>
        public static SmuDescriptor Parse(string unit)
        {
            Throw.ForNull(unit);

            // Trimming and uppercasing make " gndu " and "smu1:hp" acceptable; the suffix must
            // then equal a QualifierName constant exactly.
            string s = unit.Trim().ToUpperInvariant();
            if (s == GnduName)
            {
                return CreateGndu();
            }

            int colon = s.IndexOf(Separator);
            int number;
            // NumberStyles.None accepts digits only, so "SMU:HP", "SMU-1:HP" and a number past
            // int.MaxValue fail here; StartsWith is checked first, so the Substring length cannot
            // be negative.
            if (!s.StartsWith(SmuPrefix, StringComparison.Ordinal) || colon < 0
                || !int.TryParse(s.Substring(SmuPrefix.Length, colon - SmuPrefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not an SMU unit string.", unit));
            }

            // For "SMU12:HR" the number is 12 and the suffix "HR" is compared with each listed
            // QualifierName; GNDU has no case because it was handled above.
            switch (s.Substring(colon + 1))
            {
                case HpSmuQualifier.QualifierName: return CreateHp(number);
                case MpSmuQualifier.QualifierName: return CreateMp(number);
                case HrSmuQualifier.QualifierName: return CreateHr(number);
                case AsHrSmuQualifier.QualifierName: return CreateAsHr(number);
                case VirtualSmuQualifier.QualifierName: return CreateVirtual(number);
                case NullSmuQualifier.QualifierName: return CreateNullSmu(number);
            }
            // A suffix that matches no listed qualifier, including the empty one from "SMU1:",
            // ends here.
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not an SMU unit string.", unit));
        }

        /// <summary>
        /// Hides the base Clone so callers get a typed copy built by the copy constructor.
        /// </summary>
        public new SmuDescriptor Clone()
        {
            return new SmuDescriptor(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        private static string ComposeName(int number, SmuQualifier qualifier)
        {
            Throw.ForNull(qualifier);
            if (qualifier is GnduQualifier)
            {
                return GnduName;
            }
            return SmuPrefix + number.ToString(CultureInfo.InvariantCulture) + Separator + qualifier.Name;
        }

        private static string ComposeDatumName(string prefix, int number, SmuQualifier qualifier)
        {
            if (qualifier is GnduQualifier)
            {
                return prefix + GnduName;
            }
            // For prefix "I" and number 3 the datum name is "I3"; the qualifier matters only for
            // GNDU.
            return prefix + number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
