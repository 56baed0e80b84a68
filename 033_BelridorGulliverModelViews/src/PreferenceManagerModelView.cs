/*
 * Gives the presentation layer one shared entry point to preferences, passing every read, write,
 * existence check, save, import and export to the PreferenceManager singleton. The single instance
 * is created on the first use of GetInstance, and its instance methods go through the manager
 * reference captured in the constructor. The static permission, export and import methods reach
 * Singleton<PreferenceManager>.Instance directly, so they can be called without creating this
 * view. Lookups take either group and name strings or a PreferenceInfoType, and most take a
 * PreferenceTypes value that picks project or global preferences.
 */
using System;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using static Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// PreferenceManagerModelView
    /// </summary>
    public class PreferenceManagerModelView : ModelViewBase
    {
        #region Public Properties
        /// <summary>
        /// Returns Instance of <see cref="PreferenceManagerModelView"/>
        /// </summary>
        public static PreferenceManagerModelView GetInstance
        {
            get
            {
                // Created on first read and reused afterwards; if the constructor throws, the
                // field stays null and the next read tries again.
                if (preferenceManagerModelView == null)
                {
                    preferenceManagerModelView = new PreferenceManagerModelView();
                }

                return preferenceManagerModelView;
            }
        }

        /// <summary>
        /// True if global database is available, else false
        /// </summary>
        public bool IsGlobalDatabaseAvailable
        {
            get { return preferenceManager.IsGlobalDatabaseAvailable; }
        }
        #endregion

        #region Private Member variables
        /// <summary>
        /// A reference to the Preference Manager
        /// </summary>
        private PreferenceManager preferenceManager = null;

        /// <summary>
        /// Preference manager model view
        /// </summary>
        private static PreferenceManagerModelView preferenceManagerModelView = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the PreferenceManagerModelView
        /// </summary>
        private PreferenceManagerModelView()
        {
            // Base-class setup runs before the manager is fetched, so it still happens when
            // fetching the manager fails.
            InitializeMyself();

            try
            {
                // A failure while the singleton's type is being initialized arrives wrapped in
                // TypeInitializationException.
                preferenceManager = Singleton<PreferenceManager>.Instance;
            }
            catch (TypeInitializationException exception)
            {
                if (exception.InnerException != null)
                {
                    // The inner exception is rethrown so callers see the real cause instead of the
                    // wrapper.
                    throw exception.InnerException;
                }

                // With no inner exception, the wrapper itself is rethrown unchanged.
                throw;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the value of a project preference
        /// </summary>
        /// <param name="group">Preference group being looked up</param>
        /// <param name="name">Preference being looked up</param>
        /// <returns>The value of the preference if found, null otherwise</returns>
        public PreferenceDomainObjectBase GetProjectPreference(string group, string name)
        {
            // Restricted to project preferences by passing Project, with the lookup
            // keyed by group and name strings.
            return preferenceManager.GetPreference(group, name, PreferenceTypes.Project);
        }

        /// <summary>
        /// Returns the value of a project preference
        /// </summary>
        /// <param name="preferenceInfoType">preferenceInfo to lookup</param>
        /// <returns>The value of the preference if found, null otherwise</returns>
        public PreferenceDomainObjectBase GetProjectPreference(PreferenceInfoType preferenceInfoType)
        {
            // The same project-only lookup, keyed by PreferenceInfoType instead of strings.
            return preferenceManager.GetPreference(preferenceInfoType, PreferenceTypes.Project);
        }

        /// <summary>
        /// Returns the value of a global preference
        /// </summary>
        /// <param name="preferenceInfoType">preferenceInfo to lookup</param>
        /// <returns>The value of the preference if found, null otherwise</returns>
        public PreferenceDomainObjectBase GetGlobalPreference(PreferenceInfoType preferenceInfoType)
        {
            // The only getter that targets GlobalPreferences explicitly; the others take the type
            // from the caller or leave it to the manager.
            return preferenceManager.GetPreference(preferenceInfoType, PreferenceTypes.Global);
        }

        /// <summary>
        /// Returns the Preference value with fallback to the 2nd preferenceinfo and preference type
        /// </summary>
        /// <param name="preferenceInfoType">preferenceInfo to lookup</param>
        /// <param name="preferenceType">The preference type to look up</param>
        /// <param name="preferenceInfoTypeFallback">last resort preferenceInfo to lookup.</param>
        /// <param name="preferenceTypeFallback">last resort preferenceType to lookup.</param>
        /// <returns>The value of the preference</returns>
        public object GetPreferenceWithFallback(PreferenceInfoType preferenceInfoType, PreferenceTypes preferenceType, PreferenceInfoType preferenceInfoTypeFallback, PreferenceTypes preferenceTypeFallback)
        {
            // The primary and fallback lookups are both passed through as given; which one
            // supplies the value is decided inside the manager.
            return preferenceManager.GetPreferenceWithFallback(preferenceInfoType, preferenceType, preferenceInfoTypeFallback, preferenceTypeFallback);
        }

        /// <summary>
        /// Gets a Preference value given the name and group and the type
        /// </summary>
        /// <param name="group">The name of the group to look up in</param>
        /// <param name="name">The name of the preference</param>
        /// <returns>The value of the preference if found, null otherwise</returns>
        public object GetPreferenceValue(string group, string name)
        {
            // No preference type is passed, so the manager chooses where to look.
            return preferenceManager.GetPreferenceValue(group, name);
        }

        /// <summary>
        /// Gets the Minimum preference value for a given preference.
        /// </summary>
        /// <param name="group">The name of the group to look up in</param>
        /// <param name="name">The name of the preference</param>
        /// <returns>The minimum value of the preference if found, null otherwise</returns>
        public object GetPreferenceMinimumValue(string group, string name)
        {
            // Passes through unchanged; the result is an object, so callers must cast it to the
            // preference's own type.
            return preferenceManager.GetPreferenceMinimumValue(group, name);
        }

        /// <summary>
        /// Gets the preference value along with type information
        /// </summary>
        /// <param name="group">The name of the group to work with</param>
        /// <param name="name">The name of the preference</param>
        /// <param name="type">The preference type to infer from</param>
        /// <returns></returns>
        public object GetPreferenceValue(string group, string name, PreferenceTypes type)
        {
            // Like the two-argument overload, but the caller fixes the preference type.
            return preferenceManager.GetPreferenceValue(group, name, type);
        }

        /// <summary>
        /// Gets the preference value 
        /// </summary>
        /// <param name="infoType">The Preference to lookup</param>
        /// <param name="type">The preference type to infer from</param>
        /// <returns></returns>
        public object GetPreferenceValue(PreferenceInfoType infoType, PreferenceTypes type)
        {
            // PreferenceInfoType counterpart of the string-keyed overload above.
            return preferenceManager.GetPreferenceValue(infoType, type);
        }

        /// <summary>
        /// Sets a Preference value given the name of the group and the name the preference. The preference's type will
        /// be inferred from the groupWithPreference type
        /// </summary>
        /// <param name="group">The name of the group to set the preference in</param>
        /// <param name="name">The name of the preference to set</param>
        /// <param name="preferenceValue">The value to set the preference to</param>
        public void SetPreferenceValue(string group, string name, object preferenceValue)
        {
            // Leaves the target preference type for the manager to infer, which
            // SetModelViewPreference relies on.
            preferenceManager.SetPreferenceValue(group, name, preferenceValue);
        }

        /// <summary>
        /// Sets a Preference value given the name of the group and the name the preference along with the preference type
        /// </summary>
        /// <param name="group">The name of the group to look up in</param>
        /// <param name="name">The name of the preference being set</param>
        /// <param name="preferenceValue">The value of the preference</param>
        /// <param name="type">The preference type to set</param>
        public void SetPreferenceValue(string group, string name, object preferenceValue, PreferenceTypes type)
        {
            // The value is handed on as object, with no conversion in this method.
            preferenceManager.SetPreferenceValue(group, name, preferenceValue, type);
        }

        /// <summary>
        /// Sets the model view id as the Preference value for the given name of the group and the name of the preference.
        /// </summary>
        /// <param name="group">The name of the group to set the preference in</param>
        /// <param name="name">The name of the preference to set</param>
        /// <param name="modelView">The ModelView to resolve to get the id as preferenceValue</param>
        public void SetModelViewPreference(string group, string name, DomainObjectModelViewBase modelView)
        {
            // Stores the model view's Id, cast to int, through the type-inferring overload. For
            // example, a model view with Id 42 is saved as the int 42, so callers read back an id,
            // not a model view. A null modelView throws NullReferenceException.
            SetPreferenceValue(group, name, (int)modelView.Id);
        }

        /// <summary>
        /// Sets the preference value to the preference type specified
        /// </summary>
        /// <param name="infoType">preference to set</param>
        /// <param name="type">the type of the preference to set</param>
        /// <param name="preferenceValue">the value of the preference</param>
        public void SetPreferenceValue(PreferenceInfoType infoType, PreferenceTypes type, object preferenceValue)
        {
            // The argument order differs here: the type comes before the value, unlike the
            // string-keyed setters.
            preferenceManager.SetPreferenceValue(infoType, type, preferenceValue);
        }

        /// <summary>
        /// Saves the preferences in the project to the project database. If the preferences
        /// have not been initialized, this method does nothing
        /// </summary>
        public void SaveProjectPreferences()
        {
            // Saves project preferences only; SaveProjectAndGlobalPreferences writes both kinds in
            // one call.
            preferenceManager.SaveProjectPreferences();
        }

        /// <summary>
        /// Saves the global preferences to the database
        /// </summary>
        public void SaveGlobalPreferences()
        {
            // Global counterpart of SaveProjectPreferences.
            preferenceManager.SaveGlobalPreferences();
        }

        /// <summary>
        /// Checks whether a particular preference is already defined.
        /// </summary>
        /// <param name="group">The name of the group to look up in</param>
        /// <param name="name">The name of the preference to check for</param>
        /// <param name="type">The preference type to check for</param>
        /// <returns>True if the preference exists, False otherwise</returns>
        public bool DoesPreferenceExist(string group, string name, PreferenceTypes type)
        {
            // String-keyed check scoped by the caller's preference type; the two overloads below
            // take no type.
            return preferenceManager.DoesPreferenceExist(group, name, type);
        }

        /// <summary>
        /// Does preference exist
        /// </summary>
        /// <param name="preferenceInfoType">preference info id of preference</param>
        /// <returns>Returns true if preference exists</returns>
        public bool DoesPreferenceExist(PreferenceInfoType preferenceInfoType)
        {
            // Keyed by PreferenceInfoType with no preference type, so the manager decides where to
            // look.
            return preferenceManager.DoesPreferenceExist(preferenceInfoType);
        }

        /// <summary>
        /// Does Preference Exist
        /// </summary>
        /// <param name="preferenceInfoId">preferenceInfoId</param>
        /// <returns>True if the preference exists, False otherwise</returns>
        public bool DoesPreferenceExist(uint preferenceInfoId)
        {
            // The same check by numeric preference info id.
            return preferenceManager.DoesPreferenceExist(preferenceInfoId);
        }

        /// <summary>
        /// Saves all changed Project and Global Preferences. If the preferences have not
        /// been initialized, this method does nothing.
        /// </summary>
        public void SaveProjectAndGlobalPreferences()
        {
            preferenceManager.SaveProjectAndGlobalPreferences();
        }

        /// <summary>
        /// To copy global preference database at user path from Installer folder if user preference database not present 
        /// </summary>
        public void CopyGlobalPreferenceDBAtUserPath()
        {
            // Passed straight to the manager, which performs the file copy.
            preferenceManager.CopyGlobalPreferenceDBAtUserPath();
        }

        /// <summary>
        /// Sets the permissions on the Global preferences database. This will return an error message if there was
        /// an error; null otherwise.
        /// </summary>
        /// <returns></returns>
        public static string SetFullPermissionToGlobalDatabaseIfRequired()
        {
            // Static, so it can run before GetInstance is first used; it returns the manager's
            // error message, or null, for the caller to act on.
            return Singleton<PreferenceManager>.Instance.SetFullPermissionToGlobalDatabaseIfRequired();
        }

        /// <summary>
        /// Do export preferences
        /// </summary>
        /// <param name="preferenceType">preference type</param>
        /// <param name="filePath">File path</param>
        public static void ExportPreferences(PreferenceTypes preferenceType, string filePath)
        {
            // Static pass-through; preferenceType chooses which preferences are written to
            // filePath.
            Singleton<PreferenceManager>.Instance.ExportPreferences(preferenceType, filePath);
        }

        /// <summary>
        /// Imports the project preferences form the given file.
        /// If no preference were found to import it will still initialize project preferences. 
        /// </summary>
        /// <param name="preferenceType">preference type to Import</param>
        /// <param name="filePath">file path</param>
        /// <param name="isNew">out parameter to identify if the preference created while import was new</param>
        /// <returns>returns project preferences import error type</returns>
        public static ProjectPreferenceImportErrorCodeType ImportPreferences(PreferenceTypes preferenceType, string filePath, out bool isNew)
        {
            // Static pass-through; isNew and the returned error code both come straight from the
            // manager.
            return Singleton<PreferenceManager>.Instance.ImportPreferences(preferenceType, filePath, out isNew);
        }
        #endregion
    }
}
