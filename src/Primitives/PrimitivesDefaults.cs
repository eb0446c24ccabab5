namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    /// <summary>
    /// Defaults shared by the primitives: the XML namespace of their serialized form.
    /// </summary>
    public static class PrimitivesDefaults
    {
        public const string XmlNamespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives";
    }
}
