namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;

    /// <summary>
    /// A command written to the instrument as ASCII text.
    /// </summary>
    public interface IAsciiCommand
    {
        /// <summary>
        /// Returns the command text as the instrument reads it, e.g. "CN 1,2".
        /// </summary>
        string ToCommandString();

        /// <summary>
        /// Returns the mnemonic of the command, e.g. "CN", "*IDN?".
        /// </summary>
        string PeekMnemonic();
    }

    /// <summary>
    /// A FLEX command of the instrument.
    /// </summary>
    public interface ICommand : IAsciiCommand, ICloneable
    {
    }
}
