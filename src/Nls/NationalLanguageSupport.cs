using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.B1500.Nls.ServiceInterface;

namespace Agilent.B1500.Nls
{
    /// <summary>
    /// The message texts of the product (English), found by the keys of <see cref="NationalLanguageSupport_String"/>.
    /// </summary>
    public class NationalLanguageSupport : INationalLanguageSupport
    {
        private static readonly NationalLanguageSupport instance = new NationalLanguageSupport(CultureInfo.InvariantCulture);

        private readonly CultureInfo culture;

        public NationalLanguageSupport(CultureInfo culture)
        {
            if (culture == null) throw new ArgumentNullException("culture");
            this.culture = culture;
        }

        /// <summary>The text of the message <paramref name="key"/>.</summary>
        /// <exception cref="ArgumentException">There is no message of that key.</exception>
        public string GetString(string key)
        {
            if (key == null) throw new ArgumentNullException("key");
            string text;
            if (!NationalLanguageSupport_String.Texts.TryGetValue(key, out text))
                throw new ArgumentException("No message text for the key '" + key + "'.", "key");
            return text;
        }

        /// <summary>The text of the message <paramref name="key"/> with its arguments filled in.</summary>
        public string Format(string key, params object[] args)
        {
            string text = GetString(key);
            return args == null || args.Length == 0 ? text : string.Format(culture, text, args);
        }

        /// <summary>The product's text of the message <paramref name="key"/> with its arguments filled in.</summary>
        public static string Message(string key, params object[] args)
        {
            return instance.Format(key, args);
        }
    }
}
