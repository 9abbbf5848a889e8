/*
 * Writes a set of files, and optionally empty directories, into a tar file that is either left
 * uncompressed or wrapped in deflate, gzip or bzip2 output. Callers set the properties, call
 * Compress once, then read failures with GetErrorsIfAny. Compress ends by calling Reset, so
 * ownership, IncludeEmptyDirs and ErrorBehavior must be set again before each further run. Paths
 * are made relative to BaseDirectory and turned into forward-slash entry names, and each parent
 * directory entry is written once, tracked in _addedDirs. Depending on ErrorBehavior, per-path
 * failures either stop the run or are collected in _fileErrors.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using LormeLix.Collections;
using System.Collections.Generic;
using System.Globalization;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace LormeLix.Archives
{
  public class TarArchiver : IArchiver
  {
    FileInfo _tarFile;
    bool _includeEmptyDirs;
    int _uid;
    int _gid;
    string _userName;
    string _groupName;
    string _baseDirectory;
    TarCompressionType _compressionType;
    FileSet _filesToAdd = new FileSet();
    /// <summary>
    /// Directory entry names already written in the current run; both loops in Compress share it
    /// through CreateDirectoryEntry so a name is written once, and Reset clears it.
    /// </summary>
    Set<String> _addedDirs = new Set<string>();
    ArchiveErrorBehavior _errorBehavior;
    Dictionary<string, Exception> _fileErrors = new Dictionary<string, Exception>();

    public TarArchiver() : this(TarCompressionType.None) { }
    public TarArchiver(TarCompressionType compressionType)
    {
      // Reset sets the defaults and does not touch the compression type, so it runs before the
      // type is stored.
      Reset();
      _compressionType = compressionType;
    }

    public event ArchiveProgressHandler OnArchiveProgress;

    public FileInfo ArchiveFile
    {
      get { return _tarFile; }
      set { _tarFile = value; }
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

    public TarCompressionType CompressionType
    {
      get { return _compressionType; }
      set { _compressionType = value; }
    }

    public string UserName
    {
      get { return _userName; }
      set { _userName = value; }
    }

    public int UserId
    {
      get { return _uid; }
      set { _uid = value; }
    }

    public string GroupName
    {
      get { return _groupName; }
      set { _groupName = value; }
    }

    public int GroupId
    {
      get { return _gid; }
      set { _gid = value; }
    }

    public FileSet Files
    {
      get { return _filesToAdd; }
      set { _filesToAdd = value; }
    }

    public ArchiveErrorBehavior ErrorBehavior
    {
      get { return _errorBehavior; }
      set { _errorBehavior = value; }
    }

    public Dictionary<string, Exception> GetErrorsIfAny()
    {
      // Hands the collected dictionary over and starts a fresh one, so a second call without a new
      // Compress returns an empty dictionary.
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
      TarArchive tarArchive = null;
      Stream gzipOutStream = null;
      _fileErrors.Clear();

      try
      {
        gzipOutStream = File.Create(ArchiveFile.FullName);

        // With TarCompressionType.None no wrapper is added and the tar blocks go straight to the
        // file stream.
        switch (CompressionType)
        {
          case TarCompressionType.Compress:
            gzipOutStream = new DeflaterOutputStream(gzipOutStream);
            break;
          case TarCompressionType.GZip:
            gzipOutStream = new GZipOutputStream(gzipOutStream);
            break;
          case TarCompressionType.BZip2:
            gzipOutStream = new BZip2OutputStream(gzipOutStream);
            break;
        }

        tarArchive = TarArchive.CreateOutputTarArchive(gzipOutStream, TarBuffer.DefaultBlockFactor);
        tarArchive.SetUserInfo(UserId, UserName, GroupId, GroupName);
        // Entries are stored as the bytes on disk, without text line translation.
        tarArchive.AsciiTranslate = false;

        string tempBase = BaseDirectory;
        // For a non-root base, appending a separator and taking the directory name gives 'C:\src'
        // back for 'C:\src'. This leaves the cut-off path below starting with a separator, which
        // is then removed; a root such as 'C:\' is kept as is.
        if (Path.GetPathRoot(tempBase) != tempBase)
          tempBase = Path.GetDirectoryName(tempBase + Path.DirectorySeparatorChar);

        Set<String> filenames = Files.FilterFilesFromBaseDirectory(tempBase);
        Set<string> emptyDirs = Files.FilterEmptyDirectoriesFromBaseDirectory(tempBase);

        int totalCount = filenames.Count;
        if (IncludeEmptyDirs)
          totalCount += emptyDirs.Count;
        int progressCounter = 0;

        foreach (string arg in filenames)
        {
          // With Continue a missing file is not rejected here; any failure while reading it is
          // recorded by HandleError below.
          if (!File.Exists(arg) && ErrorBehavior == ArchiveErrorBehavior.Stop)
          {
            throw new FileNotFoundException(string.Format(
              CultureInfo.InvariantCulture, "File '{0}' does not exist.", arg));
          }

          // Progress is reported before the file is written and counts every listed path,
          // including ones that then fail.
          if (OnArchiveProgress != null)
            OnArchiveProgress(this, totalCount, ++progressCounter, arg, false);

          string entryName    = string.Empty;
          // Example: base 'C:\src' and file 'C:\src\sub\a.txt' give 'sub\a.txt', then the
          // directory part 'sub/' and the entry name 'sub/a.txt'.
          string fileFullName = arg.Substring(tempBase.Length);

          if (fileFullName.Length > 0 && fileFullName[0] == Path.DirectorySeparatorChar)
            fileFullName = fileFullName.Substring(1);

          entryName = Path.GetDirectoryName(fileFullName);
          if (Path.DirectorySeparatorChar == '\\')
            entryName = entryName.Replace("\\", "/");

          fileFullName = Path.GetFileName(fileFullName);

          // Files directly under the base have an empty directory part and get no directory entry;
          // for deeper files only the immediate parent is written, such as 'a/b/' for 'a/b/c.txt'.
          if (entryName.Length != 0)
          {
            if (!entryName.EndsWith("/"))
              entryName += '/';

            try
            {
              CreateDirectoryEntry(tarArchive, entryName);
            }
            catch (Exception e)
            {
              HandleError(new FileInfo(arg).DirectoryName, e);
            }
          }

          try
          {
            TarEntry tarEntry = TarEntry.CreateEntryFromFile(arg);
            tarEntry.Name = entryName + fileFullName;
            tarArchive.WriteEntry(tarEntry, true);
          }
          catch (Exception ex) 
          {
            HandleError(arg, ex);
          }
        }

        if (IncludeEmptyDirs)
        {
          foreach (string eachDir in emptyDirs)
          {
            if (OnArchiveProgress != null)
              OnArchiveProgress(this, totalCount, ++progressCounter, eachDir, true);

            // Cuts off the base and the separator after it, so 'C:\src\empty' becomes 'empty/'.
            string remEntryName = eachDir.Substring(tempBase.Length + 1);
            if (Path.DirectorySeparatorChar == '\\')
              remEntryName = remEntryName.Replace("\\", "/");
            if (!remEntryName.EndsWith("/"))
              remEntryName += "/";

            try
            {
              CreateDirectoryEntry(tarArchive, remEntryName);
            }
            catch (Exception ex)
            {
              HandleError(eachDir, ex);
            }
          }
        }

        // On success this single Close finishes the tar data; the wrapping stream is not closed
        // separately.
        tarArchive.Close();
      }
      catch (Exception e)
      {
        // The archive is closed before the outer stream it writes to, which also closes the file,
        // so the partial archive can be deleted below; errors while closing are ignored so the
        // original error is kept.
        if (tarArchive != null)
        {
          try { tarArchive.Close(); }
          catch (Exception) { }
        }
        if (gzipOutStream != null)
        {
          try { gzipOutStream.Close(); }
          catch (Exception) { }
        }

        if (ArchiveFile.Exists)
          ArchiveFile.Delete();

        // Any failure ends here, including a rethrow from HandleError under Stop: the partial file
        // is removed and the cause wrapped.
        throw new ArchiveException(string.Format(
          CultureInfo.InvariantCulture, "Tar file '{0}' could not be created.", ArchiveFile.FullName), e);
      }
      finally
      {
        // Runs after success and failure alike; _fileErrors is not reset here, so GetErrorsIfAny
        // still works afterwards.
        Reset();
      }
    }

    private void HandleError(string fileOrDir, Exception ex)
    {
      // Continue records the failure keyed by path, and Dictionary.Add throws if the same path is
      // recorded twice in one run; otherwise the exception is rethrown into Compress's outer
      // catch.
      if (ErrorBehavior == ArchiveErrorBehavior.Continue)
      {
        _fileErrors.Add(fileOrDir, ex);
      }
      else
      {
        throw ex;
      }
    }

    private void CreateDirectoryEntry(TarArchive archive, string entryName)
    {
      // The name passed always ends in '/', marking a directory entry, and WriteEntry is told not
      // to recurse. The name is remembered only after the write succeeds, so a failed directory is
      // tried again for the next file in it.
      if (!_addedDirs.Contains(entryName))
      {
        TarEntry tarEntry = TarEntry.CreateTarEntry(entryName);
        archive.WriteEntry(tarEntry, false);
        _addedDirs.Add(entryName);
      }
    }

    private void Reset()
    {
      // Restores the per-run defaults: owner IDs 0, the current user's name, group 'None', no
      // empty directories and Continue. Archive path, base directory, file set and compression
      // type are left as they are.
      _uid = 0;
      _gid = 0;
      _userName = Environment.UserName == null ? string.Empty : Environment.UserName;
      _groupName = "None";
      _includeEmptyDirs = false;
      _addedDirs.Clear();
      _errorBehavior = ArchiveErrorBehavior.Continue;
    }
  }
}
