namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Base of the FLEX commands: the mnemonic, a space, then the parameters separated by ','.
    /// Optional trailing parameters left unset (null) are left out.
    /// </summary>
    [Serializable]
    public abstract class Command : ICommand
    {
        protected Command(string mnemonic)
        {
            this.mnemonic = mnemonic;
        }

        protected Command(Command x)
        {
            this.mnemonic = x.mnemonic;
        }

        public string PeekMnemonic()
        {
            return this.mnemonic;
        }

        public virtual string ToCommandString()
        {
            return Format(this.mnemonic, this.GetParameters());
        }

        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            return this.ToCommandString();
        }

        /// <summary>
        /// Returns the parameters in the order the instrument reads them; null for an unset optional one.
        /// </summary>
        protected virtual object[] GetParameters()
        {
            return new object[0];
        }

        /// <summary>
        /// Formats a command: mnemonic, space, comma-separated parameters; trailing nulls left out.
        /// </summary>
        protected static string Format(string mnemonic, params object[] parameters)
        {
            int count = parameters == null ? 0 : parameters.Length;
            while (count > 0 && parameters[count - 1] == null)
                count--;
            if (count == 0)
                return mnemonic;

            StringBuilder text = new StringBuilder(mnemonic);
            text.Append(' ');
            for (int n = 0; n < count; n++)
            {
                if (n > 0)
                    text.Append(',');
                text.Append(FormatParameter(parameters[n]));
            }
            return text.ToString();
        }

        /// <summary>
        /// Formats one parameter in invariant culture: numbers as numbers, enums by their value,
        /// booleans as 1/0, parameter objects by their code.
        /// </summary>
        protected static string FormatParameter(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is string)
                return (string)value;
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is double)
                return FormatDouble((double)value);
            if (value is float)
                return FormatDouble((float)value);
            if (value is Enum)
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            if (value is ICommandParameter)
                return ((ICommandParameter)value).ToParameterString();
            IFormattable formattable = value as IFormattable;
            if (formattable != null)
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        protected static string FormatDouble(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private readonly string mnemonic;
    }

    /// <summary>
    /// A parameter object that writes itself into a command (a channel number, a range code...).
    /// </summary>
    public interface ICommandParameter
    {
        string ToParameterString();
    }
}
