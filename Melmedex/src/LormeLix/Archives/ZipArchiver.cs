/*
 * Writes a set of files, and optionally empty directories, into a zip file with a chosen
 * compression level, comment, password and entry-name encoding. Callers set the properties, call
 * Compress once and read per-path failures from GetErrorsIfAny. Compress ends with Reset, which
 * restores defaults and empties the file set, so settings must be supplied again for another run.
 * Each file becomes one entry named by its path relative to BaseDirectory with forward slashes.
 * _addedDirs tracks the parent directories of those files, so empty-directory entries are written
 * only for directories not already covered.
 */
using System;
using System.IO;
using LormeLix.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace LormeLix.Archives
{
  public class ZipArchiver : IArchiver
  {
    FileInfo  _zipfile;
    int       _ziplevel;
    string    _comment;
    bool      _includeEmptyDirs;
    Encoding  _encoding;
    string    _baseDirectory;
    string    _password;
    ArchiveErrorBehavior _errorBehavior;
    FileSet   _filesToAdd = new FileSet();
    /// <summary>
    /// Full parent directory paths of archived files in this run; the full empty-directory paths
    /// are compared against these later.
    /// </summary>
    Set<string>   _addedDirs = new Set<string>();
    Dictionary<string, Exception> _fileErrors = new Dictionary<string, Exception>();

    public ZipArchiver()
    {
      Reset();
    }

    public event ArchiveProgressHandler OnArchiveProgress;

    public FileInfo ArchiveFile
    {
      get { return _zipfile; }
      set { _zipfile = value; }
    }

    public string Comment
    {
      get { return _comment; }
      set { _comment = value; }
    }

    public int ZipLevel
    {
      get { return _ziplevel; }
      set { _ziplevel = value; }
    }

    public bool IncludeEmptyDirs
    {
      get { return _includeEmptyDirs; }
      set { _includeEmptyDirs = value; }
    }

    public string BaseDirectory
    {
      get { return _baseDirectory; }
      set { _baseDirectory = value; }
    }

    public FileSet Files
    {
      get { return _filesToAdd; }
      set { _filesToAdd = value; }
    }

    public string Password
    {
      get { return _password; }
      set { _password = value; }
    }

    public Encoding Encoding
    {
      get 
      { 
        // Lazily falls back to the current culture's OEM code page when none was set; Reset leaves
        // it alone.
        if(_encoding == null)
          _encoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage); 
        return _encoding; 
      }
      set { _encoding = value; }
    }

    public ArchiveErrorBehavior ErrorBehavior
    {
      get { return _errorBehavior; }
      set { _errorBehavior = value; }
    }

    public Dictionary<string, Exception> GetErrorsIfAny()
    {
      Dictionary<string, Exception> ret = new Dictionary<string, Exception>();

      if (_fileErrors.Count > 0)
      {
        ret = _fileErrors;
        _fileErrors = new Dictionary<string, Exception>();
      }

      return ret;
    }

    public void Compress()
    {
      ZipOutputStream zipOutStream = null;
      _fileErrors.Clear();
    
      try
      {
        // This sets a static library-wide default, so it also affects entry-name encoding for
        // other zip work in the process.
        ZipConstants.DefaultCodePage = Encoding.CodePage;
        zipOutStream = new ZipOutputStream(ArchiveFile.Create());
        // ZipLevel is 3 after Reset unless the caller sets it.
        zipOutStream.SetLevel(ZipLevel);

        if (!string.IsNullOrEmpty(Comment))
          zipOutStream.SetComment(Comment);

        // Set only when non-empty, so a null or empty password writes unencrypted entries.
        if (!string.IsNullOrEmpty(Password))
          zipOutStream.Password = Password;

        string tempBase = BaseDirectory;
        // Same base normalization as the tar archiver: 'C:\src' comes back without a trailing
        // separator, so the relative name below starts with a separator that is then dropped.
        if(Path.GetPathRoot(tempBase) != tempBase)
            tempBase = Path.GetDirectoryName(tempBase + Path.DirectorySeparatorChar);

        Set<String> filenames   = Files.FilterFilesFromBaseDirectory(tempBase);
        Set<String> emptyDirs   = Files.FilterEmptyDirectoriesFromBaseDirectory(tempBase);

        int totalCount = filenames.Count;
        if (IncludeEmptyDirs)
          totalCount += emptyDirs.Count;
        int progressCounter = 0;

        foreach (string arg in filenames)
        {
          if (!File.Exists(arg) && ErrorBehavior == ArchiveErrorBehavior.Stop)
          {
            throw new FileNotFoundException(string.Format(
              CultureInfo.InvariantCulture, "File '{0}' does not exist.", arg));
          }

          if (OnArchiveProgress != null)
            OnArchiveProgress(this, totalCount, ++progressCounter, arg, false);

          // Example: base 'C:\src' and file 'C:\src\sub\a.txt' give the entry name 'sub/a.txt'; no
          // separate entry is written for 'sub/'.
          string fileFullName = arg.Substring(tempBase.Length);
          if (fileFullName.Length > 0 && fileFullName[0] == Path.DirectorySeparatorChar)
              fileFullName = fileFullName.Substring(1);

          string dirName = Path.GetDirectoryName(arg);
          if (!_addedDirs.Contains(dirName))
            _addedDirs.Add(dirName);

          if (Path.DirectorySeparatorChar == '\\')
            fileFullName = fileFullName.Replace("\\", "/");

          try
          {
            using (FileStream fs = File.OpenRead(arg))
            {
              ZipEntry zipEntry = new ZipEntry(fileFullName);
              FileInfo fileInfo = new FileInfo(arg);

              // Size and last-write time are set before PutNextEntry so they go into the entry
              // header.
              zipEntry.Size = fileInfo.Length;
              zipEntry.DateTime = File.GetLastWriteTime(arg);

              zipOutStream.PutNextEntry(zipEntry);

              // Copies in 65535-byte chunks until Read returns 0. The using block closes the
              // source file even when a write fails, and the failure then goes to HandleError.
              byte[] buffer = new byte[65535];
              while (true)
              {
                int size = fs.Read(buffer, 0, buffer.Length);
                if (size == 0)
                  break;

                zipOutStream.Write(buffer, 0, size);
              }
            }
          }
          catch (Exception ex)
          {
           HandleError(arg, ex);
          }
        }

        if (IncludeEmptyDirs)
        {
          foreach (string dir in emptyDirs)
          {
            if (OnArchiveProgress != null)
              OnArchiveProgress(this, totalCount, ++progressCounter, dir, true);

            // Skipped when a file in this directory was archived, because that file's entry path
            // already contains the directory.
            if (!_addedDirs.Contains(dir))
            {
              string remEntryName = dir.Substring(tempBase.Length + 1);
              if (Path.DirectorySeparatorChar == '\\')
                remEntryName = remEntryName.Replace("\\", "/");
              if (!remEntryName.EndsWith("/"))
                remEntryName += "/";

              try
              {
                ZipEntry zipEntry = new ZipEntry(remEntryName);
                // A name ending in '/' with size 0 is how the zip stores an empty directory.
                zipEntry.Size = 0;

                zipOutStream.PutNextEntry(zipEntry);
              }
              catch(Exception exc)
              {
                HandleError(dir, exc);
              }
            }
          }
        }

        zipOutStream.Close();
        zipOutStream.Finish();
      }
      catch (Exception ex)
      {
        if(zipOutStream != null)
          zipOutStream.Close();

        // Any failure, including a rethrow from HandleError under Stop, removes the partial zip
        // and is wrapped in an ArchiveException.
        if (ArchiveFile.Exists)
          ArchiveFile.Delete();

        throw new ArchiveException(string.Format(
          CultureInfo.InvariantCulture, "Zip file '{0}' could not be created.", 
          ArchiveFile.FullName), ex);
      }
      finally
      {
        // _fileErrors survives Reset, so GetErrorsIfAny can still report this run's failures.
        Reset();
      }
    }

    private void HandleError(string fileOrDir, Exception ex)
    {
      // Continue records the failure keyed by path; otherwise it is rethrown to Compress's outer
      // catch, which deletes the file.
      if (ErrorBehavior == ArchiveErrorBehavior.Continue)
      {
        _fileErrors.Add(fileOrDir, ex);
      }
      else
      {
        throw ex;
      }
    }

    private void Reset()
    {
      // Besides restoring the level 3, comment, password, empty-directory flag and Continue, this
      // calls Clear on the FileSet held by Files, which is the caller's own instance when one was
      // assigned.
      _ziplevel = 3;
      _comment = string.Empty;
      _includeEmptyDirs = false;
      _password = null;
      _addedDirs.Clear();
      _filesToAdd.Clear();
      _errorBehavior = ArchiveErrorBehavior.Continue;
    }
  }
}
