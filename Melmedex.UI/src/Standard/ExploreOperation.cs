using System;
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Core.Project;
using Melmedex.UI.Attributes;
using Melmedex.UI.Standard.Actions;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.PodsAndExplorers;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Explore...")]
    [TypedAction(ArgsType = typeof(ExploreEntityArgs))]
    [Visibility(AttributeOptions.InitialVisibilityOff | AttributeOptions.InitialEnablingOn | AttributeOptions.UseCallback)]
    [ContextMenuEntry(Priority = 3.1f)]
    public class ExploreOperation : GuiOperation<ExploreEntityArgs>
    {
        /// <summary>
        /// Implement this interface to control the entities that should be displayed by the ExploreOperation
        /// </summary>
        public interface IExploreEntities
        {
            /// <summary>
            /// Gets the collection of entities to show explorer for.
            /// </summary>
            IEnumerable<DataReference> ExplorerEntities { get; }

            /// <summary>
            /// Get the CommitMode to use in the Explorer View
            /// </summary>
            PropertyEditCommitMode CommitModeInExplorer { get; }

            /// <summary>
            /// Get the CommitMode to use in the Property View in the explorer
            /// </summary>
            PropertyEditCommitMode CommitModeInPropertyView { get; }

            /// <summary>
            /// Gets the initial set of changes to apply to the displayed entity.
            /// </summary>
            /// <param name="entity">The entity at hand.</param>
            Dictionary<string, object> GetInitialChanges(DataReference entity);
        }

        /// <summary>
        /// Implement this interface if you need to provide a custom labels for any given entities before passing them to the ExploreOperation.
        /// This would be handy in the context where we need to create any transformation and you need a consistent display across balloons - 
        /// table with data, transformation, generated table. 
        /// </summary>
        public interface ILabelEntities
        {
            /// <summary>
            /// List of entities needed to be mapped to their labels.
            /// </summary>
            Dictionary<DataReference, string> Labelling { get; }
        }

        /// <summary>
        /// Method is to invoke explore balloon
        /// </summary>
        /// <param name="context">Gui context</param>
        public override void Invoke(GuiOperationContext context)
        {
            // A selection that supplies its own entity list takes precedence over a plain data
            // reference selection.
            ExploreOperation.IExploreEntities exploreEntities = context.View.GetSingleUISelection<ExploreOperation.IExploreEntities>();

            List<DataReference> entities;
            DataReference selectedEntity;
            // Sandboxed is the default; only an IExploreEntities selection can choose another
            // commit mode.
            PropertyEditCommitMode commitMode = PropertyEditCommitMode.Sandboxed;

            if (exploreEntities != null)
            {
                // The sequence is copied so the first element can be read and the list reused for
                // display.
                entities = new List<DataReference>(exploreEntities.ExplorerEntities);
                // An empty entity list means nothing to explore, so the operation quietly ends.
                if (entities.Count > 0)
                {
                    // The first supplied entity drives the balloon title and the container lock.
                    selectedEntity = entities[0];
                }
                else
                {
                    return;
                }
                commitMode = exploreEntities.CommitModeInExplorer;
            }
            else
            {
                selectedEntity = context.View.GetSingleUISelection<DataReference>();
                if (selectedEntity != null)
                {
                    // Without a custom provider, the balloon shows every entity of the shared
                    // table model, not just the selection.
                    entities = new List<DataReference>(DataReferenceTableModel.Instance.Entities);
                    
                    // If XRC of a data model object category changes (e.g entity added to category), then 
                    // the UI may not have received INotifyAndExplore update yet. Get its latest state from query.
                    if (!entities.Contains(selectedEntity))
                    {
                        // Inserting at the front keeps the selected entity first even when the
                        // table model has not caught up yet.
                        entities.Insert(0, selectedEntity);
                    }
                }
                else
                {
                    return;
                }
            }
            // A selected entity without a container is an error, since its title cannot be read
            // under a lock; a null selection simply ends.
            if (selectedEntity == null || selectedEntity.Container == null)
            {
                if (selectedEntity != null)
                    throw new InvalidOperationException(SystemMessage.Format("DataEntity " + selectedEntity.ToString() + " does not have a valid container"));
                return;
            }
            string title;
            // The display text is read under the container's read lock so it is not read while the
            // container is being changed.
            using (context.CommandContext.ContainerReadLock(selectedEntity.Container))
            {
                title = context.Project.GetProperty(selectedEntity, "DisplayText") as string;
            }

            // When Explorer operation is part of a nested GUIOperation - CreateEntity/Parameters - we should pass extra context 
            // to the property editor. The context consists of initial set of changes to apply and commit mode
            if (exploreEntities != null)
            {
                // ExplorerEntities is enumerated a second time here, so a provider must yield the
                // same entities each time; a duplicate entity would make Add throw.
                Dictionary<DataReference, IDictionary<string, object>> entityInitialChanges = new Dictionary<DataReference, IDictionary<string, object>>();
                foreach (DataReference entity in exploreEntities.ExplorerEntities)
                {
                    entityInitialChanges.Add(entity, exploreEntities.GetInitialChanges(entity));
                }

                // Labelling is passed only when the provider also implements ILabelEntities;
                // otherwise labels are left null.
                ExploreOperation.ShowExplorer(context.View, title, entities, commitMode, entityInitialChanges, null, (exploreEntities is ExploreOperation.ILabelEntities) ? (exploreEntities as ExploreOperation.ILabelEntities).Labelling : null);
            }
            else
            {
                ExploreOperation.ShowExplorer(context.View, title, entities, commitMode);
            }
        }

        /// <summary>
        /// Show explorer balloon with the specified title for the selected data entities
        /// </summary>
        /// <param name="invokingView">Gui view invoking explorer balloon</param>
        /// <param name="displayText">Display text for the explorer balloon</param>
        /// <param name="entities">Data entities to show in the balloon</param>
        /// <param name="commitMode">Indicates how changes to contained entities are committed - via the AddCommand or via the AddCommandSandboxed</param>
        /// <returns>The view created for the explorer balloon or null, if nothing is created</returns>
        public static View ShowExplorer(View invokingView, string displayText, IEnumerable<DataReference> entities, PropertyEditCommitMode commitMode)
        {
            // Delegates with no initial changes and no parent record.
            return ShowExplorer(invokingView, displayText, entities, commitMode, null, null);
        }

        /// <summary>
        /// Show explorer balloon with the specified title for the selected data entities
        /// </summary>
        /// <param name="invokingView">Gui view invoking explorer balloon</param>
        /// <param name="displayText">Display text for the explorer balloon</param>
        /// <param name="entities">Data entities to show in the balloon</param>
        /// <param name="commitMode">Indicates how changes to contained entities are committed - via the AddCommand or via the AddCommandSandboxed</param>
        /// <param name="labellingForTransformation"> Map of data reference to label text for any given custom transformation data reference</param>
        /// <returns>The view created for the explorer balloon or null, if nothing is created</returns>
        public static View ShowExplorer(View invokingView, string displayText, IEnumerable<DataReference> entities, PropertyEditCommitMode commitMode, Dictionary<DataReference, string> labellingForTransformation)
        {
            // Delegates with no initial changes and no parent record, keeping the labels.
            return ShowExplorerWithLabelling(invokingView, displayText, entities, commitMode, null, null, labellingForTransformation);
        }

        /// <summary>
        /// Show explorer balloon with the specified title for the selected data entities
        /// </summary>
        /// <param name="invokingView">Gui view invoking explorer balloon</param>
        /// <param name="displayText">Display text for the explorer balloon</param>
        /// <param name="entities">Data entities to show in the balloon</param>
        /// <param name="commitMode">Indicates how changes to contained entities are committed - via the AddCommand or via the AddCommandSandboxed</param>
        /// <param name="initialChanges">Additional data to set on data reference when creating view</param>
        /// <returns>The view created for the explorer balloon or null, if nothing is created</returns>
        public static View ShowExplorer(View invokingView, string displayText, IEnumerable<DataReference> entities, PropertyEditCommitMode commitMode, IDictionary<DataReference, IDictionary<string, object>> initialChanges)
        {
            return ShowExplorer(invokingView, displayText, entities, commitMode, initialChanges, null);
        }

        /// <summary>
        /// Show explorer balloon with the specified title for the selected data entities
        /// </summary>
        /// <param name="invokingView">Gui view invoking explorer balloon</param>
        /// <param name="displayText">Display text for the explorer balloon</param>
        /// <param name="entities">Data entities to show in the balloon</param>
        /// <param name="commitMode">Indicates how changes to contained entities are committed - via the AddCommand or via the AddCommandSandboxed</param>
        /// <param name="initialChanges">Additional data to set on data reference when creating view</param>
        /// <param name="parentRecord">Indicates property record which entity is to show in the balloon</param>
        /// <returns>The view created for the explorer balloon or null, if nothing is created</returns>
        internal static View ShowExplorer(View invokingView, string displayText, IEnumerable<DataReference> entities,
            PropertyEditCommitMode commitMode, IDictionary<DataReference, IDictionary<string, object>> initialChanges,
            PropertyRecord parentRecord)
        {
            return ShowExplorerWithLabelling(invokingView, displayText, entities, commitMode, initialChanges, parentRecord, null);
        }

        /// <summary>
        /// Show explorer balloon with the specified title for the selected data entities
        /// </summary>
        /// <param name="invokingView">Gui view invoking explorer balloon</param>
        /// <param name="displayText">Display text for the explorer balloon</param>
        /// <param name="entities">Data entities to show in the balloon</param>
        /// <param name="commitMode">Indicates how changes to contained entities are committed - via the AddCommand or via the AddCommandSandboxed</param>
        /// <param name="initialChanges">Additional data to set on data reference when creating view</param>
        /// <param name="parentRecord">Indicates property record which entity is to show in the balloon</param>
        /// <param name="labellingForTransformation"> Map of data reference to label for every entity</param>
        /// <returns>The view created for the explorer balloon or null, if nothing is created</returns>
        internal static View ShowExplorer(View invokingView, string displayText, IEnumerable<DataReference> entities, 
            PropertyEditCommitMode commitMode, IDictionary<DataReference, IDictionary<string, object>> initialChanges,
            PropertyRecord parentRecord, Dictionary<DataReference, string> labellingForTransformation)
        {
            return ShowExplorerWithLabelling(invokingView, displayText, entities, commitMode, initialChanges, parentRecord, labellingForTransformation);
        }

        /// <summary>
        /// All entity overloads end here. The cursor position is captured first so the balloon
        /// appears where the user invoked it.
        /// </summary>
        static View ShowExplorerWithLabelling(View invokingView, string displayText, IEnumerable<DataReference> entities,
            PropertyEditCommitMode commitMode, IDictionary<DataReference, IDictionary<string, object>> initialChanges,
            PropertyRecord parentRecord, Dictionary<DataReference, string> labellingForTransformation)
        {
            PointF position = (PointF)Melmedex.UI.Toolkit.Cursor.Position;

            // With the option on, an explorer already open for any of the entities is moved to the
            // cursor and reused instead of opening a second one.
            if (OptionsHelper.SingleExplorerPerEntity)
            {
                View matchingView;
                foreach (DataReference entity in entities)
                {
                    // The first entity that already has an explorer wins; the remaining entities
                    // are not checked.
                    Explorer existingExplorer = UIExplorerManager.GetExplorer(entity, out matchingView);
                    if (existingExplorer != null)
                    {
                        existingExplorer.Location = Point.Truncate(position);
                        return matchingView;
                    }
                }
            }
            
            View view = ViewFactory.CreateExplorerViewForDataReference(displayText, entities, commitMode, initialChanges, invokingView, parentRecord, labellingForTransformation);
            if (view == null)
            {
                // Nothing to explore
                return null;
            }

            // Create Explorer
            Explorer explorer = UIExplorerManager.Instance.CreateExplorer(view, displayText);
            if (explorer == null)
            {
                return null;
            }

            // Setup must run after the explorer exists and before it is shown.
            ViewFactory.SetupViewAfterExplorerCreated(explorer, view);

            UIExplorerManager.Instance.ShowExplorer(explorer, view, position);

            return view;
        }

        /// <summary>
        /// Show explorer balloon with the specified title for the create entity parameters
        /// </summary>
        /// <param name="title">Title for explorer view</param>
        /// <param name="args">Args with parameters to render</param>
        /// <param name="commitGuiOpType">Type with commit gui operation</param>
        /// <returns>The view created for the explorer balloon or null, if nothing is created</returns>
        public static View ShowExplorer(string title, CreateEntityArgs args, Type commitGuiOpType)
        {
            // The create entity overload builds a view for an entity that does not exist yet, but
            // otherwise follows the same create, set up and show order.
            PointF position = (PointF)Melmedex.UI.Toolkit.Cursor.Position;

            View view = ViewFactory.CreateExplorerViewForPotentialEntity(title, args, commitGuiOpType);
            if (view == null)
            {
                // Nothing to explore
                return null;
            }

            // Create Explorer
            Explorer explorer = UIExplorerManager.Instance.CreateExplorer(view, title);
            if (explorer == null)
            {
                return null;
            }

            ViewFactory.SetupViewAfterExplorerCreated(explorer, view);

            UIExplorerManager.Instance.ShowExplorer(explorer, view, position);

            return view;
        }

        /// <summary>
        /// Callback to set operation visibility and enabled status
        /// </summary>
        /// <param name="context">Info context.</param>
        public override void GuiItemCallBack(GuiInformationContext context)
        {   // turn off visibility by default to support invocation by toolset
            // Hidden is the default, so every early return leaves the entry hidden.
            context.Visible = false;

            // Check the options to hide tools
            if (!OptionsHelper.ShowExploreOperation)
            {
                return;
            }

            // Operation supports data reference and explorer entities
            // IExploreEntities extends the datareference wearers and also can expose custom
            // entities.
            if (context.View.GetSingleUISelection<DataReference>() != null)
            {
                context.Visible = true;
            }
            else
            {
                ExploreOperation.IExploreEntities entities = context.View.GetSingleUISelection<ExploreOperation.IExploreEntities>();
                if (entities != null)
                {   // determine if any data references were returned from this interface.
                    // A provider is visible only if it yields at least one non null reference; an
                    // empty or all null sequence keeps the entry hidden.
                    context.Visible = false;
                    foreach (DataReference dataReference in entities.ExplorerEntities)
                    {
                        if (dataReference != null)
                        {
                            context.Visible = true;
                            return;
                        }
                    }
                }
            }
        }

        #region ITypedAction<ExploreEntityArgs>

        public override void Invoke(GuiOperationContext context, ExploreEntityArgs args)
        {
            // The typed action has no invoking view and always uses sandboxed commits.
            Standard.ExploreOperation.ShowExplorer(null, args.Title, args.Entities, PropertyEditCommitMode.Sandboxed, args.Labelling);
        }

        #endregion
    }
}
