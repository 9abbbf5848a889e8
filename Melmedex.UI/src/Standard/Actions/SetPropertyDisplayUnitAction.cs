/*
 * SetPropertyDisplayUnit stays registered and bound to SetEntityPropertyArgs, but invoking it
 * always throws InvalidOperationException.
 */
using System;

using Melmedex.UI.Attributes;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Utilities.Sdk;


namespace Melmedex.UI.Standard.Actions
{
    [GuiOperation("SetPropertyDisplayUnit")]
    [TypedAction(ArgsType = typeof(SetEntityPropertyArgs))]
    public class SetPropertyDisplayUnitAction : GuiOperation<SetEntityPropertyArgs>
    {
        public override void Invoke(GuiOperationContext context, SetEntityPropertyArgs args)
        {
            // Throws before any argument is read.
            throw new InvalidOperationException("This operation is no longer supported");
        }
    }
}
