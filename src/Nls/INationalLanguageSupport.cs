using System.Globalization;

namespace Agilent.B1500.Nls.ServiceInterface
{
    /// <summary>
    /// Gives the message texts of the product in the language of a culture.
    /// </summary>
    public interface INationalLanguageSupport
    {
    }
}
