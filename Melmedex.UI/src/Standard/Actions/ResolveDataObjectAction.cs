/*
 * ResolveDataObjectAction resolves the DataReference given in its arguments by running
 * ResolveDataObjectCommand.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;


namespace Melmedex.UI.Standard.Actions
{
    public class ResolveDataObjectArgs : GuiOperationArgs
    {
        public DataReference Entity
        {
            get { return this["Entity"] as DataReference; }
            set { this["Entity"] = value; }
        }
    }

    [GuiOperation("ResolveDataObject")]
    [TypedAction(ArgsType = typeof(ResolveDataObjectArgs))]
    public class ResolveDataObjectAction : GuiOperation<ResolveDataObjectArgs>
    {
        public override void Invoke(GuiOperationContext context, ResolveDataObjectArgs args)
        {
            // InvokeAndWait blocks until the command finishes, using the operation's command
            // context.
            ResolveDataObjectCommand.InvokeAndWait(context.CommandContext, args.Entity);
        }
    }
}
