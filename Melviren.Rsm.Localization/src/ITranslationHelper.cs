namespace Melviren.Rsm.Localization {
    /// <summary>
    /// <para>
    /// A translation helper is used by the <see cref="MessageObj"/> class
    /// to locate the translation files.
    /// </para>
    /// <para>
    /// Translation helpers are used to provide a layer of indirection and context-specific
    /// information when finding translation files. Indeed, in some products we have several
    /// "modules" - each with its own translation file(s). When we can debug those modules
    /// independently, they may have a different relationship in a visual studio debugging environment
    /// (eg: debug VS binary directory) and in a "real" compiled run from one executable file and its binary directory.
    /// </para>
    /// </summary>
    public interface ITranslationHelper {

        /// <summary>
        /// Returns the path to the translation file for a module (used to locate the translation file in multi-module products)
        /// </summary>
        /// <param name="module">The name of the module to translate.</param>
        /// <param name="languageCode">The (normalized) language code.</param>
        /// <returns>The full file system path to the module translation file.</returns>
        string GetTranslationFilePath(string module, string languageCode);
        
        /// <summary>
        /// Returns the path to the translation set to use.
        /// </summary>
        /// <param name="moduleSet">The 'name' of the translation set to use.</param>
        /// <param name="languageCode">The (normalized) language code to use.</param>
        /// <returns>Where to look for the translation file. This file does not have to exists if you are able to work by module.</returns>
        string GetTranslationSetFilePath(string moduleSet, string languageCode);
    }
}
