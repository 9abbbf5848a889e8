using System;
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Utilities.Collections;
using Melmedex.Core.Commands;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    ///     <uigroup name="MelvirenUI" displayName="MelvirenUI" description="Core UI framework." />
    ///     <uigroup name="Other UI Classes" displayName="UI Classes" description="UI Classes" parent="MelvirenUI" />
    /// </summary>
    /// <summary>
    /// DataReferenceTreeModel sets the default functionality that is suitable for most scenarios involving DataReference nodes
    /// Any scenario requiring more complex functionality should use a more abstract base class, like TreeModel
    /// </summary>
    public class DataReferenceTreeModel : TreeModel
    {
        /// <summary>
        /// Entity type names used as sets; the bool value is always true.
        /// </summary>
        private Dictionary<string, bool> _roottypes;
        private Dictionary<string, bool> _visibletypes;

        /// <summary>
        /// Default constructor uses the attributes on the class to define the Root and Child relationships
        /// </summary>
        public DataReferenceTreeModel()
        {
            _roottypes = new Dictionary<string, bool>();
            _visibletypes = new Dictionary<string, bool>();
            // Only attributes declared directly on this type count, because inherit is false;
            // IsRoot marks a type as a root, and every attributed type is also visible.
            object[] attribs = GetType().GetCustomAttributes(typeof(TreeModelEntityAttribute), false);
            foreach (object attrib in attribs)
            {
                TreeModelEntityAttribute entity = attrib as TreeModelEntityAttribute;
                if (entity != null)
                {
                    if(entity.IsRoot)
                    {
                        _roottypes[entity.EntityType] = true;
                    }

                    _visibletypes[entity.EntityType] = true;
                }
            }
        }
        /// <summary>
        /// Construct for new TreeModel types defined at runtime
        /// </summary>
        /// <param name="roottypes">List of DataReference names that define the root nodes</param>
        /// <param name="visibletypes">Additional children to display.  Support one level deep expansion</param>
        public DataReferenceTreeModel(List<string> roottypes, List<string> visibletypes)
        {
            _roottypes = new Dictionary<string, bool>();
            _visibletypes = new Dictionary<string, bool>();

            foreach (string type in roottypes)
            {
                _roottypes[type] = true;
            }

            foreach (string type in visibletypes)
            {
                _visibletypes[type] = true;
            }
        }

        /// <summary>
        /// Leaves both dictionaries null; IsRoot and IsChild then treat every entity as a match.
        /// </summary>
        internal DataReferenceTreeModel(string dummy)
        {
        }

        /// <summary>
        /// Defines how to detect the root nodes from the Entity type of the DataReference.
        /// This defaults to the 'GetRoots' attributes, which is prefereable.  If you override this function,
        /// please use the 'GetChildren' attribute so other clients of the DataReferenceTreeModel class
        /// can take advantage of this functionality.
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public virtual bool IsRoot(DataReference entity)
        {
            // With no root types configured, every data reference in the container is a root.
            if(_roottypes == null || _roottypes.Count==0)
                return true;
            return _roottypes.ContainsKey(entity.Type);
        }

        /// <summary>
        /// Defines how to detect wether one DataReference is the child of another.
        /// The default uses the list of types defined
        /// </summary>
        /// <param name="entity">The DataReference this TreeModel is concerned with displaying</param>
        /// <param name="candidate">A DataReference object that the TreeModel considers wether or not to display</param>
        /// <returns></returns>
        public virtual bool IsChild(DataReference entity, DataReference candidate)
        {
            if (_visibletypes == null || _visibletypes.Count == 0)
                return true;
            // Only the candidate's type is tested, so a referenced child is shown when its type
            // is visible.
            return _visibletypes.ContainsKey(candidate.Type);
        }

        /// <summary>
        ///     
        /// </summary>
        /// <param name="treeContext"></param>
        /// <returns></returns>
        public override IEnumerable<TreeNodeInfo> GetRoots(object treeContext)
        {
            var openedContainer = treeContext as DataContainerReference;
            if (openedContainer == null)
                yield break;

            //-- Go through the entities in the tree context and find the roots
            IQueryContext q = UIManager.SafeQueryContext;
            List<DataReference> objects;
            // The references are copied into a list under the read lock, so the yields below run
            // without holding it.
            using (q.ContainerReadLock(openedContainer))
                objects = new List<DataReference>(q.Project.GetAllDataReferences(openedContainer));

            foreach (DataReference o in objects)
            {
                if (IsRoot(o))
                {
                    TreeNodeInfo node = new TreeNodeInfo(o, null);
                    node.Model = this;
                    yield return node;
                }
            }
        }

        /// <summary>
        ///     
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override IEnumerable<TreeNodeInfo> GetChildren(TreeNodeInfo parent)
        {
            var query = UIManager.SafeQueryContext;

            // Nodes owned by other models are left alone, so the composite does not list them
            // twice.
            if (parent.Model != this)
                yield break;

            DataReference parentData = parent.Tag as DataReference;
            if (parentData == null)
                yield break;

            Dictionary<string, object> properties;
            // This is a read only dictionary (and one that throws on out-of-range indices)
            using (query.ContainerReadLock(parentData.Container))
            {
                try
                {
                    // The property values are copied while the lock is held; if the read fails,
                    // the node simply has no children.
                    properties = new Dictionary<string, object>(query.Project.GetProperties(parentData));
                }
                catch (Exception)
                {
                   yield break;
                }
            }

            foreach (var item in properties)
            {
                var value = item.Value;
                if (value == null)
                    continue;

                var reference = value as DataReference;
                // A single reference and a reference set are both expanded; any other property
                // value is ignored.
                if (reference != null &&
                    IsChild(parentData, reference))
                {
                    TreeNodeInfo node = new TreeNodeInfo(reference, null);
                    node.Model = this;
                    yield return node;
                }
                else
                {
                    var set = value as IDataReferenceSet;
                    if (set != null)
                    {
                        foreach (DataReference r in set)
                        {
                            if (IsChild(parentData, r))
                            {
                                TreeNodeInfo node = new TreeNodeInfo(r, null);
                                node.Model = this;
                                yield return node;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     
        /// </summary>
        /// <param name="args"></param>
        /// <param name="view"></param>
        /// <param name="nodeAtMouse"></param>
        public override void OnDragDrop(DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
        }     
        /// <summary>
        ///     
        /// </summary>
        /// <param name="args"></param>
        /// <param name="view"></param>
        /// <param name="nodeAtMouse"></param>
        public override void OnDragMove(DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
                }
        /// <summary>
        ///     
        /// </summary>
        /// <param name="args"></param>
        /// <param name="view"></param>
        /// <param name="nodeAtMouse"></param>
        /// <returns></returns>
        public override bool OnDragEnter(DragEventArgs args, View view, TreeNodeInfo nodeAtMouse)
        {
            return false;
        }
        /// <summary>
        ///     
        /// </summary>
        public override List<string> ColumnLabels
        {
            get { return new List<string>();  }
        }
    }
}
