/*
 * Reports facts about the running process: whether it runs as a packaged Windows app, assembly
 * version strings, and unique names built from the process id and a timestamp. The package name
 * comes once from the Windows API GetCurrentPackageFamilyName and is cached for the life of the
 * process. IsRunningAsWindowsPackage combines it with the test-mode flag and an optional override.
 * Unique SQL Server database names are made by reading the Database entry of a connection string
 * and appending the process id and timestamp.
 */
using System;
using System.Diagnostics;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.CoreInfrastructure
{
    /// <summary>
    /// Utility class to bring app version number and application information.
    /// </summary>
    public static class CoreInfrastructureUtilities
    {
        public const string BelridorFolder = "Belridor";

        ///<summary>
        /// AppDomain friendlyname used for compiling C# script while doing csv to xml conversion.
        ///</summary>
        public const string AppdomainFriendlyNameForCSharpConversion = "CSharpConversionAppdomain";

        ///<summary>
        /// AppDomain Property key name used to set the gulliver configuration location in an isolated appdomain.
        ///</summary>
        public const string AppDomainPropertyNameForGulliverConfigurationLocation = "GulliverConfigurationLocation";

        ///<summary>
        /// File separator on current operating system.
        ///</summary>
        public static readonly string DirectoryPathSeparator = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// Product type such as NL, HW, QS
        /// Initial default value is "Common"
        /// </summary>
        public static string ProductTypeString { get; set; } = "Common";

        /// <summary>
        /// Whether QA notations is turned on.
        /// </summary>
        public static bool IsInTestMode { get; set; }

        /// <summary>
        /// Null means no override; once the setter is used, its value wins over detection until it
        /// is set back to null.
        /// </summary>
        private static bool? IsRunningAsWindowsPackageOverride;

        /// <summary>
        /// Whether we are running as a packaged Windows app.
        /// </summary>
        public static bool IsRunningAsWindowsPackage
        {
            // Without an override, test mode always reports false, even when a package name
            // exists; otherwise the result is whether a package family name was found.
            get => IsRunningAsWindowsPackageOverride ?? (!IsInTestMode && (WindowsPackageName != null));
            set => IsRunningAsWindowsPackageOverride = value;
        }

        /// <summary>
        /// Lazy defers the native call until the name is first read and runs it at most once, so a
        /// later change in packaging is not seen.
        /// </summary>
        private static readonly Lazy<string> WindowsPackageNameLazy = new Lazy<string>(GetWindowsPackageName);
        
        public static string WindowsPackageName
        {
            get
            {
                return WindowsPackageNameLazy.Value;
            }
        }

        private const int ERROR_SUCCESS = 0;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;
        private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern Int32 GetCurrentPackageFamilyName(ref Int32 packageFamilyNameLength, StringBuilder packageFamilyName);

        private static string GetWindowsPackageName()
        {
            // Reference: https://stackoverflow.com/a/40535184
            try
            {
                // The builder starts at its default capacity; the first call either fits or
                // reports insufficient buffer and writes the required length into int32, which
                // sizes the second call.
                StringBuilder packageFamilyNameSb = new StringBuilder();
                Int32 int32 = packageFamilyNameSb.Capacity;
                var num = GetCurrentPackageFamilyName(ref int32, packageFamilyNameSb);
                if (num == ERROR_INSUFFICIENT_BUFFER)
                {
                    packageFamilyNameSb.EnsureCapacity(int32);
                    num = GetCurrentPackageFamilyName(ref int32, packageFamilyNameSb);
                }

                // The no-package code, any other error code and any exception all give null, so
                // callers can only tell whether a name was found.
                if (num == APPMODEL_ERROR_NO_PACKAGE)
                {
                    // Not running as a packaged Windows app.
                    return null;
                }

                if (num != ERROR_SUCCESS)
                {
                    // Other error
                    return null;
                }

                return packageFamilyNameSb.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Utility to get the application assembly version string.
        /// </summary>
        /// <param name="applicationAssembly"></param>
        /// <returns></returns>
        public static string GetApplicationAssemblyVersion(Assembly applicationAssembly)
        {
            System.Version version = applicationAssembly?.GetName().Version;
            return version == null ? "Neutral" : version.ToString();
        }

        /// <summary>
        /// Utility to get the application assembly version string.
        /// Makes sure that the version is semantic versioning (i.e. three terms)
        /// </summary>
        /// <param name="applicationAssembly"></param>
        /// <returns></returns>
        public static string GetApplicationAssemblySemanticVersion(Assembly applicationAssembly)
        {
            System.Version version = applicationAssembly?.GetName().Version;
            if (version == null)
            {
                return "0.0.0";
            }

            // Age-old convention is -1 (number of bits not specified) when creating new version. Handle
            // this case by saying it zero.
            var major = Math.Max(version.Major, 0);
            var minor = Math.Max(version.Minor, 0);
            var revision = Math.Max(version.Build, 0); ;
            return $"{major}.{minor}.{revision}";
        }

        /// <summary>
        /// Get a unique file name with Process Id and Time Stamp.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetUniqueNameAppendedWithProcessIdAndTimeStamp(string name)
        {
            // Produces name_processId_timestamp, with the timestamp from
            // DateTimeHelper.CurrentTimestampFormat; two calls in the same millisecond from one
            // process give the same result.
            return name + "_" + System.Diagnostics.Process.GetCurrentProcess().Id + "_" + DateTimeHelper.CurrentTimestampFormat;
        }

        /// <summary>
        /// Gets the unique SQL Server database connection string.
        /// </summary>
        /// <param name="oldConnectionString"></param>
        /// <returns></returns>
        public static string GetUniqueConnectionStringForSQLServer(string oldConnectionString)
        {
            // Get the database name from the connectionstring.
            string oldDatabaseName = GetDatabaseFromConnectionString(oldConnectionString);

            string newDatabaseName = GetUniqueNameAppendedWithProcessIdAndTimeStamp(oldDatabaseName);
            // Only the Database entry is changed; the other parts of the string keep their text.
            string[] entries = oldConnectionString.Split(';');
            for (int i = 0; i < entries.Length; i++)
            {
                string key = entries[i].Split('=')[0];
                if (key.Equals("Database", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    entries[i] = key + "=" + newDatabaseName;
                }
            }

            return string.Join(";", entries);
        }

        /// <summary>
        /// Get the database name from the SQL Server connection string.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static string GetDatabaseFromConnectionString(string connectionString)
        {
            return GetKeyValue(connectionString, "Database");
        }

        /// <summary>
        /// Get in the <prefix>=<value> string.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string GetKeyValue(string connectionString, string key)
        {
            // Parses semicolon-separated key=value pairs: "Server=s;Database=Db" with key Database
            // gives "Db". Keys are compared without case but are not trimmed, so " Database=Db"
            // does not match; with no matching pair the result is an empty string.
            string returnValue = string.Empty;

            string[] strings = connectionString.Split(@";".ToCharArray());
            foreach (string session in strings)
            {
                string[] items = session.Split(@"=".ToCharArray());

                // do a case-insensitive string comparison
                if (items[0].Equals(key, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // A later matching pair overwrites an earlier one, and only the text between
                    // the first and second equals sign is kept.
                    returnValue = items[1];
                }
            }

            return returnValue;
        }

        /// <summary>
        /// App information for authentication management.
        /// </summary>
        public static string ApplicationInformation { get; set; } = string.Empty;
    }
}
