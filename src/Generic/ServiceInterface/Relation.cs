namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
    /// <summary>
    /// How a value relates to a limit.
    /// </summary>
    public enum Relation
    {
        Equal,
        NotEqual,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual
    }

    /// <summary>
    /// How two conditions combine.
    /// </summary>
    public enum Operator
    {
        And,
        Or
    }
}
