/*
 * Declares the contracts for building and unpacking archives. These include enums for archive
 * formats, tar compression and error handling, two progress callbacks that report a total entry
 * count and the current position, and archiver and unarchiver interfaces whose get/set properties
 * describe the job that Compress or Extract performs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LormeLix.Archives;
using LormeLix;
using System.IO.Compression;

namespace LormeLix.Archives
{
	public enum ArchiveType : int
	{
		Zip = 0,
		Tar = 1,
		TarGz = 2,
		TarBz2 = 3,
		TarCompress = 4
	}
	public enum ArchiveErrorBehavior : int
	{
		Stop = 0,
		Continue = 1
	}
	public enum TarCompressionType : int
	{
		None = 0,
		Compress = 1,
		GZip = 2,
		BZip2 = 3
	}

	/// <summary>
	/// The handler receives the archiver that reports progress, so one handler can serve several
	/// archivers.
	/// </summary>
	public delegate void ArchiveProgressHandler(IArchiver sender, int totalEntries, int currentProgress, string currentEntryPath, bool isDirectory);
	public delegate void UnarchiveProgressHandler(IUnarchiver sender, int totalEntries, int currentProgress, string currentEntryPath, bool isDirectory);

	public interface IArchiver
	{
		event ArchiveProgressHandler OnArchiveProgress;
		FileInfo ArchiveFile { get; set; }
		bool IncludeEmptyDirs { get; set; }
		string BaseDirectory { get; set; }
		FileSet Files { get; set; }
		ArchiveErrorBehavior ErrorBehavior { get; set; }
		Dictionary<string, Exception> GetErrorsIfAny();
		void Compress();
	}
	public interface IUnarchiver
	{
		event UnarchiveProgressHandler OnUnarchiveProgress;
		FileInfo ArchiveFile { get; set; }
		DirectoryInfo ToDirectory { get; set; }
		bool Overwrite { get; set; }
		
		List<string> ListArchive();
		void Extract();
	}
}
