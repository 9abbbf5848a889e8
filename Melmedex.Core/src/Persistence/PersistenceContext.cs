namespace Melmedex.Core.Persistence
{
    /// <summary>The file a project is being written to or read from.</summary>
    public class PersistenceContext
    {
        public PersistenceContext(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }
}
