/*
 * CreateEntityArgs wraps five string keys of GuiOperationArgs as typed properties, and
 * CreateEntity uses two of them to add a prepared DataObject to a DataObjectContainer.
 */
using System.Collections.Generic;

using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.UI.Attributes;
using Melmedex.Core.Messaging;


namespace Melmedex.UI.Standard.Actions
{
    public class CreateEntityArgs : GuiOperationArgs
    {
        public DataObjectContainer Container
        {
            // Each getter first checks ContainsData, so an absent key reads as null without
            // reaching the indexer; a value of another type also reads as null through the as
            // cast.
            get { return ContainsData("Container") ? this["Container"] as DataObjectContainer : null; }
            set { this["Container"] = value; }
        }

        public DataEntitySpec Spec
        {
            get { return ContainsData("Spec") ? this["Spec"] as DataEntitySpec : null; }
            set { this["Spec"] = value; }
        }

        public IDictionary<string, object> State
        {
            get { return ContainsData("State") ? this["State"] as IDictionary<string, object> : null; }
            set { this["State"] = value; }
        }

        public DataObject DataObject
        {
            get { return ContainsData("DataObject") ? this["DataObject"] as DataObject : null; }
            set { this["DataObject"] = value; }
        }

        public string Label
        {
            get { return ContainsData("Label") ? this["Label"] as string : null; }
            set { this["Label"] = value; }
        }
    }

    public class CreateEntity : GuiOperation<CreateEntityArgs>
    {
        public override void Invoke(GuiOperationContext context, CreateEntityArgs args)
        {
            // Invoke reads only Container and DataObject; Spec, State and Label take no part in
            // the add.
            args.Container.AddDataObject(args.DataObject);
        }
    }
}
