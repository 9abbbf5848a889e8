namespace Melmedex.Core.Expressions
{
    /// <summary>Marks a spec whose members are expressions.</summary>
    public interface IExpressionSpecProperties
    {
    }
}
