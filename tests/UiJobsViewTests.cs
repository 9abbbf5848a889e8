using System.Reflection;
using Melmedex.Core;
using Melmedex.Core.Preference;
using Melmedex.UI;
using Melmedex.UI.Dialogs;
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

        // Tools > Options: the dialog lists the core's preferences on its pages; a box ticked there
        // is set and saved by OK, and a new read of the preferences file gives it back.
        [Fact]
        public void OptionsDialogSetsAndSavesAPreference()
        {
            Assert.True(TK.Application.Initialize());
            if (UIManager.Instance == null)
                new UIManager(new Kernel());
            PreferenceManager preferences = UIManager.Instance.Kernel.Preferences;
            bool wrap = (bool)preferences.GetValue("WrapTextInTable");
            var dialog = new PreferencesDialog2(new GuiOperationContext());
            var box = (TK.CheckBox)PreferencesDialog2.preferenceSystemToWidgetsMap["MainPreferences"]["WrapTextInTable"].PreferenceControl;
            box.IsChecked = !wrap;
            typeof(PreferencesDialog2).GetMethod("OK_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(dialog, new object[] { null, new TK.EventArgs() });
            Assert.Equal(!wrap, new PreferenceManager(preferences.FilePath).GetValue("WrapTextInTable"));
            preferences.SetValue("WrapTextInTable", wrap);
            preferences.Save();
            dialog.Dispose();
        }
    }
}
