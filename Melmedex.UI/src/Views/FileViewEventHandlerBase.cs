/*
 * Turns file events into per-file callbacks for a FilesTableModel. By default the class matches no
 * event and ignores what it receives, so it only does work through overrides of IsMatch and
 * Receive. Both helpers read the AffectedFiles references and the CorrespondingPaths strings from
 * an event, then call the given delegate once per path with the reference at the same index.
 */
using Melmedex.Core.DataModel;
using Melmedex.Core.Events;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Helper class that handles common operations between all file updated event types.
    /// </summary>
    internal class FileViewEventHandlerBase : Melmedex.Core.Events.IEventFilter, Melmedex.Core.Events.IEventObserver
    {
        #region Private Fields

        protected readonly FilesTableModel _model;

        #endregion

        #region Internal Constructors

        internal FileViewEventHandlerBase(FilesTableModel model)
        {
            _model = model;
        }

        #endregion
        #region Internal Properties

        protected FilesTableModel Model
        {
            get { return _model; }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Base behaviour rejects every event.
        /// </summary>
        public virtual bool IsMatch(Melmedex.Core.Events.IEvent eventInfo)
        {
            return false;
        }

        public virtual void Receive(Melmedex.Core.Events.IEvent eventInfo)
        {
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Helper method to handle a event that is triggered for a single affected path.
        /// </summary>
        /// <param name="eventInfo">The event.</param>
        /// <param name="singleFileEventHandler">Actual handler.</param>
        internal void HandleSingleFileEvent(Melmedex.Core.Events.IEvent eventInfo, SingleFileEventDelegate singleFileEventHandler)
        {
            // Null arguments make the call a no-op rather than throwing.
            if (eventInfo == null || singleFileEventHandler == null) return;

            // These are explicit casts, so data under these keys must be a DataReference array and
            // a string array, or an InvalidCastException is thrown; a null result ends the call
            // quietly.
            var filerefs = (DataReference[])eventInfo.GetData("AffectedFiles");
            if (filerefs == null) return;

            var models = (string[])eventInfo.GetData("CorrespondingPaths");
            if (models == null) return;

            // The paths drive the loop and i indexes the references in step, so AffectedFiles must
            // be at least as long as CorrespondingPaths; paths {a, b} with refs {r0, r1} give
            // calls (a, r0) then (b, r1).
            int i = 0;
            foreach (var model in models)
            {
                singleFileEventHandler.Invoke(model, filerefs[i++]);
            }
        }

        /// <summary>
        /// Helper method to handle an event that is triggered for two affected paths.
        /// </summary>
        /// <param name="eventInfo">The event.</param>
        /// <param name="twoFilesEventHandler">Actual handler.</param>
        internal void HandleTwoFilesEvent(Melmedex.Core.Events.IEvent eventInfo, TwoFilesEventDelegate twoFilesEventHandler)
        {
            if (eventInfo == null || twoFilesEventHandler == null) return;

            var filerefs = (DataReference[])eventInfo.GetData("AffectedFiles");
            if (filerefs == null) return;

            var sources = (string[])eventInfo.GetData("CorrespondingPaths");
            if (sources == null) return;

            // A null here does not end the call, unlike the first two arrays; it selects the
            // branch that passes null as the second path.
            var targets = (string[])eventInfo.GetData("SecondFilePaths");

            if (targets != null)
            {
                int i = 0;
                foreach (var s in sources)
                {
                    // Targets and references are both read at the source's index, so each must be
                    // at least as long as sources.
                    twoFilesEventHandler.Invoke(s, targets[i], filerefs[i]);
                    ++i;
                }
            }
            else
            {
                int i = 0;
                foreach (var s in sources)
                {
                    twoFilesEventHandler.Invoke(s, null, filerefs[i++]);
                }
            }
        }

        #endregion

        #region Delegates and Events

        internal delegate void SingleFileEventDelegate(string filePath, DataReference dref);
        internal delegate void TwoFilesEventDelegate(string firstFilePath, string secondFilePath, DataReference dref);

        #endregion
    }
}
