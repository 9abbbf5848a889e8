/*
 * Carries an OpClass inside an event whose base receives three fixed strings. The constructor is
 * internal, so only this assembly can create one, and OpClass is read-only.
 */
namespace Melmedex.UI
{
    using Melmedex.Core.Events;
    using Melmedex.UI.Interfaces;

    #region Events

    public class GuiOperationStateLockChangeEvent : StandardEvent
    {

        #region Fields
        private OpClass _opClass;
        #endregion

        internal GuiOperationStateLockChangeEvent(OpClass opClass)
            : base("GuiOperationStateLockChanged", "Workspace", "GuiOperation")
        {
            _opClass = opClass;
        }

        public OpClass OpClass
        {
            get { return _opClass; }
        }
    }

    #endregion
}
