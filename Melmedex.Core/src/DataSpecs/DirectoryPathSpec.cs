/*
 * A PathSpec reported as DirectoryPath that carries a write-access flag.
 */
namespace Melmedex.Core.DataSpecs
{
    public class DirectoryPathSpec : PathSpec
    {
        public bool IsWriteAccessRequired { get; set; }

        public override string TypeString => "DirectoryPath";
    }
}
