using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.UI.Dialogs;
using Melmedex.Utilities;

namespace Melmedex.UI
{
    /// <summary>
    /// Handles DataModel (general property) <see cref="T:Melmedex.Core.DataModel.NotificationEvent"/> s.  Determines if a language change is
    /// requending of notifying the application and controls the display of the dialog.
    /// </summary>
    internal class LanguageChangeHandler : IEventObserver, IEventFilter
    {
        /// <summary>
        /// Stays true from a matching property change until the next transaction end reaches
        /// Receive.
        /// </summary>
        private bool _needChangeDialog = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageChangeHandler"/> class.
        /// </summary>
        internal LanguageChangeHandler()
        {
            // Passing this as the filter means Receive sees only events for which IsMatch returned
            // true.
            UIManager.Instance.EventManager.Subscribe(this, this);
        }

        #region IEventObserver Members

        /// <summary>
        /// Since the filter admits a transaction end only while the flag is set, an end event
        /// reaching here always means a language change occurred.
        /// </summary>
        public void Receive(IEvent eventInfo)
        {
            //  This identifies when a language change occured    
            if (eventInfo.Topic == "GuiTransaction" && eventInfo.Name == "End")
            {
                _needChangeDialog = false;
                // Notify the user that a re-launch is needed
                string message = Message.Format("The application must be restarted for language changes to take effect.");
                MessageDialog dialog = new MessageDialog(MessageType.Warning, null, message, MessageDialogButtons.OK);
                dialog.ShowDialog();
            }
            // This identifies when the preference is dirty so we display the dialog after the transaction/batch command is complete
            else if (eventInfo.Topic == "Data" && eventInfo.Name == "EntityModified")
            {
                _needChangeDialog = true;
            }
        }
        public bool IsMatch(IEvent eventInfo)
        {
            if (eventInfo.Topic == "GuiTransaction" && eventInfo.Name == "End")
            {
                // Any transaction source is accepted, so the notice appears at the end of
                // whichever transaction contained the change.
                return _needChangeDialog;
            }
            else if (eventInfo.Topic == "Data" && eventInfo.Name == "EntityModified" && EventInfoContainsLanguagePropertiesWithValue(eventInfo) && !UIManager.Instance.ExecutingScript)
            {
                // Changes made by scripts are filtered out, so scripted language changes never
                // prompt for a restart.
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// True only when the first modified entity is "Language" and its changed properties
        /// include "Value"; other language attributes do not count.
        /// </summary>
        internal static bool EventInfoContainsLanguagePropertiesWithValue(IEvent eventInfo)
        {
            StandardDataEvent standardData = eventInfo as StandardDataEvent;
            if (standardData == null)
            {
                return false;
            }

            // Get DataReference
            IDataReferenceSet des = standardData.GetDataEntities();
            // If single DataRefernece and that reference is our Language, then build a list of possible changed properties
            if (des == null || des.Count <= 0)
            {
                return false;
            }

            if (des[0].Name != "Language")
            {
                return false;
            }

            // A missing or non-string-sequence "Properties" entry is treated as no change.
            IEnumerable<string> changedProperties = standardData.GetData("Properties") as IEnumerable<string>;
            return changedProperties != null && ListOperations.Contains("Value", changedProperties);
        }
    }
}
