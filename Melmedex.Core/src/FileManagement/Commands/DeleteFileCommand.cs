/*
 * Deletes a file from disk through the command manager: the wrapper queues the command with named
 * arguments and waits, and Execute resolves the file, optionally unregisters it, deletes it and
 * publishes FilesDeleted. The registration is looked up before anything changes, so the event
 * still carries the entity and the registered path even after the file was unregistered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Commands
{
    /// <summary>
    /// Deletes a file (given by its entity, or by path) from disk; a registered file is unregistered
    /// first when asked. This cannot be undone. Publishes FilesDeleted.
    /// </summary>
    public static class DeleteFileCommand
    {
        public const string Name = "FileManagement.DeleteFile";

        public static void InvokeAndWait(IProtectedContext context, DataReference file, string filePath, bool ignoreErrors,
            bool unregister, bool deleteFromDisk)
        {
            context.InvokeAsync(Name, "File", file, "FilePath", filePath, "IgnoreErrors", ignoreErrors,
                "Unregister", unregister, "DeleteFromDisk", deleteFromDisk).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            FileManager files = context.Project.FileManager;
            var reference = args.Get<DataReference>("File");
            RegisteredFile file = RegisterFileCommand.Find(files, reference, args.Get<string>("FilePath"));
            // A registered file's own path wins over the FilePath argument; an unknown file falls
            // back to FilePath, which may be null, and then the disk step is skipped.
            string path = file != null ? file.Path : args.Get<string>("FilePath");
            if (file != null && args.Get<bool>("Unregister"))
                files.UnregisterFile(file.Path);
            if (path != null && args.Get<bool>("DeleteFromDisk") && File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // With IgnoreErrors set, an IO or access failure is swallowed and FilesDeleted
                    // is still published.
                    if (!args.Get<bool>("IgnoreErrors"))
                        throw new InvalidFileOperationException(Locale.Message.Format("The file could not be deleted: {0}", e.Message),
                            new List<string> { path }, null);
                }
            }
            RegisterFileCommand.Publish(context, "FilesDeleted", file != null ? file.Reference : reference, path, null);
            return null;
        }
    }
}
