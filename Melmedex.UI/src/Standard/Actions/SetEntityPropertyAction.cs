/*
 * SetEntityPropertyArgs carries an entity reference, a property name and a value under fixed keys.
 * SetEntityPropertyAction forwards them to SetEntityPropertyCommand. The same args class is also
 * bound to SetPropertyDisplayUnitAction and SetPropertyExpressionAction.
 */
using Melmedex.UI.Attributes;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Core.Commands.Standard;
using Melmedex.Utilities.Sdk;


namespace Melmedex.UI.Standard.Actions
{
    [Published(Level = SupportLevel.SemiPublic)]
    public class SetEntityPropertyArgs : GuiOperationArgs
    {
        public DataReference Entity
        {
            get { return this["Entity"] as DataReference; }
            set { this["Entity"] = value; }
        }

        public string PropertyName
        {
            get { return this["PropertyName"] as string; }
            set { this["PropertyName"] = value; }
        }

        public object NewValue
        {
            // Returned uncast as object; each consuming action decides how to read it.
            get { return this["NewValue"]; }
            set { this["NewValue"] = value; }
        }
    }

    [GuiOperation("SetEntityProperty")]
    [TypedAction(ArgsType = typeof(SetEntityPropertyArgs))]
    public class SetEntityPropertyAction : GuiOperation<SetEntityPropertyArgs>
    {
        public override void Invoke(GuiOperationContext context, SetEntityPropertyArgs args)
        {
            // Runs synchronously through the operation's command context, so the property is set
            // when Invoke returns.
            SetEntityPropertyCommand.InvokeAndWait(context.CommandContext, args.Entity, args.PropertyName, args.NewValue);
        }
    }
}
