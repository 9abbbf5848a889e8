/*
 * Builds, once when the class is first used, a private data model holding one container of
 * FileType entities for project, project archive and journal files, and answers lookups over that
 * container. The static constructor registers the FileType spec, creates the container, then calls
 * Add for each type, giving each a one-element Extensions list. Lookups read the container back
 * through GetAllDataReferences, so they see only the three entities added here. Extension matching
 * ignores case and accepts the extension with or without its dot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.FileManagement
{
    /// <summary>
    /// The file types of the program's own files. Each is a "FileType" entity (Description,
    /// Extensions, ImportFileCommandName) of the container's own data model.
    /// </summary>
    public static class FileTypesContainer
    {
        /// <summary>
        /// Each *_Name becomes the BaseName of its entity in Add, so
        /// GetFileType(Project_FileType_Name) finds the project type.
        /// </summary>
        public const string Project_FileType_Name = "Project";
        public const string Project_FileType_Extension = ".wbpj";
        public const string ProjectArchive_FileType_Name = "ProjectArchive";
        public const string ProjectArchive_FileType_Extension = ".wbpz";
        public const string Journal_FileType_Name = "Journal";
        public const string Journal_FileType_Extension = ".wbjn";

        /// <summary>
        /// The same name is used for the registered spec and for every AddEntity call, so the two
        /// must agree.
        /// </summary>
        private const string EntityType = "FileType";
        private static readonly ProjectDataModel _model = new ProjectDataModel();
        private static readonly DataContainerReference _container;

        static FileTypesContainer()
        {
            var spec = new DataEntitySpec(EntityType);
            spec.AddMember("Description", new StringSpec());
            // Extensions holds a List<string>, which GetExtensions casts back.
            spec.AddMember("Extensions", new AnySpec());
            spec.AddMember("ImportFileCommandName", new StringSpec());
            _model.RegisterType(spec);
            _container = _model.AddContainer("FileTypes", "FileTypes");
            Add(Project_FileType_Name, Locale.Message.Format("Workbench Project"), Project_FileType_Extension, null);
            // Only the archive type gets an import command; the other two store null.
            Add(ProjectArchive_FileType_Name, Locale.Message.Format("Workbench Project Archive"), ProjectArchive_FileType_Extension,
                Commands.ImportFileCommand.Name);
            Add(Journal_FileType_Name, Locale.Message.Format("Workbench Journal"), Journal_FileType_Extension, null);
        }

        /// <summary>
        /// Checks the extension only, not whether the file exists: "a\b.WBPJ" gives true, while
        /// null or "" gives false.
        /// </summary>
        public static bool IsValidProjectFile(string filePath)
        {
            return !string.IsNullOrEmpty(filePath)
                && string.Equals(Path.GetExtension(filePath), Project_FileType_Extension, StringComparison.OrdinalIgnoreCase);
        }

        public static IEnumerable<DataReference> GetFileTypes()
        {
            return _model.GetAllDataReferences(_container);
        }

        public static DataReference GetFileType(string name)
        {
            // String == compares ordinally and with case, so "project" finds nothing and the
            // result is null.
            return GetFileTypes().FirstOrDefault(t => t.BaseName == name);
        }

        /// <summary>The types whose extensions hold the given one (with or without its dot, in any case).</summary>
        public static IEnumerable<DataReference> GetFileTypesByExtension(string extension)
        {
            // "wbpz", ".wbpz" and "..wbpz" all become ".wbpz"; null or "" becomes ".", which
            // matches no registered extension.
            string dotted = "." + (extension ?? "").TrimStart('.');
            return GetFileTypes().Where(t => GetExtensions(t).Any(e => string.Equals(e, dotted, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        public static List<string> GetExtensions(DataReference fileType)
        {
            // Add always stores a List<string>, so the cast holds for entities of this container.
            return (List<string>)_model.GetProperty(fileType, "Extensions");
        }

        private static void Add(string name, string description, string extension, string importCommand)
        {
            DataReference type = _model.AddEntity(_container, EntityType, name);
            _model.SetProperty(type, "Description", description);
            _model.SetProperty(type, "Extensions", new List<string> { extension });
            _model.SetProperty(type, "ImportFileCommandName", importCommand);
        }
    }
}
