/*
 * Resolves, stores, exports and imports the application's preferences, with each one identified by
 * a PreferenceInfo that is looked up by id or by a "group/name" key. A read walks the storage
 * levels (Project, Global, Product) in a fixed priority order and takes the first value that
 * passes its bounds check. If no level has a value, one is created from a product override, a
 * stored global value or the info's default. Shared state is a set of caches: the user-preference
 * list, the product override dictionary, the preference object cache and the level managers. Reset
 * clears all of them when the product type changes, so the values are loaded again on the next
 * read. Export writes the global or project id/value rows to an XML file. Import checks the file's
 * shape and its country value before it applies any row.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.GlobalData;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Belridor.Gulliver.DomainObjects.Preferences;

/// <summary>
/// Single shared instance, reached through Instance or GetManager, so every cache held here is
/// process-wide.
/// </summary>
[BelridorLogging]
public class PreferenceManager : CoreInfrastructure.Singleton<PreferenceManager>, IPreferenceManager
{
    private const string PREFERENCE_TABLE_NAME = "tblPreferences";
    private const string PREFERENCE_ID_COLUMN = "PREFERENCEID";
    private const string PREFERENCE_VALUE_COLUMN = "PREFERENCEVALUE";

    /// <summary>
    /// Storage levels in lookup order. A level earlier in the list wins when more than one level
    /// holds a valid value, and the list indexes are compared to decide whether a value must be
    /// copied down to a preference's native level.
    /// </summary>
    private static readonly List<PreferenceTypes> PREF_TYPE_PRIORITY_ORDER;

    public static IPreferenceManager GetManager() => Instance;

    /// <summary>
    /// When true, a project preference created for the first time takes the stored global value
    /// instead of the product or info default (see CreatePreferenceWithDefaultValue). It starts as
    /// true.
    /// </summary>
    public bool OverrideProjectPreferenceWithGlobalSettings
    {
        get => overrideProjectPreferenceWithGlobalSettings;
        set
        {
            if (value != overrideProjectPreferenceWithGlobalSettings)
            {
                overrideProjectPreferenceWithGlobalSettings = value;
            }
        }
    }
    bool overrideProjectPreferenceWithGlobalSettings = true;

    /// <summary>
    /// Maps a "group/name" key to a preference info id, and is read by GetID. It is filled once in
    /// the constructor and is not refreshed by Reset.
    /// </summary>
    private readonly Dictionary<string, uint> idLookupDictionary;
    /// <summary>
    /// Product-specific default values keyed by preference info id and held as strings. It is null
    /// until first read, and Reset sets it back to null.
    /// </summary>
    private Dictionary<uint, object> productOverridenPreferenceValues;
    /// <summary>
    /// Holds preference domain objects keyed by object type and id. It is created on first access
    /// and emptied by ClearPreferenceCache.
    /// </summary>
    private ThreadSafeInfoObjectCache<uint, ObjectType, DomainObjectBase> prefInfoObjectCache;

    /// <summary>
    /// Loads the key-to-id map and subscribes to product type changes, so that a later change of
    /// product clears every preference cache.
    /// </summary>
    internal PreferenceManager()
    {
        idLookupDictionary = PreferenceInfo.GetAllPreferenceInfo();
        // The handler stays attached for the lifetime of the singleton.
        GulliverConfiguration.Instance.ProductTypeChanged += GulliverConfiguration_ProductTypeChanged;
    }

    private void GulliverConfiguration_ProductTypeChanged()
    {
        Reset();
    }

    /// <summary>
    /// This property checks if the DB file is available in the specified DB path
    /// This property avoids making DB calls and should be directly used for DB Availability check
    /// </summary>
    public bool IsGlobalDatabaseAvailable => File.Exists(Path.Combine(GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB(), GetGlobalDBFileName()));

    // This is lazy loaded until the first time from the PreferenceInfo.
    // The PreferenceManager is being constructed BEFORE we know the correct version database.
    // We can wait until the PreferenceInfo is being fetched by the Clients to get the OverridenValues.
    public Dictionary<uint, object> ProductOverridenPreferenceValues
    {
        // Loaded on first read and not in the constructor, because the product type and its data
        // may not be known when the singleton is built. After Reset the next read queries again
        // with the current ProductType.
        get
        {
            // ProductOverridenPreferenceValues should not be loaded in PreferenceManager constructor
            // because in case of CCU import/export PreferenceManger instance will be created before the corresponding license data is loaded.
            if (productOverridenPreferenceValues == null)
                productOverridenPreferenceValues = GetAllProductOverridenPreferenceValues();

            return productOverridenPreferenceValues;
        }
    }

    private ThreadSafeInfoObjectCache<uint, ObjectType, DomainObjectBase> PrefInfoObjectCache
    {
        // The null-coalescing assignment creates the cache on first use, so callers never see null
        // here.
        get => prefInfoObjectCache ??= new();
    }

    /// <summary>
    /// Clears only project-level state and the user preference list. Global preferences, preference
    /// infos and the product override dictionary keep their cached values.
    /// </summary>
    public void ClearProjectPreferences()
    {
        //Clear cache
        ProjectPreferenceManager.GetManager().ClearPreferences();
        allUserPreferences = null;
    }

    /// <summary>
    /// Reads the primary preference. Only when that gives null does it read the fallback, and a
    /// non-null fallback value is then written into the primary level so that the next call finds
    /// it there directly. SetPreferenceValue throws when the primary id is not among the
    /// product-specific infos.
    /// </summary>
    public object GetPreferenceWithFallback(PreferenceInfoType preferenceInfoType, PreferenceTypes preferenceType, PreferenceInfoType preferenceInfoTypeFallback, PreferenceTypes preferenceTypeFallback)
    {
        object value = GetPreferenceValue(preferenceInfoType, preferenceType);
        if (value == null)
        {
            value = GetPreferenceValue(preferenceInfoTypeFallback, preferenceTypeFallback);

            if (value != null)
            {
                SetPreferenceValue(preferenceInfoType, preferenceType, value);
            }
        }
        return value;
    }

    /// <summary>
    /// Empties every preference cache before copying the global database, so the next read of any
    /// level or of the product overrides loads fresh data for the current product type.
    /// </summary>
    public void Reset()
    {
        //Clear cache
        allUserPreferences = null;
        GlobalPreferenceManager.GetManager().ClearPreferences();
        ProjectPreferenceManager.GetManager().ClearPreferences();
        PreferenceInfoManager.GetManager().ClearPreferences();
        productOverridenPreferenceValues = null;
        ReferenceInfoObjectCache.GetCache().Cache.Clear();
        ClearPreferenceCache();
        Instance.CopyGlobalPreferenceDBAtUserPath();
    }

    #region User Preference Methods

    /// <summary>
    /// Static list shared by all callers. It is null until GetAllUserPreferenceValues loads it, and
    /// null again after ClearProjectPreferences or Reset.
    /// </summary>
    private static List<UserPreference> allUserPreferences;//list of all available User preferences

    /// <summary>
    /// returns the list of all User preferences
    /// </summary>
    /// <returns></returns>
    public List<UserPreference> GetAllUserPreferenceValues()
    {
        //check if all user preferences values are fetched from the db
        if (allUserPreferences == null)
        {
            // Loaded once per cache lifetime. Later calls return the same list without querying
            // until a clear sets the field back to null.
            allUserPreferences = new List<UserPreference>();
            //Fetch all user preference values
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("SEL_USERPREFERENCEALL"))
            {
                // Each row gives both the preference id and its info id. Rows whose info cannot be
                // fetched are skipped, so the list can be shorter than the query result.
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    uint id = reader.GetNotNullUInt32("PreferenceID");
                    uint infoId = reader.GetNotNullUInt32("PreferenceInfoID");
                    if (PreferenceInfo.Fetch(infoId) != null) //check if the preference object is not null, then only add it to list
                        allUserPreferences.Add(UserPreference.Fetch(id));
                }
            }
        }
        return allUserPreferences;
    }

    /// <summary>
    /// Creates new preference object with the specified information.
    /// </summary>
    /// <param name="preferenceGroup">group name</param>
    /// <param name="preferenceName">preference name</param>
    /// <param name="preferenceValue">preference value</param>
    /// <returns></returns>
    public UserPreference CreateUserPreference(string preferenceGroup, string preferenceName, string preferenceValue)
    {
        // Adds the new preference to the cached list, so GetAllUserPreferenceValues must have
        // loaded that list since the last clear. If the list is null, the Add call throws a
        // NullReferenceException.
        UserPreference prefObj = UserPreference.Create(GetPreferenceInfo(preferenceGroup, preferenceName), preferenceValue);
        allUserPreferences.Add(prefObj);
        return prefObj;
    }

    #endregion User Preference Methods

    /// <summary>
    /// The cache methods below work only on PrefInfoObjectCache. They are separate from the
    /// database-backed reads and writes further down.
    /// </summary>
    public void AddPreference(DomainObjectBase prefObject)
    {
        PrefInfoObjectCache.Add(prefObject);
    }

    public IReadOnlyCollection<DomainObjectBase> GetAll()
    {
        return PrefInfoObjectCache.GetAll();
    }

    public IReadOnlyCollection<DomainObjectBase> GetAllObjectsOfType(ObjectType objectType)
    {
        return PrefInfoObjectCache.GetAllObjectsOfType(objectType);
    }


    /// <summary>
    /// Empties only the object cache. The level managers keep their contents.
    /// </summary>
    public void ClearPreferenceCache()
    {
        PrefInfoObjectCache.Clear();
    }

    /// <summary>
    /// Does nothing while no product type is set (ProductType.Unknown). Otherwise it asks the global
    /// database manager to copy the database and discards the result.
    /// </summary>
    public void CopyGlobalPreferenceDBAtUserPath()
    {
        if (GulliverConfiguration.Instance.ProductType != Infrastructure.Configuration.ProductType.Unknown)
        {
            GlobalDBDataManagerProvider dataManagerProvider = new GlobalDBDataManagerProvider();
            IGlobalDBDataManager globalDBDataManager = dataManagerProvider.GetGlobalDBDataManager();
            globalDBDataManager.CopyGlobalDB();
        }
    }
    /// <summary>
    /// Returns an empty string when the logged-in user name is valid. Only when that check fails
    /// does it try to grant access to the global database file, and it returns whatever message
    /// that helper produces.
    /// </summary>
    public string SetFullPermissionToGlobalDatabaseIfRequired()
    {
        string errorMessage = string.Empty;

        string sourceFilePath = Path.Combine(GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB(), GetGlobalDBFileName());

        if (!GulliverCoreConfiguration.Instance.VerifyIfLoggedInUserNameIsValid())
        {
            errorMessage = DomainUtilityFunctions.SetFullPermissionOfDatabaseToEveryone(sourceFilePath);
        }
        return errorMessage;
    }

    public PreferenceCategory GetPreferenceCategory(uint categoryID)
    {
        return PreferenceCategory.Fetch(categoryID);
    }

    /// <summary>
    /// Same as GetPreferenceValue with the Project level, so a missing project value is created
    /// with its default on the way.
    /// </summary>
    public object GetPreferenceValueFromProjectPreferences(PreferenceInfoType preferenceInfoType)
        => GetPreferenceValue(preferenceInfoType, PreferenceTypes.Project);

    /// <summary>
    /// Throws a NullReferenceException when the group and name resolve to no product-specific info.
    /// The stored minimum is turned into text and then parsed into the preference's own value type,
    /// so an enum minimum comes back as the enum value.
    /// </summary>
    public object GetPreferenceMinimumValue(string group, string name)
    {
        PreferenceInfo prefInfo = this.GetPreferenceInfo(group, name);
        return (PreferenceUtilities.ParsePreferenceValue(prefInfo.MinValue.ToString(), prefInfo.PreferenceValueType, prefInfo.FullEnumerationTypeString, true));
    }
    /// <summary>
    /// Checks if the preference for a given categry exists in the local storage.
    /// </summary>
    /// <param name="group">Category of the preference to be looked up.</param>
    /// <param name="name">Name of the preference to be looked up.</param>
    /// <param name="type">The datastore to check for preference. Use this to check in Global or Project preferences</param>
    /// <returns>Boolean to indicate whether the preference lies in the datastore or not.</returns>
    public bool DoesPreferenceExist(string group, string name, PreferenceTypes type)
    {
        // Checks whether a value is stored at the given level and never creates one, unlike
        // GetPreference and GetPreferenceValue.
        return FetchType(GetPreferenceInfo(group, name), type) != null;
    }

    /// <summary>
    /// Checks if the preference with respect to given preferenceid exists in the local storage
    /// </summary>
    /// <param name="preferenceInfoType">Preference type to be looked up.</param>
    /// <returns>Boolean to indicate whether the preference lies in the datastore or not.</returns>
    public bool DoesPreferenceExist(PreferenceInfoType preferenceInfoType)
    {
        // Checks only whether the id is among the current product's preference infos, not whether
        // a value is stored.
        return DoesPreferenceExist((uint)preferenceInfoType);
    }

    /// <summary>
    /// Checks if the preference with respect to given preferenceid exists in the local storage
    /// </summary>
    /// <param name="preferenceInfoId">Preference id to be looked up.</param>
    /// <returns>Boolean to indicate whether the preference lies in the datastore or not.</returns>
    public bool DoesPreferenceExist(uint preferenceInfoId)
    {
        // Every other lookup in this class calls this membership test first. Ids that belong to
        // another product are treated as not existing.
        return PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.Any(p => p.Id == preferenceInfoId);
    }

    /// <summary>
    /// Returns the info's raw default string without parsing, or null when the id is not
    /// product-specific. Product overrides are not applied here.
    /// </summary>
    public string GetPreferenceDefaultValue(PreferenceInfoType preferenceInfoId)
    {
        return PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == (uint)preferenceInfoId)?.DefaultValue;
    }

    /// <summary>
    /// Returns the preference object from the local storage based on the ID and type requested.
    /// </summary>
    /// <param name="objectType">The class of the preference object to fetch.</param>
    /// <param name="id">Unique ID of the preference to fetch.</param>
    /// <returns>The domain object of the requested preference id.</returns>
    public DomainObjectBase GetPreference(ObjectType objectType, uint id)
    {
        // Looks only in the object cache. It neither reads the database nor creates anything.
        return PrefInfoObjectCache.Get(objectType, id);
    }

    /// <summary>
    /// Returns the preference object from the local storage based on the parameters passed.
    /// </summary>
    /// <param name="group">The category of the preference to fetch.</param>
    /// <param name="name">The name of the preference.</param>
    /// <param name="type">The datastore of the preference.</param>
    /// <returns>The base object of the requested preference.</returns>
    public PreferenceDomainObjectBase GetPreference(string group, string name, PreferenceTypes type)
    {
        // Returns null when the key maps to an id that is not product-specific. GetID throws on an
        // empty or unknown key.
        PreferenceInfo preferenceInfo = this.GetPreferenceInfo(group, name);
        return preferenceInfo == null ? null : GetPreference(preferenceInfo.Id, type);
    }

    /// <summary>
    /// The preference of this group and name at the level it is kept at (its native level), or null
    /// for a key outside the current product.
    /// </summary>
    public PreferenceDomainObjectBase GetPreference(string group, string name)
    {
        PreferenceInfo preferenceInfo = this.GetPreferenceInfo(group, name);
        return preferenceInfo == null ? null : GetPreference(preferenceInfo.Id, preferenceInfo.NativeType);
    }

    public PreferenceDomainObjectBase GetPreference(PreferenceInfoType infoType, PreferenceTypes type)
    {
        return this.GetPreference((uint)infoType, type);
    }

    /// <summary>
    /// Written here, the id forms the project's settings call: the preference at the level it
    /// is kept at (its native level), or null for an id outside the current product.
    /// </summary>
    public PreferenceDomainObjectBase GetPreference(PreferenceInfoType infoType)
    {
        PreferenceInfo prefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == (uint)infoType);
        return prefInfo == null ? null : this.GetPreference((uint)infoType, prefInfo.NativeType);
    }

    /// <summary>Sets the value at the preference's native level; throws for ids outside the current product.</summary>
    public void SetPreferenceValue(PreferenceInfoType infoType, object preferenceValue)
    {
        PreferenceInfo prefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == (uint)infoType);
        if (prefInfo == null)
        {
            throw new BelridorException(GenericErrorCodes.EU_GEN_CANNOT_CREATE);
        }
        SetPreferenceValuePrivate(prefInfo, preferenceValue, prefInfo.NativeType);
    }

    /// <summary>
    /// The public overloads always throw when the level is not valid for the preference. Only the
    /// import code uses the non-throwing variant.
    /// </summary>
    public PreferenceDomainObjectBase GetPreference(uint preferenceInfoId, PreferenceTypes type)
    {
        return GetPreference(preferenceInfoId, type, true);
    }

    /// <summary>
    /// Returns null for ids that are not product-specific. If no value is stored yet, it creates
    /// one with the default and then fetches again, so the result is non-null for every valid
    /// level.
    /// </summary>
    private PreferenceDomainObjectBase GetPreference(uint preferenceInfoId, PreferenceTypes type, bool throwErrorOnInvalidFetch)
    {
        if (!DoesPreferenceExist(preferenceInfoId))
        {
            return null;
        }
        PreferenceInfo preferenceInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.First(p => p.Id == preferenceInfoId);

        //Ensure that only valid preferences of the type are fetched
        if ((preferenceInfo.ValidTypes & type) != type)
        {
            // ValidTypes is a flag set, and the requested level must be fully contained in it. For
            // example, with ValidTypes = Project|Global, asking for Global passes and asking for
            // Product fails.
            if (throwErrorOnInvalidFetch)
                throw new BelridorException(SystemConstants.EU_INVALID_OPERATION_ERROR);
            else
                return null;
        }
        //Fetch the value from the DB
        PreferenceDomainObjectBase preferenceinstance = FetchType(preferenceInfo, type);

        //If value for the preference is not found
        //Use the default value for the preference and store do not return null
        //Set the value to the default value for the required type
        if (preferenceinstance == null)
        {
            // Creating the default before fetching again means the caller always receives a stored
            // object, never a detached value.
            CreatePreferenceWithDefaultValue(preferenceInfo, type);

            //now we have value from (project ) preference, fetch again - but in the svaed value type set for iht preference, and not in hte requested value type ( since it was not existing previously )
            preferenceinstance = FetchType(preferenceInfo, type);
        }

        return preferenceinstance;
    }

    /// <summary>
    /// Resolves a value across all levels in priority order and repairs the stored data on the way.
    /// It returns null only when a NullReferenceException is caught, for example when the key maps
    /// to no product-specific info.
    /// </summary>
    public object GetPreferenceValue(string group, string name)
    {
        object value = null;
        PreferenceInfo info = null;
        try
        {
            //Fetch details about the preference
            info = GetPreferenceInfo(group, name);            

            // Three outputs come from the loop: the first value that passes its bounds check, the
            // level it came from, and every out-of-bounds stored value met before it.
            PreferenceDomainObjectBase valueInstance = null;

            PreferenceTypes validType = PreferenceTypes.None;
            PreferenceTypes returnedType = info.ValidTypes;
            List<PreferenceDomainObjectBase> invalidPreferences = [];
            //Fetch the preference Value from the DB
            foreach (PreferenceTypes prefType in PREF_TYPE_PRIORITY_ORDER)
            {
                // Skips levels that are not valid for this preference. An invalid value goes into
                // the repair list, and the search then goes on to the next level.
                if ((returnedType & prefType) == prefType)
                {
                    valueInstance = FetchType(info, prefType);
                    if (valueInstance != null)
                    {
                        value = valueInstance.PreferenceValue;
                        if (PreferenceDomainObjectBase.IsValidValue(value, info))
                        {
                            validType = prefType;
                            break;
                        }
                        invalidPreferences.Add(valueInstance);
                    }
                }
            }

            //If no valid value is not found in the DataBase
            if (validType == PreferenceTypes.None)
            {
                // No level held a valid value, so the parsed info default is used. Product
                // overrides are not consulted on this path.
                value = PreferenceUtilities.ParsePreferenceValue(info.DefaultValue, info.PreferenceValueType, info.FullEnumerationTypeString, true);
            }

            // preference value is null or item is not found (for the native type upto which a user can edit the preference)
            //Save the value to that level.
            if (validType == PreferenceTypes.None || ((PREF_TYPE_PRIORITY_ORDER.IndexOf(validType) > PREF_TYPE_PRIORITY_ORDER.IndexOf(info.NativeType))))
            {
                // Writes the value to the native level when nothing valid was stored, or when the
                // valid value came from a level later in the priority list than the native one.
                // The next read then finds it at the native level first.
                CreatePreference(info, value, info.NativeType);
            }

            // Overwrites each out-of-bounds stored value with the resolved one, so those levels
            // hold a value that passes the check from now on.
            foreach (PreferenceDomainObjectBase pref in invalidPreferences)
            {
                pref.PreferenceValue = value;
            }
        }
        catch (NullReferenceException ex)
        {
            // The values are still returned, so the caller receives null (or whatever value had
            // been read before the failure) and no exception.
            Log.LogInformation("A null reference exception has occured while fetching prefernce value for group: {Group} and name: {Name}", group, name);
            if (info == null)
            {
                Log.LogInformation("Preference fetched from Reference info is null");
            }
            Log.LogError(ex);
        }

        return value;

    }


    /// <summary>
    /// Returns specific preference value for the given group and name and preference type.
    /// </summary>
    /// <param name="group">Category of the preference.</param>
    /// <param name="name">Name of the preference within the category.</param>
    /// <param name="type">Preference Type</param>
    /// <returns>it returns preference value</returns>
    public object GetPreferenceValue(string group, string name, PreferenceTypes type)
    {
        // Unlike the id overload below, a key that resolves to no info reaches
        // GetPreferenceValuePrivate with null, and the ValidTypes check there then throws a
        // NullReferenceException.
        PreferenceInfo prefInfo = GetPreferenceInfo(group, name);
        return GetPreferenceValuePrivate(prefInfo, type);
    }

    /// <summary>
    /// Returns null for an id outside the current product. For a valid id it returns the stored
    /// value, or the default created by GetPreferenceValuePrivate.
    /// </summary>
    public object GetPreferenceValue(PreferenceInfoType infoType, PreferenceTypes type)
    {
        uint PreferenceInfoId = (uint)infoType;
        PreferenceInfo prefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == PreferenceInfoId);
        if (prefInfo == null)
        {
            return null;
        }
        return GetPreferenceValuePrivate(prefInfo, type);
    }

    /// <summary>
    /// The id form of GetPreferenceValue(group, name), which the reports call: the value resolved
    /// across the levels under the group and name the id is registered with, or null for an id no
    /// key names.
    /// </summary>
    public object GetPreferenceValue(PreferenceInfoType infoType)
    {
        string key = idLookupDictionary.FirstOrDefault(pair => pair.Value == (uint)infoType).Key;
        if (key == null)
        {
            return null;
        }
        int separator = key.IndexOf('/');
        return GetPreferenceValue(key.Substring(0, separator), key.Substring(separator + 1));
    }

    /// <summary>
    /// Looks at one level without creating anything, and gives false for ids outside the current
    /// product.
    /// </summary>
    public bool DoesPreferenceValueExist(PreferenceInfoType infoType, PreferenceTypes type)
    {
        bool valueExists = false;
        uint PreferenceInfoId = (uint)infoType;
        PreferenceInfo prefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == PreferenceInfoId);
        if (prefInfo != null)
        {
            valueExists = FetchType(prefInfo, type) != null;
        }
        return valueExists;
    }

    /// <summary>
    /// Throws for ids outside the current product. It does not check ValidTypes, unlike the
    /// group/name overload with an explicit level.
    /// </summary>
    public void SetPreferenceValue(PreferenceInfoType infoType, PreferenceTypes type, object prefrenceValue)
    {
        PreferenceInfo prefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == (uint)infoType);
        if (prefInfo == null)
        {
            throw new BelridorException(GenericErrorCodes.EU_GEN_CANNOT_CREATE);
        }
        SetPreferenceValuePrivate(prefInfo, prefrenceValue, type);
    }

    /// <summary>
    /// Picks up the datatype(s) supported by the preference and accordingly
    /// adds/updates the specified native datatype with the value supplied.
    /// </summary>
    /// <param name="group">Category of the preference to be added/updated.</param>
    /// <param name="name">Name of the preference to be added/updated.</param>
    /// <param name="preferenceValue">Value of the preference to be stored in Datastore</param>
    public void SetPreferenceValue(string group, string name, object preferenceValue)
    {
        // Writes to the info's native level. An unknown key throws in GetID, and a key whose id is
        // not product-specific leaves prefInfo null.
        PreferenceInfo prefInfo = GetPreferenceInfo(group, name);
        SetPreferenceValuePrivate(prefInfo, preferenceValue, prefInfo.NativeType);
    }
    /// <summary>
    /// Picks up the datatype(s) supported by the preference and accordingly 
    /// adds/updates the specified native datatype with the value supplied.
    /// </summary>
    /// <param name="group">Category of the preference to be added/updated.</param>
    /// <param name="name">Name of the preference to be added/updated.</param>
    /// <param name="preferenceValue">Value of the preference to be stored in Datastore</param>
    /// <param name="type">The datatype in which to store the preference.</param>
    public void SetPreferenceValue(string group, string name, object preferenceValue, PreferenceTypes type)
    {
        // Rejects a level that is not fully contained in the preference's ValidTypes before
        // anything is written.
        PreferenceInfo prefInfo = GetPreferenceInfo(group, name);
        if ((prefInfo.ValidTypes & type) != type)
        {
            throw new BelridorException(SystemConstants.EU_PREFERENCE_INVALID_TYPE);
        }
        SetPreferenceValuePrivate(prefInfo, preferenceValue, type);
    }

    /// <summary>
    /// Updates project preference is project preference is present and if new value is different from earlier value
    /// </summary>
    /// <param name="preferenceInfoTypeToUpdate"></param>
    /// <param name="preferenceValueToUpdate"></param>
    public void UpdateProjectPreference(PreferenceInfoType preferenceInfoTypeToUpdate, object preferenceValueToUpdate)
    {
        // The read also creates a project value with its default if none exists. Equals on boxed
        // values also compares types, so a boxed int 5 and a boxed long 5 count as different, and
        // the write goes ahead.
        if (DoesPreferenceExist(preferenceInfoTypeToUpdate) &&
            !GetPreferenceValue(preferenceInfoTypeToUpdate, PreferenceTypes.Project).Equals(preferenceValueToUpdate))
        {
            SetPreferenceValue(preferenceInfoTypeToUpdate, PreferenceTypes.Project, preferenceValueToUpdate);
        }
    }

    /// <summary>
    /// The save methods delegate to the level classes. The combined save writes project preferences
    /// first and then global preferences.
    /// </summary>
    public void SaveGlobalPreferences()
    {
        GlobalPreference.SavePreferences();
    }

    public void SaveProjectPreferences()
    {
        ProjectPreference.SavePreferences();
    }

    public void SaveProjectAndGlobalPreferences()
    {
        this.SaveProjectPreferences();
        this.SaveGlobalPreferences();
    }

    /// <summary>
    /// Exports a Global or Project Preferences specified by preferenceType to a local file at specified filepath
    /// </summary>
    /// <param name="preferenceType">Global or Project preference type to be exported to</param>
    /// <param name="filePath">Filepath to local file where Global or Project preferences shoudl be exported to</param>
    public void ExportPreferences(PreferenceTypes preferenceType, string filePath)
    {
        // The result table stays null for any level other than Global or Project.
        DataTable resultTable = null;
        switch (preferenceType)
        {
            case PreferenceTypes.Global:
                CoreInfrastructure.Singleton<PreferenceManager>.Instance.SaveGlobalPreferences();

                using (var dataManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager())
                {
                    using (IBelridorDataReader reader = dataManager.GetAllPreferences())
                    {
                        resultTable = reader.LoadDataTable(PREFERENCE_TABLE_NAME);
                        // Walks backwards, so removing a row does not shift the index of a row
                        // still to be visited.
                        for (int i = (resultTable.Rows.Count - 1); i >= 0; i--)
                        {
                            DataRow row = resultTable.Rows[i];
                            // Drops the rows of preferences that CanExport rejects. Ids that are
                            // not PreferenceInfoType members are kept.
                            if (!CanExport(Convert.ToUInt32(row[PREFERENCE_ID_COLUMN])))
                            {
                                resultTable.Rows.Remove(row);
                            }
                        }
                    }
                }
                // After the removals, AcceptChanges marks every remaining row Unchanged before the
                // table is serialized.
                resultTable.AcceptChanges(); //To avoid export import failure when copying csv file from one P.C to another PC 
                break;

            case PreferenceTypes.Project:
                CoreInfrastructure.Singleton<PreferenceManager>.Instance.SaveProjectPreferences();

                // Saves the project preferences first and then reads every stored project
                // preference with the named query.
                using (IDBProvider dbprovider = DataAccessManager.NewProjectProvider("SEL_PROJPREFERENCEALL"))
                {
                    resultTable = dbprovider.ExecuteReader().LoadDataTable(PREFERENCE_TABLE_NAME);
                    // Import accepts exactly two columns, id and value, so these descriptive
                    // columns are removed before writing.
                    resultTable.Columns.Remove("PreferenceGroup");
                    resultTable.Columns.Remove("PreferenceName");
                }
                break;
            default:
                break;
        }

        using System.IO.FileStream fs = new(filePath, System.IO.FileMode.Create);
        // FileMode.Create replaces an existing file. The table is written as XML by XmlSerializer.
        Serialize(resultTable, fs);
        fs.Close();
    }

    /// <summary>
    /// Imports Global or Project preferences specified via preferenceTypes from a file
    /// </summary>
    /// <param name="preferenceType">Global or Project preference type for the input file</param>
    /// <param name="filePath">Filepath to local file to import from</param>
    /// <param name="isNew">True when imported global preferences do not contain the last released product preference</param>
    /// <returns> Returns Preferences Import Status</returns>
    public ProjectPreferenceImportErrorCodeType ImportPreferences(PreferenceTypes preferenceType, string filePath, out bool isNew)
    {
        // isNew stays false for a project import, for an unreadable file and for a file of the
        // wrong shape.
        isNew = false;
        using System.IO.FileStream fs = new(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        // Deserialize turns any XML failure into a BelridorException with EU_PI_INVALID_FILE, so a
        // non-XML file throws and never reaches the shape check.
        var preferenceData = (DataTable)Deserialize(typeof(DataTable), fs);
        fs.Close();
        ProjectPreferenceImportErrorCodeType resultCode;

        if (IsValidPreferenceDatatable(preferenceData))
        {
            resultCode = ImportPreferences(preferenceType, preferenceData, out isNew);
        }
        else
        {
            resultCode = ProjectPreferenceImportErrorCodeType.FileCorrupted;
        }
        return resultCode;
    }

    /// <summary>
    /// Applies file rows to already stored preferences only. The result code comes from comparing
    /// the number of rows that matched with the number that parsed and were assigned.
    /// </summary>
    private ProjectPreferenceImportErrorCodeType ImportPreferences(PreferenceTypes preferencetype, DataTable dataTable, out bool isNew)
    {
        ProjectPreferenceImportErrorCodeType resultCode = ProjectPreferenceImportErrorCodeType.Failed;
        int nErrorOccuredCount = 0;

        isNew = false;

        // check to see if sanctioned country code is contained in the database. If so, don't allow import
        var countryCodeRow = dataTable.AsEnumerable().FirstOrDefault(pref => Convert.ToInt32(pref[PREFERENCE_ID_COLUMN]) == 302);
        // Looks at the row whose id column equals 302. If its value, converted to uint, is
        // sanctioned according to LocationUtility, the method returns before any preference is
        // touched.
        if (countryCodeRow != null && LocationUtility.IsSanctionedState(Convert.ToUInt32(countryCodeRow[PREFERENCE_VALUE_COLUMN])))
        {
            return ProjectPreferenceImportErrorCodeType.CannotImportSanctionedCountry;
        }

        // get list of ids in file
        var existingPreferenceIds = new List<uint>();

        if (preferencetype == PreferenceTypes.Global)
        {
            GlobalPreferenceManager.GetManager().GetAllGlobalPreferenceValues();
            // Only ids that are product-specific and exportable are considered. GetPreference with
            // throwing turned off gives null for an id that is not valid at Global level, and
            // those rows are skipped without counting.
            foreach (DataRow row in dataTable.Rows)
            {
                var preferenceId = Convert.ToUInt32(row[PREFERENCE_ID_COLUMN]);
                if (PreferenceManager.Instance.DoesPreferenceExist(preferenceId) && CanExport(preferenceId))
                {
                    // When no global value is stored yet, GetPreference creates one with its
                    // default before the file value overwrites it.
                    var preference = GetPreference(preferenceId, PreferenceTypes.Global, false) as GlobalPreference;

                    if (preference != null)
                    {
                        existingPreferenceIds.Add(preferenceId);
                        try
                        {
                            // The (string) cast relies on the value column being of type string,
                            // which the shape check enforces.
                            preference.PreferenceValue = PreferenceUtilities.ParsePreferenceValue((string)row[PREFERENCE_VALUE_COLUMN],
                                preference.PreferenceInfo.PreferenceValueType, preference.PreferenceInfo.FullEnumerationTypeString, false);
                            // The counter goes up only after the parse and the assignment both
                            // succeed. A BelridorException skips it, while any other exception type
                            // leaves this method.
                            nErrorOccuredCount++;
                        }
                        catch (BelridorException ex)
                        {
                            ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Medium);
                        }
                    }
                }
            }
            // isNew is true when the imported ids do not include 494.
            isNew = !existingPreferenceIds.Contains(494u);
        }
        else if (preferencetype == PreferenceTypes.Project)
        {
            // Project import never creates preferences. A file row is applied only when a project
            // preference with that id is already stored.
            List<ProjectPreference> projectPreferenceValues = ProjectPreferenceManager.GetManager().GetAllProjectPreferenceValues();

            foreach (DataRow row in dataTable.Rows)
            {
                uint preferenceId = Convert.ToUInt32(row[PREFERENCE_ID_COLUMN]);

                ProjectPreference projectPreference = projectPreferenceValues.FirstOrDefault(p => p.Id == preferenceId);
                if (projectPreference != null && PreferenceManager.Instance.DoesPreferenceExist(preferenceId))
                {
                    existingPreferenceIds.Add(preferenceId);

                    try
                    {
                        projectPreference.PreferenceValue =
                            PreferenceUtilities.ParsePreferenceValue((string)row[PREFERENCE_VALUE_COLUMN],
                                projectPreference.PreferenceInfo.PreferenceValueType, projectPreference.PreferenceInfo.FullEnumerationTypeString, false);
                        // Counted the same way as in the global branch: only after a successful
                        // assignment.
                        nErrorOccuredCount++;
                    }
                    catch (BelridorException ex)
                    {
                        ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Medium);
                    }
                }
            }
        }
        // For example, 3 matched rows with 3 assigned gives Successful, 3 with 2 gives
        // PartiallySuccessful, and 3 with 0 stays Failed. A file that matches nothing gives 0 ==
        // 0, which is Successful.
        if (existingPreferenceIds.Count == nErrorOccuredCount)
        {
            resultCode = ProjectPreferenceImportErrorCodeType.Successful;
        }
        else if (nErrorOccuredCount > 0)
        {
            // A level other than Global or Project matches nothing, so it also ends up as
            // Successful.
            resultCode = ProjectPreferenceImportErrorCodeType.PartiallySuccessful;
        }
        return resultCode;
    }
    #region helper function

    /// <summary>
    /// Verifies that proper preference import file is supplied.
    /// </summary>
    /// <param name="preferencesData">Datatable containing preferences header and preferences from the imporrt file</param>
    /// <returns></returns>
    private static bool IsValidPreferenceDatatable(DataTable preferencesData)
    {
        // Requires the table name, and exactly two columns named id then value, with case ignored
        // in all three names. The id column must be int or long and the value column string. Any
        // other column order, count or type makes the file count as corrupted.
        if (preferencesData != null && String.Compare(preferencesData.TableName, PREFERENCE_TABLE_NAME, true) == 0 && preferencesData.Columns.Count == 2 && String.Compare(preferencesData.Columns[0].ColumnName, PREFERENCE_ID_COLUMN, true) == 0 && String.Compare(preferencesData.Columns[1].ColumnName, PREFERENCE_VALUE_COLUMN, true) == 0 && (preferencesData.Columns[0].DataType == typeof(int) || preferencesData.Columns[0].DataType == typeof(long)) && preferencesData.Columns[1].DataType == typeof(string))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Serializes and object into a filestream
    /// </summary>
    /// <param name="transformObject">Object to be serailzed</param>
    /// <param name="filestream">Filestream into which the object is to be serialized</param>
    private static void Serialize(object transformObject, System.IO.FileStream filestream)
    {
        // Uses an XmlSerializer built for the runtime type of the object. A failure reaches the
        // caller unchanged.
        try
        {
            XmlSerializer serializer = new(transformObject.GetType());
            serializer.Serialize(filestream, transformObject);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Derailizes an object of a given type from a filestream
    /// </summary>
    /// <param name="typeToDeserialize">Object type to be deserailzed</param>
    /// <param name="fileStream">FileStream from which te object is to be derailzed</param>
    /// <returns></returns>
    private static object Deserialize(Type typeToDeserialize, System.IO.FileStream fileStream)
    {
        object deserializedObject = null;
        try
        {
            XmlSerializer serializer = new(typeToDeserialize);
            deserializedObject = serializer.Deserialize(fileStream);
        }
        catch (Exception)
        {
            // Every deserialization failure turns into the same invalid-file error code.
            throw new BelridorException(PreferenceErrorCodes.EU_PI_INVALID_FILE);
        }
        return deserializedObject;
    }

    private string GetGlobalDBFileName()
    {
        return "GlobalPreferenceInfo.sqlite";
    }

    /// <summary>
    /// Preferences marked as not supported for export are not allowed to export
    /// </summary>
    /// <param name="preferenceinfoId"></param>
    /// <returns>true, if atrribute is not defined</returns> 
    public bool CanExport(uint preferenceinfoId)
    {
        // Ids that are not members of PreferenceInfoType are always exportable. For a member,
        // export is allowed only when GetAttribute finds no ExportNotSupportedAttribute on it.
        bool canAllow = true;
        if (Enum.IsDefined(typeof(PreferenceInfoType), (int)preferenceinfoId))
        {
            canAllow = ((PreferenceInfoType)preferenceinfoId).GetAttribute<ExportNotSupportedAttribute>() == null;
        }
        return canAllow;
    }

    /// <summary>
    /// Gets the PreferenceInfo object from the group and name combination.
    /// </summary>
    /// <param name="group">Category of the preference.</param>
    /// <param name="name">Name of the preference within the category.</param>
    /// <returns>The PreferenceInfo based on the combination.</returns>
    private PreferenceInfo GetPreferenceInfo(string group, string name)
    {
        //Fetch the ID for the group and name and fetch the info
        uint prefID = this.GetID(group, name);
        // Returns null when the id is known to the key map but not among the current product's
        // infos.
        return PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == prefID);
    }


    /// <summary>
    /// Returns specific preference value for the given group and name and preference type.
    /// </summary>
    /// <param name="prefInfo">The preference info.</param>
    /// <param name="type">The type of the preference to fetch.</param>
    /// <returns>The Preference Value.</returns>
    private object GetPreferenceValuePrivate(PreferenceInfo prefInfo, PreferenceTypes type)
    {
        //Ensure that only valid preferences of the type are fetched
        if ((prefInfo.ValidTypes & type) != type)
        {
            // The level check runs before the membership check, so an invalid level throws even
            // for a preference outside the product.
            throw new BelridorException(SystemConstants.EU_INVALID_OPERATION_ERROR);
        }
        if (!DoesPreferenceExist(prefInfo.Id))
            return null;

        object value;
        // Fetch the preference value from the DB
        PreferenceDomainObjectBase valueInstance = FetchType(prefInfo, type);


        //If value for the preference is not found
        //Use the default value for the preference and store do not return null
        //Set the value to the default value for the required type
        if (valueInstance == null)
        {
            // Creates the default and fetches again, so valueInstance is non-null for a
            // product-specific preference at a valid level.
            CreatePreferenceWithDefaultValue(prefInfo, type);

            //now we have value from (project ) preference, fetch again - but in the svaed value type set for iht preference, and not in hte requested value type ( since it was not existing previously )
            valueInstance = FetchType(prefInfo, type);
        }

        // Unlike GetPreferenceValue, only the requested level is read. No other level is consulted
        // and nothing is copied down.
        value = valueInstance.PreferenceValue;

        //If configured preference value is outside bounds, reset preference to default.
        if (!PreferenceDomainObjectBase.IsValidValue(value, prefInfo))
        {
            //Retrieve default value and set using same preferenceType
            SetPreferenceValuePrivate(prefInfo, prefInfo.DefaultValue, type);

            // An out-of-bounds stored value is reset to the info default at the same level, and
            // the parsed default is returned instead of the stored value.
            value = PreferenceUtilities.ParsePreferenceValue(prefInfo.DefaultValue, prefInfo.PreferenceValueType, prefInfo.FullEnumerationTypeString, true);
        }
        return value;
    }

    /// <summary>
    /// Creates a preference with default value
    /// </summary>
    /// <param name="prefInfo">the preference</param>
    /// <param name="type">the data storage type to use based on Valid Types for the preference</param>
    private void CreatePreferenceWithDefaultValue(PreferenceInfo prefInfo, PreferenceTypes type)
    {
        // Picks the initial value in increasing precedence: the info default, then a product
        // override, then the stored global value (project level only), and stores it at the
        // requested level.
        object prefValue;

        //use default value defined per product
        if (ProductOverridenPreferenceValues.ContainsKey(prefInfo.Id))
        {
            // Overrides are kept as strings, so they are parsed into the preference's value type
            // here. When no override exists, the raw DefaultValue is passed on as it is.
            prefValue = PreferenceUtilities.ParsePreferenceValue(ProductOverridenPreferenceValues[prefInfo.Id].ToString(), prefInfo.PreferenceValueType, prefInfo.FullEnumerationTypeString, true);
        }
        else
        {
            prefValue = prefInfo.DefaultValue;
        }

        //Fetch the value fof the preference from the global settings & create a project setting if the global setting exists
        //We need a Global Preference Database for fetching Global values, so do not proceed further in this method unless Global DB is present
        if (GulliverConfiguration.Instance.CurrentApplicationId.IsGlobalPreferenceSupported() &&
            (type == PreferenceTypes.Project) && OverrideProjectPreferenceWithGlobalSettings)
        {
            // Applies only to a new project value, with global preferences supported by the
            // application and the override flag set. For example, with a product override of "5"
            // and a stored global value of 7, the project value is created as 7.
            GlobalPreference globalPreference = GlobalPreference.Fetch(prefInfo);
            //If a global setting is present for the preference and if preference supports global values, 
            //create a project setting with the same value as the global setting.
            if (globalPreference != null && (prefInfo.ValidTypes & PreferenceTypes.Global) == PreferenceTypes.Global)
            {
                // The global value is taken only when the preference is also valid at Global
                // level.
                prefValue = globalPreference.PreferenceValue;
            }
        }
        CreatePreference(prefInfo, prefValue, type);
    }

    /// <summary>
    /// Sets the value for the preference (which may or may not pre exist in the local storage)
    /// Use this method to set value on demand for different types of the preference
    /// Helps preserve the invariants of the system for the preferences supported
    /// </summary>
    /// <param name="prefInfo"> the preference </param >
    /// <param name="preferenceValue">Value of the preference to be stored in Datastore</param>
    /// <param name="type">The datastore to use for storing the preference. </param>
    private void SetPreferenceValuePrivate(PreferenceInfo prefInfo, object preferenceValue, PreferenceTypes type)
    {

        // Writes for ids outside the current product are ignored without an error.
        if (!DoesPreferenceExist(prefInfo.Id))
            return;

        //make sure current preference supports Validtypes first to prevent issues with checking invariants
        if (type.Equals(PreferenceTypes.Product))
        {
            // Builder should not have the ability to update the UI Preferences
            throw new BelridorException(SystemConstants.EU_OPERATION_NOT_ALLOWED);
        }

        // Converts through an invariant-culture string, so a double 1.5 always becomes "1.5"
        // whatever the current culture. It is then parsed into the preference's value type, and
        // this conversion and the bounds check come before any write.
        var convertedPreferenceValue = PreferenceUtilities.ParsePreferenceValue(Convert.ToString(preferenceValue, I18NManager.InvariantCulture), prefInfo.PreferenceValueType, prefInfo.FullEnumerationTypeString, false);
        //Ensure that valid values are passed
        if (!PreferenceDomainObjectBase.IsValidValue(convertedPreferenceValue, prefInfo))
        {
            // An out-of-bounds value throws before anything is created or updated.
            throw new BelridorException(PreferenceErrorCodes.EU_PI_PREFERENCE_VALUE_IS_OUT_OF_BOUND);
        }
        PreferenceDomainObjectBase preferenceinstance = FetchType(prefInfo, type);

        //If value for the preference does not exist create it
        if (preferenceinstance == null)
        {
            {
                //Create the preference in the preferenece database type
                if (DoesPreferenceExist(prefInfo.Id))
                {
                    // A new stored preference is created from the value as passed in, while an
                    // existing one receives the converted value.
                    CreatePreference(prefInfo, preferenceValue, type);
                }
            }
        }
        else //Preference already found. Simply update the value in the datastore
        {
            preferenceinstance.PreferenceValue = convertedPreferenceValue;
        }
    }

    /// <summary>
    /// Fetches the specific PreferenceDomainObjectBase implementation that is mentioned by the PreferenceTypes
    /// </summary>
    /// <param name="prefInfo">The interested preference</param>
    /// <param name="prefType">The dataStorage type for the preferenec</param>
    /// <returns>An instance of the ProjectPreference, GlobalPreference or ProductPreference depending upon the PreferenceTypes.</returns>
    private static PreferenceDomainObjectBase FetchType(PreferenceInfo prefInfo, PreferenceTypes prefType)
    {
        // Only the three single levels map to a stored object. None, or a combination of flags,
        // returns null.
        PreferenceDomainObjectBase fetchedInstance = null;
        switch (prefType)
        {
            case PreferenceTypes.Project:
                fetchedInstance = ProjectPreference.Fetch(prefInfo);
                break;
            case PreferenceTypes.Product:
                fetchedInstance = ProductPreference.Fetch(prefInfo);
                break;
            case PreferenceTypes.Global:
                fetchedInstance = GlobalPreference.Fetch(prefInfo);
                break;
        }
        return fetchedInstance;
    }
    /// <summary>
    /// Creates a preference with the supplied value and in the storage type mentioned
    /// </summary>
    /// <param name="prefInfo">The preferencce</param>
    /// <param name="prefValue">The defined value in the type passed for the type</param>
    /// <param name="type">The storage type to keep the preferenc</param>
    private static void CreatePreference(PreferenceInfo prefInfo, object prefValue, PreferenceTypes type)
    {
        // Any level other than the three single ones creates nothing, and no error is raised.
        switch (type)
        {
            case PreferenceTypes.Project:
                ProjectPreference.Create(prefInfo, prefValue);
                break;
            case PreferenceTypes.Product:
                ProductPreference.Create(prefInfo, prefValue);
                break;
            case PreferenceTypes.Global:
                GlobalPreference.Create(prefInfo, prefValue);
                break;
        }
    }

    private uint GetID(string group, string name)
    {
        // Null or empty parts throw before the lookup. For group "A" and name "B" the key is
        // "A/B", and an unknown key throws EU_INVALID_PREFERENCE_KEY.
        if (String.IsNullOrEmpty(group) || String.IsNullOrEmpty(name))
        {
            throw new BelridorException(SystemConstants.EU_MANDATORY_FIELDS_MISSING);
        }

        string key = group + '/' + name;
        uint returnValue;
        if (idLookupDictionary.ContainsKey(key))
        {
            returnValue = idLookupDictionary[key];
        }
        else
        {
            throw new BelridorException(SystemConstants.EU_INVALID_PREFERENCE_KEY);
        }
        return returnValue;
    }

    /// <summary>
    /// Loads the preferenceinfo values that have been overriden by the specific product version
    /// </summary>
    /// <returns>A dictionay of ID and value for each overriden preference</returns>
    private static Dictionary<uint, object> GetAllProductOverridenPreferenceValues()
    {
        // Holds the preference info values that are overriden by the specific product version
        Dictionary<uint, object> productOverridenPreferenceValues = [];
        // When this method is triggered then the current ProductTypeID is fetched by the DB, not fetched from our PreferenceTypes
        using (IDBProvider providerInner = DataAccessManager.NewReferenceInfoProvider("SEL_AllProdSpecificPrefValues", true))
        {
            // The current product type, cast to uint, selects which overrides the query returns.
            providerInner.Add("@InpProductType", (uint)GulliverConfiguration.Instance.ProductType);

            IBelridorDataReader item = providerInner.ExecuteReader();
            while (item.Read())
            {
                // Values are stored as strings. A repeated PreferenceInfoID in the result makes
                // Dictionary.Add throw an ArgumentException.
                uint preferenceInfoID = item.GetNotNullUInt32("PreferenceInfoID");
                object preferenceValue = item.GetString("PreferenceValue");
                productOverridenPreferenceValues.Add(preferenceInfoID, preferenceValue);
            }
        }
        return productOverridenPreferenceValues;
    }
    #endregion helper function

    /// <summary>
    /// Logger used by the null-reference handling in GetPreferenceValue.
    /// </summary>
    private static ILogger<PreferenceManager> Log => BelridorLogging<PreferenceManager>.Log;
}
