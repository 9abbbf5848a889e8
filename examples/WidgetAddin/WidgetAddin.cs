using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Events;
using Melmedex.Core.Units;
using Melmedex.UI;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;

namespace Melmedex.Examples
{
    /// <summary>
    /// An example add-in: Tools > Add Widget adds a Widget to the open project; the Outline lists the project's
    /// widgets and the Property view shows and edits the one selected there.
    /// </summary>
    public class WidgetAddin : IDefineGui, IEventObserver
    {
        public const string TypeName = "Widget";
        public const string ContainerName = "Widgets";

        public void Load(GuiDefineContext context)
        {
            context.RegisterOperation(typeof(AddWidgetOperation));
            context.RegisterDataReferenceTreeModel("Default", new[] { TypeName }, new[] { TypeName });
            UIManager.Instance.EventManager.Subscribe(this, new StandardTopicFilter("Project"));
        }

        /// <summary>The Widget entity type: its name (DisplayText), a text, a number with limits, a length, a file path and a yes/no.</summary>
        public static DataEntitySpec CreateSpec()
        {
            var spec = new DataEntitySpec(TypeName);
            spec.AddMember("DisplayText", new StringSpec());
            spec.AddMember("Description", new StringSpec { Label = "Description", Default = "" });
            spec.AddMember("Count", new IntegerSpec<int> { Label = "Count", Min = 1, Max = 100, Default = 1 });
            spec.AddMember("Length", new QuantitySpec { Label = "Length", QuantityName = "Length", Default = new Quantity(1, "m") });
            spec.AddMember("Drawing", new FilePathSpec { Label = "Drawing", ExtensionFilter = "All Files (*.*)|*.*", Default = "" });
            spec.AddMember("Enabled", new BooleanSpec { Label = "Enabled", Default = true });
            return spec;
        }

        /// <summary>Opens the widgets' container in the Outline (null: the Outline shows "No data").</summary>
        public static void ShowInOutline(DataContainerReference widgets)
        {
            var outline = UIManager.Instance.GetActiveWorkspace()?.GetView(DataView.ViewName) as DataView;
            if (outline != null)
                outline.TreeContext = widgets;
        }

        /// <summary>After New or Open, the Outline shows the widgets of the project now open.</summary>
        public void Receive(IEvent eventInfo)
        {
            if (ProjectReplaceEventFilter.MatchProjectReplacedIncludingImportExcludingMerge(eventInfo))
                ShowInOutline(UIManager.Instance.Kernel.Project.GetContainersByType(ContainerName).FirstOrDefault());
        }
    }

    [GuiOperation("Add Widget")]
    [MenuEntry("Tools")]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    public class AddWidgetOperation : GuiOperation
    {
        public override void Invoke(GuiOperationContext context)
        {
            DataContainerReference widgets = context.Project.GetStaticContainer(WidgetAddin.ContainerName);
            string name = WidgetAddin.TypeName + (context.Project.GetDataReferencesByType(widgets, WidgetAddin.TypeName).Count() + 1);
            DataReference widget = new DataObjectContainer(widgets).AddDataObject(new DataObject(WidgetAddin.CreateSpec(), name,
                new Dictionary<string, object> { { "DisplayText", name } }));
            var created = new StandardDataEvent("EntitiesCreated", "AddWidgetOperation");
            created.AddDataEntity(widget);
            context.EventManager.PublishAndWait(created);
            WidgetAddin.ShowInOutline(widgets);
        }
    }
}
