using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.Core.FileManagement;
using Melmedex.Core.FileManagement.Commands;
using Melmedex.Core.FileManagement.Queries;
using Melmedex.Core.DataModel;
using Melmedex.Core.ProgressMonitoring;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.Locale;
using Melmedex.Core.Events;
using Melmedex.Utilities;
using Melmedex.UI.Abstract;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Toolkit;



namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Builds an open-file dialog filter from the importable file types, then imports the chosen
    /// file using the type behind the selected filter entry.
    /// </summary>
    public class AbstractImportFileOperation : IUserInvokedOperation
    {
        public void Invoke(IUserInteractor context)
        {
            // Counts only the types that actually add an entry to the filter, so it is the
            // position of an entry in the dialog's filter list.
            int counter = 0;
            List<DataReference> filterTypes = new List<DataReference>();
            // Preselects the filter entry whose extensions match the last import; it stays 0 when
            // nothing matches.
            int indexOfType = 0;
            StringBuilder filter = new StringBuilder();

            DataReferenceSet importableFileTypes =
                GetImportableFileTypesQuery.InvokeAndWait(context.CommandContext);

            if (importableFileTypes.Count > 0)
            {
                // Building the filter to show in the dialog box  
                foreach (DataReference dataReferenceGeneric in importableFileTypes)
                {
                    if (dataReferenceGeneric != null)
                    {
                        DataReference importFileType = dataReferenceGeneric;
                        string descriptionString = getProperty<string>(importFileType, "Description");
                        string command = getProperty<string>(importFileType, "ImportFileCommandName");

                        // A null feature name means the type carries no feature state, so it is
                        // always listed with no level text.
                        string fid = GetCommandFeatureNameQuery.InvokeAndWait(context.CommandContext, command);

                        if (fid != null)
                        {
                            FeatureState featureState = Features.Current.GetFeatureState(fid);

                            // don't include in GUI dialog if it's not enabled
                            if (!featureState.IsEnabled)
                            {
                                continue;
                            }

                            // otherwise we want to show the levels
                            string level = OptionsHelper.GetFeatureLevelString(featureState.Level);

                            if (!string.IsNullOrEmpty(level))
                            {
                                // Example: a description of "Mesh File" with level "Beta" becomes
                                // "Mesh File Beta".
                                descriptionString += " " + level;
                            }
                        }

                        // TrimEnd removes any trailing spaces left in IFUX description
                        // due to conditional feature level concatenation above.
                        if (descriptionString != null && descriptionString.EndsWith(" "))
                        {
                            descriptionString = descriptionString.TrimEnd(' ');
                        }

                        List<string> extensions = getProperty<List<string>>(importFileType, "Extensions");

                        if (extensions != null && extensions.Count > 0)
                        {
                            // Order is ignored, so ".a,.b" matches a stored ".b,.a".
                            if (CompareTwoLists(OptionsHelper.ImportTypeFilters, extensions))
                            {
                                indexOfType = counter;
                            }

                            StringBuilder extensionsBracket = new StringBuilder();
                            foreach (string ext in extensions)
                            {
                                // Example: extensions ".stp" and ".step" give "*.stp;*.step;"
                                // before the trailing semicolon is removed.
                                extensionsBracket.AppendFormat("*{0};", ext);
                            }
                            extensionsBracket.Remove(extensionsBracket.Length - 1, 1);

                            string extensionString = extensionsBracket.ToString();

                            if (!string.IsNullOrEmpty(descriptionString))
                            {
                                // Each entry is "label|pattern|", for example "Mesh File
                                // (*.stp;*.step)|*.stp;*.step|".
                                filter.AppendFormat("{0} ({1})|{2}|", descriptionString, extensionString, extensionString);
                            }
                            else
                            {
                                filter.AppendFormat("{0}|*{1}|", extensionString, extensionString);
                            }

                            // Types without extensions, and disabled types skipped above, add no
                            // entry and do not advance the counter.
                            filterTypes.Add(importFileType);
                            counter++;
                        }
                    }
                }

                if (filter.Length > 0)
                {
                    // Drops the separator after the last entry, because a trailing "|" would leave
                    // an unpaired filter part.
                    filter.Remove(filter.Length - 1, 1);
                }
            }

            string newPath;
            
            // The dialog writes back the chosen filter position, which indexes filterTypes. The full
            // importableFileTypes set can also hold nulls, disabled types or types with
            // no extensions, none of which got an entry.
            int selectedIndex = 0;

            // open the dialog
            DialogResult result = context.DialogFactory.ShowOpenDialog(
                OptionsHelper.GetImportUIFolder(context.CommandContext),
                filter.ToString(),
                indexOfType,
                out newPath,
                out selectedIndex,
                Message.Format("Import"),
                null
            );

            if (result == DialogResult.OK)
            {
                ImportFile(context, newPath, filterTypes[selectedIndex]);
            }
        }

        /// <summary>
        /// This method is in charge of importing a new file.
        /// </summary>
        /// <param name="context">UI toolkit context.</param>
        /// <param name="newPath">File to be imported.</param>
        /// <param name="typeSelectedInDialog">Reference for a possible type selected on the dialog.</param>
        /// <returns>True if file can be imported, False otherwise.</returns>
        public static bool ImportFile(IUserInteractor context, string newPath, DataReference typeSelectedInDialog)
        {
            // The folder is remembered before the type is checked, so even a rejected import
            // updates the next dialog's starting folder.
            OptionsHelper.SetImportUIFolder(Path.GetDirectoryName(newPath));

            // Returns one type when the dialog filter matches the extension. Otherwise it returns
            // every type that claims the extension, which may be several or none.
            List<DataReference> types = DetermineFileType(context.CommandContext, newPath, typeSelectedInDialog);

            // Only one possibility
            if (types.Count == 1)
            {
                DataReference importFileType = types[0];

                if (importFileType != null)
                {
                    if (importFileType.Name == FileTypesContainer.ProjectArchive_FileType_Name)
                    {
                        // Importing a project archive is refused while the current project was
                        // itself opened from an archive.
                        if (IsProjectOpenedFromArchiveQuery.InvokeAndWait(context.CommandContext))
                        {
                            // Logging an event. 
                            EventManager.FrameworkInstance.PublishAndWait(
                                new StandardErrorEvent("SaveProjectFirst",
                                    "ImportFileOperation",
                                    Message.Format("You are working in a Workbench archived project. Before importing "
                                        + "another project, you must save the project to a permanent location. Use "
                                        + "\"File->Save As...\" to save the project and try again."),
                                    null));
                            return false;
                        }
                    }

                    // The user may cancel here, because the import can close open editors.
                    if (!Melmedex.UI.Dialogs.ConfirmClosingOpenEditor.NoEditorsAreOpenOrIfThereAreTheUserIsOkToContinue( context, Message.Format("Project Import: Some open editors may close during this process. Do you want to continue?")))
                    {
                        return false; 
                    }

                    // Saved so the next import dialog preselects this type's filter entry.
                    OptionsHelper.ImportTypeFilters = getProperty<List<string>>(importFileType, "Extensions");

                    IProgressMonitor monitor = context.ConstructProgressMonitor();
                    // The monitor is disposed once the import call returns.
                    using (monitor)
                    {
                        ImportFileCommand.InvokeAndWait(context.CommandContext, monitor, newPath, importFileType);
                    }

                }
            }
            else if (types.Count > 1)
            {
                EventManager.FrameworkInstance.PublishAndWait(
                    new StandardErrorEvent("AmbiguousFileExtension",
                        "ImportFileOperation",
                        Message.Format("The selected file has an ambiguous extension.  Please try importing the "
                        + "file again ensuring to select the proper file filter from the drop down before closing "
                        + "the Import dialog."),
                        null));
                return false;
            }
            else
            {
                // Logging an event. 
                EventManager.FrameworkInstance.PublishAndWait(
                    new StandardErrorEvent("UnsupportedFile",
                        "ImportFileOperation",
                        Message.Format("Unknown or unsupported file extension."),
                        null));
                return false;
            }

            // True means the import command was called. It is also returned when the single type
            // found is null, even though nothing was imported.
            return true;
        }

        /// <summary>
        /// Determines the right file types to import for the specific filepath. Since extensions could be the same
        /// for different file types, this method will return a list of all types that have the extension. If
        /// the type of the file to be imported was selected with the filter in the import dialog - then this method
        /// will return only one possibility.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <param name="filepath">The filepath.</param>
        /// <param name="typeSelectedViaFilterInDialog">The file type selected in the dialog, possibly null if none selected.</param>
        private static List<DataReference> DetermineFileType(IProtectedContext commandContext, string filepath, DataReference typeSelectedViaFilterInDialog)
        {
            DataReferenceSet importableFileTypes = GetImportableFileTypesQuery.InvokeAndWait(commandContext);

            List<DataReference> foundTypes = new List<DataReference>();

            // Get file extension
            string fileExtension = FileSystem.GetExtension(filepath);

            // A file with no extension never matches any type.
            if (String.IsNullOrEmpty(fileExtension))
            {
                return foundTypes;
            }

            // Lower-cased before the extension lookup, so "Model.STP" is looked up as ".stp".
            fileExtension = fileExtension.ToLower();

            // Check wether the filter was used on dialog.
            if (typeSelectedViaFilterInDialog != null)
            {
                // The filter choice is used only when it really handles this extension. Otherwise
                // every type is searched.
                if (ExtensionBelongsToType(commandContext, fileExtension, typeSelectedViaFilterInDialog))
                {
                    foundTypes.Add(typeSelectedViaFilterInDialog);
                    return foundTypes;
                }
            }

            // Check other existing reference types
            foreach (DataReference nextType in importableFileTypes)
            {
                if (nextType != null)
                {
                    if (ExtensionBelongsToType(commandContext, fileExtension, nextType))
                    {
                        foundTypes.Add(nextType);
                    }
                }
            }

            return foundTypes;
        }

        /// <summary>
        /// Verifies if the extension is related to the given type.
        /// </summary>
        /// <returns>Returns True if extension relates to the given type. False otherwise.</returns>
        private static bool ExtensionBelongsToType(IProtectedContext commandContext,
            string fileExtension, DataReference type)
        {
            DataReferenceSet relatedTypes =
                GetFileTypesByExtensionQuery.InvokeAndWait(commandContext, fileExtension);

            if (relatedTypes != null)
            {
                if (relatedTypes.Contains(type))
                {
                    return true;
                }
            }

            // We didn't find extensions
            return false;
        }

        // Checks whether two lists hold the same contents
        private static bool CompareTwoLists(List<string> listA, List<string> listB)
        {
            if (listA == null || listB == null)
            {
                return false;
            }

            if (listA.Count != listB.Count)
            {
                return false;
            }

            foreach (string s in listA)
            {
                if (!listB.Contains(s))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets an entity property. It uses the global context as context.
        /// </summary>
        private static T getProperty<T>(DataReference entity, string property)
        {
            // The value is cast straight to T, so a stored value of another type throws
            // InvalidCastException.
            return (T)GetEntityPropertyQuery.InvokeAndWait(CurrentContext.AsQueryContext, entity, property);
        }
    }
}
