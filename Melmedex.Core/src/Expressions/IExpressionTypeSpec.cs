namespace Melmedex.Core.Expressions
{
    /// <summary>Marks a spec whose values are themselves expressions (e.g. a condition).</summary>
    public interface IExpressionTypeSpec
    {
    }
}
