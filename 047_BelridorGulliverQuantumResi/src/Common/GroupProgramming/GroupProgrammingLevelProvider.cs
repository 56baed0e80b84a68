/*
 * Supplies default group-programming levels from a JSON settings file in the application data
 * directory, loading it on first use and writing the embedded default copy there when the file is
 * missing. The file maps each control type to a map of physical button type to an integer level.
 * TryGetLevel needs both keys and reports InvalidLevel when either is absent.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace Belridor.Gulliver.QuantumResi.Common.GroupProgramming
{
    /// <summary>
    /// <para>Providing a default level when setting group programming</para>
    /// <para>All levels defined in a json in the app data folder as 'GroupProgrammingDefaultLevels' so that customers can customize defaults </para>
    /// <para>Default fallback is the embedded resource containing the defaults shipped by Belridor</para>
    /// </summary>
    [BelridorLogging]
    internal static class GroupProgrammingLevelProvider
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// File name inside the application data directory; the manifest resource name below
        /// identifies the embedded copy that is written there.
        /// </summary>
        private const string defaultLevelsConfigFileName = "GroupProgrammingDefaultLevels.json";
        private const string defaultLevelsConfigFilePath = "Belridor.Gulliver.QuantumResi.Common.GroupProgramming.GroupProgrammingDefaultLevels.json";

        /// <summary>
        /// Filled lazily by DefaultLevelMap; it stays null until the first lookup, and stays null
        /// again if loading fails, so the next access retries the load.
        /// </summary>
        private static Dictionary<ControlType, Dictionary<PhysicalButtonType, int>> defaultLevelMap;

        /// <summary>
        /// Attempts to retrieve a default level for a button group for a specific control type and a specific button type
        /// </summary>
        public static bool TryGetLevel(ControlType controlType, PhysicalButtonType physicalButtonType, out int level)
        {
            // Both keys must exist; a control type that has an entry but lacks this button type
            // still reports false.
            if (DefaultLevelMap.ContainsKey(controlType) && DefaultLevelMap[controlType].ContainsKey(physicalButtonType))
            {
                level = DefaultLevelMap[controlType][physicalButtonType];
                return true;
            }

            level = GroupProgrammerBase.InvalidLevel;

            return false;
        }

        private static Dictionary<ControlType, Dictionary<PhysicalButtonType, int>> DefaultLevelMap
        {
            get
            {
                if (defaultLevelMap == null)
                {
                    PopulateDefaultLevelMap();
                }

                return defaultLevelMap;
            }
        }

        private static void PopulateDefaultLevelMap()
        {
            // The path comes from the core configuration's AppDataDirectory, so that configuration
            // must be in place before the first lookup.
            FileInfo jsonFileInfo = new(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, defaultLevelsConfigFileName));

            // The file is written only when missing, so an existing settings file, including any
            // edits made to it, is read as it stands.
            if (jsonFileInfo.Exists == false)
            {
                Log.LogInformation("{ConfigFileName} not found in bin directory. Copying it now from GroupProgramming folder.", defaultLevelsConfigFileName);
                CopyConfigFile(jsonFileInfo.FullName);
            }

            try
            {
                using var streamReader = new StreamReader(jsonFileInfo.FullName);
                // Newtonsoft converts the JSON object keys into the two enum types; a key it
                // cannot convert makes deserialization throw, which is logged and leaves the map
                // null.
                defaultLevelMap = JsonConvert.DeserializeObject<Dictionary<ControlType, Dictionary<PhysicalButtonType, int>>>(streamReader.ReadToEnd());
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }
        }

        private static void CopyConfigFile(string destinationFullPath)
        {
            try
            {
                using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(defaultLevelsConfigFilePath);
                using var fileStream = new FileStream(destinationFullPath, FileMode.Create);

                // Copies the resource byte by byte, up to the stream's length, into a file that
                // FileMode.Create creates or truncates at the destination.
                for (int i = 0; i < stream.Length; i++)
                {
                    fileStream.WriteByte((byte)stream.ReadByte());
                }
            }
            catch (Exception e)
            {
                // Copy failures are logged and swallowed, so PopulateDefaultLevelMap still goes on
                // to attempt the read afterwards.
                Log.LogError(e);
            }
        }
    }
}
