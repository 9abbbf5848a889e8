/*
 * Extracts or lists zip archives with SharpZipLib, decoding entry names with the configured
 * Encoding's code page. Extract streams every entry into DestinationDirectory, checking that each
 * file stays inside it. It reports progress per entry and lets the progress callback stop the run.
 * Failures are rethrown as ArchiveException. A destination directory created by the run is deleted
 * on I/O or zip errors. ExtractProjectFileToMemoryStream reads only the first top-level ".wbpj"
 * file into memory.
 */
using System;
using System.Text;
using System.Globalization;
using System.Security.Principal;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{
  [Published(SupportLevel.MelmedexInternal)]
  public class ZipUnarchiver : ZipUnarchiverBase
  {
    [Published(SupportLevel.MelmedexInternal)]
    public override void Extract(){

      // Track if we've created a directory (so we can remove it if there's an error)
      bool createdDir = false;
      // Counted before opening the stream so every progress report carries the full total.
      int totalEntries = GetTotalNumberOfEntities();
      int currentEntryCount = 0;
      ZipEntry entry = null;
      try
      {
        if (!ArchiveFile.Exists)
          throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,"Zip file '{0}' does not exist.", ArchiveFile.FullName));

        if (!DestinationDirectory.Exists){
          DestinationDirectory.Create();
          createdDir = true;
        }

        // A static setting of the library, so names are decoded with this archiver's Encoding; it
        // is set again before each read.
        ZipStrings.CodePage = Encoding.CodePage;

        using (ZipInputStream inputStream = new ZipInputStream(this.ArchiveFile.OpenRead()))
        {
          // An explicit Password takes precedence; the environment variable is consulted only when
          // none is set.
          if (!String.IsNullOrEmpty(this.Password))
            inputStream.Password = this.Password;
          else{
            string pw = System.Environment.GetEnvironmentVariable("WBArchivePassword");
            if (pw != null)
              inputStream.Password = pw;
          }
          while ( (entry = inputStream.GetNextEntry()) != null) {
            // A false return from the progress callback ends extraction early without an error.
            if(!UpdateUnArchiveProgress(this, totalEntries, ++currentEntryCount,entry.Name, entry.IsDirectory))
              break;
            if (entry.IsDirectory) 
            {
              ExtractDirectory(entry.Name, entry.DateTime);
            }
            else 
            {
              ExtractFile(inputStream, entry.Name, entry.DateTime, entry.Size);
            }
          }
          inputStream.Close();
        }
      }
      catch (IOException ioEx)
      {
        // Removes the directory only if this call created it, leaving a pre-existing destination
        // untouched.
        if (createdDir) {
          DestinationDirectory.Delete(true);
          FileSystemLogger.LogDeleted(LogLevel.DEBUG, true, DestinationDirectory.FullName);
        }

        string message;
        // entry is still null when the failure came before the first entry was read, so the
        // message cannot name a file.
        if (entry == null) {
          message = String.Format(CultureInfo.InvariantCulture, 
            "Failed to extract archive '{0}' into directory '{1}'. {2}", 
            ArchiveFile.FullName,
            DestinationDirectory.FullName,
            ioEx.Message);
        }
        else {
          message = String.Format(CultureInfo.InvariantCulture, 
            "Failed to extract file '{0}' from archive '{1}' into directory '{2}'. {3}",
            entry.Name, 
            ArchiveFile.FullName, 
            DestinationDirectory.FullName,
            ioEx.Message);
        }
        throw new ArchiveException(message, ioEx);
      }
      catch (ZipException zipEx)
      {
        if (createdDir) {
          DestinationDirectory.Delete(true);
          FileSystemLogger.LogDeleted(LogLevel.DEBUG, true, DestinationDirectory.FullName);
        }
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, 
          "Invalid zip file '{0}'.", ArchiveFile.FullName), zipEx);
      }
    }

    [Published(SupportLevel.MelmedexInternal)]
    public override ReadOnlyCollection<string> ListArchiveContents()
    {
      List<string> entries = new List<string>();

      if (!ArchiveFile.Exists)
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
          "Zip file '{0}' does not exist.", ArchiveFile.FullName));

      try
      {
        // Existence is checked outside the try, so that ArchiveException is not wrapped again. Any
        // failure inside the try is reported as an unreadable archive.
        ZipStrings.CodePage = Encoding.CodePage;

        using (ZipFile zf = new ZipFile(ArchiveFile.FullName))
        {
          foreach (ZipEntry zipEntry in zf)
          {
            entries.Add(zipEntry.Name);
          }
        }
      }
      catch (Exception ex)
      {
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
          "Problem reading zip archive file '{0}', it may not be a valid file.",
          ArchiveFile.FullName), ex);
      }
      return ListOperations.GetReadOnlyCollection(entries);
    }

    private void ExtractFile(Stream inputStream, string entryName, DateTime entryDate, long entrySize)
    {
      entryName = remapEntryName(entryName);
      FileInfo destFile;

      try
      {
        // Rethrown with the entry and destination named, so the too-long combined path can be
        // traced.
        destFile = GetOsValidFileInfo(DestinationDirectory.FullName, entryName);
      }
      catch (PathTooLongException ex)
      {
        throw new PathTooLongException(
          string.Format("Could not unpack file {0} into directory {1} as the combined path is too long", entryName, DestinationDirectory.FullName), ex);
      }

      string destRoot = DestinationDirectory.FullName;
      // The root gets a trailing separator before the prefix test, so a sibling such as "C:\out2"
      // cannot pass for "C:\out". Example: destination "C:\out" and entry "../x.txt" resolve to
      // "C:\x.txt", which lacks the "C:\out\" prefix and throws.
      if (!destRoot.EndsWith(Path.DirectorySeparatorChar.ToString()) && !destRoot.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        destRoot += Path.DirectorySeparatorChar;
      if (!destFile.FullName.StartsWith(destRoot, StringComparison.OrdinalIgnoreCase))
      {
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
          "Entry '{0}' would be extracted outside of directory '{1}'.", entryName, DestinationDirectory.FullName));
      }

      if (!destFile.Directory.Exists)
      {
        try
        {
          destFile.Directory.Create();
          // Only directories created here get the entry's timestamp; existing ones are left as
          // they were.
          FileSystem.DoDespiteTempFileAccessError("Set file's directory's last-modification-time during unarchiving", () => destFile.Directory.LastWriteTime = entryDate);
          destFile.Directory.Refresh();
        }
        catch (Exception ex)
        {
          throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
            "Directory '{0}' could not be created.", destFile.DirectoryName), ex);
        }
      }

      // Do we overwrite if the file exists?
      if (!this.Overwrite && destFile.Exists)
        return;

      try
      {
        // FileMode.Create truncates an existing file, which is reached only when Overwrite is
        // true.
        using (FileStream outputStream = new FileStream(destFile.FullName,  
          FileMode.Create, FileAccess.Write))
        {

          int size = 2048; 
          byte[] data = new byte[2048];
          while (true)
          { 
            // ZipInputStream returns 0 at the end of the current entry, not of the archive, so the
            // loop copies exactly one entry.
            size = inputStream.Read(data, 0, data.Length);
            if (size == 0) 
              break; 
            outputStream.Write(data, 0, size); 
          }
          outputStream.Close(); 
        }
      }
      catch (Exception ex)
      {
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, 
          "Unable to expand '{0}' to '{1}'.", entryName, DestinationDirectory.FullName), ex);
      }
      // Set after the output stream is closed, because writing to the file would otherwise update
      // this time again.
      FileSystem.DoDespiteTempFileAccessError("Set file's last-modification-time during unarchiving", () => destFile.LastWriteTime = entryDate);
    }

    internal override MemoryStream ExtractProjectFileToMemoryStream()
    {
      ZipEntry entry = null;
      try
      {
        if (!ArchiveFile.Exists)
          throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, "Zip file '{0}' does not exist.", ArchiveFile.FullName));

        ZipStrings.CodePage = Encoding.CodePage;

        using (ZipInputStream inputStream = new ZipInputStream(ArchiveFile.OpenRead()))
        {
          if (!string.IsNullOrEmpty(Password))
            inputStream.Password = Password;
          while ((entry = inputStream.GetNextEntry()) != null)
          {
            // Only a top-level file qualifies: a name with either separator lies in a
            // subdirectory. The extension match ignores case.
            if (entry.IsFile && entry.Name.EndsWith(".wbpj", StringComparison.OrdinalIgnoreCase)
              && !entry.Name.Contains(Path.DirectorySeparatorChar.ToString())
              && !entry.Name.Contains(Path.AltDirectorySeparatorChar.ToString()))
            {
              MemoryStream destStream = new MemoryStream();
              // CopyTo leaves the returned stream positioned at its end, so readers must rewind it
              // first.
              inputStream.CopyTo(destStream);
              inputStream.Close();
              return destStream;
            }
          }
          // Reached only when no entry matched, after the whole archive has been scanned.
          throw new ArchiveException(String.Format(CultureInfo.InvariantCulture, "Project file does not exist in the archive '{0}'.", ArchiveFile.FullName));
        }
      }
      catch (IOException ioEx)
      {
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
          "Failed to extract project file from archive '{0}' into memory stream", ArchiveFile.FullName), ioEx);
      }
      catch (ZipException zipEx)
      {
        throw new ArchiveException(String.Format(CultureInfo.InvariantCulture,
          "Invalid zip file '{0}'.", ArchiveFile.FullName), zipEx);
      }
    }
  }
}
