/*
 * Merges several tree models into one: roots and children from each registered model are joined in
 * registration order, and each node is stamped with the model that produced it, so edits, state
 * updates and clipboard actions go back to that model. An exception from a model's GetRoots,
 * GetChildren, UpdateState, OnDragMove or OnDragDrop, or an InvalidCastException from OnDragEnter,
 * is published as an event. The model's type is then added to a static list, and every instance
 * skips that type from then on. OnDragEnter picks the models that accept a drag, and later move
 * and drop calls go only to them. UI state, selection focus and saved context are merged from the
 * child models or split out to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Utilities;
using D=Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit;
using EventArgs = System.EventArgs;

namespace Melmedex.UI.Views
{
    /// <summary>
    ///     <uigroup name="MelvirenUI" displayName="MelvirenUI" description="Core UI framework."/>
    /// </summary>
    internal class CompositeTreeModel : TreeModel, IDisposable
    {
        /// <summary>
        /// Static, so it is shared by all instances: once a model type throws in any composite,
        /// every composite skips that type and Add refuses it. Entries are only ever added, never
        /// removed.
        /// </summary>
        private static List<Type> _problematicModels;
        /// <summary>
        /// SaveUIStatus sets this to the model that owns the first selected cell, or to null when
        /// nothing is selected. AdjustUIState gives this model's selections priority when it
        /// chooses the focused nodes.
        /// </summary>
        protected TreeModel _lastActiveModel;
        static CompositeTreeModel()
        {
            _problematicModels = new List<Type>();
        }

        /// <summary>
        /// Registered child models in Add order. This order sets the node order in GetRoots and
        /// GetChildren, and decides which model wins in the selection and paste lookups.
        /// </summary>
        private List<TreeModel> _models = new List<TreeModel>();
        /// <summary>
        /// Models that accepted the current drag in OnDragEnter. OnDragMove and OnDragDrop forward
        /// only to these, and OnDragDrop empties the list.
        /// </summary>
        private List<TreeModel> _dragdropModels = new List<TreeModel>();

        /// <summary>
        /// Models that produced at least one node since the last GetRoots enumeration began.
        /// ColumnLabels is built only from these.
        /// </summary>
        private List<TreeModel> _activeModels = new List<TreeModel>(); 
        /// <summary>
        /// 
        /// </summary>
        internal CompositeTreeModel()
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        internal void Add(TreeModel model)
        {
            // A model whose type has already failed is not registered, so it gets no event
            // subscription either. Adding the same instance twice registers and subscribes it
            // twice.
            if (_problematicModels.Contains(model.GetType()))
            {
                return;
            }

            _models.Add(model);
            // Only models that implement IViewModelEvents are subscribed. Both of their events
            // become an UPDATE notification to this composite's observers.
            IViewModelEvents events = model as IViewModelEvents;
            if (events != null)
            {
                events.ModelChanged += model_ModelChanged;
                events.ModelStateChanged += model_ModelStateChanged;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param><param name="e"></param>
        private void model_ModelChanged(object sender, EventArgs e)
        {
            // A content change in any child shows up as a single UPDATE on the composite,
            // whichever child raised it.
            NotifyObservers(TableModelEvent.UPDATE);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param><param name="e"></param>
        private void model_ModelStateChanged(object sender, EventArgs e)
        {
            NotifyObservers(TableModelEvent.UPDATE);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="treeContext"></param>
        /// <returns></returns>
        public override IEnumerable<TreeNodeInfo> GetRoots(object treeContext)
        {
            // Because this is an iterator, the clear and every model call run only when the caller
            // starts enumerating, not when GetRoots is called. The clear restarts the active-model
            // tracking that ColumnLabels reads.
            _activeModels.Clear();

            foreach (TreeModel model in _models)
            {
                Type type = model.GetType();
                if (_problematicModels.Contains(type))
                {
                    continue;
                }
                List<TreeNodeInfo> nodes;
                // C# does not allow yield return inside a try block that has a catch clause. So
                // each model's roots are copied into a list inside the try and yielded afterwards,
                // and the copy also brings any exception from the model's own lazy enumeration
                // into the catch.
                try
                {
                    IEnumerable<TreeNodeInfo> iter = model.GetRoots(treeContext);
                    // A model that returns null adds no nodes and is not marked as failing.
                    if (iter == null || iter.GetEnumerator() == null)
                    {
                        continue;
                    }
                    nodes = new List<TreeNodeInfo>(iter);
                    // A model counts as active only when it returned nodes, so models that return
                    // empty sequences add no column labels.
                    if (nodes.Count > 0 && !_activeModels.Contains(model))
                    {
                        _activeModels.Add(model);
                    }
                }
                catch (Exception ex)
                {
                    // The failing type is reported and added to the static skip list. The
                    // remaining models still add their roots, and this type is skipped from now
                    // on, including by UpdateState on nodes it already produced.
                    PublishStandardExceptionEvent(type, "GetRoots", ex);
                    _problematicModels.Add(type);
                    continue;
                }
                foreach (TreeNodeInfo node in nodes)
                {
                    // Stamping the owning model on each node lets UpdateState, SetCellValue,
                    // OnEditButtonClick and the clipboard grouping send later work back to the
                    // right child.
                    node.Model = model;
                    yield return node;
                }       
            }
        }
        private static void PublishStandardExceptionEvent(Type type, string methodName, Exception ex)
        {
            PublishStandardExceptionEvent(type, methodName, ex, null);
        }
        /// <summary>
        /// Builds the text from the exception's type name, the failing model type and method, and
        /// an optional hint, using Unknown for a null type or method name. The text is published
        /// through the framework event manager's PublishAndWait.
        /// </summary>
        private static void PublishStandardExceptionEvent(Type type, string methodName, Exception ex, string message)
        {
            Melmedex.Core.Events.EventManager.FrameworkInstance.PublishAndWait(Melmedex.Core.Messaging.MessageExtractor.GetEventForException(ex,
                Melmedex.Core.Locale.Message.Format(ex.GetType().FullName + " during call to {0}.{1} {2}: ",
                   type.FullName ?? "Unknown", methodName ?? "Unknown", message ?? "")));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override IEnumerable<TreeNodeInfo> GetChildren(TreeNodeInfo parent)
        {
            // Every registered model is asked, not only parent.Model, so a node from one model can
            // get children from several models. The results are joined in registration order.
            foreach (TreeModel model in _models)
            {
                Type type = model.GetType();
                if (_problematicModels.Contains(type))
                {
                    continue;
                }
                List<TreeNodeInfo> nodes;
                try
                {
                    IEnumerable<TreeNodeInfo> iter = model.GetChildren(parent);
                    if (iter == null || iter.GetEnumerator() == null)
                    {
                        continue;
                    }
                    nodes = new List<TreeNodeInfo>(iter);
                    if (nodes.Count > 0 && !_activeModels.Contains(model))
                    {
                        _activeModels.Add(model);
                    }
                }
                catch (System.InvalidCastException icex)
                {
                    // An InvalidCastException gets an extra hint in the published message; apart
                    // from that it is handled like any other exception.
                    PublishStandardExceptionEvent(type, "GetChildren", icex, 
                        "Are you assuming that TreeNodeInfo.Tag is a DataReference ?");
                    _problematicModels.Add(type);
                    continue;
                }
                catch (Exception ex)
                {
                    PublishStandardExceptionEvent(type, "GetChildren", ex);
                    _problematicModels.Add(type);
                    continue;
                }
                foreach (TreeNodeInfo info in nodes)
                {
                    info.Model = model;
                    yield return info;

                    GetChildren(info);
                }            
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="info"></param>
        public override void UpdateState(TreeNodeInfo info)
        {
            // Nodes with no owning model, and nodes whose model type is marked as failing, are
            // left alone. An exception from the model marks its type, as in GetRoots.
            if (info == null)
            {
                return;
            }
            TreeModel model = info.Model;
            if (model == null)
            {
                return;
            }
            Type type = model.GetType();
            if (_problematicModels.Contains(type))
            {
                return;
            }
            try
            {
                model.UpdateState(info);
            }
            catch (System.InvalidCastException icex)
            {
                PublishStandardExceptionEvent(type, "UpdateState", icex,
                        "Are you assuming that TreeNodeInfo.Tag is a DataReference ?");
                _problematicModels.Add(type);
            }
            catch (Exception ex)
            {
                PublishStandardExceptionEvent(type, "UpdateState", ex);
                _problematicModels.Add(type);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param><param name="view"></param><param name="nodeAtMouse"></param>
        public override void OnDragDrop(Melmedex.UI.Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
            // Only the models that OnDragEnter picked receive the drop. An exception marks that
            // model's type but does not stop the remaining models.
            foreach (TreeModel model in _dragdropModels)
            {
                Type type = model.GetType();
                if (_problematicModels.Contains(type))
                {
                    continue;
                }
                try
                {
                    model.OnDragDrop(args, view, nodeAtMouse);
                }
                catch (System.InvalidCastException icex)
                {
                    PublishStandardExceptionEvent(type, "OnDragDrop", icex,
                        "Are you assuming that TreeNodeInfo.Tag is a DataReference ?");
                    _problematicModels.Add(type);
                }
                catch (Exception ex)
                {
                    PublishStandardExceptionEvent(type, "OnDragDrop", ex);
                    _problematicModels.Add(type);
                }
            }
            // Clearing after the drop means OnDragEnter must run again before any further move or
            // drop reaches a model.
            _dragdropModels.Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param><param name="view"></param><param name="nodeAtMouse"></param>
        public override void OnDragMove(Melmedex.UI.Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
            // Forwards to the same set of models; the set stays filled between moves, so every
            // move reaches the models that accepted the enter.
            foreach (TreeModel model in _dragdropModels)
            {
                Type type = model.GetType();
                if (_problematicModels.Contains(type))
                {
                    continue;
                }
                try
                {
                    model.OnDragMove(args, view, nodeAtMouse);
                }
                catch (System.InvalidCastException icex)
                {
                    PublishStandardExceptionEvent(type, "OnDragMove", icex,
                       "Are you assuming that TreeNodeInfo.Tag is a DataReference ?");
                    _problematicModels.Add(type);
                }
                catch (Exception ex)
                {
                    PublishStandardExceptionEvent(type, "OnDragMove", ex);
                    _problematicModels.Add(type);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param><param name="view"></param><param name="nodeAtMouse"></param>
        /// <returns></returns>
        public override bool OnDragEnter(Melmedex.UI.Toolkit.DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
            // Handled becomes true if any model accepts. Every model is asked even after one
            // accepts, so several models can share one drag.
            bool handled = false;
            // Starting with an empty set drops the models from an earlier drag that never ended in
            // a drop.
            _dragdropModels.Clear();
            foreach (TreeModel model in _models)
            {
                Type type = model.GetType();
                if (_problematicModels.Contains(type))
                {
                    continue;
                }
                try
                {
                    if (model.OnDragEnter(args, view, nodeAtMouse) == true)
                    {
                        _dragdropModels.Add(model);
                        handled = true;
                    }
                }
                catch (System.InvalidCastException icex)
                {
                    // Only an InvalidCastException marks the type here. NotImplementedException
                    // and every other exception are swallowed, which leaves the model unmarked and
                    // outside this drag.
                    PublishStandardExceptionEvent(type, "OnDragEnter", icex,
                       "Are you assuming that TreeNodeInfo.Tag is a DataReference ?");
                    _problematicModels.Add(type);
                }
                catch (System.NotImplementedException)
                {
                }
                catch (Exception)
                {
                }
            }
            return handled;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <remarks>
        /// Returns the aggregation of all registered models, removing duplicates.
        /// </remarks>
        public override List<string> ColumnLabels
        {
            // Takes the union of the active models' labels in model order and keeps the first
            // occurrence of each: ['Name','Value'] and ['Value','Unit'] give
            // ['Name','Value','Unit']. The result depends on GetRoots or GetChildren having been
            // enumerated first, and it is empty before that.
            get
            {
                List<string> labels = new List<string>();
                foreach (var model in _activeModels)
                {
                    List<string> modelLabels = model.ColumnLabels;
                    if (modelLabels != null)
                    {
                        foreach (string label in modelLabels)
                        {
                            if (!labels.Contains(label))
                            {
                                labels.Add(label);
                            }
                        }
                    }
                }
                return labels;
            }
        }

        /// <summary>
        /// Gets a list of columns labels for the specified DataContainerReference
        /// </summary>
        /// <param name="container">DataContainerReference to get the labels for</param>
        /// <returns>A list of strings containing the labels</returns>
        internal List<string> GetColumnLabels(DataContainerReference container)
        {
            // The first model in registration order that yields at least one root for the
            // container supplies its labels unchanged, with no merging. If no model does, an empty
            // list is returned. These model calls are not wrapped in the failure handling used by
            // GetRoots, so an exception reaches the caller.
            foreach (TreeModel model in _models)
            {
                bool found = false;
                // Each model is queried on its own, so the labels come from the model that
                // provides the container.
                foreach (TreeNodeInfo info in model.GetRoots(container))
                {
                    found = true;
                    break;
                }
                if (found)
                {
                    return model.ColumnLabels;
                }
            }
            return new List<string>();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param><param name="cellindex"></param><param name="value"></param>
        /// <returns></returns>
        public override bool SetCellValue(TreeNodeInfo node, int cellindex, string value)
        {
            // The edit goes to the node's owning model; a node with no model rejects it with
            // false.
            if (node.Model == null)
            {
                return false;
            }
            return node.Model.SetCellValue(node, cellindex, value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="node"></param><param name="cellindex"></param><param name="value"></param>
        /// <returns></returns>
        public override string OnEditButtonClick(TreeNodeInfo node, int cellindex, string value)
        {
            // With no owning model, the value comes back unchanged.
            if (node.Model == null)
            {
                return value;
            }
            return node.Model.OnEditButtonClick(node, cellindex, value);
        }


        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        private void Clear()
        {
            // Removes this composite's handlers from every subscribed child and empties the
            // registration list. The children themselves are not disposed, and the static failure
            // list is kept.
            if (_models != null)
            {
                // Only models that implement IViewModelEvents were subscribed in Add.
                foreach (IViewModelEvents model in _models.OfType<IViewModelEvents>())
                {
                    if (model != null)
                    {
                        model.ModelChanged -= this.model_ModelChanged;
                        model.ModelStateChanged -= this.model_ModelStateChanged;
                    }
                }
                _models.Clear();
            }
        }

        /// <summary>
        /// Categorize the valid selected nodes according to the models that they belong to.
        /// </summary>
        /// <param name="nodes">All valid selected nodes. </param>
        /// <returns>The sorted dictionary. The key is models, the value is nodes belong to this model</returns>
        private Dictionary<TreeModel, List<Pair<TreeNodeInfo, List<int>>>> CategorizeNodesByModels(List<Pair<TreeNodeInfo, List<int>>> nodes)
        {
            // Groups the selected node pairs by each node's owning model and keeps the input order
            // within each group; nodes with no model are dropped. For example, nodes a and c from
            // model A and b from model B give {A: [a, c], B: [b]}.
            Dictionary<TreeModel, List<Pair<TreeNodeInfo, List<int>>>> nodesByModel = new Dictionary<TreeModel, List<Pair<TreeNodeInfo, List<int>>>>();
            
            foreach (Pair<TreeNodeInfo, List<int>> node in nodes)
            {
                if (node.First.Model != null)
                {
                    if (!nodesByModel.ContainsKey(node.First.Model))
                    {
                        nodesByModel[node.First.Model] = new List<Pair<TreeNodeInfo, List<int>>>();
                    }
                    nodesByModel[node.First.Model].Add(node);
                }
            }
            return nodesByModel;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="view"></param>
        /// <param name="forModelHook"></param>
        protected internal override void AdjustUIState(View view, bool forModelHook)
        {
            // The base adjusts first, then each child adjusts its own UIState, and only after that
            // are the children's results merged into this composite's UIState.
            base.AdjustUIState(view, forModelHook);

            foreach (TreeModel model in _models)
            {
                model.AdjustUIState(view, forModelHook);
            }

            //-- Apply last active model's selections at the end
            List<TreeNodeInfo> lastActiveSelections = new List<TreeNodeInfo>();
            List<int> lastActiveSelectedCellIndices = new List<int>();
            // Row path replacements from every child are copied in. For focus, only a child that
            // set its focused node explicitly counts. The last active model wins outright and ends
            // the search; otherwise the first explicit child with a non-empty selection is kept.
            // For example, if children B and C are explicit and C is last active, C's selection is
            // used.
            foreach (TreeModel model in _models)
            {
                TreeViewUIState innerState = model.UIState;
                foreach (string rowPath in innerState.TreePathReplacement.Keys)
                {
                    UIState.UpdateRowPath(rowPath, innerState.TreePathReplacement[rowPath]);
                }
                if (innerState.FocusedNodeSpecifiedExplictly == true)
                {
                    if (_lastActiveModel != null && model == _lastActiveModel)
                    {
                        lastActiveSelections = innerState.SelectedNodes;
                        lastActiveSelectedCellIndices = innerState.SelectedCellIndices;
                        break;
                    }
                    else if (lastActiveSelections.Count == 0)
                    {
                        lastActiveSelections = innerState.SelectedNodes;
                        lastActiveSelectedCellIndices = innerState.SelectedCellIndices;
                    }
                }
            }
            // If no explicit selection was found, the last active model's selection is used, even
            // though that model did not set focus explicitly.
            if (lastActiveSelections.Count == 0)
            {
                foreach (TreeModel model in _models)
                {
                    TreeViewUIState innerState = model.UIState;
                    if (_lastActiveModel != null && model == _lastActiveModel)
                    {
                        lastActiveSelections = innerState.SelectedNodes;
                        lastActiveSelectedCellIndices = innerState.SelectedCellIndices;
                        break;
                    }
                }
            }
            // Focus is set only when a selection was chosen; an empty choice leaves the focus
            // unchanged here.
            if (lastActiveSelections.Count > 0)
            {
                UIState.SetFocusedNode(lastActiveSelections, lastActiveSelectedCellIndices);
            }

            //-- Set the collapsed state
            UIState.ClearCollapsedState(); 
            // Collapsed state is rebuilt from scratch out of every child's collapsed nodes, so a
            // node that no child reports any more loses its old state.
            foreach (TreeModel model in _models)
            {
                foreach (KeyValuePair<string, TreeViewUIState.NodeCollapsedState> item in model.UIState.CollapsedNodes)
                {
                    UIState.SetNodeCollapsedState(item.Key, item.Value, true);
                }
            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="view"></param>
        /// <param name="adapter"></param>
        internal override void SaveUIStatus(TableView view, TreeTableModel adapter)
        {
            // Each child saves its own status first. After that, the model that owns the first
            // selected cell is recorded for the next AdjustUIState.
            foreach (TreeModel model in _models)
            {
                //-- Save shared selection state
                model.SaveUIStatus(view, adapter);
            }

            // Reset first, so that when nothing is selected, or the cell binds to no node, no
            // model is favoured.
            _lastActiveModel = null;

            //-- Record the last active model
            GridView grid = view.GridView;
            if (grid.SelectedCells.Count > 0)
            {
                // The view converts the grid's column and row indices before binding. BindNode
                // takes the column by ref and may change it.
                int col = view.AdjustColumnIndex(grid.SelectedCells[0].StartColumnIndex);
                int row = view.AdjustRowIndex(grid.SelectedCells[0].StartRowIndex);
                TreeNodeInfo node = adapter.BindNode(row, ref col);
                if (node != null)
                {
                    _lastActiveModel = node.Model;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="view"></param>
        /// <param name="adapter"></param>
        internal override void RestoreUIStatus(TableView view, TreeTableAdapter adapter)
        {
            base.RestoreUIStatus(view, adapter);

            // After the base restore, each child's row path replacements are cleared, so the next
            // AdjustUIState copies only replacements recorded after this point.
            foreach (TreeModel model in _models)
            {
                model.UIState.ClearRowPathReplacement();
            }
        }

        protected internal override void RestoreContext(View view, IDictionary<string, object> dict)
        {
            // Each child reads the subtable stored under its ToString text, and children are
            // restored before the base. A child with no entry is not called. An entry that is not
            // a Dictionary<string, object> reaches the child as null.
            foreach (TreeModel model in _models)
            {
                if (dict.ContainsKey(model.ToString()))
                {
                    Dictionary<string, object> subtable = dict[model.ToString()] as Dictionary<string, object>;
                    model.RestoreContext(view, subtable);
                }
            }
            base.RestoreContext(view, dict);
        }
        protected internal override void SaveForContext(View view, IDictionary<string, object> dict)
        {
            // Each child gets a fresh subtable keyed by its ToString text. If two children return
            // the same text, the later child's subtable replaces the earlier one.
            foreach (TreeModel model in _models)
            {
                Dictionary<string, object> subtable = new Dictionary<string,object>();
                dict[model.ToString()] = subtable;
                model.SaveForContext(view, subtable);
            }
            base.SaveForContext(view, dict);
        }
        /// <summary>
        /// select copy option of the specific view context
        /// </summary>
        /// <param name="args"></param>
        public override void GetCopyOption(TreeModelClipboardOperationArgs args)
        {
            // Copy is offered only when all selected nodes that have a model belong to one child;
            // a mix of models, or none, gives NotSupported. The child sees a new args object that
            // holds only its nodes. Its AllowedOperation and Text are copied back only when the
            // option is at or above AllowedExternal in the enum's integer order.
            Dictionary<TreeModel, List<Pair<TreeNodeInfo, List<int>>>> nodesByModel = CategorizeNodesByModels(args.Nodes);
            if (nodesByModel.Count != 1)
            {
                args.AllowedOperation = ClipboardOption.NotSupported;
                return;
            }
            foreach (TreeModel model in nodesByModel.Keys)
            {
                TreeModelClipboardOperationArgs modelArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodesByModel[model], args.IsCut);
                model.GetCopyOption(modelArgs);
                if ((int)modelArgs.AllowedOperation >= (int)ClipboardOption.AllowedExternal)
                {
                    args.AllowedOperation = modelArgs.AllowedOperation;
                    args.Text = modelArgs.Text;
                    return;
                }
            }
            args.AllowedOperation = ClipboardOption.NotSupported;
        }

        /// <summary>
        /// copy command
        /// </summary>
        /// <param name="args"></param>
        /// <returns>true if the event was handled already, false otherwise and also give a chance for parent table model.</returns>
        public override bool CopyToClipboard(TreeModelClipboardOperationArgs args)
        {
            // With zero owning models, or several, this returns true, which reports the copy as
            // handled and gives no parent model a turn. Otherwise it returns the result of the
            // single owner's CopyToClipboard.
            Dictionary<TreeModel, List<Pair<TreeNodeInfo, List<int>>>> nodesByModel = CategorizeNodesByModels(args.Nodes);
            if (nodesByModel.Count != 1)
            {
                return true; //-- We don't have a single model that understands the selected nodes.
            }
            foreach (TreeModel model in nodesByModel.Keys)
            {
                TreeModelClipboardOperationArgs modelArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodesByModel[model], args.IsCut);
                if (model.CopyToClipboard(modelArgs))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// select paste option of the specific view context
        /// </summary>
        /// <param name="args"></param>
        public override void GetPasteOption(TreeModelClipboardOperationArgs args)
        {
            // Unlike copy, the single owner's nodes are offered to every registered child in
            // order, and the first child whose option reaches AllowedExternal decides. The same
            // args object passes from child to child, so a value set by one child is still there
            // when the next child is asked.
            Dictionary<TreeModel, List<Pair<TreeNodeInfo, List<int>>>> nodesByModel = CategorizeNodesByModels(args.Nodes);
            if (nodesByModel.Count != 1)
            {
                args.AllowedOperation = ClipboardOption.NotSupported;
                return;
            }
            foreach (TreeModel model in nodesByModel.Keys)
            {
                TreeModelClipboardOperationArgs modelArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodesByModel[model], args.IsCut);
                foreach (TreeModel m in _models)
                {
                    m.GetPasteOption(modelArgs);
                    if ((int)modelArgs.AllowedOperation >= (int)ClipboardOption.AllowedExternal)
                    {
                        args.AllowedOperation = modelArgs.AllowedOperation;
                        args.Text = modelArgs.Text;
                        return;
                    }
                }
            }
            args.AllowedOperation = ClipboardOption.NotSupported;
        }
        
        /// <summary>
        /// paste command
        /// </summary>
        /// <param name="args"></param>
        /// <returns>true if the event was handled already, false otherwise and also give a chance for parent table model.</returns>
        public override bool PasteFromClipboard(TreeModelClipboardOperationArgs args)
        {
            // As with copy, zero owners or several count as handled. Otherwise each registered
            // child in turn gets the owner's nodes, and the first child that returns true ends the
            // paste.
            Dictionary<TreeModel, List<Pair<TreeNodeInfo, List<int>>>> nodesByModel = CategorizeNodesByModels(args.Nodes);
            if (nodesByModel.Count != 1)
            {
                return true; //-- We don't have a single model that understands the selected nodes.
            }
            foreach (TreeModel model in nodesByModel.Keys)
            {
                TreeModelClipboardOperationArgs modelArgs = new TreeModelClipboardOperationArgs(args.View, args.Source, args.Data, nodesByModel[model], args.IsCut);
                foreach (TreeModel m in _models)
                {
                    if (m.PasteFromClipboard(modelArgs))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
