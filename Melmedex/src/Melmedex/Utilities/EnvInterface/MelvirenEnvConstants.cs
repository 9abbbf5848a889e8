namespace Melmedex.Utilities.EnvInterface
{
    /// <summary>
    /// Names of the environment variables the framework reads.
    /// </summary>
    public static class MelvirenEnvConstants
    {
        /// <summary>
        /// Folder where the usage-report client in debug mode writes a copy of each record it sends.
        /// </summary>
        public const string MELMEDEX_FRAMEWORK_APIP_DUMP_FOLDER = "MELMEDEX_FRAMEWORK_APIP_DUMP_FOLDER";
    }
}
