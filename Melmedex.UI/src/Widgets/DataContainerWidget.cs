using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Widget for the cell having datacontainerspec.
    /// </summary>
    internal class DataContainerWidget : Widget<GridViewTextCell>
    {
        protected DataContainerReferenceSpec _spec;

        /// <summary>
        /// Container held so the current selection is known; replaced on every SetValue(object).
        /// </summary>
        protected DataObjectContainer _container;

        /// <summary>
        /// Constructor for creating data container widget. takes datacontainerreferencespec and cell and entity as params.
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        /// <param name="container"></param>
        public DataContainerWidget(DataContainerReferenceSpec spec, GridViewTextCell uiObject, DataObjectContainer container)
            : base(spec, uiObject)
        {
            _spec = spec;
            _container = container;
            // The cell starts with the spec label, not the container name, until a value is set.
            uiObject.Text = spec.Label;
            uiObject.ReadOnly = spec.IsReadOnly;
            uiObject.Tag = this;
        }

        /// <summary>
        /// Sets the containers name as text of the cell
        /// </summary>
        /// <param name="displayText"></param>
        internal override void SetValue(string displayText)
        {
            _uiObject.Text = displayText;
        }

        /// <summary>
        /// Sets the value coming from UI to the container name shown in the cell.
        /// </summary>
        /// <param name="value"></param>
        internal override void SetValue(object value)
        {
            // A value that is not a DataObjectContainer clears both the container and the cell
            // text.
            _container = value as DataObjectContainer;
            if (_container != null)
            {
                _uiObject.Text = _container.Name;
            }
            else
            {
                _uiObject.Text = string.Empty;
            }
        }

        /// <summary>
        /// Sets the value to the model by getting the cell text.This value model retrun is not null only if the value is valid according to the spec.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        internal override object GetValue(object oldValue)
        {
            // Null means "unchanged" only when the old value is a string equal to the cell text.
            if ((oldValue != null &&
                    oldValue as string == _uiObject.Text))
            {
                return null;
            }
            return _uiObject.Text;
        }
    }
}
