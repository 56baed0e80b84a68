/*
 * Stores per-user settings, mainly the theme name, as a JSON list of UserPreferenceData records in
 * ThemeSettings.json inside a common application-data folder. UserPreferenceProvider is a lazily
 * created singleton that reads the file once into a static list and then answers lookups for the
 * current user from that cache. A change is applied to the cached record or added as a new one,
 * and the whole list is written back only when something actually changed. Read and write failures
 * are logged rather than thrown, apart from creating a missing file.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Belridor.Gulliver.QuantumResi
{
    [BelridorLogging]
    public class UserPreferenceData
    {
        public string UserName { get; set; }
        public string SelectedTheme { get; set; }
        public bool IsInPlaceFirstMode { get; set; }
        static ILogger<UserPreferenceData> Log => BelridorLogging<UserPreferenceData>.Log;
    }
    [BelridorLogging]
    internal class UserPreferenceProvider
    {
        private UserPreferenceProvider()
        {
            themeSettingsFilePath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData, themeSettingsFileName);

        }

        static UserPreferenceProvider instance = null;
        static readonly object lockvariable = new object();
        public static UserPreferenceProvider Instance
        {
            get
            {
                // This is double-checked locking: the outer test skips the lock once the instance
                // exists, and the inner test stops two threads that both saw null from each
                // building an instance.
                if (instance == null)
                {
                    lock (lockvariable)
                    {
                        if (instance == null)
                        {
                            instance = new UserPreferenceProvider();
                        }
                    }
                }
                return instance;
            }
        }

        internal List<UserPreferenceData> UserPreferenceDataList
        {
            get
            {
                // The list is loaded on first access only; later calls return the same list, so
                // changes other processes make to the file afterwards are not seen.
                if (userPreferenceDataList is null)
                {
                    userPreferenceDataList = FetchAllUserPreferenceSettings();
                }

                return userPreferenceDataList;
            }
        }

        private List<UserPreferenceData> FetchAllUserPreferenceSettings()
        {
            // The field is set to an empty list before parsing, so a missing, unreadable or
            // malformed file leaves an empty cache rather than null.
            userPreferenceDataList = new List<UserPreferenceData>();

            if (File.Exists(themeSettingsFilePath))
            {
                try
                {

                    // AddRange runs only after the whole file has parsed, so a parse error adds no
                    // partial entries.
                    userPreferenceDataList.AddRange(JsonConvert.DeserializeObject<List<UserPreferenceData>>(File.ReadAllText(themeSettingsFilePath)));

                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
            }
            return userPreferenceDataList;
        }

        /// <summary>
        /// Because this is static, the cache is shared across the process even though the file path
        /// is an instance field.
        /// </summary>
        private static List<UserPreferenceData> userPreferenceDataList = null;

        private const string themeSettingsFileName = "ThemeSettings.json";
        private readonly string themeSettingsFilePath;

        static ILogger<UserPreferenceProvider> Log => BelridorLogging<UserPreferenceProvider>.Log;

        public void SetThemeSettingForCurrentUser(string selectedTheme)
        {
            UserPreferenceData userPreferencesData = GetUserPreferenceDataForUser();
            bool shouldWriteUserPreferenceData = false;
            if(userPreferencesData != null)
            {
                // The comparison ignores case, so a stored "darkblack" and a new "DarkBlack" count
                // as equal and nothing is written.
                if(!string.Equals(userPreferencesData.SelectedTheme, selectedTheme, StringComparison.OrdinalIgnoreCase))
                {
                    userPreferencesData.SelectedTheme = selectedTheme;
                    shouldWriteUserPreferenceData = true;
                }
            }
            else
            {
                // A user with no record gets a new one with only the name and theme set. It is
                // added through the property, so the cache is already loaded.
                UserPreferenceData themeSettings = new UserPreferenceData()
                {
                    UserName = UserManager.Instance.GetCurrentUser().Username,
                    SelectedTheme = selectedTheme
                };
                UserPreferenceDataList.Add(themeSettings);
                shouldWriteUserPreferenceData = true;
            }
            if (shouldWriteUserPreferenceData == true)
            {
                WriteUserPreferenceSettings();
            }
        }

        internal UserPreferenceData GetUserPreferenceDataForUser()
        {
            // Names are matched ordinally and case-sensitively; if duplicates exist, the first
            // record wins.
            return UserPreferenceDataList.FirstOrDefault((themeSettingsData) => themeSettingsData.UserName == UserManager.Instance.GetCurrentUser().Username);
        }

        internal void WriteUserPreferenceSettings()
        {
            if (!File.Exists(themeSettingsFilePath))
            {
                // The empty using statement disposes the new file's handle at once so that
                // WriteAllText can open the file.
                using(File.Create(themeSettingsFilePath)) ;
            }
            // This serializes the static field directly; the caller in this file has already
            // loaded it through GetUserPreferenceDataForUser. WriteAllText then replaces the whole
            // file.
            string jsonData = JsonConvert.SerializeObject(userPreferenceDataList);
            try
            {
                File.WriteAllText(themeSettingsFilePath, jsonData);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occured while writing the data in theme setting file");
            }
        }
    }
}
