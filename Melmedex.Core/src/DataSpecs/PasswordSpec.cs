namespace Melmedex.Core.DataSpecs
{
    /// <summary>A string the UI does not show.</summary>
    public class PasswordSpec : StringSpec
    {
        public override bool TypeCanHandleExpressions => false;
    }
}
