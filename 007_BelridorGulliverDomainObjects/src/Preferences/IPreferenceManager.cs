/*
 * A single contract for reading, writing, importing, exporting and saving preferences. A
 * preference can be addressed in three ways: a PreferenceInfoType value, a uint preference info
 * id, or a group and name string pair. These keys are usually paired with a PreferenceTypes value,
 * and there are overloads for each form. Values pass in and out as object, so callers cast results
 * and supply values of the matching type. Properties expose whether the global database is
 * available, the switch that lets global settings override project ones, and product-specific
 * overrides keyed by uint. The save, clear and reset members act on whole sets of preferences.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Preferences {
    /// <summary>
    /// Contains the method declarations for the PreferenceManager
    /// class.
    /// </summary>
    public interface IPreferenceManager {
        /// <summary>
        /// Gets a value indicating whether the Global mdb is available in the Preference Location.
        /// </summary>
        /// <value><c>true</c> if [is global database available]; otherwise, <c>false</c>.</value>
        bool IsGlobalDatabaseAvailable { get; }

        /// <summary>
        /// Gets or sets a value indicating whether to override project preference with global settings.
        /// </summary>
        /// <value>
        /// <c>true</c> if [override project preference with global settings]; otherwise, <c>false</c>.
        /// </value>
        bool OverrideProjectPreferenceWithGlobalSettings { get; set; }

        /// <summary>
        /// Gets the product specific overriden preferences.
        /// </summary>
        /// <value>The product preferences with new values.</value>
        Dictionary<uint, object> ProductOverridenPreferenceValues { get; }

        /// <summary>
        /// Generic method to add a preference in the preferenceCollection.
        /// No need for local/global processing
        /// </summary>
        /// <param name="prefObject">The pref object.</param>
        void AddPreference(DomainObjectBase prefObject);

        /// <summary>
        /// Keyed by the raw uint preference info id, the same key that DoesPreferenceExist(uint)
        /// and GetPreference(uint, PreferenceTypes) take, rather than by PreferenceInfoType. It
        /// sits beside ExportPreferences, which takes a whole PreferenceTypes and a file path
        /// rather than single ids.
        /// </summary>
        bool CanExport(uint preferenceinfoId);

        /// <summary>
        /// Clears the preference cache.
        /// </summary>
        void ClearPreferenceCache();

        /// <summary>
        /// Clears the project preferences.
        /// Variable-> preferenceIDCollection
        /// </summary>
        void ClearProjectPreferences();

        /// <summary>
        /// Copy Global Preference DB at UserPath if it does not exist 
        /// </summary>
        void CopyGlobalPreferenceDBAtUserPath();

        /// <summary>
        /// Returns the default as a string, while GetPreferenceValue returns object, so converting
        /// the default to the preference's own value type is left to the caller.
        /// </summary>
        string GetPreferenceDefaultValue(PreferenceInfoType preferenceInfoId);

        /// <summary>
        /// Creates the User Preference.
        /// </summary>
        /// <param name="preferenceGroup">The preference group.</param>
        /// <param name="preferenceName">Name of the preference.</param>
        /// <param name="preferenceValue">The preference value.</param>
        /// <returns></returns>
        UserPreference CreateUserPreference(string preferenceGroup, string preferenceName, string preferenceValue);

        /// <summary>
        /// Does the preference exist.
        /// </summary>
        /// <param name="preferenceInfoType">Type of the preference info.</param>
        /// <returns>
        ///   <c>true</c> if [does preference exist] [the specified preference info type]; otherwise, <c>false</c>.
        /// </returns>
        bool DoesPreferenceExist(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType preferenceInfoType);

        /// <summary>
        /// Does the preference exist.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if [does preference exist] [the specified group]; otherwise, <c>false</c>.
        /// </returns>
        bool DoesPreferenceExist(string group, string name, PreferenceTypes type);

        /// <summary>
        /// Does the preference exist.
        /// </summary>
        /// <param name="preferenceInfoId">The preference info id.</param>
        /// <returns>
        ///   <c>true</c> if [does preference exist] [the specified preference info id]; otherwise, <c>false</c>.
        /// </returns>
        bool DoesPreferenceExist(uint preferenceInfoId);
        /// <summary>
        /// Unlike DoesPreferenceExist(PreferenceInfoType), this also takes a PreferenceTypes. That
        /// matches the key used by GetPreferenceValue(PreferenceInfoType, PreferenceTypes) and
        /// SetPreferenceValue(PreferenceInfoType, PreferenceTypes, object), so it asks about the
        /// exact value those calls work on.
        /// </summary>
        bool DoesPreferenceValueExist(PreferenceInfoType infoType, PreferenceTypes type);

        /// <summary>
        /// This is method is basically for Export Global preferences from Wizard (activation)
        /// This will Export the Global Preference Object (all) into separate MDB   
        /// </summary>
        /// <param name="preferenceType">The type.</param>
        /// <param name="filePath">The file path.</param>
        void ExportPreferences(PreferenceTypes preferenceType, string filePath);
        /// <summary>
        /// Returned as IReadOnlyCollection, which offers no add or remove, so new preferences go in
        /// through AddPreference.
        /// </summary>
        IReadOnlyCollection<DomainObjectBase> GetAll();
        /// <summary>
        /// Filters by ObjectType, the same first key that GetPreference(ObjectType, uint) takes.
        /// </summary>
        IReadOnlyCollection<DomainObjectBase> GetAllObjectsOfType(ObjectType objectType);

        /// <summary>
        /// Uses the reader service component to return a list of PreferenceValue objects.
        /// </summary>
        /// <returns></returns>
        List<UserPreference> GetAllUserPreferenceValues();

        /// <summary>
        /// Gets the preference.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        DomainObjectBase GetPreference(ObjectType objectType, uint id);

        /// <summary>
        /// Gets the preference.
        /// </summary>
        /// <param name="infoType">Type of the info.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        PreferenceDomainObjectBase GetPreference(PreferenceInfoType infoType, PreferenceTypes type);

        /// <summary>
        /// Gets the preference.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        PreferenceDomainObjectBase GetPreference(string group, string name, PreferenceTypes type);

        /// <summary>
        /// Gets the preference.
        /// </summary>
        /// <param name="preferenceInfoId">The preference info id.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        PreferenceDomainObjectBase GetPreference(uint preferenceInfoId, PreferenceTypes type);

        /// <summary>
        /// Gets the preference category.
        /// </summary>
        /// <param name="categoryID">The category ID.</param>
        /// <returns></returns>
        PreferenceCategory GetPreferenceCategory(uint categoryID);

        /// <summary>
        /// Keyed by group and name only, with no PreferenceTypes, like GetPreferenceValue(string,
        /// string). The result is object, so the caller casts it to the preference's value type.
        /// </summary>
        object GetPreferenceMinimumValue(string group, string name);

        /// <summary>
        /// Gets the preference value.
        /// </summary>
        /// <param name="infoType">Type of the info.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        object GetPreferenceValue(PreferenceInfoType infoType, PreferenceTypes type);

        /// <summary>
        /// Gets the preference value.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        object GetPreferenceValue(string group, string name);

        /// <summary>
        /// Gets the preference value.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        object GetPreferenceValue(string group, string name, PreferenceTypes type);

        /// <summary>
        /// Gets the preference value from project preferences.
        /// </summary>
        /// <param name="preferenceInfoType">Type of the preference info.</param>
        /// <returns></returns>
        object GetPreferenceValueFromProjectPreferences(PreferenceInfoType preferenceInfoType);
        /// <summary>
        /// Takes two keys of the same form as GetPreferenceValue(PreferenceInfoType,
        /// PreferenceTypes): a primary pair and a second pair named as the fallback. The two pairs
        /// may differ in info type, in PreferenceTypes, or in both. The result is object, as with
        /// the other getters.
        /// </summary>
        object GetPreferenceWithFallback(PreferenceInfoType preferenceInfoType, PreferenceTypes preferenceType, PreferenceInfoType preferenceInfoTypeFallback, PreferenceTypes preferenceTypeFallback);

        /// <summary>
        /// Imports the preferences from any mdb, this will remove duplicate entries (Preference Objects) and will 
        /// update the mdb with new entries
        /// This method also check for Preference location MDB is existing or not . if existing 
        /// it will remove IDConflict and import the preference any way else it will import the preference.
        /// </summary>
        /// <param name="preferenceType">The type.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="isNew">out bool IsNew what ever the preference are properly returned to caller.</param>
        /// <returns></returns>
        ProjectPreferenceImportErrorCodeType ImportPreferences(PreferenceTypes preferenceType, string filePath, out bool isNew);

        /// <summary>
        /// Reset Project Preferences In Memory and database Collections
        /// Removes the Unwanted project Preferences if Any
        /// </summary>
        void Reset();

        /// <summary>
        /// Saves the global preferences.
        /// </summary>
        void SaveGlobalPreferences();

        /// <summary>
        /// One of three save entry points, alongside SaveGlobalPreferences and
        /// SaveProjectPreferences. Its name suggests it covers both kinds, while each of the other
        /// two is named for one kind.
        /// </summary>
        void SaveProjectAndGlobalPreferences();
        /// <summary>
        /// Unlike ImportPreferences, which returns an error code, none of the save methods report a
        /// result.
        /// </summary>
        void SaveProjectPreferences();

        /// <summary>
        /// Method to Set Full Permission to Global DB only when required and simply ignores rest of the scenario 
        /// Full Control : Full control is typically granted only to the file owner or an administrator. This permission overrides all other file permissions. 
        /// File owners and administrators have this permission by default and cannot be denied
        /// this permission to their own files.
        /// 
        /// Everyone: Grants full control to everybody, including guests and all other users, overriding all other permissions.
        /// Thus, make sure that NTFS permissions are configured correctly if Everyone has full control.
        /// </summary>
        string SetFullPermissionToGlobalDatabaseIfRequired();

        /// <summary>
        /// Sets the preference value.
        /// </summary>
        /// <param name="infoType">Type of the info.</param>
        /// <param name="type">The type.</param>
        /// <param name="prefrenceValue">The p prerenceValue.</param>
        void SetPreferenceValue(PreferenceInfoType infoType, PreferenceTypes type, object prefrenceValue);

        /// <summary>
        /// Sets the preference value.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="name">The name.</param>
        /// <param name="preferenceValue">The preference value.</param>
        void SetPreferenceValue(string group, string name, object preferenceValue);

        /// <summary>
        /// Sets the preference value.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="name">The name.</param>
        /// <param name="preferenceValue">The preference value.</param>
        ///<param name="type">Preference Type (NA) for these args</param>
        void SetPreferenceValue(string group, string name, object preferenceValue, PreferenceTypes type);

        /// <summary>
        /// Updates the project preference at runtime.
        /// PreferenceInfoTypeToUpdate - Preference Enum
        ///  Op - value of the preference
        /// </summary>
        /// <param name="preferenceInfoTypeToUpdate">The preference info type to update.</param>
        /// <param name="preferenceValueToUpdate">The preference op.</param>
        void UpdateProjectPreference(PreferenceInfoType preferenceInfoTypeToUpdate, object preferenceValueToUpdate);
    }
}
