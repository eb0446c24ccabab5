namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// The translators of setup parameters given as strings.
    /// </summary>
    public interface IParameterTranslatorSet
    {
    }
}
