/*
 * Parameterize either creates a parameter for an entity property or disassociates and deletes the
 * existing one, depending on IsNewValue. Each command goes through UIManager.SafeCommandContext
 * and is waited on in turn. The resulting parameter, or null, is written back into
 * ExistingParameter for the caller.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.UI.Attributes;


namespace Melmedex.UI.Standard.Actions
{
    public class SetParameterizeArgs : GuiOperationArgs
    {
        public bool IsNewValue
        {
            // Unboxed directly from the "NewValue" key, so that key must hold a bool; a null there
            // throws instead of reading as false.
            get { return (bool)this["NewValue"]; }
            set { this["NewValue"] = value; }
        }

        public DataReference ExistingParameter
        {
            // Stored under "Existing", not the property name, so callers using raw keys must use
            // that string.
            get { return this["Existing"] as DataReference; }
            set { this["Existing"] = value; }
        }

        public bool IsReadOnly
        {
            // Unboxed like IsNewValue, so "IsReadOnly" must be set before it is read.
            get { return (bool)this["IsReadOnly"]; }
            set { this["IsReadOnly"] = value; }
        }

        public string Name
        {
            get { return this["Name"] as string; }
            set { this["Name"] = value; }
        }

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
    }

    [GuiOperation("SetParameter")]
    [TypedAction(ArgsType = typeof(SetParameterizeArgs))]
    public class Parameterize : GuiOperation<SetParameterizeArgs>
    {
        public override void Invoke(GuiOperationContext context, SetParameterizeArgs args)
        {
            // With IsNewValue true and a parameter already present, nothing happens and
            // ExistingParameter is kept.
            if (args.IsNewValue)
            {
                if (args.ExistingParameter == null)
                {
                    // Receives the created parameter from the command; Get is valid only once the
                    // command has finished.
                    var output = new Output<DataReference>();
                    // Arguments go as name and value pairs; IsReadOnly is passed as
                    // IsDirectOutput. Wait blocks until the command ends, so output is filled
                    // before Get runs.
                    UIManager.SafeCommandContext.InvokeAsync("Parameters.CreateParameter",
                                                                                "DisplayText", args.Name,
                                                                                "Entity", args.Entity,
                                                                                "PropertyName", args.PropertyName,
                                                                                "IsDirectOutput", args.IsReadOnly,
                                                                                "CreatedEntity", output).Wait();
                    args.ExistingParameter = output.Get();
                }
            }
            else
            {
                // A reference that is no longer alive skips both commands but is still cleared
                // below.
                if (args.ExistingParameter != null && args.ExistingParameter.IsAlive)
                {
                    // Disassociation runs and finishes before DeleteParameter, so the link from
                    // Entity and PropertyName is removed before the parameter itself is deleted.
                    UIManager.SafeCommandContext.InvokeAsync("Parameters.DisassociateParameter",
                                                                                "Parameter", args.ExistingParameter,
                                                                                "Entity", args.Entity,
                                                                                "PropertyName", args.PropertyName).Wait();
                    UIManager.SafeCommandContext.InvokeAsync("Parameters.DeleteParameter",
                                                                                "Parameter", args.ExistingParameter).Wait();
                }
                // Cleared on every removal path, so the caller sees no parameter whether or not
                // the commands ran.
                args.ExistingParameter = null;
            }
        }
    }
}
