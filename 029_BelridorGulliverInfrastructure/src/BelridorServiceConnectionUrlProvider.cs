/*
 * Loads service settings from a JSON file in the application data directory into a static
 * key-to-value map on first use. If that file is absent, the embedded production settings are
 * copied there first. Lookups return URLs, URL lists, the proxy flag and whether the production
 * settings are loaded. SaveConfiguration merges new values into the map and writes the whole map
 * back to the same file. SwitchServiceConfig overwrites that file with the other embedded settings
 * and reloads it. Every read or write of the shared map triggers the first load.
 */
namespace Belridor.Gulliver.Infrastructure
{
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Manages the connection configurations for the various services
    /// Uses the file ServicesConfig.json kept at build time in the same directory.
    /// </summary>
    [Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
    public static class BelridorServiceConnectionUrlProvider
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        #region Private Members

        /// <summary>
        /// Name of the local services configuration file
        /// </summary>
        private const string servicesConfigFileName = "ServicesConfig.json";
        /// <summary>
        /// These are names of embedded resources in this assembly, not file paths. The Dev resource
        /// is chosen when switching away from production.
        /// </summary>
        private const string servicesStagingConfigFilePath = "Belridor.Gulliver.Infrastructure.Services.ServicesConfiguration.ServicesConfig.Dev.json";
        private const string servicesProdConfigFilePath = "Belridor.Gulliver.Infrastructure.Services.ServicesConfiguration.ServicesConfig.Prod.json";
        /// <summary>
        /// The value stored under EnvironmentKey is compared with Production to tell which settings
        /// are loaded.
        /// </summary>
        private const string environmentKey = "EnvironmentKey";
        private const string productionEnvironmentKey = "Production";
        /// <summary>
        /// Key of an optional entry whose text is parsed as a boolean.
        /// </summary>
        private const string UseProxyKey = "UseProxy";


        /// <summary>
        /// Map of Service Keys to Connection URLs. Check "ServicesConfig.json", at the same path
        /// as this assembly, to view the details
        /// </summary>
        static Dictionary<string, object> serviceKeyUrlMap;

        /// <summary>
        /// True when the last attempt to read the settings file failed.
        /// </summary>
        static bool serviceKeyUrlMapLoadFailed;

        /// <summary>
        /// Fills the <see cref="serviceKeyUrlMap"/> when it is null before returning.
        /// </summary>
        static Dictionary<string, object> ServiceKeyUrlMap
        {
            get
            {
                // The empty map is assigned before filling, so a failed read leaves an empty map
                // and later calls do not try to load again.
                if (serviceKeyUrlMap == null)
                {
                    serviceKeyUrlMap = new Dictionary<string, object>();
                    FillServiceKeyUrlMap();
                }

                return serviceKeyUrlMap;
            }
        }

        /// <summary>
        ///     Check whether the map contains environment key or not and the environment key has production
        ///     value or not to ascertain whether we are in Prod environment   
        /// </summary>        
        public static bool IsInProductionEnvironment()
        {
            // A missing key, which is also the case after a failed load, gives false, and a value
            // that is not a string fails the cast.
            return (string)ServiceKeyUrlMap.GetValueOrDefault(environmentKey) == productionEnvironmentKey;
        }

        /// <summary>
        /// Returns the URLstring For service. Returns an empty string if the service with the input key does not exist
        /// </summary>
        /// <param name="serviceKey"></param>
        /// <returns></returns>
        public static string GetConnectionString(string serviceKey)
        {
            // A missing key or a null value yields an empty string; any other value is turned into
            // text with ToString.
            return ServiceKeyUrlMap.GetValueOrDefault(serviceKey)?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Returns the flag whether use proxy settings which containes set to true or false for credentials from config file
        /// ex: "UseProxy": "false" or "True"
        /// </summary>        
        public static bool ShouldUseProxySettings()
        {
            // The value's ToString is what gets parsed, so both the JSON text "false" and a JSON
            // boolean true work. bool.TryParse ignores case, so "True" and "true" give the same
            // result.
            string use_proxy_str = ServiceKeyUrlMap.ContainsKey(UseProxyKey) ? ServiceKeyUrlMap[UseProxyKey].ToString() : null;
            if (!string.IsNullOrWhiteSpace(use_proxy_str) && bool.TryParse(use_proxy_str, out bool use_proxy))
            {
                return use_proxy;

            }
            // Missing, blank or unparseable values all mean false.
            return false;
        }

        /// <summary>
        /// Returns list of url string for service.
        /// Returns empty list when the service not found in Map
        /// </summary>
        /// <param name="serviceKey"></param>
        public static IList<string> GetConnectionStringList(string serviceKey)
        {
            var value = ServiceKeyUrlMap.GetValueOrDefault(serviceKey);
            // Newtonsoft reads JSON arrays into an object dictionary as JArray, which is converted
            // to strings here. A plain string value, as written by SaveConfiguration, is neither
            // JArray nor IList<string>, so it yields an empty list, as does a missing key.
            return value is JArray array
                ? array.ToObject<IList<string>>() ?? [] :
                value as IList<string> ?? [];
        }

        /// <summary>
        /// Updates the local JSON configuration file with new service URLs and timeout values.
        /// </summary>
        /// <param name="configUpdates">
        /// A dictionary containing updated service configuration keys and their corresponding new values.
        /// </param>
        public static bool SaveConfiguration(Dictionary<string, string> configUpdates)
        {
            try
            {
                // Same app-data path the map was loaded from.
                string configFilePath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, servicesConfigFileName);

                // A failed load leaves an empty map; try reading again, and do not write over the
                // file while it still cannot be read.
                _ = ServiceKeyUrlMap;
                if (serviceKeyUrlMapLoadFailed)
                    FillServiceKeyUrlMap();
                if (serviceKeyUrlMapLoadFailed)
                    throw new InvalidOperationException("Service configuration could not be loaded.");

                // Update the values in the dictionary
                foreach (var update in configUpdates)
                {
                    // Reading ServiceKeyUrlMap here loads the file first if needed, so keys not in
                    // configUpdates survive the rewrite. Values go in as strings, so numbers and
                    // booleans are written back as JSON strings.
                    if (ServiceKeyUrlMap.ContainsKey(update.Key))
                        ServiceKeyUrlMap[update.Key] = update.Value;
                    else
                        ServiceKeyUrlMap.Add(update.Key, update.Value);
                }

                var updatedJson = JsonConvert.SerializeObject(ServiceKeyUrlMap, Formatting.Indented);

                // Overwrites the whole file with the merged map. If this throws, the method
                // returns false, but the in-memory changes made above remain.
                File.WriteAllText(configFilePath, updatedJson);

                Log.LogInformation("Configuration updated successfully. Updated keys: {UpdatedKeys}", string.Join(", ", configUpdates.Keys));

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a null configUpdates, is logged and reported as false.
                Log.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// This method switches the local services configuration file between staging and 
        /// production configurations
        /// </summary>
        public static void SwitchServiceConfig()
        {
            Log.LogInformation("BelridorServiceConnectionUrlProvider - Switch Config Requested");

            // Picks the opposite set: production settings switch to the Dev resource, anything
            // else switches to Prod. Calling this before any lookup loads the map first.
            string newConfigPath = IsInProductionEnvironment()
                ? servicesStagingConfigFilePath
                : servicesProdConfigFilePath;

            // The copy must finish before the re-read. A failed copy is only logged, so the old
            // file is read again. Read errors are not caught here and reach the caller.
            var configPath = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, servicesConfigFileName);

            //Copy to local directory
            CopyConfigFile(newConfigPath, configPath);

            //Re-read file and fill map
            ReadConfigFile(new FileInfo(configPath));

            // Logs the resource name that was chosen, not the file that was written.
            Log.LogInformation("BelridorServiceConnectionUrlProvider - Switched to {NewConfigPath}", newConfigPath);

        }

        /// <summary>
        /// Fills the map .. {"ServiceKey" : "URL"..}) from
        /// ServicesConfig.json 
        /// </summary>
        static void FillServiceKeyUrlMap()
        {
            Log.LogInformation("BelridorServiceConnectionUrlProvider - FillServiceKeyUrlMap");

            //Read config from appdata directory if exists
            FileInfo configFileInfo = new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, servicesConfigFileName));

            // Only a missing file is replaced. An existing file, including one written by
            // SaveConfiguration or SwitchServiceConfig, is kept as it is.
            if (!configFileInfo.Exists)
            {
                Log.LogInformation("ServicesConfig.json not found in bin directory. Copying it from infrastructure.");

                //Copy the embedded production config file to the appdata directory
                CopyConfigFile(servicesProdConfigFilePath, configFileInfo.FullName);

            }
            else
            {
                Log.LogInformation("ServicesConfig.json found in bin directory. Using existing config.");
            }

            // Read or parse errors are logged, which leaves the empty map set by the getter.
            try
            {
                Log.LogInformation("BelridorServiceConnectionUrlProvider - Reading config file");
                ReadConfigFile(configFileInfo);
            }
            catch (Exception ex)
            {
                serviceKeyUrlMapLoadFailed = true;
                Log.LogError(ex, "BelridorServiceConnectionUrlProvider - Exception filling map");
            }
        }

        /// <summary>
        /// Replaces the map reference with a freshly parsed dictionary instead of updating entries,
        /// so values added only in memory are dropped.
        /// </summary>
        private static void ReadConfigFile(FileInfo configFileInfo)
        {
            // Reads the Json file and fills the map.
            using var file = new StreamReader((configFileInfo.FullName));
            string jsonContent = file.ReadToEnd();
            // Logs the whole file content at information level.
            Log.LogInformation("$ Json object: {Json}", jsonContent);

            // JSON strings come back as string, arrays as JArray, and numbers or booleans as boxed
            // values. A file containing JSON null leaves the field null, so the next access to
            // ServiceKeyUrlMap loads again.
            serviceKeyUrlMap = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonContent);
            serviceKeyUrlMapLoadFailed = false;
        }

        /// <summary>
        /// Copies the embedded config resource of the infrastructure assembly
        /// to the destination file
        /// </summary>
        /// <param name="sourceFullPath">infrastructure configuration resource name</param>
        private static void CopyConfigFile(string sourceFullPath, string destinationFullPath)
        {
            try
            {
                // Looks the name up among this assembly's embedded resources. An unknown name
                // gives null, and nothing is written without any error being raised.
                using var file = Assembly.GetExecutingAssembly().GetManifestResourceStream(sourceFullPath);
                if (file != null)
                {
                    using FileStream writeStream = new FileStream(destinationFullPath, FileMode.Create);
                    // Copies byte by byte for the resource's length; FileMode.Create truncates any
                    // existing file first.
                    for (int i = 0; i < file.Length; i++)
                    {
                        writeStream.WriteByte((byte)file.ReadByte());
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers cannot tell whether the file was
                // written.
                Log.LogError(ex);
            }
        }

        #endregion
    }
}
