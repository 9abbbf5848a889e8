namespace Melviren.Rsm.Localization {
    /// <summary>
    /// The interface for translation provider.
    /// </summary>
    public interface ITranslationProvider {
        /// <summary>
        /// Returns translated content if found in dictionary, if not result is null.
        /// </summary>
        /// <returns>Translated string.</returns>
        string Translate(string msg, string context);

        /// <summary>
        /// Adds translation file to local db.
        /// </summary>
        /// <param name="file">Translation file.</param>
        void AddTranslationFile(string file);

        /// <summary>
        /// Clears local db.
        /// </summary>
        void Clear();
    }
}
