namespace Melmedex.Core.DataSpecs
{
    /// <summary>An option spec whose options are filled in while the property is shown.</summary>
    public class DynamicOptionSpec : OptionSpec
    {
    }
}
