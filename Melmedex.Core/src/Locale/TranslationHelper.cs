/*
 * Builds translation file paths from the program's base directory. For module "Core" and language
 * "de" the path is Language/de/Core.xml, and for module set "Core" it is Language/de/Core.set.xml.
 */
using System;
using System.IO;
using Melviren.Rsm.Localization;

namespace Melmedex.Core.Locale
{
    /// <summary>Finds translation files in the "Language" folder beside the program: Language/&lt;language&gt;/&lt;module&gt;.xml.</summary>
    internal class TranslationHelper : ITranslationHelper
    {
        private static string LanguageDirectory
        {
            // Worked out again on every call from the current app domain's base directory; it is
            // not cached.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language"); }
        }

        public string GetTranslationFilePath(string module, string languageCode)
        {
            return Path.Combine(Path.Combine(LanguageDirectory, languageCode), module + ".xml");
        }

        public string GetTranslationSetFilePath(string moduleSet, string languageCode)
        {
            return Path.Combine(Path.Combine(LanguageDirectory, languageCode), moduleSet + ".set.xml");
        }
    }
}
