/*
 * Tests MessageObj's language switching and its background loading of module sets, and how a 3D
 * motion device's input is forwarded. FileHelper builds file names from a module or set name and a
 * language code. GermanProvider records every file it is given and translates "Save {0}" only
 * after a file containing ".de" has been added. Its 50 ms delay before each add means a lookup
 * that did not wait for loading to finish would miss the translation. The motion test reaches the
 * private Initialize and _dev by reflection, moves the device's sensor, and checks what reaches
 * the active view before and after Disconnect.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Connexion;
using Melviren.Rsm.Localization;
using TDxInput;
using Xunit;

namespace Melmedex.Tests
{
    public class SmallPartsTests
    {
        class FileHelper : ITranslationHelper
        {
            public string Dir;
            /// <summary>
            /// For module "app" and language "de" this gives "app.de", the name the switch test
            /// expects.
            /// </summary>
            public string GetTranslationFilePath(string module, string languageCode) { return module + "." + languageCode; }
            /// <summary>
            /// When Dir is null, combining with an empty string leaves just the file name.
            /// </summary>
            public string GetTranslationSetFilePath(string moduleSet, string languageCode) { return Path.Combine(Dir ?? "", moduleSet + "." + languageCode + ".ts"); }
        }

        // Translates "Save {0}" once a German file is loaded.
        class GermanProvider : ITranslationProvider
        {
            public readonly List<string> Files = new List<string>();
            /// <summary>
            /// The lock guards the list against additions made while a lookup is reading it.
            /// </summary>
            public string Translate(string msg, string context) { lock (Files) return Files.Exists(f => f.Contains(".de")) && msg == "Save {0}" ? "Sichern {0}" : null; }
            /// <summary>
            /// The sleep delays each add, so a lookup only sees the German file if it waits for
            /// loading to finish.
            /// </summary>
            public void AddTranslationFile(string file) { System.Threading.Thread.Sleep(50); lock (Files) Files.Add(file); }
            public void Clear() { Files.Clear(); }
        }

        [Fact]
        public void LanguageSwitchReloadsModuleFilesInTheNewLanguage()
        {
            var messages = new MessageObj("en", new FileHelper());
            var db = new GermanProvider();
            messages.SetTranslationProvider(db);
            // Reads "app" in English first, so the provider starts out holding app.en.
            messages.ReadModuleTranslations("app");
            Assert.Equal("Save x", messages.FormatWithContext("ctx", "Save {0}", "x"));
            messages.SetLanguage("de");
            // The list must hold only app.de, so switching language dropped the earlier file and
            // read the module again in German.
            Assert.Equal(new[] { "app.de" }, db.Files);
            Assert.Equal("Sichern x", messages.FormatWithContext("ctx", "Save {0}", "x"));
        }

        [Fact]
        public void ModuleSetLoadedInBackgroundIsAwaitedByLookups()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The set lists module a, a module with no name, and module b; the expected result of
            // a and b shows the nameless entry is skipped.
            File.WriteAllText(Path.Combine(dir, "set.de.tsl"), "<TSL><module><name>a</name></module><module/><module><name>b</name></module></TSL>");
            var messages = new MessageObj("de", new FileHelper { Dir = dir });
            messages.SetTranslationProvider(new GermanProvider());
            // The test expects the German translation to be found right after this call, despite
            // the provider's delay on each file.
            Assert.Equal(new[] { "a", "b" }, messages.ReadModuleSetTranslationsIfExisting("set", true));
            Assert.Equal("Sichern x", messages.FormatWithContext("ctx", "Save {0}", "x"));
            // A set with no file yields an empty list.
            Assert.Empty(messages.ReadModuleSetTranslationsIfExisting("none", false));
            Directory.Delete(dir, true);
        }

        class View : ISupport3DMotion
        {
            public Melviren3DMotionArgs Last;
            public void OnMotion(Melviren3DMotionArgs args) { Last = args; }
        }

        [Fact]
        public void MotionOfTheDeviceReachesTheActiveViewUntilDisconnect()
        {
            // Connect refuses under Mono, so the driver sinks are set up as Connect would do it.
            var mouse = new Melviren3DConnexion();
            var view = new View();
            mouse.Active3DMotionControl = view;
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // Initialize prepares the driver sinks and returns true.
            Assert.True((bool)typeof(Melviren3DConnexion).GetMethod("Initialize", flags).Invoke(mouse, null));
            var device = (Device)typeof(Melviren3DConnexion).GetField("_dev", flags).GetValue(mouse);
            device.Connect();
            // Translation (1,2,3) and AngleAxis(0,0,1,0.5) with period 16 should arrive as axis
            // (0,0,1), angle 0.5 and period 16.
            device.Sensor.Move(new Vector3D(1, 2, 3), new AngleAxis(0, 0, 1, 0.5), 16);
            var args = view.Last;
            Assert.Equal(new[] { 1f, 2f, 3f, 0f, 0f, 1f, 0.5f, 16f }, new[] { args.Translation.X, args.Translation.Y, args.Translation.Z, args.Rotation.X, args.Rotation.Y, args.Rotation.Z, args.Angle, args.Period });
            mouse.Disconnect();
            // The view is set again after Disconnect, so a null result below shows the device no
            // longer reaches it, not merely that the view was cleared.
            mouse.Active3DMotionControl = view;
            view.Last = null;
            device.Connect();
            device.Sensor.Move(new Vector3D(4, 5, 6), new AngleAxis(1, 0, 0, 1), 16);
            Assert.Null(view.Last);
        }
    }
}
