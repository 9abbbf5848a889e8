/*
 * Keeps one SimpleCache per data container, keyed by the container reference's string form, and
 * throws a container's cache away when a data event names it. In interactive runs the constructor
 * subscribes the object as both observer and filter, so IsMatch decides which events reach
 * Receive. GetDataCache creates caches on demand, and Clear empties every cache and then drops
 * them all.
 */
using System.Collections.Generic;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;

namespace Melmedex.UI
{
    public class DataBasedCache : IEventObserver, IEventFilter
    {
        protected bool _enabled = true;
        private Dictionary<string, SimpleCache> _dataCache = new Dictionary<string, SimpleCache>();

        internal DataBasedCache()
        {
            // Outside interactive runs the object is not subscribed and receives no events.
            if (UIManager.IsRunningInteractively)
                UIManager.Instance.EventManager.Subscribe(this, this);
        }

        public SimpleCache GetDataCache(DataContainerReference container)
        {
            // When disabled, callers get null instead of a cache, and no cache is created.
            if (!Enabled) return null;
            if (!_dataCache.ContainsKey(container.ToString()))
            {
                _dataCache[container.ToString()] = new SimpleCache();
            }
            return _dataCache[container.ToString()];
        }

        internal bool HasContainerCache(DataContainerReference container)
        {
            return _dataCache.ContainsKey(container.ToString());
        }

        internal void Clear()
        {
            foreach (SimpleCache cache in _dataCache.Values)
            {
                cache.Clear();
            }
            _dataCache.Clear();
        }

        protected void OnDataEventReceived(DataContainerReference container)
        {
            if (_dataCache.ContainsKey(container.ToString()))
            {
                // The cache is cleared before removal, so anyone still holding the old instance
                // finds it empty rather than stale. A later GetDataCache call then builds a fresh
                // one.
                _dataCache[container.ToString()].Clear();
                _dataCache.Remove(container.ToString());
            }
        }

        public void Receive(IEvent eventInformation)
        {
            if (eventInformation.Name == "EntityModified" ||
                eventInformation.Name == "EntitiesCreated" ||
                eventInformation.Name == "EntitiesDeleted" ||
                eventInformation.Name == "AllEntitiesDeleted" ||
                eventInformation.Name == "ContainerDeleted" ||
                eventInformation.Name == "ContainerModified")
            {
                // An event with no Container item, or one of another type, gives null and is
                // ignored.
                DataContainerReference dataRef = eventInformation.GetData("Container") as DataContainerReference;
                if (dataRef != null)
                {
                    OnDataEventReceived(dataRef);
                }
            }
        }

        public bool IsMatch(IEvent eventInformation)
        {
            // Only Data topic events pass, and none while no cache exists, since there would be
            // nothing to drop.
            return (eventInformation.Topic == "Data") && (_dataCache.Count > 0);
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }
}
