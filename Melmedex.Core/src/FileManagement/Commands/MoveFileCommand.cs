/*
 * Moves a file into a target folder, keeping its file name, and keeps a registered file's recorded
 * path and entity in step. Execute resolves the file from the entity or the FilePath argument and
 * refuses an existing target unless Overwrite is set. It then moves the file on disk, updates the
 * registration and publishes FilesMoved with the old and new paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>Moves a file (given by its entity, or by path) into another folder; a registered file follows it. Publishes FilesMoved.</summary>
    public static class MoveFileCommand
    {
        public const string Name = "FileManagement.MoveFile";

        public static void InvokeAndWait(IProtectedContext context, DataReference file, string filePath, string targetDirectory, bool overwrite)
        {
            context.InvokeAsync(Name, "File", file, "FilePath", filePath, "TargetDirectory", targetDirectory, "Overwrite", overwrite).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            var reference = args.Get<DataReference>("File");
            RegisteredFile file = RegisterFileCommand.Find(files, reference, args.Get<string>("FilePath"));
            string source = file != null ? file.Path : args.Get<string>("FilePath");
            // Example: source C:\a\x.txt with TargetDirectory D:\b gives target D:\b\x.txt.
            string target = Path.Combine(args.Get<string>("TargetDirectory"), Path.GetFileName(source));
            if (File.Exists(target) && !args.Get<bool>("Overwrite"))
                throw new InvalidFileOperationException(Locale.Message.Format("The file \"{0}\" already exists.", target), new List<string> { target }, null);
            try
            {
                // With Overwrite set, an existing target is deleted first, since File.Move fails
                // when the destination exists.
                if (File.Exists(target))
                    File.Delete(target);
                File.Move(source, target);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new InvalidFileOperationException(Locale.Message.Format("The file could not be moved: {0}", e.Message), new List<string> { source }, null);
            }
            // The registration changes only after the move succeeded, so a failed move leaves the
            // recorded path pointing at the file where it still is.
            if (file != null)
                files.SetFilePath(file, target);
            RegisterFileCommand.Publish(context, "FilesMoved", file != null ? file.Reference : reference, source, target);
            return null;
        }
    }
}
