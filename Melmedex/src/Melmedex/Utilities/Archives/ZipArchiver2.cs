/*
 * Builds a zip archive from the configured file set with DotNetZip, reporting progress in two
 * stages. Compress first queues every file (and optionally every empty directory) as an entry
 * while advancing progress by a size-dependent ratio. The entries are written only when Save runs,
 * and SaveProgressHandler fills in the rest of the progress range. Per-entry failures go through
 * HandleError, which records them when ErrorBehavior is Continue. After each call the inherited
 * settings are put back to their defaults by Reset, so callers must set them again before the next
 * Compress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;
using Ionic.Zip;
using Ionic.Zlib;

namespace Melmedex.Utilities.Archives
{
  [Published(SupportLevel.MelmedexInternal)]
  public class ZipArchiver2 : ZipArchiverBase
  {
    /// <summary>
    /// Entry count for the current Compress call; SaveProgressHandler uses it after the queuing
    /// loop has finished.
    /// </summary>
    int _totalNumberOfEntries;
    /// <summary>
    /// Share of the progress range given to queuing entries; the rest is used while entries are
    /// written.
    /// </summary>
    float _stageOneProgressRatio;

    [Published(SupportLevel.MelmedexInternal)]
    public ZipArchiver2() {
      _ziplevel = 6;
      Reset(_ziplevel);
    }
    
    [Published(SupportLevel.MelmedexInternal)]
    public override void Compress(int compressionLevel) {
      _fileErrors.Clear();
        // The argument is only the starting value: a valid integer in the environment variable
        // replaces it. Out-of-range results fall back to 6. A parse failure is swallowed and
        // leaves the caller's level unchanged.
        _ziplevel = compressionLevel;
        try {
          string level = Environment.GetEnvironmentVariable("FrameworkArchiveCompressLevel");
          if (level != null) {
            _ziplevel = Int32.Parse(level);
          }
          if (_ziplevel < 0 || _ziplevel > 9)
          _ziplevel = 6;
        } catch { }
      
      List<FileStream> fileStreams = new List<FileStream>();
      try {
        using (ZipFile zipFile = new ZipFile()){
          zipFile.ProvisionalAlternateEncoding = Encoding;
          zipFile.CompressionLevel = (Ionic.Zlib.CompressionLevel)_ziplevel;
          zipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
          zipFile.UseUnicodeAsNecessary = true;
          if (!String.IsNullOrEmpty(Comment))
              zipFile.Comment = Comment;
          if (!String.IsNullOrEmpty(Password))
            zipFile.Password = Password;
          string baseDir = BaseDirectory;
          // Removes any trailing separator from a non-root base directory, e.g. "C:\data" becomes
          // "C:\data\" and then "C:\data" again. A root such as "C:\" is kept whole, so that its
          // length covers the separator.
          if (Path.GetPathRoot(baseDir) != baseDir)
            baseDir = Path.GetDirectoryName(baseDir + Path.DirectorySeparatorChar);
          Files.CheckForEmptyDirectoriesInFilesList();
          Set<string> filteredFileSet = Files.FilterFilesFromBaseDirectory(baseDir);
          Set<string> filteredEmptyDirSet = Files.FilterEmptyDirectoriesFromBaseDirectory(baseDir);
          int totalEntries = filteredFileSet.Count;
          if (IncludeEmptyDirectories)
            totalEntries += filteredEmptyDirSet.Count;
          _totalNumberOfEntries = totalEntries;
          int currentEntry = 0;
          Dictionary<string, string> ArchiveFileAddedToZipTracker = new Dictionary<string, string>();
          // Example: 150 entries give 0.3, so queuing reports up to (int)(150*0.3)=45. Writing
          // then adds 150*0.7=105, ending at 150.
          _stageOneProgressRatio = calculateStageOneProgressRatio(totalEntries);
          foreach (string file in filteredFileSet) {
            if (!File.Exists(file) && ErrorBehavior == ArchiveErrorBehavior.Stop) 
              throw new FileNotFoundException(String.Format(CultureInfo.InvariantCulture, "File '{0}' does not exist.", file));
            
            UpdateArchiveProgress(this, totalEntries, (int)(++currentEntry*_stageOneProgressRatio), file, false);
            string entryName = file.Substring(baseDir.Length);
            if (entryName.Length > 0 && entryName[0] == Path.DirectorySeparatorChar)
              entryName = entryName.Substring(1);
            string dir = Path.GetDirectoryName(file);
            // Remembers directories that already contain a file, so the empty-directory pass skips
            // them.
            if (!_addedDirs.Contains(dir)) 
              _addedDirs.Add(dir);
            if (Path.DirectorySeparatorChar == '\\')
              entryName = entryName.Replace("\\", "/");
            string canonicalizedEntryName = entryName;
            // When the Unicode feature is off, characters the chosen Encoding cannot represent
            // become "_". Two distinct names can therefore collide, which the tracker below turns
            // into an error.
            if (!_archiveWithUnicodeNames.IsEnabled){
              canonicalizedEntryName = canonicalizedEntryName.ReplaceCharactersOutsideEncoding(Encoding, "_");
            }  
            string errorEntryName;
            if (ArchiveFileAddedToZipTracker.TryGetValue(canonicalizedEntryName, out errorEntryName))
              throw new InvalidOperationException(String.Format("Error attempting to insert entries '{0}' and '{1}' into archive.  Both entries are stored with the name '{2}'.  It is not possible have more than one entry stored with the same name.", entryName, errorEntryName, canonicalizedEntryName));                  
              // Keyed by the stored name and holding the source name, so a later collision can
              // report both originals. The exception is wrapped as ArchiveException by the outer
              // catch.
              ArchiveFileAddedToZipTracker.Add(canonicalizedEntryName, entryName);
              try {                  
                // AddEntry reads the stream only during Save, so streams stay open in the list
                // until the finally block closes them.
                FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                fileStreams.Add(fileStream);
                zipFile.AddEntry(canonicalizedEntryName, fileStream);
              }
              catch (Exception ex) {
                if (!HandleError(file, ex))
                throw;
              }
          }
          if (IncludeEmptyDirectories) {
            foreach (string dir in filteredEmptyDirSet) {
              UpdateArchiveProgress(this, totalEntries, (int)(++currentEntry*_stageOneProgressRatio), dir, true);
              if (_addedDirs.Contains(dir))
                continue;
              // The +1 drops the separator after the base directory. The trailing "/" added below
              // marks the entry as a directory.
              string entryName = dir.Substring(baseDir.Length + 1);
              if (Path.DirectorySeparatorChar == '\\')
                entryName = entryName.Replace("\\", "/");
              if (!entryName.EndsWith("/"))
                  entryName = entryName + '/';
              try {
                zipFile.AddDirectoryByName(entryName);
              }
              catch (Exception ex) {
                if (!HandleError(dir, ex))
                throw;
              }
            }
          }
          // Subscribed only after all entries are queued, so write progress starts from the
          // queuing stage's end.
          zipFile.SaveProgress += new EventHandler<SaveProgressEventArgs>(SaveProgressHandler);
          zipFile.Save(ArchiveFile.FullName);
          Thread.Sleep(3000);
        }//using (ZipFile zipFile
      }//try
      catch (Exception ex) {
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, 
          "Zip file '{0}' could not be created.", ArchiveFile.FullName), ex);
      }
      finally {
        foreach (FileStream fs in fileStreams)
          fs.Close();
        // Clears comment, password, empty-directory flag and error behavior even after a failure,
        // keeping only the effective level.
        Reset(_ziplevel);
      }
    }

    /// <summary>
    /// Counts entries reported as written by Save.
    /// </summary>
    int _savedNum;

    public void SaveProgressHandler(object sender, SaveProgressEventArgs e)
    {
      // Only the after-write event counts, so each entry advances progress once.
      if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
      {
        _savedNum++;   
        UpdateArchiveProgress(this, _totalNumberOfEntries, (int)( _totalNumberOfEntries * _stageOneProgressRatio + _savedNum * (1.0f - _stageOneProgressRatio)), "", false);        
      }
    }

    /// <summary>
    /// Returns true after recording the error when ErrorBehavior is Continue. Otherwise it returns
    /// false, telling the caller to rethrow, which aborts the whole archive.
    /// </summary>
    private bool HandleError(string fileOrDir, Exception ex){
      if (this.ErrorBehavior == ArchiveErrorBehavior.Continue) 
        {
          _fileErrors.Add(fileOrDir, ex);
          return true;
        }
        return false;
    }

    /// <summary>
    /// Larger archives give queuing a bigger share: up to 100 entries get 0.2, 101–200 get 0.3,
    /// 201–400 get 0.4, 401–1000 get 0.5, and more get 0.6.
    /// </summary>
    private float calculateStageOneProgressRatio(int totalEntries){
      if (totalEntries <= 100)
        return 0.2f;
      else if (totalEntries > 100 && totalEntries <= 200)
        return 0.3f;
      else if (totalEntries > 200 && totalEntries <= 400)
        return 0.4f;
      else if (totalEntries > 400 && totalEntries <= 1000)
        return 0.5f;    
      else
        return 0.6f;
    }
                  
  }//class
}//namespace
