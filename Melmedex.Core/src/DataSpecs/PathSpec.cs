namespace Melmedex.Core.DataSpecs
{
    /// <summary>A string naming a file system path.</summary>
    public class PathSpec : StringSpec
    {
    }
}
