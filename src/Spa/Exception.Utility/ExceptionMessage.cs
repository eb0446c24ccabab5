using System.Text;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Exception.Utility
{
    /// <summary>
    /// Puts the values that an exception tells about into its message.
    /// </summary>
    public static class ExceptionMessage
    {
        /// <summary>
        /// The name of <paramref name="value"/>, or an empty string for null.
        /// </summary>
        public static string NameOf(IDescriptor value)
        {
            return value == null ? string.Empty : value.Name;
        }

        /// <summary>
        /// The names of the descriptors of <paramref name="options"/>, separated by ", ".
        /// </summary>
        public static string JoinNames(IDescriptorSet options)
        {
            if (options == null)
            {
                return string.Empty;
            }
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < options.Count; i++)
            {
                if (i > 0)
                {
                    s.Append(", ");
                }
                s.Append(NameOf(options[i]));
            }
            return s.ToString();
        }
    }
}
