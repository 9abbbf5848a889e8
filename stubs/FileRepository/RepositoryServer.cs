// Stands in for the outside file repository server. Each server is a folder below the store folder
// (the user's application data folder, Melmedex/FileRepository, unless the variable
// MELMEDEX_FILE_REPOSITORY names another), each workspace a folder in it, and the files are kept
// there under their repository paths. A fetch copies the kept file out.
using System;
using System.IO;

namespace FileRepository
{
    public static class RepositoryServer
    {
        public static string StoreDirectory
        {
            get
            {
                string store = Environment.GetEnvironmentVariable("MELMEDEX_FILE_REPOSITORY");
                return string.IsNullOrEmpty(store)
                    ? Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Melmedex"), "FileRepository")
                    : store;
            }
        }

        /// <summary>Copies the file kept at the path of the workspace on the server into the folder; returns the copy's path.</summary>
        public static string Fetch(string server, string workspace, string filePath, string destinationDirectory)
        {
            string kept = Path.Combine(Path.Combine(Path.Combine(StoreDirectory, server), workspace), filePath.TrimStart('/', '\\'));
            if (!File.Exists(kept))
                throw new FileNotFoundException(string.Format("The repository {0} has no file {1} in workspace {2}.", server, filePath, workspace), kept);
            Directory.CreateDirectory(destinationDirectory);
            string copy = Path.Combine(destinationDirectory, Path.GetFileName(kept));
            File.Copy(kept, copy, true);
            return copy;
        }
    }
}
