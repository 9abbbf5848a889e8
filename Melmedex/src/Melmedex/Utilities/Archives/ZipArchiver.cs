/*
 * Compress builds the zip with DotNetZip. It sets the encoding and compression level, turns on
 * Zip64 only where needed, adds one entry per pair in FilesFromOtherLocations, and saves the zip
 * to ArchiveFile. A file that cannot be read is recorded under its source path when ErrorBehavior
 * is Continue and is rethrown otherwise. Any exception, including a rethrown one or a failed save,
 * comes out wrapped in an ArchiveException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Ionic.Zip;

namespace Melmedex.Utilities.Archives
{
  /// <summary>
  /// Writes a zip of files that lie anywhere: FilesFromOtherLocations maps each entry name to the path of its source file.
  /// </summary>
  public class ZipArchiver : ZipArchiverBase
  {
    public ZipArchiver() {
      Reset(6);
    }

    public Dictionary<string, string> FilesFromOtherLocations { get; set; } = new Dictionary<string, string>();

    public override void Compress(int compressionLevel) {
      // Errors from an earlier call are cleared, so each call reports only its own.
      _fileErrors.Clear();
      try {
        using (ZipFile zipFile = new ZipFile()) {
          zipFile.ProvisionalAlternateEncoding = Encoding;
          zipFile.CompressionLevel = (Ionic.Zlib.CompressionLevel)compressionLevel;
          zipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
          int currentEntry = 0;
          foreach (KeyValuePair<string, string> entry in FilesFromOtherLocations) {
            // Progress is reported before the file is read, so entries that then fail are counted
            // too. It is one-based: with 3 entries, it reports 1, 2 and 3.
            UpdateArchiveProgress(this, FilesFromOtherLocations.Count, ++currentEntry, entry.Value, false);
            try {
              // The whole source file is read into memory and stored under the entry name, the
              // key, not under its path.
              zipFile.AddEntry(entry.Key, File.ReadAllBytes(entry.Value));
            }
            catch (Exception ex) {
              if (ErrorBehavior != ArchiveErrorBehavior.Continue)
                throw;
              _fileErrors.Add(entry.Value, ex);
            }
          }
          zipFile.Save(ArchiveFile.FullName);
        }
      }
      catch (Exception ex) {
        // The inner exception keeps the original cause, including a rethrown per-file error under
        // Stop.
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
          "Zip file '{0}' could not be created.", ArchiveFile.FullName), ex);
      }
    }
  }
}
