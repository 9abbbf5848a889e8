/*
 * Commits a pending property value change without a GUI operation, so both the GUI operation type
 * and the action return null. Committing copies the record's entity, full property name and
 * command value into set-property arguments. It then passes them to the set-entity-property
 * command through the current context.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.UI.Standard.Actions;
using System;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    /// <summary>
    /// Non-interactive Entity path
    /// </summary>
    /// <remarks> Uses the 'SetEntityPropertyCommand' to commit value changes. </remarks>
    internal class NonInteractivePendingValueChange : PendingValueChange
    {
        public NonInteractivePendingValueChange(PropertyRecord record, object commandValue, object oldValue) : base(record, commandValue, oldValue)
        {
        }

        public override Type GuiOpType
        {
            get { return null; }
        }

        public override IGuiOperationExt Action
        {
            get { return null; }
        }

        /// <summary>
        /// Returns true whenever the command call returns, so an exception from the command
        /// propagates instead of producing false.
        /// </summary>
        public override bool Commit()
        {
            var args = new SetEntityPropertyArgs
            {
                Entity = Record.Entity,
                PropertyName = Record.FullPropertyName,
                NewValue = CommandValue
            };

            SetEntityProperty(args);

            return true;
        }

        private void SetEntityProperty(SetEntityPropertyArgs args)
        {
            // The args object is unpacked back into separate parameters here.
            SetEntityPropertyCommand.InvokeAndWait(CurrentContext.AsCommandContext, args.Entity, args.PropertyName, args.NewValue);
        }
    }
}
