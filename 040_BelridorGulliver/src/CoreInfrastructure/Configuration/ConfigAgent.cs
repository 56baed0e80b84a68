/*
 * Locates a settings XML file by checking a shared, ordered list of candidate locations, loads it,
 * and writes edited copies back. ConfigurationFile, ConfigFilePath and ConfigFileStatus load
 * lazily on first read through LoadConfigurationFile. That method runs the search, records whether
 * the file is read-only and parses it, throwing InvalidConfigurationLocationException,
 * EnvironmentVariableNotFoundException or NotWellFormedConfigurationException when a step fails.
 * The search order, the last path found and the read-only flag are static and shared by every
 * instance, while each instance keeps its own document and path. Editors change the loaded
 * document in memory, then call ReplaceConfigFileWithNewXmlDocument to save it.
 */
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    public class ConfigAgent
    {
        private XmlDocument configurationFile;
        /// <summary>
        /// Static, so it reflects the file most recently loaded by any instance.
        /// </summary>
        private static bool isFileReadOnly;
        private ConfigFileStatus configFileStatus;

        /// <summary>
        /// This is a list of search locations in the order they will be checked when searching for the Multiple Instance configuration file
        /// </summary>
        private static List<ConfigFileSearchLocation> configSearchOrder;
        /// <summary>
        /// The last path where a file was found; later searches that find nothing fall back to it.
        /// </summary>
        private static string defaultConfigPath;
        private string configFilePath = string.Empty;

        static ConfigAgent()
        {
            // Default order; the first location whose candidate file exists wins.
            configSearchOrder = new List<ConfigFileSearchLocation>();
            defaultConfigPath = string.Empty;

            configSearchOrder.Add(ConfigFileSearchLocation.ApplicationDomainForConversion);
            configSearchOrder.Add(ConfigFileSearchLocation.Exe);
            configSearchOrder.Add(ConfigFileSearchLocation.ApplicationData);
            configSearchOrder.Add(ConfigFileSearchLocation.CurrentDirectory);
            configSearchOrder.Add(ConfigFileSearchLocation.EnvironmentVariable);
            configSearchOrder.Add(ConfigFileSearchLocation.ApplicationDomainForAsBuilt);
        }

        /// <summary>
        /// This is a handle to the inUse configuration file.
        /// </summary>
        public XmlDocument ConfigurationFile
        {
            get
            {
                // The first read triggers a load that can throw one of the configuration
                // exceptions.
                if (configurationFile == null)
                {
                    LoadConfigurationFile();
                }

                return configurationFile;
            }
        }

        public static string LocationEnvironmentVariableName
        {
            get
            {
                return "GulliverConfigurationLocation";
            }
        }

        public static string MultipleInstanceConfigurationFileName
        {
            get
            {
                return "Belridor.Gulliver.Core.Configuration.dll.config";
            }
        }

        public static bool IsFileReadOnly
        {
            get
            {
                return isFileReadOnly;
            }
        }

        public string ConfigFilePath
        {
            get
            {
                // An empty path means nothing is loaded yet, so this read can throw just like
                // ConfigurationFile.
                if (configFilePath == string.Empty)
                {
                    LoadConfigurationFile();
                }

                return configFilePath;
            }
        }

        public ConfigFileStatus ConfigFileStatus
        {
            get
            {
                // Only an unknown status triggers a load; a status set by an earlier load is
                // returned as is.
                if (configFileStatus == ConfigFileStatus.unknown)
                {
                    LoadConfigurationFile();
                }

                return configFileStatus;
            }
        }

        public void Reset()
        {
            // The status is not cleared, so after Reset the next ConfigurationFile or
            // ConfigFilePath read reloads, while ConfigFileStatus keeps its previous value.
            configurationFile = null;
            configFilePath = string.Empty;
        }

        /// <summary>
        /// This static method will search the configured locations for the configuration file and return its status and path.
        /// </summary>
        /// <seealso cref="Belridor.Gulliver.CoreInfrastructure.Configuration.ConfigFileStatus"/>
        public static ConfigFileStatus GetConfigFilePath(out string path)
        {
            // The candidate is not cleared between locations, so a location that sets nothing
            // leaves the previous candidate to be checked again.
            string configFilePathLocation = string.Empty;

            path = string.Empty;
            ConfigFileStatus configFileStatus = ConfigFileStatus.fileNotFound;

            foreach (ConfigFileSearchLocation configSearchLocation in configSearchOrder)
            {
                switch (configSearchLocation)
                {
                    case ConfigFileSearchLocation.ApplicationDomainForConversion:
                        // Reads the location stored as AppDomain data, but only in a non-default
                        // domain named CSharpConversionAppdomain.
                        if (AppDomain.CurrentDomain.IsDefaultAppDomain() == false
                            && AppDomain.CurrentDomain.FriendlyName == "CSharpConversionAppdomain")
                        {
                            configFilePathLocation = (string)AppDomain.CurrentDomain.GetData("GulliverConfigurationLocation");
                        }

                        break;

                    case ConfigFileSearchLocation.Exe:
                        // When an entry assembly is known, the candidate is the application folder
                        // plus the fixed file name.
                        if (GulliverCoreConfiguration.Instance.GetEntryAssembly() != null)
                        {
                            configFilePathLocation = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, MultipleInstanceConfigurationFileName);
                        }

                        break;

                    case ConfigFileSearchLocation.CurrentDirectory:
                        configFilePathLocation = Path.Combine(Environment.CurrentDirectory, MultipleInstanceConfigurationFileName);
                        break;
                    case ConfigFileSearchLocation.EnvironmentVariable:
                        // The reader tries user scope before machine scope.
                        configFilePathLocation = ReadConfigLocationFromEnvironmentVariable();

                        if (string.IsNullOrEmpty(configFilePathLocation))
                        {
                            // Recorded, not returned: a later location that finds a file still
                            // sets fileOK.
                            configFileStatus = ConfigFileStatus.environmentalVariableDoesNotExist;
                        }

                        break;

                    case ConfigFileSearchLocation.ApplicationData:
                        if (GulliverCoreConfiguration.Instance.GetEntryAssembly() != null)
                        {
                            // Packaged apps use AppDataDirectory; others use
                            // ApplicationFolderPathWRTCommonApplicationData.
                            configFilePathLocation = Path.Combine(CoreInfrastructureUtilities.IsRunningAsWindowsPackage ? GulliverCoreConfiguration.Instance.AppDataDirectory : GulliverCoreConfiguration.Instance.ApplicationFolderPathWRTCommonApplicationData, MultipleInstanceConfigurationFileName);
                        }

                        break;

                    case ConfigFileSearchLocation.ApplicationDomainForAsBuilt:
                        // Uses the same AppDomain data key as the conversion case, for any
                        // non-default domain.
                        if (AppDomain.CurrentDomain.IsDefaultAppDomain() == false)
                        {
                            configFilePathLocation = (string)AppDomain.CurrentDomain.GetData("GulliverConfigurationLocation");
                        }

                        break;
                }

                if (string.IsNullOrEmpty(configFilePathLocation) == false)
                {
                    // A candidate counts only if the file exists; the first hit is remembered in
                    // defaultConfigPath and ends the search.
                    if (File.Exists(configFilePathLocation))
                    {
                        configFileStatus = ConfigFileStatus.fileOK;
                        defaultConfigPath = configFilePathLocation;
                        break;
                    }
                }
            }

            if (configFileStatus == ConfigFileStatus.fileOK)
            {
                path = configFilePathLocation;
            }
            else if (!string.IsNullOrWhiteSpace(defaultConfigPath) && File.Exists(defaultConfigPath))
            {
                path = defaultConfigPath;
                configFileStatus = ConfigFileStatus.fileOK;
            }

            // If no search has ever found a file, path is empty and the status is fileNotFound, or
            // environmentalVariableDoesNotExist when the variable location was searched and was
            // empty.
            return configFileStatus;
        }

        /// <summary>
        /// This static method will allow the setup of the search order to locate the Multiple Instance configuration file.
        /// IMPORTANT NOTE:  This method will clear all settings
        /// </summary>
        /// <param name="orderedSearchLocations">
        /// This is an IEnumerable of search location.  Useful if you know explicitly where the Multiple Instance configuration file is.
        /// </param>
        /// <seealso cref="ConfigAgent.GetConfigFilePath"/>
        public static void SetConfigFileSearchOrder(IEnumerable<ConfigFileSearchLocation> orderedSearchLocations)
        {
            // Replaces the order for every instance; defaultConfigPath is kept, so an earlier hit
            // can still be returned.
            configSearchOrder.Clear();
            configSearchOrder.AddRange(orderedSearchLocations);
        }

        /// <summary>
        /// Any exception from loading, such as a missing, unreadable or malformed file, makes this
        /// return null instead of throwing.
        /// </summary>
        public static XmlDocument ValidXML(string path)
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(path);
                doc.SelectSingleNode("/configuration/appSettings");
                return doc;
            }
            catch
            {
                return null;
            }
        }

        internal void LoadConfigurationFile()
        {
            configFileStatus = GetConfigFilePath(out configFilePath);

            // The checks run in this order, so a failed search throws before the read-only state
            // or parsing is touched.
            if (ConfigFileStatus.fileNotFound == configFileStatus)
            {
                throw new InvalidConfigurationLocationException(configFilePath);
            }
            else if (ConfigFileStatus.environmentalVariableDoesNotExist == configFileStatus)
            {
                throw new EnvironmentVariableNotFoundException();
            }
            else if (ConfigFileStatus.fileOK == configFileStatus)
            {
                CheckConfigFileReadOnly();
            }

            // Parsing happens only after the search succeeds; a null result becomes
            // NotWellFormedConfigurationException carrying only the file name.
            configurationFile = ValidXML(configFilePath);
            string fileName = Path.GetFileName(configFilePath);
            if (configurationFile == null)
            {
                throw new NotWellFormedConfigurationException(fileName);
            }
        }

        internal void CheckConfigFileReadOnly()
        {
            // Sets the shared static flag from the file's ReadOnly attribute; File.GetAttributes
            // throws if the path does not exist.
            if ((File.GetAttributes(configFilePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                isFileReadOnly = true;
            }
            else
            {
                isFileReadOnly = false;
            }
        }

        internal void ReplaceConfigFileWithNewXmlDocument(XmlDocument newDoc)
        {
            var configurationFilePath = configFilePath;

            // Writes nothing unless the file exists and this agent has loaded a document.
            // configurationFile is not swapped for newDoc, so callers pass the loaded document
            // itself.
            if (File.Exists(configurationFilePath) && configurationFile != null)
            {
                try
                {
                    var settings = new XmlWriterSettings();
                    settings.Indent = true;
                    // Encoding.Unicode writes UTF-16 little-endian with a byte order mark,
                    // whatever encoding the file had before.
                    settings.Encoding = System.Text.Encoding.Unicode;
                    using (XmlWriter writer = XmlWriter.Create(configurationFilePath, settings))
                    {
                        newDoc.WriteTo(writer);
                        writer.Flush();
                        writer.Close();
                    }
                }
                catch (XmlException xmlException)
                {
                    // Only an XmlException is shown to the user; IO errors, such as a read-only
                    // file, propagate to the caller.
                    ShowConfigFileError(xmlException);
                }
            }
        }

        // In a method of its own, so that the write compiles where WinForms is not there (Linux).
        private static void ShowConfigFileError(XmlException xmlException)
        {
            System.Windows.Forms.MessageBox.Show("Encountered an error while trying to write a default value that was missing from this machine's config file." + Environment.NewLine + Environment.NewLine + "Error message: " + xmlException.Message, "Config File Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// This static method will return the value of the configuration location environment variable.
        /// </summary>
        public static string ReadConfigLocationFromEnvironmentVariable()
        {
            String variableValue = String.Empty;

            // Machine scope is read only when the user value is null or empty; the result is null
            // when neither scope sets the variable.
            variableValue = Environment.GetEnvironmentVariable(LocationEnvironmentVariableName, EnvironmentVariableTarget.User);

            if (string.IsNullOrEmpty(variableValue))
            {
                variableValue = Environment.GetEnvironmentVariable(LocationEnvironmentVariableName, EnvironmentVariableTarget.Machine);
            }

            return variableValue;
        }

        /// <summary>
        /// This static method will set the value of the configuration location environment variable.
        /// </summary>
        public static void SetConfigLocationFromEnvironmentVariable(string configLocation)
        {
            // Updates whichever scope already defines the variable, preferring user scope, and
            // otherwise creates it at user scope. Because the reader uses the same scopes, the
            // next search sees the new value without restarting the process.
            if (Environment.GetEnvironmentVariables(EnvironmentVariableTarget.User).Contains(LocationEnvironmentVariableName))
            {
                Environment.SetEnvironmentVariable(LocationEnvironmentVariableName, configLocation, EnvironmentVariableTarget.User);
            }
            else if (Environment.GetEnvironmentVariables(EnvironmentVariableTarget.Machine).Contains(LocationEnvironmentVariableName))
            {
                Environment.SetEnvironmentVariable(LocationEnvironmentVariableName, configLocation, EnvironmentVariableTarget.Machine);
            }
            else
            {
                Environment.SetEnvironmentVariable(LocationEnvironmentVariableName, configLocation, EnvironmentVariableTarget.User);
            }
        }
    }
}
