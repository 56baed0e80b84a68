/*
 * Holds the interface languages for the configured product and the chosen one, in a singleton that
 * raises PropertyChanged. The list is loaded once from the reference database, optionally headed
 * by an Auto entry matched to the OS language. The selection is resolved from the stored
 * preference. Setting a new selection saves it, and if the culture actually changes, the
 * application shuts down with exit code 2.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.QuantumResi
{
    #region CustomCultureInfo Manager
    [BelridorLogging]
    public class CustomCultureInfoManager : Singleton<CustomCultureInfoManager>, INotifyPropertyChanged
    {
        #region Member Variables
        private List<CustomCultureInfo> supportedUILanguages;
        private CustomCultureInfo selectedCustomCultureInfo;
        #endregion
        #region Constructors
        CustomCultureInfoManager() { }
        #endregion

        #region Custom Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        private static ILogger<CustomCultureInfoManager> Log
        {
            get { return BelridorLogging<CustomCultureInfoManager>.Log; }
        }

        #region Public Properties

        public List<CustomCultureInfo> SupportedUILanguages
        {
            get
            {
                // The field is assigned before any row is read, so the reads of
                // SupportedUILanguages inside AddAutoOption return this list in progress instead
                // of loading it again.
                if (supportedUILanguages == null)
                {
                    supportedUILanguages = new List<CustomCultureInfo>();
                    using (IDBProvider objDbProvider = DataAccessManager.NewReferenceInfoProvider("sel_SupportedLanguagesByProductType", true))
                    {
                        objDbProvider.Add("@InputProductInfoId", (int)GulliverConfiguration.Instance.ProductType);
                        var objDataReader = objDbProvider.ExecuteReader();

                        while (objDataReader.Read())
                        {
                            var id = objDataReader.GetInt32("ID");
                            var displayNameStringKey = objDataReader.GetI18NStringKey("DescriptionStringKey", "DescriptionID");
                            // Rows with a null ID or an unreadable string key are skipped; a
                            // culture name that is not recognized would throw from the CultureInfo
                            // constructor.
                            if (id.HasValue && displayNameStringKey != null)
                            {
                                supportedUILanguages.Add(new CustomCultureInfo(id.Value, new System.Globalization.CultureInfo(objDataReader.GetString("Name")), displayNameStringKey));
                            }
                        }

                        AddAutoOption();
                    }
                }
                return supportedUILanguages;
            }
        }

        private void AddAutoOption()
        {
            // Products for which IsQuantumResiOrRadioRa3 is true get no Auto entry, so their list
            // holds database rows only.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // Get the OS language
                var oSCultureInfo = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InstalledUICulture.Clone();
                // Matching tries the full name, then the two-letter language, then the first row.
                // With OS fr-CA and rows en-US and fr-FR, fr-FR is chosen; with OS ja-JP, en-US is
                // chosen. First() throws on an empty list, so at least one row is required.
                Log.LogInformation("The OS language is: {OSCultureInfo}", oSCultureInfo.Name);

                // If the OS language exists in the supported set use it, otherwise use the first item in the supported set.
                var autoCultureInfo = (
                        SupportedUILanguages.FirstOrDefault(customCultureInfo => customCultureInfo.CultureInfo.Name == oSCultureInfo.Name) ??
                        SupportedUILanguages.FirstOrDefault(customCultureInfo => customCultureInfo.CultureInfo.TwoLetterISOLanguageName == oSCultureInfo.TwoLetterISOLanguageName) ??
                        SupportedUILanguages.First()
                        ).CultureInfo;

                // With ID 0 at index 0, the Auto entry heads the list and matches the preference
                // default of 0 used by SelectedCustomCultureInfo.
                SupportedUILanguages.Insert(0, new CustomCultureInfo(0, autoCultureInfo, I18NStringKey.GeneralAuto));
                Log.LogInformation("The Auto-set language is: {AutoCultureInfo}", autoCultureInfo.Name);
            }
        }

        public CustomCultureInfo SelectedCustomCultureInfo
        {
            get
            {
                if (selectedCustomCultureInfo == null)
                {
                    // A missing preference counts as 0 and picks the Auto entry when there is one.
                    // Otherwise the current culture's exact name is tried, then the first entry;
                    // the result is cached until OnCleanUp.
                    var applicationLanguagePrefValue = (int?)CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ApplicationLanguage, PreferenceTypes.Global) ?? 0;
                    selectedCustomCultureInfo =
                        SupportedUILanguages.FirstOrDefault(customCultureInfo => customCultureInfo.ID == applicationLanguagePrefValue) ??
                        SupportedUILanguages.FirstOrDefault(customCultureInfo => customCultureInfo.CultureInfo.Name == System.Globalization.CultureInfo.CurrentCulture.Name) ??
                        SupportedUILanguages.First();
                }

                return selectedCustomCultureInfo;
            }

            set
            {
                // Compares entries by ID, not culture. The null-conditional lets the first
                // assignment through, but a null value throws on value.ID.
                if (selectedCustomCultureInfo?.ID != value.ID)
                {
                    // Runs before the field is updated because it reads SelectedCustomCultureInfo
                    // to compare the old culture with the new one.
                    SavePreferencesAndRestart(value);
                    selectedCustomCultureInfo = value;
                    RaisePropertyChangedEvent(nameof(SelectedCustomCultureInfo));
                }
            }
        }
        #endregion

        /// <summary>
        /// The preference is written only if it already exists, but the report culture and the
        /// global save happen every time. A restart follows only when the cultures differ:
        /// switching from Auto resolved to en-US to an explicit en-US entry saves the new ID
        /// without restarting.
        /// </summary>
        private void SavePreferencesAndRestart(CustomCultureInfo value)
        {
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.ApplicationLanguage))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.ApplicationLanguage, PreferenceTypes.Global, value.ID);
            }
            ReportUtilities.ReportCultureInfo = value.CultureInfo;
            PreferenceManagerModelView.GetInstance.SaveGlobalPreferences();

            // If the selected language is different then restart the application so some fancy logic to init UI components is not needed.
            if (!SelectedCustomCultureInfo.CultureInfo.Equals(value.CultureInfo))
            {
                I18NManager.CurrentCulture = value.CultureInfo;
                // Application.Current is null-checked, so without a running WPF application the
                // culture is set but nothing shuts down.
                Application.Current?.Shutdown(2);                
            }
        }

        #region Private Events
        private void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Clears both caches so the next read reloads the languages and re-reads the preference,
        /// and drops every PropertyChanged subscriber.
        /// </summary>
        protected override void OnCleanUp()
        {
            selectedCustomCultureInfo = null;
            supportedUILanguages = null;
            PropertyChanged = null;
        }
        #endregion
    }
    #endregion
}
