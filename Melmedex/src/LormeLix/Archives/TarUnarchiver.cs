/*
 * Extracts or lists a tar file, optionally decompressing it from deflate, gzip or bzip2. Extract
 * reads the archive twice. A listing pass through ListArchive fills _allEntries and the entry
 * count; a second archive, opened by GetTarArchive, is then used after every entry path has been
 * checked against the target directory. Both passes gather their data through the TarArchive
 * progress event, and during extraction that event is forwarded to the caller as progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace LormeLix.Archives
{
  public class TarUnarchiver : IUnarchiver
  {
    FileInfo           _tarFile;
    DirectoryInfo      _toDir;
    TarCompressionType _compressionType;
    bool               _overwrite;
    int                _entryCurrentCount;
    int                _totalNumberOfEntries;
    /// <summary>
    /// Entry names from the latest listing; each ListArchive call replaces the list.
    /// </summary>
    List<string>       _allEntries = new List<string>();

    public TarUnarchiver() : this(TarCompressionType.None) { }

    public TarUnarchiver(TarCompressionType compressionType)
    {
      _compressionType = compressionType;
      // Overwrite defaults to true, so existing files are replaced unless the caller turns it off.
      _overwrite = true;
    }

    public event UnarchiveProgressHandler OnUnarchiveProgress;

    public FileInfo ArchiveFile
    {
      get { return _tarFile; }
      set { _tarFile = value; }
    }

    public DirectoryInfo ToDirectory
    {
      get { return _toDir; }
      set { _toDir = value; }
    }

    public bool Overwrite
    {
      get { return _overwrite; }
      set { _overwrite = value; }
    }

    public void Extract()
    {
      bool createToDir = false;

      // Also fills _allEntries, which the path check below relies on; the list is rebuilt on
      // each call.
      _totalNumberOfEntries = GetTotalNumberOfEntities();
      _entryCurrentCount    = 0;

      // Opened outside the try, so a missing or unreadable archive raises GetTarArchive's own
      // ArchiveException before any directory is created.
      TarArchive tar = GetTarArchive();

      try
      {
        tar.ProgressMessageEvent += ExtractTarProgressMessageHandler;

        // Normalizes the root to end in exactly one separator: 'C:\out' and 'C:\out\' both become
        // 'C:\out\', so the prefix test cannot accept a sibling such as 'C:\out2'.
        string rootPath = Path.GetFullPath(ToDirectory.FullName).TrimEnd(
          Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // Every entry is checked before anything is created or written, so one bad entry aborts
        // the whole extraction.
        foreach (string entryName in _allEntries)
          EnsureEntryInsideDirectory(rootPath, entryName);

        if (!ToDirectory.Exists)
        {
          // Remembered so that the catch removes, with all its contents, only a directory this
          // call made.
          createToDir = true;
          ToDirectory.Create();
        }

        // Overwrite maps inversely onto the library's keep-old-files switch.
        tar.SetKeepOldFiles(!Overwrite);
        tar.ExtractContents(ToDirectory.FullName);
        tar.Close();
      }
      catch (Exception ex)
      {
        if (tar != null)
        {
          tar.Close();
          // Nulling it keeps the finally block from touching the closed archive.
          tar = null;
        }

        if (createToDir)
          ToDirectory.Delete(true);

        throw new ArchiveException(string.Format(
          CultureInfo.InvariantCulture, "Failed to uncompress archive file '{0}' to '{1}'.",
          ArchiveFile.FullName, ToDirectory.FullName), ex);
      }
      finally
      {
        if (tar != null)
          tar.ProgressMessageEvent -= ExtractTarProgressMessageHandler;
      }
    }

    private static void EnsureEntryInsideDirectory(string rootPath, string entryName)
    {
      // Leading separators are stripped, so an entry like '/etc/x' is placed under the root. With
      // root 'C:\out\', 'a/b.txt' resolves to 'C:\out\a\b.txt\' and passes, while '../x' resolves
      // to 'C:\x\' and throws. The separator added to the target lets an entry naming the root
      // itself, such as './', pass. The comparison ignores case.
      string relative = entryName.Replace('/', Path.DirectorySeparatorChar)
        .TrimStart(Path.DirectorySeparatorChar);
      string target = Path.GetFullPath(Path.Combine(rootPath, relative));
      string targetDir = target.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

      if (!targetDir.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
      {
        throw new ArchiveException(string.Format(
          CultureInfo.InvariantCulture, "Entry '{0}' lies outside the target directory.", entryName));
      }
    }

    private TarArchive GetTarArchive()
    {
      Stream inputStream = null;

      // Checks existence first, then opens the file and wraps it in the decompressor for
      // _compressionType; if wrapping fails, the raw stream is closed and the error wrapped.
      if (!ArchiveFile.Exists)
      {
        throw new ArchiveException(string.Format(
          CultureInfo.InvariantCulture, "Archive file '{0}' does not exist.", ArchiveFile.FullName));
      }

      try
      {
        inputStream = File.OpenRead(ArchiveFile.FullName);

        switch (_compressionType)
        {
          case TarCompressionType.Compress:
            inputStream = new InflaterInputStream(inputStream);
            break;
          case TarCompressionType.GZip:
            inputStream = new GZipInputStream(inputStream);
            break;
          case TarCompressionType.BZip2:
            inputStream = new BZip2InputStream(inputStream);
            break;
        }
      }
      catch(Exception e)
      {
        if (inputStream != null)
          inputStream.Close();

        throw new ArchiveException(string.Format(
          CultureInfo.InvariantCulture, "Failed to get tar archive from '{0}'.", 
          ArchiveFile.FullName), e);
      }

      return TarArchive.CreateInputTarArchive(inputStream, TarBuffer.DefaultBlockFactor);
    }

    public List<string> ListArchive()
    {
      // A fresh list per call; ShowTarContentHandler appends one name per entry as ListContents
      // reads it.
      _allEntries = new List<string>();
      TarArchive ar = GetTarArchive();
      ar.ProgressMessageEvent += ShowTarContentHandler;

      try
      {
        ar.ListContents();
      }
      catch (Exception ex)
      {
        throw new ArchiveException(string.Format(
          CultureInfo.InvariantCulture, "Problem reading zip archive file '{0}', it may not be a valid file.", 
          ArchiveFile.FullName), ex);
      }
      finally
      {
        // The handler is removed and the archive closed whether or not listing succeeded.
        ar.ProgressMessageEvent -= ShowTarContentHandler;
        ar.Close();
        ar = null;
      }

      // Returns the list of entries read by this call.
      return _allEntries;
    }

    private int GetTotalNumberOfEntities()
    {
      // Runs a full listing pass, which also refills _allEntries for Extract.
      return ListArchive().Count;
    }

    private void ShowTarContentHandler(TarArchive archive, TarEntry entry, string message)
    {
      _allEntries.Add(entry.Name);
    }

    private void ExtractTarProgressMessageHandler(TarArchive archive, TarEntry entry, string message)
    {
      // Reports a running count from 1 against the total taken from the listing pass.
      if (OnUnarchiveProgress != null)
        OnUnarchiveProgress(this, _totalNumberOfEntries, 
                            ++_entryCurrentCount, entry.Name, entry.IsDirectory);
    }
  }
}
