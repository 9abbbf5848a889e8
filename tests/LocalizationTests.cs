/*
 * Tests how MessageObj formats and translates messages. Without a translation provider, the format
 * string is used as it is. With OneTranslation, the one known message is translated before
 * formatting. When marking is switched on, an untranslated message comes back in brackets, and
 * MissingTranslation reports it together with its context.
 */
using System.Collections.Generic;
using Melviren.Rsm.Localization;
using Xunit;

namespace Melmedex.Tests
{
    public class LocalizationTests
    {
        class NoFiles : ITranslationHelper
        {
            /// <summary>
            /// Gives no file path for any module or set.
            /// </summary>
            public string GetTranslationFilePath(string module, string languageCode) { return null; }
            public string GetTranslationSetFilePath(string moduleSet, string languageCode) { return null; }
        }

        class OneTranslation : ITranslationProvider
        {
            /// <summary>
            /// Every other message gets null, which MessageObj treats as having no translation.
            /// </summary>
            public string Translate(string msg, string context) { return msg == "Save {0}" ? "Sichern {0}" : null; }
            public void AddTranslationFile(string file) { }
            public void Clear() { }
        }

        [Fact]
        public void TranslatedMessageIsFormattedAndMissingOnesAreMarked()
        {
            var messages = new MessageObj("de", new NoFiles());
            Assert.Equal("Save x", messages.Format("Save {0}", "x"));
            messages.SetTranslationProvider(new OneTranslation());
            var missing = new List<string>();
            messages.MissingTranslation += (message, context) => missing.Add(message + "@" + context);
            // The handler and marking are set before the lookups whose reports are checked.
            messages.MarkMissingTranslations = true;
            Assert.Equal("Sichern x", messages.FormatWithContext("ctx", "Save {0}", "x"));
            // No translation exists for "Open {0}", so the formatted text "Open x" comes back
            // wrapped in brackets.
            Assert.Equal("[Open x]", messages.FormatWithContext("ctx", "Open {0}", "x"));
            // Only the untranslated message is reported, joined with its context as message@ctx.
            Assert.Equal(new[] { "Open {0}@ctx" }, missing);
        }
    }
}
