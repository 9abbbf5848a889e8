/*
 * Exposes a GuiEntity tree through a public, read-only class, since GuiEntity itself is internal.
 * Each property reads through to the wrapped entity when called, so values follow later refreshes
 * of that entity. Parent and GuiEntityList build new wrapper objects on each access, so two
 * wrappers of one entity are distinct objects. The tree is wrapped lazily, one level per read.
 */
using System.Collections.Generic;

namespace Melmedex.UI
{
    public class GuiEntityWrappedForPython
    {
        GuiEntity _wrapped;
        /// <summary>
        /// Internal, so only code in this assembly can create wrappers.
        /// </summary>
        internal GuiEntityWrappedForPython(GuiEntity toWrap)
        {
            _wrapped = toWrap;
        }

        public string DisplayText
        {
            get
            {
                // Entities with no metadata have no display text, so this returns null rather than
                // reading through a null reference.
                if (this._wrapped.MetaData != null)
                {
                    return this._wrapped.MetaData.DisplayText;
                }
                return null;
            }
        }

        public GuiEntityWrappedForPython Parent
        {
            // At the root this returns null.
            get { return _wrapped.Parent == null ? null : new GuiEntityWrappedForPython(_wrapped.Parent); }
        }

        public bool Visible
        {
            get { return _wrapped.Visible; }
        }

        public bool Enabled
        {
            get { return _wrapped.Enabled; }
        }
        /// <summary>
        /// Property that indicates if the GuiEntity has the ability to be checked or unchecked.
        /// </summary>
        public virtual bool Checkable
        {
            get { return _wrapped.Checkable; }
        }
        /// <summary>
        /// Determines if the entity is checked or not.
        /// </summary>
        public bool Checked
        {
            get { return _wrapped.Checked; }
        }

        public float Priority
        {
            get { return _wrapped.Priority; }
        }

        public string EntityName
        {
            get { return _wrapped.EntityName; }
        }

        public string PreferenceID
        {
            get { return _wrapped.PreferenceID; }
        }

        public bool IsDefault
        {
            get { return _wrapped.IsDefault; }
        }

        public List<GuiEntityWrappedForPython> GuiEntityList
        {
            get
            {
                // A fresh list of new wrappers is built on every read, so adding or removing items
                // in the returned list leaves the entity's children unchanged.
                return _wrapped.GuiEntityList.ConvertAll<GuiEntityWrappedForPython>(delegate(GuiEntity e) { return new GuiEntityWrappedForPython(e); });
            }
        }

        public int Count
        {
            get { return _wrapped.Count; }
        }

        public bool IsOnContextMenu
        {
            get { return _wrapped.IsOnContextMenu; }
        }

        public bool IsOnToolBar
        {
            get { return _wrapped.IsOnToolBar; }
        }
    }
}
