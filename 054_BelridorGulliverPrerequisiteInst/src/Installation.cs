/*
 * Holds one installable item read from the embedded JSON and carries out both its check and its
 * install. IsInstalled works out the status once per instance and caches it in installStatus. It
 * first applies an OS-version gate, then either compares certificate files with a store or walks
 * InstallConditions, whose registry tests live in InstallCondition. The installer calls
 * IsInstalled before choosing one of three install paths: BeginSoftwareInstallation copies the
 * package to the temp folder and runs it through cmd.exe, InstallCertificate adds matching
 * certificate files to a store, and AddRegistryEntry writes the value described by the first
 * condition. The temp path set during a software install is read later by the installer's Dispose,
 * which deletes the copy.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    [BelridorLogging]
    public class Installation
    {
        #region Information from Json file

        /// <summary>
        /// Used only in log and exception messages.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// When set, a machine whose Environment.OSVersion.Version is lower reports NotRequired.
        /// For example, 10.0.22000 here on a 10.0.19045 machine skips the item; a null value
        /// disables the gate.
        /// </summary>
        public Version WindowsOSVersion { get; set; }

        /// <summary>
        /// Folder under the application base directory. For software it is combined with Command;
        /// for certificates it is searched recursively.
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// File name of the installer executable, also used as the name of its copy in the temp
        /// folder.
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// For software, text appended after the quoted installer path on the command line. For
        /// certificates, the pipe-separated store and pattern string parsed by
        /// CertificateParameter.
        /// </summary>
        public string Parameter { get; set; }

        #endregion Information from Json file

        /// <summary>
        /// Re-evaluated only while NotInstalled, so once Installed or NotRequired is reached, later
        /// calls return it without touching the registry or the certificate store.
        /// </summary>
        private PrerequisiteInstallStatus installStatus = PrerequisiteInstallStatus.NotInstalled;

        /// <summary>
        /// Splits the parts of Parameter and RegistryValue strings.
        /// </summary>
        public const char ParameterSeparator = '|';

        /// <summary>
        /// Milliseconds (10 seconds) waited for the cmd.exe process before execution moves on.
        /// </summary>
        private const int InstallationTimeout = 10000;

        /// <summary>
        /// Splits the values of a MultiString entry written by AddRegistryEntry.
        /// </summary>
        public const char ValueSeparator = ',';

        /// <summary>
        /// Physical sector size in bytes at or below which the LocalDB registry condition reports
        /// NotRequired.
        /// </summary>
        private const ulong SQLServerSupportedSectorSize = 4096;

        private static ILogger<Installation> Log => BelridorLogging<Installation>.Log;

        /// <summary>
        /// Set only by BeginSoftwareInstallation and excluded from JSON, so it never comes from the
        /// file.
        /// </summary>
        [JsonIgnore]
        public string InstallationFilePath { get; set; }

        #region Public IReadOnlyCollection<InstallCondition>

        /// <summary>
        /// Read in order by IsInstalled; AddRegistryEntry uses only the first element.
        /// </summary>
        public IReadOnlyCollection<InstallCondition> InstallConditions { get; set; }

        #endregion Public IReadOnlyCollection<InstallCondition>

        #region IsInstalled

        /// <summary>
        /// Checks if given prerequisite is installed on the machine.
        /// </summary>
        /// <param name="prerequisiteType">To check if given prerequisite is installed.</param>
        /// <returns>
        /// Installed if installed,
        /// NotInstalled if not installed,
        /// NotRequired when it is not needed on this machine.
        /// </returns>
        internal PrerequisiteInstallStatus IsInstalled(PrerequisiteType prerequisiteType)
        {
            // A check that ends NotInstalled leaves the cache as it was, so the next call repeats
            // the full check.
            if (installStatus == PrerequisiteInstallStatus.NotInstalled)
            {
                if (WindowsOSVersion != null && Environment.OSVersion.Version < WindowsOSVersion)
                {
                    installStatus = PrerequisiteInstallStatus.NotRequired;
                    return installStatus;
                }
                switch (prerequisiteType)
                {
                    case PrerequisiteType.Certificate:
                        // Sets installStatus only when every certificate file is found; otherwise
                        // the status stays NotInstalled.
                        IsCertificateInstalled();
                        break;
                    case PrerequisiteType.Registry:
                    case PrerequisiteType.Software:
                        // With no conditions the status stays NotInstalled.
                        if (InstallConditions != null)
                        {
                            foreach (var condition in InstallConditions)
                            {
                                // The LocalDB result is stored without leaving the loop, so a
                                // later matching condition can still turn it into Installed, while
                                // a later non-matching one leaves it as set.
                                if (condition.ConditionType == InstallationConditionType.LocalDBRegistry)
                                {
                                    installStatus = CheckIfLocalDBRegistryNeeded(condition);
                                }
                                else if (condition.IsMatched())
                                {
                                    // The first matching ordinary condition is enough, and the
                                    // loop stops there.
                                    installStatus = PrerequisiteInstallStatus.Installed;
                                    break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return installStatus;
        }

        #endregion IsInstalled

        #region Perform Installation

        /// <summary>
        /// Runs the package's installer through a hidden cmd.exe. It throws
        /// PrerequisiteInstallationException when the source file is missing or when anything
        /// arrives on standard error during the wait.
        /// </summary>
        internal void BeginSoftwareInstallation()
        {
            Log.LogInformation("Prerequisite: {PrerequisiteName} installation has started.", Name);
            // For example, base directory C:\App\, RelativePath Packages and Command setup.exe
            // give C:\App\Packages\setup.exe.
            var sourceFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RelativePath, Command);
            if (File.Exists(sourceFilePath))
            {
                // The installer runs from the temp folder, replacing any earlier copy with the
                // same name. The path is kept so Dispose can delete the copy.
                InstallationFilePath = Path.Combine(Path.GetTempPath(), Command);
                FileManager.Copy(sourceFilePath, InstallationFilePath, overwrite: true);
                using (var process = new Process())
                {
                    var errors = new StringBuilder();

                    // Collects every non-empty stderr line, joined with no separator; the
                    // collected text decides failure after the wait.
                    System.Diagnostics.DataReceivedEventHandler handler = (sender, args) =>
                    {
                        if (!string.IsNullOrEmpty(args.Data))
                        {
                            errors.Append(args.Data);
                        }
                    };

                    // cmd.exe is started without arguments and receives the command on its
                    // redirected standard input, so the installer runs under that shell.
                    process.StartInfo.FileName = "cmd.exe";
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.RedirectStandardError = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.CreateNoWindow = true;
                    process.EnableRaisingEvents = true;
                    process.ErrorDataReceived += handler;
                    process.Start();
                    // Asynchronous stderr reading can only begin after Start, and it feeds the
                    // handler above.
                    process.BeginErrorReadLine();
                    // The path is quoted so spaces in the temp folder stay intact; Parameter is
                    // passed exactly as written.
                    string InstallationString = "\"" + InstallationFilePath + "\" " + Parameter;
                    Log.LogInformation("Installation of {CommandString} has started.", InstallationString);
                    process.StandardInput.WriteLine(InstallationString);
                    // Wait for exit for InstallationTimeout milliseconds, otherwise return.
                    // To continue with installation do not use WaitForExit()
                    process.WaitForExit(InstallationTimeout/*ms*/);
                    // The handler is detached before Close so later lines are not added to errors
                    // while it is inspected.
                    process.ErrorDataReceived -= handler;
                    process.Close();
                    // Any stderr output counts as failure; the exit code is not consulted.
                    if (errors.Length > 0)
                    {
                        throw new PrerequisiteInstallationException($"Installation of {Name} has failed with error: {errors}");
                    }
                }
                return;
            }
            // Reached only when the package file is absent from the application folder.
            throw new PrerequisiteInstallationException("Prerequisite package file doesn't exist at " + sourceFilePath);
        }

        /// <summary>
        /// Opens the configured store for writing and adds every file under RelativePath, in all
        /// subfolders, that matches any of the configured patterns.
        /// </summary>
        internal void InstallCertificate()
        {
            var certParameter = new CertificateParameter(Parameter);
            using var cerStore = new X509Store(certParameter.StoreName, certParameter.StoreLocation);
            cerStore.Open(OpenFlags.ReadWrite);
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RelativePath);
            // Results are concatenated pattern by pattern, so a file matching two patterns appears
            // twice in the sequence.
            var certFiles = certParameter.FileExtensions.SelectMany(searchPattern => Directory.GetFiles(from, searchPattern, SearchOption.AllDirectories), (searchPattern, file) => file);
            foreach (var certFile in certFiles)
            {
                Log.LogInformation("Installing Certificate: {CertFile}", certFile);
                cerStore.Add(X509CertificateLoader.LoadCertificateFromFile(certFile));
                Log.LogInformation("Installed Certificate: {CertFile}", certFile);
            }
            cerStore.Close();
        }

        /// <summary>
        /// Creates the key if needed and writes the single value described by the first install
        /// condition. The same RegistryPath, TargetRegistry and RegistryValue drive the check in
        /// InstallCondition.IsMatched, so after this write that check can succeed.
        /// </summary>
        internal void AddRegistryEntry()
        {
            var registryData = InstallConditions.First().GetRegistryData();
            // CreateSubKey opens the key writable and creates any missing path segments.
            using var rootKey = registryData.Root.GetRegistryRootKey(InstallConditions.First().TargetRegistry).CreateSubKey(registryData.SubKeyPath, true);
            var requiredParams = new RegistrySubKeyParameter(InstallConditions.First().RegistryValue);
            Log.LogInformation("Registry: {RegistryKey}.{ValueName} - updating.", rootKey.Name, requiredParams.ValueName);
            // Kinds other than these four write nothing, though the updating line above has
            // already been logged.
            switch (requiredParams.ValueKind)
            {
                case RegistryValueKind.MultiString:
                    {
                        // For example, Value "a,b" merged with current ["b","c"] gives
                        // ["b","c","a"]: existing entries keep their order, new ones are appended
                        // and duplicates are dropped.
                        IEnumerable<string> valueToBeAdded = new List<string>(requiredParams.Value.Split(ValueSeparator));
                        List<string> currentValues = new();
                        if (rootKey.GetValueNames().Contains(requiredParams.ValueName))
                        {
                            // An existing value is read as a string array; a null value
                            // contributes nothing.
                            currentValues.AddRange((string[])rootKey.GetValue(requiredParams.ValueName) ?? Array.Empty<string>());
                        }
                        var result = currentValues.Union(valueToBeAdded);
                        rootKey.SetValue(requiredParams.ValueName, result.ToArray());
                        Log.LogInformation("Registry: {RegistryKey}.{ValueName} - Old Value: {OldValues} updated with values: {NewValues}", rootKey.Name, requiredParams.ValueName, string.Join(",", currentValues), string.Join(",", result));
                        break;
                    }
                case RegistryValueKind.DWord:
                    {
                        // The text is parsed, so "1" becomes 1, and an int makes SetValue store a
                        // DWORD.
                        int value = Convert.ToInt32(requiredParams.Value);
                        rootKey.SetValue(requiredParams.ValueName, value);
                        Log.LogInformation("Registry: {RegistryKey}.{ValueName} - updated with value: {Value}", rootKey.Name, requiredParams.ValueName, value);
                        break;
                    }
                case RegistryValueKind.String:
                    {
                        rootKey.SetValue(requiredParams.ValueName, requiredParams.Value);
                        Log.LogInformation("Registry: {RegistryKey}.{ValueName} - updated with value: {Value}", rootKey.Name, requiredParams.ValueName, requiredParams.Value);
                        break;
                    }
                case RegistryValueKind.QWord:
                    {
                        // A long makes SetValue store a QWORD.
                        var value = Convert.ToInt64(requiredParams.Value);
                        rootKey.SetValue(requiredParams.ValueName, value);
                        Log.LogInformation("Registry: {RegistryKey}.{ValueName} - updated with values: {Value}", rootKey.Name, requiredParams.ValueName, value);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns NotRequired unless the first physical disk's sector size exceeds 4096 bytes.
        /// Only then does the condition's own registry check decide between Installed and
        /// NotInstalled.
        /// </summary>
        private PrerequisiteInstallStatus CheckIfLocalDBRegistryNeeded(InstallCondition installCondition)
        {
            var status = PrerequisiteInstallStatus.NotRequired;
            ulong? physicalSectorSize = null;
            try
            {
                //Check if software can be installed
                //Check sector size
                var scope = new ManagementScope("\\\\.\\ROOT\\Microsoft\\Windows\\Storage");
                // Queries the storage WMI namespace for physical disks.
                var query = new ObjectQuery("SELECT * FROM MSFT_PhysicalDisk");
                using var searcher = new ManagementObjectSearcher(scope, query);
                using var queryCollection = searcher.Get();
                // Only the first disk WMI returns is considered. An empty result throws from
                // First, and that exception is handled below.
                using var item = queryCollection.OfType<ManagementObject>().First();
                physicalSectorSize = Convert.ToUInt64(item["PhysicalSectorSize"]);
            }
            catch (Exception error)
            {
                // Any failure leaves the size null, which leads to NotRequired.
                Log.LogError(error, "LocalDB registry can't be added as there is an error in reading PhysicalSectorSize");
            }

            if (physicalSectorSize.HasValue)
            {
                // For example, 8192 is greater than 4096 and triggers the registry check; 512 or
                // 4096 does not.
                if (physicalSectorSize.Value > SQLServerSupportedSectorSize)
                {
                    Log.LogInformation("Physical Sector size: {PhysicalSectorSize} is greater than supported: {SQLServerSupportedSectorSize}", physicalSectorSize, SQLServerSupportedSectorSize);
                    status = installCondition.IsMatched() ? PrerequisiteInstallStatus.Installed : PrerequisiteInstallStatus.NotInstalled;
                }
                else
                {
                    Log.LogInformation("LocalDB Registry entry is not required as PhysicalSectorSize is {PhysicalSectorSize}", physicalSectorSize);
                }
            }

            return status;
        }

        #endregion Perform Installation

        /// <summary>
        /// Sets installStatus to Installed only when every certificate file under RelativePath has
        /// a certificate with the same subject distinguished name in the configured store. It never
        /// sets NotInstalled or NotRequired.
        /// </summary>
        private void IsCertificateInstalled()
        {
            var certParameter = new CertificateParameter(Parameter);
            using var cerStore = new X509Store(certParameter.StoreName, certParameter.StoreLocation);
            cerStore.Open(OpenFlags.ReadOnly);
            List<string> installedCerts = new();
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RelativePath);
            var certFiles = certParameter.FileExtensions.SelectMany(searchPattern => Directory.GetFiles(from, searchPattern, SearchOption.AllDirectories), (searchPattern, file) => file);
            foreach (var certFile in certFiles)
            {
                var cert = X509CertificateLoader.LoadCertificateFromFile(certFile);
                // Matches on the exact subject distinguished name with validOnly false, so expired
                // or untrusted certificates still count.
                var result = cerStore.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, cert.Subject, false);
                if (result?.Count > 0)
                {
                    installedCerts.Add(certFile);
                }
            }
            // When no files match the patterns, both counts are zero and the status becomes
            // Installed.
            if (installedCerts.Count == certFiles.Count())
            {
                installStatus = PrerequisiteInstallStatus.Installed;
            }
            cerStore.Close();
        }
    }
}
