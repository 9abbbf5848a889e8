using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Hands out integer ids for objects, so that code which only knows an id (a native widget, a
    /// stored link) can find the object again. Ids are not reused until the list is reset.
    /// </summary>
    public class Id2ObjectList<T> where T : class
    {
        private readonly Dictionary<int, T> _items = new Dictionary<int, T>();
        private int _nextId;

        /// <summary>
        /// Stores the object and returns its new id.
        /// </summary>
        public int AddItem(T item)
        {
            int id = _nextId++;
            _items[id] = item;
            return id;
        }

        /// <summary>
        /// The object with that id, or null when there is none (never given or removed).
        /// </summary>
        public T GetItem(int id)
        {
            T item;
            _items.TryGetValue(id, out item);
            return item;
        }

        public void RemoveItem(int id)
        {
            _items.Remove(id);
        }

        public T[] ObjectsToArray()
        {
            T[] items = new T[_items.Count];
            _items.Values.CopyTo(items, 0);
            return items;
        }

        /// <summary>
        /// Forgets every object and starts the ids again from zero.
        /// </summary>
        public void ResetList()
        {
            _items.Clear();
            _nextId = 0;
        }
    }
}
