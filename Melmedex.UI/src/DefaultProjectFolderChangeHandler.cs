/*
 * Turns data-model edits of the project folder preferences into one warning, shown when the
 * Options dialog transaction ends. Receive sees every published event, because the constructor
 * subscribes without a filter. EntityModified events raised outside scripts set one of two pending
 * flags. A later GuiTransaction End whose source is Options... reads and clears those flags,
 * queries the project file manager and shows a dialog if anything remains to report.
 */
using System;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI
{
    /// <summary>
    /// Handles DataModel (general property) <see cref="T:Melmedex.Core.DataModel.NotificationEvent"/>s.  Determines if the local folder and
    /// temporary folder properties have been changed; and if so dialogs are displayed.
    /// </summary>
    internal class DefaultProjectFolderChangeHandler : IEventObserver
    {
        /// <summary>
        /// Pending flags, set by EntityModified events for the permanent or temporary folder. They
        /// are cleared only in the Options... branch, so a transaction that ends elsewhere leaves
        /// them set.
        /// </summary>
        private bool _needPermDirChangeDialog = false;
        private bool _needTempDirChangeDialog = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultProjectFolderChangeHandler"/> class.
        /// </summary>
        internal DefaultProjectFolderChangeHandler()
        {
            // With no filter registered, Receive must screen every event itself by topic and name.
            UIManager.Instance.EventManager.Subscribe(this);
        }

        #region IEventObserver Members

        public void Receive(IEvent eventInfo)
        {
            // Using Project Files Directory options preference
            if (eventInfo.Topic == "GuiTransaction" && eventInfo.Name == "End")
            {
                if (eventInfo.Source == "Options...")
                {
                    // Stays null unless a branch below appends text; string += on null yields just
                    // the appended text, and the null check further down decides whether any
                    // dialog appears.
                    string message = null;
                    // Each branch clears the flags it tests before looking up folders, so a null
                    // or empty folder drops the notice for good instead of retrying at the next
                    // transaction end. When neither flag is set, no branch runs.
                    if (_needPermDirChangeDialog && !_needTempDirChangeDialog)
                    {
                        _needPermDirChangeDialog = false;
                        string defaultFileFolder = UIManager.Instance.Kernel.Project.FileManager.GetProjectFile();
                        if (defaultFileFolder != null)
                        {
                            message += Message.Format("The change of Default Folder for Permanent Files");
                        }
                    }
                    else if (_needTempDirChangeDialog && !_needPermDirChangeDialog)
                    {
                        _needTempDirChangeDialog = false;
                        string defaultTempFileFolder = UIManager.Instance.Kernel.Project.FileManager.GetProjectTemporaryDirectoryPath();
                        if (!string.IsNullOrEmpty(defaultTempFileFolder))
                        {
                            message += Message.Format("The change of Folder for Temporary Files");
                        }
                    }
                    else if (_needPermDirChangeDialog && _needTempDirChangeDialog)
                    {
                        _needPermDirChangeDialog = false;
                        _needTempDirChangeDialog = false;
                        string defaultFileFolder = UIManager.Instance.Kernel.Project.FileManager.GetProjectFile();
                        string defaultTempFileFolder = UIManager.Instance.Kernel.Project.FileManager.GetProjectTemporaryDirectoryPath();
                        // Both folders changed, but the notice names only the folders that still
                        // resolve. For example, a non-null project file with an empty temporary
                        // path gives only the permanent-files wording, and if both lookups fail,
                        // message stays null.
                        if (defaultFileFolder != null && !string.IsNullOrEmpty(defaultTempFileFolder))
                        {
                            message += Message.Format("The change of Default Folder for Permanent Files and Temporary Files");
                        }
                        else if (defaultFileFolder != null && string.IsNullOrEmpty(defaultTempFileFolder))
                        {
                            message += Message.Format("The change of Default Folder for Permanent Files");
                        }
                        else if (defaultFileFolder == null && !string.IsNullOrEmpty(defaultTempFileFolder))
                        {
                            message += Message.Format("The change of Folder for Temporary Files");
                        }
                    }
                    
                    // if foldersChanged window needs to be displayed        
                    if (message != null)
                    {
                        // The suffix completes the sentence begun above, e.g. "The change of
                        // Folder for Temporary Files preference will be used the next time a new
                        // project is created."
                        message += Message.Format(" preference will be used the next time a new project is created.");
                        MessageDialog dialog = new MessageDialog(MessageType.Warning,
                                                                    null,
                                                                    Message.Format(message),
                                                                    MessageDialogButtons.OK);
                        dialog.ShowDialog();
                    }
                }
            }
            
            //  This identifies when a default folder has changed, and will display an alert to the user at the end of transaction event
            else if (eventInfo.Topic == "Data" && eventInfo.Name == "EntityModified" && !UIManager.Instance.ExecutingScript)
            {
                StandardDataEvent standardData = eventInfo as StandardDataEvent;
                if (standardData != null)  
                {
                    IDataReferenceSet des = standardData.GetDataEntities();

                    // Only the first data reference of the event is examined; any other entities
                    // in the same event are ignored.
                    if (des != null && des.Count > 0)
                    {
                        DataReference de = des[0];
                        if(de != null)
                        {
                            // Matches by entity name; any other name leaves both flags untouched.
                            if (de.Name == "ProjectPermanentFilesFolder")
                            {
                                _needPermDirChangeDialog = true;
                                return;
                            }
                            else if (de.Name == "ProjectTemporaryFilesFolder")
                            {
                                _needTempDirChangeDialog = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

    }
}
