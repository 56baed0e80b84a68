/*
 * Holds one preference definition read from the reference store and offers static queries over the
 * preference tables. Single instances are shared through ReferenceInfoObjectCache. Fetch(id)
 * checks the cache, then queries by id and caches the object only when HasValidId holds. The
 * internal Fetch(id, reader) builds from a row that is already read and always caches.
 * GetAllPreferenceInfo builds a "group/name" to id map and is the one query that retries its
 * connection. It raises OnConnectionFailure for each failed attempt before the last and
 * OnConnectionSuccess once the map is read. It also clears or records crash details.
 */
#region USING_DIRECTIVES

using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;

#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;
/// <summary>Provides access to preferences stored in the database</summary>
public class PreferenceInfo : ReferenceInfoObjectBase
{
    #region PUBLIC_NESTED_TYPES

    /// <summary>The GetAllPreferenceInfo method may connect to the DB more than once.
    /// This delegate signature is for the connection success and failure events.</summary>
    public delegate void ConnectionEventHandler();
    #endregion

    #region PUBLIC_EVENTS

    /// <summary>This event gets fired when GetAllPreferenceInfo finds the DB can't be connected.</summary>
    public static event ConnectionEventHandler OnConnectionFailure;

    /// <summary>This event gets fired when GetAllPreferenceInfo finds the DB can be connected.</summary>
    public static event ConnectionEventHandler OnConnectionSuccess;
    #endregion

    #region PUBLIC_PROPERTIES

    /// <summary>Preference group name e.g. "SendRuntimePreferences", "ReceiveRuntimePreferences"</summary>
    public string PreferenceGroup => preferenceGroup;

    /// <summary>Name of the preference object.</summary>
    public string PreferenceName => preferenceName;

    /// <summary>Type of data store in database column: SQL_VARIANT as int, SMALLINT as short.</summary>
    public PreferenceTypes NativeType => nativeType;

    /// <summary>Possible alternative types for data type conversions</summary>
    public PreferenceTypes ValidTypes => validTypes;

    /// <summary>Default value as string.</summary>
    public string DefaultValue => defaultValue;

    /// <summary>Default value as Float.</summary>
    public float DefaultValueAsFloat => float.Parse(defaultValue);

    /// <summary>Minimum value as float.</summary>
    public float? MinValue => minValue;

    /// <summary>Maximum value as float.</summary>
    public float? MaxValue => maxValue;

    /// <summary>Type of the preference value.</summary>
    public PreferenceValueTypes PreferenceValueType => preferenceValueType;

    /// <summary>Enumeration Type, possibly empty string</summary>
    /// <remarks>
    /// A preference-specific enumeration class can exist to describe the preference value or an
    /// existing .Net/Plugin class can be used. If a preference-specific enumeration is desired the type
    /// string is built in this manner: "PreferenceNameEnums.EnumName". e.g.CommonEnums.MacrosOnOff
    /// </remarks>
    [ObsoleteAttribute]
    public string EnumerationTypeString => enumerationTypeString;

    /// <summary>Fully qualified name of the enumeration Type, possibly empty string</summary>
    public string FullEnumerationTypeString => fullEnumerationTypeString;

    /// <summary>Name string key name.</summary>
    public I18NStringKey NameStringKey => nameStringKey;

    /// <summary> Preference group Id.</summary>
    public uint? PreferenceGroupId => preferenceGroupId;

    /// <summary>Order in grid preferences are presented when group-clicked (or preference edit dropdown).</summary>
    public int SortOrder => sortOrder;

    #endregion

    #region PUBLIC_STATIC_METHODS

    /// <summary>Cache all Preference IDs, names, groups. </summary>
    /// <returns>A dictionary of all preference IDs, names, groups.</returns>
    public static Dictionary<string, uint> GetAllPreferenceInfo()
    {
        // Keys are "PreferenceGroup/PreferenceName", for example "SendRuntimePreferences/"
        // followed by the preference name, and each key maps to its PreferenceInfoID.
        Dictionary<string, uint> preferences = new Dictionary<string, uint>();

        // Total number of connection attempts, counting the first one.
        int failureRetryLimit = GulliverConfiguration.Instance.PreferenceManagerConnectionAttemptCount;

        try
        {
            IDBProvider dataProvider = null;

            // With a limit of 3, two failed attempts each raise OnConnectionFailure and the loop
            // goes on at once, with no delay. A third failure throws. The first success leaves the
            // loop with a live provider.
            for (int retryCount = 1; retryCount <= failureRetryLimit; retryCount++)
            {
                try
                {
                    // Avoid logging connection exception Appcenter during retry attempts
                    // and for non first instance of the application in last crash context
                    CommunicationUtilities.LogExceptionInAppcenter = true;

                    // Only connection exceptions thrown while creating the provider are caught by
                    // the inner filter. Any other NonBelridorException goes to the outer catch.
                    dataProvider = DataAccessManager.NewReferenceInfoProvider("sel_AllPreferenceIDGroupName", true);

                    // A successful connection removes any crash record left by an earlier run.
                    RestartRequestedByCrashChecker.DeleteCrashDetailsRecord();

                    break;
                }
                catch (NonBelridorException exception) when (DBExceptionChecker.IsDBConnectionException(exception))
                {
                    // On the final attempt the exception is logged, and the crash record is
                    // deleted, only when this is the first instance and the system rebooted after
                    // a crash. Otherwise the crash time is recorded. Either way the failure is
                    // thrown as a BelridorPreferencesException.
                    if (retryCount == failureRetryLimit)
                    {
                        // Check if it is the first instance of the application where crash happened and system is rebooted after crash.
                        CommunicationUtilities.LogExceptionInAppcenter = CommunicationUtilities.IsFirstInstanceOfApplication
                                                                         && RestartRequestedByCrashChecker.IsSystemRebootedAfterCrash;

                        if (CommunicationUtilities.LogExceptionInAppcenter) { RestartRequestedByCrashChecker.DeleteCrashDetailsRecord(); }
                        else { RestartRequestedByCrashChecker.RecordCrashDateTime(); }

                        throw new BelridorPreferencesException((I18NStringKey)37839, exception);
                    }
                    else
                    {
                        // Attempts before the last only notify subscribers and try again.
                        OnConnectionFailure?.Invoke();
                    }
                }
            }

            // The provider from the successful attempt is disposed once all rows are read.
            using (dataProvider)
            {
                IBelridorDataReader reader = dataProvider.ExecuteReader();

                while (reader.Read())
                {
                    uint id = reader.GetNotNullUInt32("PreferenceInfoID");

                    // Group and name together form the key, so the same name may appear in
                    // different groups.
                    string preferenceName = reader.GetNotNullString("PreferenceGroup") + "/" + reader.GetNotNullString("PreferenceName");

                    // Make sure the preference doesn't already exist
                    if (preferences.ContainsKey(preferenceName))
                    {
                        // A repeated group/name pair stops the whole load with a BelridorException
                        // instead of keeping one of the ids.
                        throw new BelridorException((I18NStringKey)8153);
                    }

                    preferences.Add(preferenceName, id);
                }
            }

            // Raised only after every row was read without error.
            OnConnectionSuccess?.Invoke();

            return preferences;
        }
        catch (NonBelridorException exception)
        {
            // Non-Belridor failures outside the connection retry, such as ones raised while reading
            // rows, are wrapped with the same string key as a failed connection.
            throw new BelridorPreferencesException((I18NStringKey)37839, exception);
        }
    }

    /// <summary>
    /// Gets the ids of the preferences specific to the product.
    /// </summary>
    /// <returns></returns>
    public static List<uint> GetAllProductSpecificPreferenceInfoIds()
    {
        // Returns bare ids for the configured product type, and builds and caches no
        // PreferenceInfo objects.
        List<uint> preferenceInfoIds = new List<uint>();
        using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("SEL_ProdSpecificPrefIDs", true))
        {
            dataProvider.Add("@InpProductInfoID", (uint)GulliverConfiguration.Instance.ProductType);
            IBelridorDataReader dataReader = dataProvider.ExecuteReader();

            while (dataReader.Read())
            {
                uint id = dataReader.GetNotNullUInt32("PreferenceInfoID");
                preferenceInfoIds.Add(id);
            }
        }

        return preferenceInfoIds;
    }

    /// <summary>Fetch all preferences for a specified group id.</summary>
    /// <param name="groupId"></param>
    /// <returns>A list of preferences for that group id</returns>
    public static List<PreferenceInfo> GetGroupPreferenceInfo(uint groupId)
    {
        List<PreferenceInfo> groupPreferences = new List<PreferenceInfo>();
        using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("sel_GroupPreferenceInfo", true))
        {
            dataProvider.Add("@InpGroupID", groupId);
            IBelridorDataReader dataReader = dataProvider.ExecuteReader();

            while (dataReader.Read())
            {
                // A repeated PreferenceInfoID gets the same cached instance back from Fetch.
                PreferenceInfo e = Fetch(dataReader.GetNotNullUInt32("PreferenceInfoID"), dataReader);

                // Make sure the preference doesn't already exist
                if (groupPreferences.Contains(e))
                {
                    // Because a repeated id yields the same instance, Contains finds it and the
                    // group load fails here.
                    throw new BelridorException((I18NStringKey)8153);
                }

                groupPreferences.Add(e);
            }
        }

        return groupPreferences;
    }

    /// <summary>Fetches the description for the specified id.</summary>
    /// <param name="id">The id of the Preference.</param>
    /// <returns>The retrieved ReferenceInfoObject.</returns>
    public static new PreferenceInfo Fetch(uint id)
    {
        // Cache entries are keyed by object type and id.
        PreferenceInfo preferenceInfo = (PreferenceInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(
                    ReferenceInfoObjectType.PreferenceInfo, id);

        if (preferenceInfo == null)
        {
            preferenceInfo = new PreferenceInfo();
            // When no row matches, DBFetch leaves the object uninitialized, and HasValidId decides
            // whether it is kept.
            preferenceInfo.DBFetch(id);
            if (!preferenceInfo.HasValidId)
            {
                // An unknown id returns null and is not cached, so a later call queries the
                // database again.
                preferenceInfo = null;
            }
            else
            {
                ReferenceInfoObjectCache.GetCache().Cache.Add(preferenceInfo);
            }
        }

        return preferenceInfo;
    }

    /// <summary>Fetches the description for the specified id.</summary>
    /// <param name="id">The id of the Preference.</param>
    protected void DBFetch(uint id)
    {
        using (IDBProvider dataProvider = DataAccessManager.NewReferenceInfoProvider("sel_PreferenceInfo", true))
        {
            dataProvider.Add("@InpPreferenceInfoID", id);

            IBelridorDataReader dataReader = dataProvider.ExecuteReader();
            // Only the first row is used, and no row leaves every field at its default.
            if (dataReader.Read())
            {
                InitializeFromDatabase(dataReader);
            }
        }
    }

    #endregion

    #region INTERNAL_STATIC_METHODS

    /// <summary>
    /// The reader must be positioned on the row for this id. No HasValidId check is made here, so
    /// whatever is built is cached. A null reader falls back to a query by id.
    /// </summary>
    internal static new PreferenceInfo Fetch(uint id, IBelridorDataReader reader)
    {
        PreferenceInfo preferenceInfo = (PreferenceInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.PreferenceInfo, id);

        if (preferenceInfo == null)
        {
            preferenceInfo = new PreferenceInfo();

            if (reader == null)
            {
                preferenceInfo.DBFetch(id);
            }
            else
            {
                preferenceInfo.InitializeFromDatabase(reader);
            }

            ReferenceInfoObjectCache.GetCache().Cache.Add(preferenceInfo);
        }

        return preferenceInfo;
    }

    #endregion

    #region CONSTRUCTORS

    /// <summary>
    /// Private, so instances come only from the Fetch methods and pass through the cache.
    /// </summary>
    private PreferenceInfo() : base(ReferenceInfoObjectType.PreferenceInfo)
    {
    }

    #endregion

    #region PROTECTED_METHODS

    /// <summary>Initializes the fields from the database.</summary>
    /// <param name="reader">The data reader.</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = reader.GetNotNullUInt32("PreferenceInfoID");

        preferenceGroup = reader.GetString("PreferenceGroup");
        // Nullable reads: a missing group id, default, minimum or maximum stays null rather than
        // failing.
        preferenceGroupId = reader.GetUInt32("PreferenceGroupId");
        preferenceName = reader.GetString("PreferenceName");
        nativeType = (PreferenceTypes)reader.GetNotNullInt32("NativeType");
        validTypes = (PreferenceTypes)reader.GetNotNullInt32("ValidTypes");
        defaultValue = reader.GetString("DefaultValue");
        minValue = reader.GetFloat("MinValue");
        maxValue = reader.GetFloat("MaxValue");
        preferenceValueType = (PreferenceValueTypes)reader.GetNotNullInt32("PreferenceValueType");
        enumerationTypeString = reader.GetString("EnumerationName");
        fullEnumerationTypeString = reader.GetString("FullEnumerationName");
        // The base DescriptionStringKey is filled from the pair of key and id columns, while the
        // other reads fill this class's own fields.
        DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
        nameStringKey = reader.GetNotNullI18NStringKey("NameStringKey", "NameStringID");
        sortOrder = reader.GetNotNullInt32("SortOrder");
    }
    #endregion

    #region MEMBERS

    /// <summary>
    /// Set only by InitializeFromDatabase and exposed read-only, so a cached instance does not
    /// change after loading.
    /// </summary>
    private string preferenceGroup;
    private string preferenceName;
    private PreferenceTypes nativeType;
    private PreferenceTypes validTypes;
    private string defaultValue;
    private float? minValue;
    private float? maxValue;
    private PreferenceValueTypes preferenceValueType;
    private string enumerationTypeString;
    private string fullEnumerationTypeString;
    private I18NStringKey nameStringKey;
    private uint? preferenceGroupId;
    private int sortOrder;
    #endregion
}
