namespace Melmedex.Core.DataSpecs
{
    public class FilePathSpec : PathSpec
    {
        /// <summary>The file dialog filter, e.g. "Text Files (*.txt)|*.txt".</summary>
        public string ExtensionFilter { get; set; }

        public override string TypeString => "FilePath";
    }
}
