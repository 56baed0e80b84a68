/*
 * Validates and repairs the GulliverBinDirectory setting, which names the data folder, and is
 * registered as vital for every application. The vital check first requires the folder to exist
 * and to hold SqlModelInfo.mdf and SqlReferenceInfo.mdf. It then requires a Res subfolder holding
 * at least one .resources file, looked for beside the executable first and then inside the data
 * folder. Fix only rewrites the setting through GulliverCoreConfiguration, supplying a relative
 * default and a trailing separator.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using System.IO;
using System.Windows.Forms;

using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class AppDataDirectoryConfigurationRule : ConfigurationRule
    {

        /// <summary>
        /// A backslash on Windows; it is appended so the folder path can be joined to file names by
        /// plain concatenation.
        /// </summary>
        public readonly string pathSeparator = Path.DirectorySeparatorChar.ToString();

        public AppDataDirectoryConfigurationRule(GulliverApplicationId application) : base(application, true)
        {
        }

        /// <summary>
        /// The program's file: WinForms' Application.ExecutablePath on Windows, the process's own path
        /// elsewhere (WinForms is not there, and the call stands in a method of its own so that only
        /// Windows loads it).
        /// </summary>
        private static string ExecutablePath => OperatingSystem.IsWindows() ? WindowsExecutablePath() : Environment.ProcessPath;

        private static string WindowsExecutablePath() => Application.ExecutablePath;

        /// <summary>
        /// Resource errors are looked for only when the database files are present. The data-folder
        /// resource result replaces the executable-folder one, so resources in either location
        /// pass. For example, a configured C:\Data is checked for C:\Data\SqlModelInfo.mdf and
        /// C:\Data\SqlReferenceInfo.mdf, then for C:\App\Res and, if that fails, C:\Data\Res when
        /// the program runs from C:\App.
        /// </summary>
        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            List<string> errors = ValidateOneDirectory(actualValue + pathSeparator);
            if (errors.Count <= 0)
            {
                errors = ValidateResourceDirectory(Path.GetDirectoryName(ExecutablePath) + pathSeparator);
                if (errors.Count > 0)
                {
                    errors = ValidateResourceDirectory(actualValue + pathSeparator);
                }
            }
            return errors;
        }

        public override void Fix(string key, string actualBinDirectoryPath)
        {
            string binDirectoryPath = actualBinDirectoryPath;
            if (string.IsNullOrEmpty(actualBinDirectoryPath))
            {
                // An empty setting becomes the relative path .\ and is written back to the
                // configuration.
                binDirectoryPath = "." + pathSeparator;
                GulliverCoreConfiguration.Instance.UpdateAppSettingKeyValuePair("GulliverBinDirectory", binDirectoryPath);
            }
            // Either slash counts as a trailing separator, so a separator is appended and saved
            // only when the value ends in neither.
            if (!(GulliverCoreConfiguration.Instance.AppDataDirectory.EndsWith("\\") || GulliverCoreConfiguration.Instance.AppDataDirectory.EndsWith("/")))
            {
                binDirectoryPath = binDirectoryPath + Path.DirectorySeparatorChar;
                GulliverCoreConfiguration.Instance.UpdateAppSettingKeyValuePair("GulliverBinDirectory", binDirectoryPath);
            }
        }

        List<string> ValidateOneDirectory(string directoryName)
        {
            List<string> errors = new List<string>();

            if (string.IsNullOrEmpty(directoryName))
            {
                errors.Add("Directory name is Empty");
                return errors;
            }

            string appFolder = Path.GetDirectoryName(ExecutablePath);

            // Checking app folder "null" Or "Empty"
            if (string.IsNullOrWhiteSpace(appFolder))
            {
                errors.Add("Executable Path not found");
                return errors;
            }

            // SetCurrentDirectory to Executable Path prior calling GetFullPath
            // to make sure we are not treating current environment folder path as Executable path.
            Directory.SetCurrentDirectory(appFolder);
            // SetCurrentDirectory above changes the current directory for the whole process.
            // ValidateResourceDirectory relies on this, because it resolves relative paths without
            // setting the directory itself.
            directoryName = Path.GetFullPath(directoryName);


            if (!Directory.Exists(directoryName))
            {
                errors.Add("Directory name - " + directoryName + " : Bin directory is invalid or missing");
                return errors;
            }

            // Both files are checked, so a folder missing both yields two separate messages
            // instead of stopping at the first.
            bool isMDFPresent = File.Exists(directoryName + "SqlModelInfo.mdf");
            bool isLDFPresent = File.Exists(directoryName + "SqlReferenceInfo.mdf");

            if (!isMDFPresent)
            {
                errors.Add("Directory name - " + directoryName + " : " + "SqlModelInfo.mdf" +" cannot be found");
            }
            if (!isLDFPresent)
            {
                errors.Add("Directory name - " + directoryName + " : " + "SqlReferenceInfo.mdf" +" cannot be found");
            }
            return errors;
        }

        List<string> ValidateResourceDirectory(string directoryName)
        {
            // Built from the path as passed, before normalization, so a relative path is resolved
            // against the current directory when its existence is tested.
            string resourceDirectoryName = directoryName + "Res";

            List<string> errors = new List<string>();

            if (string.IsNullOrEmpty(directoryName))
            {
                errors.Add("Directory name is Empty");
                return errors;
            }

            directoryName = Path.GetFullPath(directoryName);

            if (!Directory.Exists(directoryName))
            {
                errors.Add("Directory name - " + directoryName + " : Bin directory is invalid or missing");
                return errors;
            }

            bool resDirExists = Directory.Exists(resourceDirectoryName);
            if (!resDirExists)
            {
                errors.Add("Directory name - " + directoryName + " : Resource directory cannot be found");
            }

            if (resDirExists)
            {
                // Searches every subfolder, so one .resources file anywhere under Res is enough to
                // pass.
                string[] files = Directory.GetFiles(resourceDirectoryName, "*.resources", SearchOption.AllDirectories);
                if ((files == null) || (files.Length == 0))
                {
                    errors.Add("Directory name - " + directoryName + " : Resource files are missing in the Resource directory");
                }
            }

            return errors;
        }
    }
}
