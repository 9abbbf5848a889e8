/*
 * Holds the settings, progress event and error collection shared by zip archivers. Compress is
 * left to subclasses, which read these properties, raise progress through UpdateArchiveProgress
 * and reset state with Reset. Errors gathered during compression are handed out once through
 * GetErrors.
 */
using System;
using System.Collections.Generic;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;
using Ionic.Zlib;
using System.Threading;

namespace Melmedex.Utilities.Archives
{
  [Published(SupportLevel.MelmedexInternal)]
  public abstract class ZipArchiverBase : IArchiver
  {
    protected FileInfo _zipfile;
    protected int _ziplevel;
    protected string _comment;
    protected bool _includeEmptyDirs;
    protected Encoding _encoding;
    protected string _baseDirectory;
    protected string _password;
    protected ArchiveErrorBehavior _errorBehavior;

    public const string UnicodeArchivesFeatureName = "Framework.UnicodeArchives";
    /// <summary>
    /// Static, so the feature state is read once for the type and then used by every archiver
    /// instance.
    /// </summary>
    protected static FeatureState _archiveWithUnicodeNames = Features.Current.GetFeatureState(UnicodeArchivesFeatureName);

    /// <summary>
    /// Files added to the archive; replaced wholesale through the Files setter.
    /// </summary>
    protected FileSet _filesToAdd = new FileSet(false);
    protected Set<string> _addedDirs = new Set<string>();
    /// <summary>
    /// Source path mapped to the exception it raised; filled only under the Continue error
    /// behavior.
    /// </summary>
    protected Dictionary<string, Exception> _fileErrors = new Dictionary<string, Exception>();

    protected ZipArchiverBase() { }   

    [Published(SupportLevel.MelmedexInternal)]
    public abstract void Compress(int compressionLevel);

    /// <summary>
    /// Raises the event only when a handler is attached. Callers pass true for tf when the item is
    /// an empty directory.
    /// </summary>
    protected void UpdateArchiveProgress(ZipArchiverBase sender, int totalNumOfEntries, int entryCurrentCount,string file, bool tf) {
      if (OnArchiveProgress != null)
        OnArchiveProgress(sender, totalNumOfEntries, entryCurrentCount, file, tf); }

    [Published(SupportLevel.MelmedexInternal)]
    public event ArchiveProgressHandler OnArchiveProgress;

    [Published(SupportLevel.MelmedexInternal)]
    public FileInfo ArchiveFile {
      get { return _zipfile; } 
      set { _zipfile = value; } }

    [Published(SupportLevel.MelmedexInternal)]
    public string Comment{
      get { return _comment; } 
      set { _comment = value; } }

    [Published(SupportLevel.MelmedexInternal)]
    public int CompressionLevel {
      get { return _ziplevel; } 
      set { _ziplevel = value; } }

    [Published(SupportLevel.MelmedexInternal)]
    public bool IncludeEmptyDirectories {
      get { return _includeEmptyDirs; } 
      set { _includeEmptyDirs = value; } }

    [Published(SupportLevel.MelmedexInternal)]
    public string BaseDirectory{
      get { return _baseDirectory; } 
      set { _baseDirectory = value; } }

    [Published(SupportLevel.MelmedexInternal)]
    public FileSet Files {
      get { return _filesToAdd; } 
      set { _filesToAdd = value; } }

    [Published(SupportLevel.MelmedexInternal)]
    public string Password {
      get { return _password; } 
      set { _password = value; } }

    [Published(SupportLevel.MelmedexInternal)]
    public Encoding Encoding
    {
      // Chosen lazily and cached: the OEM code page of the calling thread's culture, or UTF-8 when
      // that code page is 0 or 1. Later culture changes do not affect a cached value.
      get { 
        if (_encoding == null)
        {
          int OemCodePage = Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage;

          if (OemCodePage > 1)
          {
            _encoding = Encoding.GetEncoding(OemCodePage);
          }
          else
          {
            _encoding = new System.Text.UTF8Encoding();
          }
        }
        return _encoding; 
      } 
      set { _encoding = value; } 
    }

    /// <summary>
    /// Restores defaults after a compression: empty comment, no password, no empty directories and
    /// Continue error behavior. The added-directory set is cleared for the next run; the level
    /// passed in is kept.
    /// </summary>
    protected void Reset(int zipLevel) {
      _ziplevel = zipLevel;
      _comment = String.Empty;
      _includeEmptyDirs = false;
      _password = null;
      _addedDirs.Clear();
      _errorBehavior = ArchiveErrorBehavior.Continue;
    }

    [Published(SupportLevel.MelmedexInternal)]
    public ArchiveErrorBehavior ErrorBehavior {
      get { return _errorBehavior; }
      set { _errorBehavior = value; }}

    [Published(SupportLevel.MelmedexInternal)]
    public ReadOnlyDictionary<string, Exception> GetErrors(){
      Dictionary<string, Exception> fileErrors = new Dictionary<string, Exception>();
      if (_fileErrors.Count > 0) {
        fileErrors  = _fileErrors;  
        _fileErrors = new Dictionary<string, Exception>();
      }
      return new ReadOnlyDictionary<string, Exception>(fileErrors);
  }
 }
}
