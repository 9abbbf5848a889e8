using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.UI;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Views;
using Xunit;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class AddinExampleTests
    {
        // Add-ins of this assembly, as an add-in author writes them (README, Add-ins).
        public class ThingAddin : IDefineGui
        {
            public void Load(GuiDefineContext context)
            {
                context.RegisterOperation(typeof(AddThingOperation));
                context.RegisterDataReferenceTreeModel("Default", new[] { "Thing" }, new[] { "Thing" });
            }
        }

        public class BrokenAddin : IDefineGui
        {
            public void Load(GuiDefineContext context)
            {
                context.RegisterDataReferenceTreeModel("Default", new[] { "Thing" }, new[] { "Thing" });
                throw new InvalidOperationException("broken");
            }
        }

        public class ThingGui : IDefineGui
        {
            public void Load(GuiDefineContext context) => throw new InvalidOperationException("not an add-in");
        }

        [GuiOperation("Add Thing")]
        [MenuEntry("Tools")]
        [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
        public class AddThingOperation : GuiOperation
        {
            public override void Invoke(GuiOperationContext context) { }
        }

        // The kernel loads the public "...Addin" classes of an assembly and AddinRegistrar runs each one's Load in a
        // registry transaction: ThingAddin's operation and Outline mapping are registered (the Outline lists its entity
        // once), BrokenAddin's throwing Load is rolled back with an error message, ThingGui is skipped. In a domain of its
        // own, so that the registries it fills start empty.
        [Fact]
        public void LoadedAddinsRegisterTheirGuiAndAThrowingLoadIsRolledBack()
        {
            AppDomain domain = AppDomain.CreateDomain("Addins", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(LoadAddinsOfThisAssembly);
                Assert.Equal(new[] { "BrokenAddin", "ThingAddin" }, (string[])domain.GetData("addins"));
                Assert.Equal("Add Thing", domain.GetData("operation"));
                Assert.Equal(new[] { "Thing1" }, (string[])domain.GetData("outline"));
                Assert.Contains("Error loading GUI for addin BrokenAddin: broken", (string[])domain.GetData("messages"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        // The Outline expands a root into the entities it references whose type is visible: a RefThing referring to an
        // Other has no child while only RefThing is visible, and lists the Other once Other is visible too.
        [Fact]
        public void OutlineListsOnlyReferencedChildrenOfAVisibleType()
        {
            Assert.True(TK.Application.Initialize());
            if (UIManager.Instance == null)
                new UIManager(new Kernel());
            DataContainerReference container = UIManager.Instance.Kernel.Project.GetStaticContainer("RefThings");
            var otherSpec = new DataEntitySpec("Other");
            otherSpec.AddMember("DisplayText", new StringSpec());
            var thingSpec = new DataEntitySpec("RefThing");
            thingSpec.AddMember("DisplayText", new StringSpec());
            thingSpec.AddMember("Part", new DataReferenceSpec());
            var things = new DataObjectContainer(container);
            DataReference other = things.AddDataObject(new DataObject(otherSpec, "Other1"));
            things.AddDataObject(new DataObject(thingSpec, "Thing1", new Dictionary<string, object> { { "Part", other } }));
            string[] Children(params string[] visible)
            {
                var model = new DataReferenceTreeModel(new List<string> { "RefThing" }, visible.ToList());
                return model.GetRoots(container).SelectMany(model.GetChildren).Select(n => ((DataReference)n.Tag).BaseName).ToArray();
            }
            Assert.Empty(Children("RefThing"));
            Assert.Equal(new[] { "Other1" }, Children("RefThing", "Other"));
        }

        static void LoadAddinsOfThisAssembly()
        {
            TK.Application.Initialize();
            var kernel = new Kernel();
            var ui = new UIManager(kernel);
            new AddinRegistrar(ui);
            kernel.AddinManager.Load(typeof(AddinExampleTests).Assembly);
            DataContainerReference things = kernel.Project.GetStaticContainer("Things");
            var spec = new DataEntitySpec("Thing");
            spec.AddMember("DisplayText", new StringSpec());
            new DataObjectContainer(things).AddDataObject(new DataObject(spec, "Thing1"));
            var outline = new TreeModelMapping(DataView.DefaultMappingName, ui.TreeModelRegistry);
            var messages = kernel.Project.MessageStorage;
            AppDomain domain = AppDomain.CurrentDomain;
            domain.SetData("addins", kernel.AddinManager.GetAddins().Select(a => a.Name).OrderBy(n => n).ToArray());
            domain.SetData("operation", ui.GuiOperationRegistry.GetMetaDataForType(typeof(AddThingOperation))?.Name);
            domain.SetData("outline", outline.Model.GetRoots(things).Select(n => ((DataReference)n.Tag).BaseName).ToArray());
            domain.SetData("messages", messages.GetMessages().Select(m => messages.GetStoredMessage(m).Summary).ToArray());
            outline.Dispose();
            ui.ShutDown();
        }
    }
}
