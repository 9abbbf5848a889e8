using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using System.Globalization;

namespace LormeLix.Archives {
  /// <summary>
  /// Implementation of IUnarchiver that allows extracting of Zip archives using the 
  /// Sharp Zip Library (http://www.icsharpcode.net/OpenSource/SharpZipLib/) from ICSharpCode.net.
  /// </summary>
  public class ZipUnarchiver : IUnarchiver {
    
    private FileInfo _zipfile;
    private DirectoryInfo _toDir;
    private Encoding _encoding;
    private string _password;

    /// <summary>
    /// Progress event that allows users of this IUnarchiver to be notified of the current progress.
    /// </summary>
    public event UnarchiveProgressHandler OnUnarchiveProgress;
            
    /// <summary>
    /// Overwrite when file exists
    /// </summary>
    private bool _overwrite = true;

    /// <summary>
    /// Default constructor
    /// </summary>
    public ZipUnarchiver() {
    }

    /// <summary>
    /// File archive for extraction.
    /// </summary>
    public FileInfo ArchiveFile {
      get {
        return _zipfile;
      }
      set {
        _zipfile = value;
      }
    }

    /// <summary>
    /// Directory into which to extract the archive.
    /// </summary>
    public DirectoryInfo ToDirectory {
      get {
        return _toDir;
      }
      set {
        _toDir = value;
      }
    }

    /// <summary>
    /// If the unarchiver shoudl overwrite existing files.
    /// </summary>
    public bool Overwrite {
      get {
        return _overwrite;
      }
      set {
        _overwrite = value;
      }
    }

    /// <summary>
    /// Extraction password
    /// </summary>
    public string Password {
      get {
        return _password;
      }
      set {
        _password = value;
      }
    }

    /// <summary>
    /// Character encoding used for the zip file archive. By default this is determined
    /// automatically from the CurrentCulture.
    /// </summary>
    public Encoding Encoding {
      get {
        if(_encoding == null) {
          // Resolved once on first read and cached, so a later change of CurrentCulture does not
          // change an encoding already chosen.
          _encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
        }
        return _encoding;
      }
      set {
        _encoding = value;
      }
    }

    #region IUnarchiver Members

    /// <summary>
    /// Extract the ZipArchive to the target directory.
    /// </summary>
    public void Extract() {
            
      bool deleteOutputDir = false;
      // Counting opens the archive a first time through ListArchive and reads every entry. This
      // runs before the try block, so a missing or unreadable archive surfaces here as the
      // ArchiveException from ListArchive.
      int total = GetTotalNumberOfEntities();
      int progCount = 0;

      try {
        if(!ArchiveFile.Exists) {
          throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, "Zip file '{0}' does not exist.", ArchiveFile.FullName));
        }

        if(!ToDirectory.Exists) {
          // Records that this call created the target directory, so the failure paths below delete
          // only a directory made here and never one that already existed.
          deleteOutputDir = true;
          ToDirectory.Create();
        }

        // DefaultCodePage is a static SharpZipLib setting. It decides how entry names are decoded,
        // and it stays in effect for every later zip operation in the process.
        ZipConstants.DefaultCodePage = Encoding.CodePage;

        // open the zip file contents for reading
        using(ZipInputStream inputStream = new ZipInputStream(ArchiveFile.OpenRead())) {
          // An empty password is treated the same as none.
          if(!string.IsNullOrEmpty(Password)) {
            inputStream.Password = this.Password;
          }
          //loop over the zip file contents, extracting the stuff that needs to be extracted.  
          //Report progress at the same time.
          ZipEntry f;
          while((f = inputStream.GetNextEntry()) != null) {
            // Raised before the entry is written, with a 1-based position. The first of 3 entries
            // reports total 3, count 1.
            if(OnUnarchiveProgress!=null)
              OnUnarchiveProgress(this, total, ++progCount, f.Name, f.IsDirectory);

            if(f.IsDirectory) {
              // Directory entries carry no data, so the stream is left for GetNextEntry to move
              // past.
              ExtractDirectory(inputStream, f.Name, f.DateTime);
            } else {
              ExtractFile(inputStream, f.Name, f.DateTime, f.Size);
            }
          }
          inputStream.Close();
        }
      } catch(IOException ioex) {
        //  the targetted directory or zip file could not be found
        if(deleteOutputDir) {
          // Removes everything extracted so far together with the directory. Only IOException and
          // ZipException lead here; an ArchiveException from the helpers passes through without
          // this cleanup.
          ToDirectory.Delete(true);
        }

        throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, "Failed to extract '{0}' to '{1}'.",
          ArchiveFile.FullName, ToDirectory.FullName), ioex);

      } catch(ZipException zipex) {
        //  the zip file appears to be invalid
        if(deleteOutputDir) {
          ToDirectory.Delete(true);
        }
        throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, "Invalid zip file '{0}'.",
          ArchiveFile.FullName), zipex);
      }
    }

    /// <summary>
    /// Extract a file
    /// </summary>
    /// <param name="inputStream">inputStream that represents the file</param>
    /// <param name="entryName">EntryName of the file</param>
    /// <param name="entryDate">Last modified date of the file</param>
    /// <param name="entrySize">Size of the file</param>
    private void ExtractFile(Stream inputStream, string entryName, DateTime entryDate, long entrySize) {
      // GetEntryPath throws for entries that resolve outside ToDirectory, before anything is
      // created.
      FileInfo outputFile = new FileInfo(GetEntryPath(entryName));
      // if the path doesn't already exist, create it
      if(!outputFile.Directory.Exists) {
        try {
          outputFile.Directory.Create();
          // A directory created only to hold this file takes the file entry's date.
          outputFile.Directory.LastWriteTime = entryDate;
          outputFile.Directory.Refresh();
        } catch(Exception ex) {
          throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, 
            "Directory '{0}' could not be created.", outputFile.DirectoryName), ex);
        }
      }
      // if overwrite not allowed and file is defined then don't extracting
      if(!Overwrite && outputFile.Exists) {
        // The entry's data is left unread; the next GetNextEntry call passes over it.
        return;
      }
      // write out the file
      try {
        // FileMode.Create truncates an existing file, which is how Overwrite takes effect.
        using(FileStream outputFileStream = new FileStream(outputFile.FullName, FileMode.Create, FileAccess.Write)) {
          int fileBufferSize = 2048;
          byte[] fileData = new byte[2048];

          while(true) {
            // ZipInputStream returns 0 at the end of the current entry, not the end of the
            // archive.
            fileBufferSize = inputStream.Read(fileData, 0, fileData.Length);
            if(fileBufferSize == 0)
              break;
            outputFileStream.Write(fileData, 0, fileBufferSize);
          }
          outputFileStream.Close();
        }
      } catch(Exception ex) {
        throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, 
          "Unable to expand '{0}' to '{1}'.", entryName, ToDirectory.FullName), ex);
      }
      // Set after the stream is disposed, so closing the file cannot replace the date with the
      // current time.
      outputFile.LastWriteTime = entryDate;
    }

    /// <summary>
    /// Extract a top-level directory entry from the zip archive to the target location.
    /// </summary>
    /// <param name="inputStream">The archive file input stream reader for the directory.</param>
    /// <param name="entryName">The name of the entry</param>
    /// <param name="entryDate">The date and time the entry was modified at.</param>
    private void ExtractDirectory(Stream inputStream, string entryName, DateTime entryDate) {
      DirectoryInfo outputDir = new DirectoryInfo(GetEntryPath(entryName));
      //  create if directory does not exist
      if(!outputDir.Exists) {
        try {
          outputDir.Create();
          outputDir.LastWriteTime = entryDate;
          outputDir.Refresh();
        } catch(Exception ex) {
          throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, 
            "Directory '{0}' could not be created.", outputDir.FullName), ex);
        }
      }
    }

    /// <summary>
    /// Resolves the full target path of an archive entry within the target directory.
    /// </summary>
    /// <param name="entryName">The name of the entry</param>
    /// <returns>The full path of the entry below the target directory.</returns>
    private string GetEntryPath(string entryName) {
      string baseDir = Path.GetFullPath(ToDirectory.FullName);
      // The trailing separator makes the prefix test match whole folder names. With base C:\out\,
      // the path C:\outside\a does not pass as lying under C:\out.
      if(!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) {
        baseDir += Path.DirectorySeparatorChar;
      }
      // GetFullPath resolves ".." segments, so "../x" ends up beside the target directory and
      // fails the check below. A rooted entry name replaces baseDir in Combine and is checked the
      // same way.
      string fullPath = Path.GetFullPath(Path.Combine(baseDir, entryName));
      if(!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) {
        throw new ArchiveException(string.Format(CultureInfo.InvariantCulture,
          "Entry '{0}' is outside of the target directory '{1}'.", entryName, ToDirectory.FullName));
      }
      return fullPath;
    }

    /// <summary>
    /// Gets the list of items in the archive.
    /// </summary>
    /// <returns>A list filenames</returns>
    public List<string> ListArchive() {

      List<string> entries = new List<string>();

      if(!ArchiveFile.Exists) {
        throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, "Zip file '{0}' does not exist.", ArchiveFile.FullName));
      }

      try {
        // ZipFile reads the archive's directory, so the list includes directory entries as well as
        // files.
        using(ZipFile file = new ZipFile(ArchiveFile.FullName)) {
          foreach(ZipEntry zipEntry in file) {
            entries.Add(zipEntry.Name);
          }
        }
      } catch(Exception ex) {
        throw new ArchiveException(string.Format(CultureInfo.InvariantCulture, "Problem reading zip archive file '{0}', it may not be a valid file.", ArchiveFile.FullName), ex);
      }

      return entries;
    }

    /// <summary>
    /// Return the number of files in the archive
    /// </summary>
    /// <returns>The number of entries in the archive.</returns>
    private int GetTotalNumberOfEntities() {
      return ListArchive().Count;
    }

    #endregion
  }
}
