using System.Globalization;

namespace Agilent.B1500.Nls.ServiceInterface
{
    /// <summary>
    /// Gives the message texts of the product in the language of a culture.
    /// </summary>
    public interface INationalLanguageSupport
    {
        CultureInfo Culture { get; }

        /// <summary>The text of the message <paramref name="key"/>, a format string for <see cref="string.Format(string, object[])"/>.</summary>
        string GetString(string key);

        /// <summary>The text of the message <paramref name="key"/> with its arguments filled in.</summary>
        string Format(string key, params object[] args);
    }
}
