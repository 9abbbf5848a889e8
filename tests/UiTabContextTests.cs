using System;
using System.Linq;
using System.Reflection;
using Melmedex.Core.Events;
using Melmedex.UI.Views;
using Xunit;

namespace Melmedex.Tests
{
    // Data tabs of the tab context views of two windows, as Move to Next Window opens the second.
    [Collection("SWF")]
    public class UiTabContextTests
    {
        static TabContext AddDataTab(TabContextView view, object source)
        {
            var tab = new TabContext(view, null) { SourceCriteria = Tuple.Create<string, object, object>("Schematic", source, null) };
            view.Add(tab);
            return tab;
        }

        static void RunInTwoWindows(Action<TabContextView, TabContextView> job)
        {
            UiJobsTests.Run((kernel, ui) =>
            {
                ui.CreateWindow("Workbench");
                var views = ui.AllWorkspaces.Select(ws => (TabContextView)ws.GetView(TabContextView.ViewName)).ToList();
                job(views[0], views[1]);
            });
        }

        // The monitor that closes tabs of deleted data is shared: closing the last data tab of one
        // window keeps it for the data tabs of the other.
        [Fact]
        public void ClosingTheLastDataTabOfOneWindowKeepsMonitoringTheOther()
        {
            RunInTwoWindows((first, second) =>
            {
                var monitor = (IEventObserver)typeof(TabContextView).GetField("Monitor", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var events = Melmedex.UI.UIManager.Instance.EventManager;
                events.Subscribe(monitor, (IEventFilter)monitor);
                TabContext tab = AddDataTab(first, "a");
                AddDataTab(second, "b");
                first.InternalClose(tab);
                Assert.True(events.IsObserverSubscribed(monitor));
            });
        }

        // Move to Next Window: the moved tab belongs to the window it is moved to.
        [Fact]
        public void MovedTabBelongsToTheWindowItIsMovedTo()
        {
            RunInTwoWindows((first, second) =>
            {
                second.MoveTabFrom(AddDataTab(first, "a"), first);
                Assert.Same(second.Workspace, second.Tabs.Single(t => !t.IsSystemTab).Workspace);
            });
        }

        // Duplicate This Tab, then Close Tab on the copy: the original stays among the view's tabs.
        [Fact]
        public void ClosingTheCopyOfADuplicatedTabKeepsTheOriginal()
        {
            RunInTwoWindows((first, second) =>
            {
                TabContext tab = AddDataTab(first, "a");
                first.Duplicate(tab);
                first.InternalClose(first.Tabs.Single(t => !t.IsSystemTab));
                Assert.Same(tab, first.Tabs.Single(t => !t.IsSystemTab));
            });
        }
    }
}
