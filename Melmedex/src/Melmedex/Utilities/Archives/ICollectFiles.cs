namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// Collects files from anywhere into one place (such as an archive), which Complete writes.
    /// </summary>
    public interface ICollectFiles
    {
        void Add(string path);

        void Complete();
    }
}
