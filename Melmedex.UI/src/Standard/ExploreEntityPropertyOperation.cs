using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Explore Entity")]
    [TypedAction(ArgsType = typeof(PropertyEditActionArgs))]
    public class ExploreEntityPropertyOperation : GuiOperation<PropertyEditActionArgs>
    {
        /// <summary>
        /// Invoke Operation explores the entity of in the property view, PropertyEditActionArgs OperandType
        /// indicate ExploreEntityPropertyOperation can act on.
        /// </summary>
        public override void Invoke(GuiOperationContext context, PropertyEditActionArgs args)
        {
            // Only property values that are data references can be explored; anything else does
            // nothing.
            DataReference selectedEntity = args.OriginalValue as DataReference;
            if (selectedEntity == null) return;
            string title = string.Empty;
            using (context.CommandContext.ContainerReadLock(selectedEntity.Container))
            {
                title = context.Project.GetProperty(selectedEntity, "DisplayText") as string;
            }
            PropertyEditCommitMode commitMode = PropertyEditCommitMode.Sandboxed;
            // The caller may override the sandboxed default with a "CommitMode" entry in the args.
            if (args.ContainsData("CommitMode")) 
                commitMode = (PropertyEditCommitMode)args["CommitMode"];
            
            // When Explorer operation is part of a nested GUIOperation - CreateEntity/Parameters - we should pass context to the property editor.
            // The context consists of parent record which indicates which entity is to show in the balloon

            if (args.ContainsData("ParentRecord"))
            {
                // A parent record lets a nested create entity or parameters operation tell the
                // balloon which entity to show.
                PropertyRecord parentRecord = args["ParentRecord"] as PropertyRecord;
                
                ExploreOperation.ShowExplorer(context.View, title, new[] { selectedEntity }, commitMode, null, parentRecord);
            }
            else
            {
                ExploreOperation.ShowExplorer(context.View, title, new[] { selectedEntity }, commitMode);
            }

            // Marking the args cancelled stops the property edit that invoked this operation from
            // going any further.
            args.Cancelled = true;
        }
    }
}
