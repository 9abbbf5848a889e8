/*
 * Builds explorer views as CommitableTableView instances backed by a new DataReferenceTableModel,
 * either for existing entities or for one entity that is yet to be created. Each builder names the
 * model "DataReferenceTableModel." plus the label, fills it and sets its label. It then assigns
 * the model to a view with text wrapping off and group processing on. The existing-entity builder
 * can also parent the model to the invoking view's model and links the model back to its view;
 * SetupViewAfterExplorerCreated later gives such a view its explorer host.
 */
using Melmedex.Core;
using Melmedex.Core.DataModel;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using System;
using System.Collections.Generic;
using Melmedex.UI.Standard.Actions;
using Melmedex.UI.Toolkit.PodsAndExplorers;

namespace Melmedex.UI.Views
{
    internal class ViewFactory
    {
		/// <summary>
		/// Always returns null.
		/// </summary>
		public static Melmedex.UI.Views.View CreatExplorerView(Object item)
		{
			return null;
		}

        /// <summary>
        /// Creates an Explorer View with the specified entities.
        /// </summary>
        /// <param name="label">Label of Explorer.</param>
        /// <param name="entities">Entities to graph.</param>
        /// <param name="commitMode">Whether to commit changes immediately or at terminal entities.</param>
        /// <returns>Explorer  View</returns>
        public static View CreateExplorerViewForDataReference(String label, IEnumerable<DataReference> entities, PropertyEditCommitMode commitMode, IDictionary<DataReference, IDictionary<string, object>> initialChanges, View invokingView, PropertyRecord parentRecord)
        {
            // Passes null as the transformation labelling.
            return CreateExplorerViewForDataReference(label, entities, commitMode, initialChanges, invokingView, parentRecord, null);
        }

        /// <summary>
        /// The model gets a parent only when the invoking view's model is itself a
        /// DataReferenceTableModel. The view's Parent stays null unless the invoking view is a
        /// CommitableTableView. Initial changes are applied after AddProperties, and entities whose
        /// change dictionary is null are skipped.
        /// </summary>
        public static View CreateExplorerViewForDataReference(String label, IEnumerable<DataReference> entities, PropertyEditCommitMode commitMode, IDictionary<DataReference, IDictionary<string, object>> initialChanges, View invokingView, PropertyRecord parentRecord, Dictionary<DataReference, string> labellingForTransformation)
        {
            DataReferenceTableModel model = new DataReferenceTableModel();
            model.Name = "DataReferenceTableModel." + label;
            if (invokingView != null && invokingView.Model is DataReferenceTableModel)
            {
                model.SetParent(invokingView.Model as DataReferenceTableModel, parentRecord);
            }
            model.AddProperties(entities, commitMode, labellingForTransformation);
            model.Label = label;
            if (initialChanges != null)
            {
                foreach (DataReference entity in initialChanges.Keys)
                {
                    if (initialChanges[entity] != null)
                        model.SetInitialChanges(entity, initialChanges[entity]);
                }
            }
            CommitableTableView view = new CommitableTableView("ASimExplorer");
            view.GridView.TextWrapEnabled = false;
            view.Model = model;
            view.ProcessGroups = true;
            view.Parent = invokingView as CommitableTableView;
            // Links the model back to its view, in addition to the view.Model assignment above.
            model.TargetView = view;
            return view;
        }

        /// <summary>
        /// Associate a view with its host.
        /// </summary>
        /// <param name="explorer">The host of the view.</param>
        /// <param name="view">The view to be associated with the host.</param>
        /// <remarks>This might seem unnecessary, but it has significance because the model is created separately. The association must be established later. This warrants a connection to the model.</remarks>
        public static void SetupViewAfterExplorerCreated(Melmedex.UI.Toolkit.PodsAndExplorers.Explorer explorer, View view)
        {
            // Views of any other type are left as they are.
            if (view is CommitableTableView)
            {
                (view as CommitableTableView).SetHost(explorer);
            }
        }

        /// <summary>
        /// The operation type must be registered and take CreateEntityArgs; otherwise
        /// ArgumentException is thrown. The method returns null when the model cannot add the
        /// potential entity. Otherwise commits are sandboxed, and a non-empty args.State becomes
        /// the initial changes of the new reference.
        /// </summary>
        public static View CreateExplorerViewForPotentialEntity(String label, CreateEntityArgs args, Type commitActionType)
        {
            Melmedex.UI.GuiOperationMetaData meta = UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(commitActionType);
            if (meta == null || meta.ArgsType != typeof(CreateEntityArgs))
                throw new ArgumentException("commitActionType must be a GuiOperation and implement IGuiOperation<CreateEntityArgs>.");

            DataReferenceTableModel model = new DataReferenceTableModel();
            model.Name = "DataReferenceTableModel." + label;
            DataReference refer = model.AddPotentialEntity(args, commitActionType);
            if (refer == null)
                return null;
            model.Label = label;
            model.CommitMode = PropertyEditCommitMode.Sandboxed;
            if (args.State != null && args.State.Count > 0)
            {
                model.SetInitialChanges(refer, args.State);
            }
            CommitableTableView view = new CommitableTableView("ASimExplorer");
            view.GridView.TextWrapEnabled = false;
            view.Model = model;
            view.ProcessGroups = true;
            return view;
        }

        /// <summary>
        /// Takes the operation instance itself, so no registry lookup is made. The view is returned
        /// whatever AddPotentialEntity yields, and args.State is not copied into the initial
        /// changes.
        /// </summary>
        [Published(Level = SupportLevel.Supported)]
        public static View CreateExplorerViewForPotentialEntity(String label, CreateEntityArgs args, GuiOperation<CreateEntityArgs> commitAction)
        {
            DataReferenceTableModel model = new DataReferenceTableModel();
            model.Name = "DataReferenceTableModel." + label;
            model.AddPotentialEntity(args, commitAction);
            model.Label = label;
            model.CommitMode = PropertyEditCommitMode.Sandboxed;
            CommitableTableView view = new CommitableTableView("ASimExplorer");
            view.GridView.TextWrapEnabled = false;
            view.Model = model;
            view.ProcessGroups = true;
            return view;
        }

        public ViewFactory()
        {
        }
    }

}
