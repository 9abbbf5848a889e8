using System.Reflection;
using Melmedex.Core;
using Melmedex.UI;
using Xunit;
using TK = Melmedex.UI.Toolkit;

namespace Melmedex.Tests
{
    [Collection("SWF")]
    public class UiJobsViewTests
    {
        // File > Scripting > Open Command Window: the shell shows the engine's prompt, and a
        // statement entered at it (Enter) runs on the core's engine with its output in the window.
        [Fact]
        public void CommandWindowShellRunsAStatement()
        {
            Assert.True(TK.Application.Initialize());
            if (UIManager.Instance == null)
                new UIManager(new Kernel());
            var shell = new Shell();
            Assert.EndsWith(">>> ", shell.Text);
            shell.SetInputText("print(6*7)");
            typeof(Shell).GetMethod("OnEnterKeyPressed", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(shell, new object[] { new TK.EventArgs() });
            string text = shell.Text.Replace("\r", "");
            Assert.Contains("print(6*7)", text);
            Assert.EndsWith("42\n>>> ", text);
            shell.Dispose();
        }
    }
}
