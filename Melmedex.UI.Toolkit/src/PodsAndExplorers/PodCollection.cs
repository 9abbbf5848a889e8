/*
 * Keeps an ordered list of pods tied to one PodManager, and the list order is the top-to-bottom
 * stacking order. Every add, insert and remove also sets or clears the pod's parent manager,
 * attaches or detaches the manager's Closed handler, and asks for a relayout.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>Represents a collection of pod objects.</summary>
    public class PodCollection : IEnumerable<Pod>
    {
        #region Member variables

        private PodManager _parentPodManager;
        private List<Pod>  _pods;

        #endregion

        #region Constructors, destructor, and finalizer methods

        public PodCollection(PodManager parentPodManager)
        {
            _parentPodManager = parentPodManager;
            _pods = new List<Pod>();
        }

        #endregion

        #region Public members

        public void Add(Pod pod)
        {
            // The pod is in the list before the relayout runs, so the layout already includes it.
            _pods.Add(pod);
            pod.InternalSetParentPodManager(_parentPodManager);
            _parentPodManager.AttachHandlersToPod(pod);
            _parentPodManager.InvalidateLayout();
        }

        public int Count
        {
            get { return _pods.Count; }
        }

        public void InsertAt(int index, Pod pod)
        {
            // An index equal to Count appends the pod. A larger or negative index throws from
            // List.Insert before the pod is touched.
            _pods.Insert(index, pod);
            pod.InternalSetParentPodManager(_parentPodManager);
            _parentPodManager.AttachHandlersToPod(pod);
            _parentPodManager.InvalidateLayout();
        }

        public void Remove(Pod pod)
        {
            // The pod's manager is cleared after it leaves the list, so later pod changes no
            // longer call back into this manager.
            _pods.Remove(pod);
            pod.InternalSetParentPodManager(null);
            _parentPodManager.DetachHandlersToPod(pod);
            _parentPodManager.InvalidateLayout();
        }

        public void RemoveAt(int index)
        {
            // An invalid index throws from the list indexer before anything changes.
            Remove(_pods[index]);
        }

        public int IndexOf(Pod pod)
        {
            return _pods.IndexOf(pod);
        }

        #endregion

        #region Indexers

        public Pod this[int index]
        {
            get { return _pods[index]; }
            set
            {
                // Replacing causes two relayouts. For example, setting index 2 of 4 pods removes
                // the old pod, leaving 3, then inserts the new one back at index 2.
                Remove(_pods[index]);
                InsertAt(index, value);
            }
        }

        #endregion

        #region Public methods

        #region Implementations of interface methods

        public IEnumerator<Pod> GetEnumerator()
        {
            return _pods.GetEnumerator();
        }

        #endregion // Implementations of interface methods

        #endregion // Public methods

        #region Implementations of explicit interface methods

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
