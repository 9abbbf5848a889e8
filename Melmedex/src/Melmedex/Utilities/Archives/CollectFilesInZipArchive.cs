/*
 * Collects file paths and writes them into one zip archive. Add keys each path by a unique entry
 * name built from its file name, and Complete compresses every collected file in a single call
 * that stops on error.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmedex.Utilities.Archives
{
    public class CollectFilesInZipArchive : ICollectFiles
    {
        private string _zipFilePath;
        /// <summary>
        /// Maps entry name inside the archive to source path; because keys are unique, no two
        /// entries share a name.
        /// </summary>
        private Dictionary<string, string> _sourceFiles = new Dictionary<string, string>();

        public CollectFilesInZipArchive(string zipFilePath)
        {
            this._zipFilePath = zipFilePath;
        }
        public void Add(string path)
        {
            string uniqueName = makeUniqueName(path);
            _sourceFiles.Add(uniqueName, path);
        }
        public void Complete()
        {
            var unarchiver = new ZipArchiver() {ArchiveFile = new FileInfo(_zipFilePath), FilesFromOtherLocations = _sourceFiles,
                ErrorBehavior = ArchiveErrorBehavior.Stop};
            unarchiver.Compress(5);
        }
        /// <summary>
        /// Example: adding a second report.txt yields report-1.txt and a third yields report-2.txt;
        /// a name already taken just moves on to the next serial number.
        /// </summary>
        private string makeUniqueName(string path)
        {
            string nameToUse = Path.GetFileName(path);
            if (!_sourceFiles.ContainsKey(nameToUse))
                return nameToUse;
            string nameToUseOnly = Path.GetFileNameWithoutExtension(nameToUse);
            string extensionToUseOnly = Path.GetExtension(nameToUse);
            int serialNumber = 1;
            while (true)
            {
                nameToUse = String.Format("{0}-{1}{2}", nameToUseOnly, serialNumber, extensionToUseOnly);
                if (!_sourceFiles.ContainsKey(nameToUse))
                    return nameToUse;
                serialNumber++;
            }
        }
    }
}
