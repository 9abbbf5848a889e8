using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Represents all unmanaged objects by disposing them when necessary.
    /// </summary>
    public abstract class DisposableObject
    {
        /// <summary>
        /// Maps each native pointer to a weak reference, so native callbacks can find the managed
        /// wrapper without keeping it alive. The capacity of 10000 is preallocated.
        /// </summary>
        private static readonly Dictionary<IntPtr, WeakReference> ObjectMap = new Dictionary<IntPtr, WeakReference>(10000);
        private static readonly object ObjectMapLock = new object();

        /// <summary>
        /// Delegate which will be called when the pointer is deleted in Qt world.
        /// </summary>
        protected Melmedex.UI.Toolkit.QTC.DisposableObject.melviren_qt_DisposableObject_deleted _deletedDel;

        /// <summary>
        /// To be overridden by derived class to return native pointer, to free unmanaged memory.
        /// </summary>
        protected abstract IntPtr InternalQtDisposableObject { get; }

        /// <summary>
        /// Forces the derived class to mark itself as disposed.
        /// </summary>
        protected abstract void MarkDisposed();

        /// <summary>
        /// Constructs the disposable object.
        /// </summary>
        public DisposableObject()
        {
            _deletedDel = OnDeleted;
        }

        /// <summary>
        /// Returns true if this object has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                // A Zero native pointer is the only signal of disposal.
                return (InternalQtDisposableObject == System.IntPtr.Zero) ? true : false;
            }
        }

        /// <summary>
        /// Releases the internal object.  
        /// Once this object is disposed, it cannot use for any methods.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer has nothing left to release.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Suppresses all of the Finalizers that may help clean up unmanaged 
        /// memory during garbage collection.  This is used on applications that are 
        /// terminating.  It is much quicker when back in managed world to 
        /// cleanup.
        /// </summary>
        internal static void SuppressAllFinalizersInMap()
        {
            WeakReference[] weakRefArray;
            lock (ObjectMapLock)
            {
                // The values are copied under the lock, and finalizers are suppressed outside it,
                // so the lock is not held during the GC calls.
                weakRefArray = new WeakReference[ObjectMap.Values.Count];
                ObjectMap.Values.CopyTo(weakRefArray, 0);
            }

            foreach (var weakRef in weakRefArray)
            {
                // Entries whose wrapper has already been collected are skipped.
                var disposableObject = weakRef.Target as DisposableObject;
                if (disposableObject != null)
                {
                    System.GC.SuppressFinalize(disposableObject);
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged memory that this object references.  Typically not
        /// called directly by developers, unless it is a control being removed.
        /// </summary>
        protected virtual void Dispose(bool explicitCall)
        {
            // The map entry is removed while the native pointer is still set, then the wrapper is marked disposed.
            RemoveObjectFromMap();
            MarkDisposed();
        }

        /// <summary>
        /// Checks if the object is disposed in order to throw ObjectDisposedException if needed.
        /// </summary>
        protected virtual void CheckDisposed()
        {
            if (InternalQtDisposableObject == IntPtr.Zero)
                throw new ObjectDisposedException(GetType().ToString());
        }

        /// <summary>
        /// Adds this object to the global map.
        /// </summary>
        protected void InitializeDisposableObject()
        {
            // Registers under the current native pointer, so it must be called after the derived
            // class has set that pointer.
            AddObjectToMap();
        }

        #region DisposableObject Map Management

        /// <summary>
        /// Get the managed object of the pointer.
        /// </summary>
        /// <param name="pObj"></param>
        /// <returns></returns>
        protected static DisposableObject FromPtr(IntPtr pObj)
        {
            WeakReference weakRef;
            bool returnValue;
            lock (ObjectMapLock)
            {
                returnValue = ObjectMap.TryGetValue(pObj, out weakRef);
            }
            if (returnValue == false)
            {
                // Null is returned both for unknown pointers and for wrappers that have already
                // been collected.
                return null;
            }

            return weakRef.Target as DisposableObject;
        }

        /// <summary>
        /// Callback invoked when an underlying pointer is
        /// deleted from the Qt World.
        /// </summary>
        /// <param name="pObj"></param>
        private static void OnDeleted(IntPtr pObj)
        {
            WeakReference weakRef;
            bool returnValue;
            lock (ObjectMapLock)
            {
                returnValue = ObjectMap.TryGetValue(pObj, out weakRef);
            }
            if (returnValue == false)
            {
                return;
            }

            var disposableObject = weakRef.Target as DisposableObject;
            if (disposableObject == null)
            {
                return;
            }

            // The native object is already gone. Marking the wrapper disposed makes its members
            // throw, and suppressing the finalizer prevents a second native delete.
            disposableObject.MarkDisposed();
            System.GC.SuppressFinalize(disposableObject);

            // Removed by the pointer passed in, because MarkDisposed has already cleared the
            // wrapper's own pointer.
            RemoveObjectFromMap(pObj);
        }

        /// <summary>
        /// Adds this object to the global map.
        /// </summary>
        private void AddObjectToMap()
        {
            var weakRef = new WeakReference(this);
            AddObjectToMap(InternalQtDisposableObject, weakRef);
        }

        /// <summary>
        /// Adds an object to the global map.
        /// </summary>
        /// <param name="pObj"></param>
        /// <param name="weakRef"></param>
        private static void AddObjectToMap(IntPtr pObj, WeakReference weakRef)
        {
            lock (ObjectMapLock)
            {
                // A native address that is reused replaces the stale entry instead of throwing on
                // a duplicate key.
                if (ObjectMap.ContainsKey(pObj))
                {
                    ObjectMap[pObj] = weakRef;
                    return;
                }

                ObjectMap.Add(pObj, weakRef);
            }
        }

        /// <summary>
        /// Remove this object from the global map.
        /// </summary>
        private void RemoveObjectFromMap()
        {
            try
            {
                // Any exception during removal is swallowed, so Dispose always completes.
                RemoveObjectFromMap(InternalQtDisposableObject);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Remove an object from the global map.
        /// </summary>
        /// <param name="pObj"></param>
        private static void RemoveObjectFromMap(IntPtr pObj)
        {
            lock (ObjectMapLock)
            {
                try
                {
                    ObjectMap.Remove(pObj);
                }
                catch (Exception) { }
            }
        }
        #endregion //DisposableObject Map Management
    }
}
