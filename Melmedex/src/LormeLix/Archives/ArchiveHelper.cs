/*
 * Picks a zip or tar archiver or unarchiver from an archive file's name suffix and drives it
 * through one archive, extract or list operation. Each public entry point first maps the file name
 * to an ArchiveType with GetArchiveTypeFromFile. It then gets a fresh worker from GetArchiver or
 * GetUnarchiver, sets the worker's properties, attaches an optional progress handler and makes the
 * single call. No state is kept between calls, since every call builds its own worker object.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;

namespace LormeLix.Archives
{
  public class ArchiveHelper
  {
    public static IArchiver GetArchiver(ArchiveType arType)
    {
      // The tar variants share one class and differ only in the compression stream wrapped around
      // the tar data; any enum value without a case ends in an ArchiveException.
      switch (arType)
      {
        case ArchiveType.Zip:
          return new ZipArchiver();
        case ArchiveType.TarGz:
          return new TarArchiver(TarCompressionType.GZip);
        case ArchiveType.TarBz2:
          return new TarArchiver(TarCompressionType.BZip2);
        case ArchiveType.TarCompress:
          return new TarArchiver(TarCompressionType.Compress);
        case ArchiveType.Tar:
          return new TarArchiver(TarCompressionType.None);
        default:
          throw new ArchiveException(string.Format(
            CultureInfo.InvariantCulture, "Unsupported ArchiveType '{0}'.", arType));
      }
    }

    public static IUnarchiver GetUnarchiver(ArchiveType arType)
    {
      switch (arType)
      {
        case ArchiveType.Zip:
          return new ZipUnarchiver();
        case ArchiveType.TarGz:
          return new TarUnarchiver(TarCompressionType.GZip);
        case ArchiveType.TarBz2:
          return new TarUnarchiver(TarCompressionType.BZip2);
        case ArchiveType.TarCompress:
          return new TarUnarchiver(TarCompressionType.Compress);
        case ArchiveType.Tar:
          return new TarUnarchiver(TarCompressionType.None);
        default:
          throw new ArchiveException(string.Format(
            CultureInfo.InvariantCulture, "Unsupported ArchiveType '{0}'.", arType));
      }
    }

    public static void Archive(
      FileSet fromFiles,
      FileInfo toFile,
      bool includeEmptyDirs,
      DirectoryInfo baseDirectory,
      ArchiveProgressHandler progressHandler)
    {
      // Uses Stop, so the first file or directory failure aborts the run with an ArchiveException
      // and there is no error dictionary to return.
      Archive(fromFiles, toFile, includeEmptyDirs, baseDirectory, ArchiveErrorBehavior.Stop, progressHandler);
    }

    public static Dictionary<string, Exception> Archive(
      FileSet fromFiles,
      FileInfo toFile,
      bool includeEmptyDirs,
      DirectoryInfo baseDirectory,
      ArchiveErrorBehavior errorBehavior,
      ArchiveProgressHandler progressHandler)
    {
      ArchiveType arType = GetArchiveTypeFromFile(toFile);
      IArchiver archiver = GetArchiver(arType);
      // baseDirectory must not be null, since its FullName is read here.
      archiver.BaseDirectory   = baseDirectory.FullName;
      archiver.Files           = fromFiles;
      archiver.ArchiveFile     = toFile;
      archiver.IncludeEmptyDirs= includeEmptyDirs;
      archiver.ErrorBehavior   = errorBehavior;

      if (progressHandler != null)
        archiver.OnArchiveProgress += progressHandler;

      archiver.Compress();

      // This is read after Compress: Compress resets most settings in its finally block but keeps
      // the recorded errors. With Continue it holds one entry per failed path, and it is empty
      // otherwise.
      return archiver.GetErrorsIfAny();
    }

    public static void Unarchive(
      FileInfo fromFile,
      DirectoryInfo toDirectory,
      bool overwrite,
      UnarchiveProgressHandler progressHandler)
    {
      ArchiveType arType = GetArchiveTypeFromFile(fromFile);
      IUnarchiver unarchiver = GetUnarchiver(arType);
      unarchiver.ToDirectory = toDirectory;
      unarchiver.ArchiveFile = fromFile;
      unarchiver.Overwrite = overwrite;

      if (progressHandler != null)
        unarchiver.OnUnarchiveProgress += progressHandler;

      unarchiver.Extract();
    }

    public static List<string> ListArchive(FileInfo fromFile)
    {
      ArchiveType arType = GetArchiveTypeFromFile(fromFile);
      IUnarchiver unarchiver = GetUnarchiver(arType);
      // Listing needs only ArchiveFile; no target directory is set.
      unarchiver.ArchiveFile = fromFile;
      return unarchiver.ListArchive();
    }

    public static ArchiveType GetArchiveTypeFromFile(FileInfo file)
    {
      // A null file becomes an empty name, which matches no suffix and so throws below.
      string fileName = file == null ? string.Empty : file.Name;

      // Suffixes are tested in order and case-sensitively. For example, 'a.tar.gz' hits the TarGz
      // test before the plain '.tar' test is reached, 'x.Z' counts as TarCompress, and 'A.ZIP'
      // matches nothing.
      if (fileName.EndsWith(".zip"))
        return ArchiveType.Zip;

      if (fileName.EndsWith(".tgz") || fileName.EndsWith(".tar.gz"))
        return ArchiveType.TarGz;

      if (fileName.EndsWith(".tbz2") || fileName.EndsWith(".tar.bz2"))
        return ArchiveType.TarBz2;

      if (fileName.EndsWith(".tar"))
        return ArchiveType.Tar;

      if (fileName.EndsWith(".Z"))
        return ArchiveType.TarCompress;

      throw new ArchiveException(string.Format(
        CultureInfo.InvariantCulture, "Unknown supported archiveType for file '{0}'", fileName));
    }
  }
}
