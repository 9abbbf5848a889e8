/*
 * Collects the names of four watched preferences whose Value changes, and shows one restart or
 * next-project notice for each when the current GUI transaction ends. The instance registers
 * itself with the UI event manager as both observer and filter, so IsMatch decides which events
 * reach Receive. An "EntityModified" data event passes only outside script execution and only for
 * a Value change of a watched preference; Receive then records the entity name. A "GuiTransaction"
 * "End" event passes only while names are pending; Receive then shows the dialogs and empties the
 * list, so each transaction reports only its own changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Events;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;

using Melmedex.Utilities.Collections;

using Melmedex.UI;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI
{
    /// <summary>
    /// Shows message box if certain properties have been changed in preferences
    /// </summary>
    internal class PreferenceChangeWarnings : IEventObserver, IEventFilter
    {
        /// <summary>
        /// Subscribe as an event observer of the ui event manager
        /// </summary>
        public PreferenceChangeWarnings()
        {
            // Passing the same object as observer and filter makes IsMatch the gate for everything
            // Receive sees.
            UIManager.Instance.EventManager.Subscribe(this, this);
        }

        /// <summary>
        /// Compares eventInfo with the warning event name pattern and raises warning messages if there is a match
        /// </summary>
        /// <param name="eventInfo"></param>
        public void Receive(IEvent eventInfo)
        {
            // Each check uses Contains, so a preference changed several times in one transaction
            // still gives a single dialog.
            if (eventInfo.Topic == "GuiTransaction" && eventInfo.Name == "End")
            {
                if (_shouldIssueWarningFor.Contains("Language"))
                {
                    string msg = Message.Format("The application must be restarted for language changes to take effect.");

                    new MessageDialog(MessageType.Info, null, msg, MessageDialogButtons.OK).ShowDialog();
                }

                if (_shouldIssueWarningFor.Contains("UseAcle"))
                {
                    string msg = Message.Format("The application must be restarted for ACLE setting change to take effect.");

                    new MessageDialog(MessageType.Info, null, msg, MessageDialogButtons.OK).ShowDialog();
                }

                // Both folder preferences share one message, so changing both in one transaction
                // shows it once.
                if (_shouldIssueWarningFor.Contains("ProjectPermanentFilesFolder") || _shouldIssueWarningFor.Contains("ProjectTemporaryFilesFolder"))
                {
                    string msg = Message.Format("The change of default folder for permanent or temporary project files will be used the next time a new project is created.");

                    new MessageDialog(MessageType.Info, null, msg, MessageDialogButtons.OK).ShowDialog();
                }

                // Without this, the same notices would reappear at the end of every later
                // transaction.
                _shouldIssueWarningFor.Clear();
            }
            else if (eventInfo.Topic == "Data" && eventInfo.Name == "EntityModified")
            {
                // The direct cast and First() rely on IsMatch having already proved this is a
                // StandardDataEvent with at least one entity. Duplicate names may be added; only
                // Contains reads the list.
                _shouldIssueWarningFor.Add(((StandardDataEvent)eventInfo).GetDataEntities().First().Name);
            }
        }

        /// <summary>
        /// Whether the eventInfo matches to the warning event name pattern
        /// </summary>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        public bool IsMatch(IEvent eventInfo)
        {
            if (eventInfo.Topic == "GuiTransaction" && eventInfo.Name == "End")
            {
                // The end event is let through only when there is something to report.
                return _shouldIssueWarningFor.Any();
            }
            else if (eventInfo.Topic == "Data" && eventInfo.Name == "EntityModified")
            {
                // Changes made while a script runs are never recorded. The lambda limits the check
                // to the names in _warnForPreferences.
                if (!UIManager.Instance.ExecutingScript && EventIsPreferenceValueChange(eventInfo, (n => _warnForPreferences.Contains(n))))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Whether a Standard Event is a Preference Value Change
        /// </summary>
        /// <param name="eventInfo"></param>
        /// <returns></returns>
        internal static bool EventIsPreferenceValueChange(IEvent eventInfo, Func<string, bool> checkPreferenceName = null)
        {
            // Returns true only when every step passes: the event is a StandardDataEvent, it has a
            // first entity, that entity's name passes the optional predicate, and the "Properties"
            // data lists "Value".
            var dataEvent = eventInfo as StandardDataEvent;
            if (dataEvent == null)
            {
                return false;
            }

            var refrence = dataEvent.GetDataEntities().FirstOrDefault();
            if (refrence == null)
            {
                return false;
            }

            // With no predicate, any entity name is accepted.
            if (checkPreferenceName != null && !checkPreferenceName(refrence.Name))
            {
                return false;
            }

            // Missing or non-string-sequence data counts as "Value not modified".
            var modifiedProperties = dataEvent.GetData("Properties") as IEnumerable<string>;
            if (modifiedProperties == null || !modifiedProperties.Contains("Value"))
            {
                return false;
            }

            // Without a usage entry for "Value", the change counts as a value change. For example,
            // Properties {"Value"} with no usages returns true.
            var usages = dataEvent.GetData("MemberPathChangeUsages") as ReadOnlyDictionary<string, SpecUsage>;
            if (usages == null || !usages.ContainsKey("Value"))
            {
                // No usages on event, treat it as a value change
                return true;
            }

            // With a usage entry, only a usage other than Active counts. For example,
            // usages["Value"] == Active returns false.
            return usages["Value"] != SpecUsage.Active;
        }

        /// <summary>
        /// Names recorded since the last transaction end. They may repeat.
        /// </summary>
        private System.Collections.Generic.List<string> _shouldIssueWarningFor = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Preferences that trigger a notice. Only these names pass IsMatch.
        /// </summary>
        private string[] _warnForPreferences = new string[] { "Language", "UseAcle", "ProjectPermanentFilesFolder", "ProjectTemporaryFilesFolder" };
    }
}
