using System;

namespace Melviren.Rsm.Localization {
    /// <summary>
    /// Translation provider which always returns the message untranslated.
    /// </summary>
    public class NullTranslationProvider : ITranslationProvider {
        /// <summary>
        /// Always returns msg.
        /// </summary>
        /// <param name="msg">Content to translate.</param>
        /// <param name="context">Unused.</param>
        /// <returns>msg parameter.</returns>
        public string Translate(string msg, string context) {
            return msg;
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="file">Unused.</param>
        public void AddTranslationFile(String file) {
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void Clear() {
        }
    }

}
