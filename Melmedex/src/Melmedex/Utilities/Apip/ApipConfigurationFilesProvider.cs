/*
 * Builds the three paths from which the APIP client loads its settings. The global and region
 * files sit under the Workbench install root, and the per-user file sits under the application
 * data directory. Each path is recombined from ApplicationConfiguration.DefaultConfiguration on
 * every call, and nothing here checks that the file exists.
 */
using System.IO;
using Melmedex.Apip.Client;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Apip
{


    public class ApipConfigurationFilesProvider : IConfigurationFilesProvider
    {
        public string GetGlobalConfigurationFilePath()
        {
            return Path.Combine(ApplicationConfiguration.DefaultConfiguration.WorkbenchInstallRootDirectoryPath,
                "commonfiles", "globalsettings", @"MELMEDEXProductImprovementProgram.txt");
        }

        public string GetRegionConfigurationFilePath()
        {
            return Path.Combine(ApplicationConfiguration.DefaultConfiguration.WorkbenchInstallRootDirectoryPath,
                "commonfiles", "etc", "ApipRC.xml");
        }

        public string GetUserConfigurationFilePath()
        {
            return Path.Combine(ApplicationConfiguration.DefaultConfiguration.MelmedexApplicationDataDirectoryPath,
                @"ApipUserConfig.txt");
        }
    }


}
