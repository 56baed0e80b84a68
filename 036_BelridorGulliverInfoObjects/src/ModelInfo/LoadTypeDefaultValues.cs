/*
 * Serves dimming trim reference values per load type from the model database, cached in two lazily
 * loaded dictionaries behind a private singleton. One cache is keyed by load type and then model
 * id and holds full rows, some of which are flagged IsDefault. The other is keyed by ballast
 * interface id and then load type and holds only the high-end and low-end trims. Public static
 * getters find a record in one of three ways: the flagged default for a load type, an exact model
 * match that falls back to that default, or the first of a ballast's load types known to a ballast
 * interface. They return one field of that record, or 0 when nothing matches. Each cache runs its
 * stored procedure on first use and is never reloaded by this class.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

/// <summary>
/// Callers use only the static methods; each goes through Instance, so the private constructor and
/// the lazy caches are invisible from outside.
/// </summary>
public class LoadTypeDefaultValues
{
    #region Singleton

    /// <summary>
    /// Created on first access to Instance and never reset, so both caches live as long as this
    /// field does.
    /// </summary>
    private static LoadTypeDefaultValues instance;

    private LoadTypeDefaultValues()
    {
    }

    /// <summary>
    /// Builds the singleton on first read; later reads return the same object and therefore the
    /// same loaded caches.
    /// </summary>
    private static LoadTypeDefaultValues Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LoadTypeDefaultValues();
            }

            return instance;
        }
    }

    #endregion

    #region Data Members

    /// <summary>
    /// Outer key is the ballast interface model id and inner key is the load type; filled only by
    /// PopulateBallastInterfaceLoadTypeReferenceDataDictionary.
    /// </summary>
    private Dictionary<uint, Dictionary<LoadType, LoadTypeDefaultValuesData>> ballastInterfaceLoadTypeDefaultValuesDataDictionary;
    /// <summary>
    /// Nested the opposite way from the ballast interface cache: load type first, then model id, so
    /// every model's row for one load type can be scanned when looking for the IsDefault one.
    /// </summary>
    private Dictionary<LoadType, Dictionary<uint, LoadTypeDefaultValuesData>> loadTypeDefaultValuesDataDictionary;

    #endregion

    /// <summary>
    /// The first read runs the ballast interface stored procedure and fills the cache; later reads
    /// return the filled dictionary without touching the database.
    /// </summary>
    private Dictionary<uint, Dictionary<LoadType, LoadTypeDefaultValuesData>> BallastInterfaceLoadTypeDefaultValuesDataDictionary
    {
        get
        {
            if (ballastInterfaceLoadTypeDefaultValuesDataDictionary == null)
            {
                ballastInterfaceLoadTypeDefaultValuesDataDictionary = [];

                PopulateBallastInterfaceLoadTypeReferenceDataDictionary(ballastInterfaceLoadTypeDefaultValuesDataDictionary);
            }

            return ballastInterfaceLoadTypeDefaultValuesDataDictionary;
        }
    }

    /// <summary>
    /// The first read loads every model's load type rows; all load-type-only getters and
    /// GetLoadTypeDefaultValue reach the data through here.
    /// </summary>
    private Dictionary<LoadType, Dictionary<uint, LoadTypeDefaultValuesData>> LoadTypeReferenceDataDictionary
    {
        get
        {
            if (loadTypeDefaultValuesDataDictionary == null)
            {
                loadTypeDefaultValuesDataDictionary = [];

                PopulateLoadTypeDefaultValuesDataDictionary(loadTypeDefaultValuesDataDictionary);
            }

            return loadTypeDefaultValuesDataDictionary;
        }
    }

    #region Static Public Methods

    /// <summary>
    /// Uses only the load type's IsDefault record, so it answers false both when no record is
    /// flagged and when the flag itself is false.
    /// </summary>
    public static bool GetAreHighEndAndLowEndEditable(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);
        return loadTypeDefaultValuesData is not null && loadTypeDefaultValuesData.Value.AreHighEndAndLowEditable;
    }

    public static bool GetIsManualOverrideEditable(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);
        return loadTypeDefaultValuesData is not null && loadTypeDefaultValuesData.Value.IsManualOverrideEditable;
    }

    /// <summary>
    /// Reads the IsDefault record for the load type across all models, not any particular model's
    /// row; 0 means no such record.
    /// </summary>
    public static ushort GetHighEnd(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.HighEnd;
        }

        return 0;
    }

    /// <summary>
    /// Searches the ballast's load types in list order and takes the first one the ballast
    /// interface has a row for. For example, with LoadTypeList [A, B] and rows only for B, B's
    /// HighEnd is returned. It returns 0 when either model or the BallastInfo is null, or when no
    /// load type matches.
    /// </summary>
    public static ushort GetHighEnd(ModelInfo ballastInterfaceModelInfo, ModelInfo ballastModelInfo)
    {
        if (ballastInterfaceModelInfo == null || ballastModelInfo == null || ballastModelInfo.BallastInfo == null)
        {
            return 0;
        }

        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = null;

        // The order of LoadTypeList decides the winner when the interface has rows for several of
        // the ballast's load types.
        foreach (LoadType loadType in ballastModelInfo.BallastInfo.LoadTypeList)
        {
            loadTypeDefaultValuesData = Instance.GetBallastInterfaceLoadTypeDefaultValuesData(ballastInterfaceModelInfo.Id, loadType);

            if (loadTypeDefaultValuesData is not null)
            {
                break;
            }
        }

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.HighEnd;
        }

        return 0;
    }

    /// <summary>
    /// Same IsDefault lookup as GetHighEnd(LoadType), returning the lower bound a user may set for
    /// the high end.
    /// </summary>
    public static ushort GetMinAllowableHighEnd(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MinAllowableHighEnd;
        }

        return 0;
    }

    /// <summary>
    /// Same first-match search over the ballast's load types as GetHighEnd(ModelInfo, ModelInfo),
    /// returning that row's MinAllowableHighEnd.
    /// </summary>
    public static ushort GetMinAllowableHighEnd(ModelInfo ballastInterfaceModelInfo, ModelInfo ballastModelInfo)
    {
        if (ballastInterfaceModelInfo == null || ballastModelInfo == null || ballastModelInfo.BallastInfo == null)
        {
            return 0;
        }

        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = null;

        foreach (LoadType loadType in ballastModelInfo.BallastInfo.LoadTypeList)
        {
            loadTypeDefaultValuesData = Instance.GetBallastInterfaceLoadTypeDefaultValuesData(ballastInterfaceModelInfo.Id, loadType);

            if (loadTypeDefaultValuesData is not null)
            {
                break;
            }
        }

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MinAllowableHighEnd;
        }

        return 0;
    }

    /// <summary>
    /// Upper bound for the high end from the load type's IsDefault record, or 0 when there is none.
    /// </summary>
    public static ushort GetMaxAllowableHighEnd(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MaxAllowableHighEnd;
        }

        return 0;
    }

    /// <summary>
    /// Same first-match search as the other ballast interface getters, returning
    /// MaxAllowableHighEnd.
    /// </summary>
    public static ushort GetMaxAllowableHighEnd(ModelInfo ballastInterfaceModelInfo, ModelInfo ballastModelInfo)
    {
        if (ballastInterfaceModelInfo == null || ballastModelInfo == null || ballastModelInfo.BallastInfo == null)
        {
            return 0;
        }

        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = null;

        foreach (LoadType loadType in ballastModelInfo.BallastInfo.LoadTypeList)
        {
            loadTypeDefaultValuesData = Instance.GetBallastInterfaceLoadTypeDefaultValuesData(ballastInterfaceModelInfo.Id, loadType);

            if (loadTypeDefaultValuesData is not null)
            {
                break;
            }
        }

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MaxAllowableHighEnd;
        }

        return 0;
    }

    /// <summary>
    /// LowEnd of the load type's IsDefault record, or 0 when none exists.
    /// </summary>
    public static ushort GetLowEnd(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.LowEnd;
        }

        return 0;
    }

    /// <summary>
    /// Unlike the load-type-only getters, this first looks for the exact model's row and falls back
    /// to the load type's default record. The boxed type of the result varies with the case: bool
    /// for the editable flags, ushort for the high-end and low-end values, byte for the absolute
    /// minimum levels, and double or int for boost. Callers must unbox to the matching type.
    /// </summary>
    public static object GetLoadTypeDefaultValue(uint modelInfoId, LoadType loadType, DefaultValueTypesForLoad defaultValueTypesForLoad)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(modelInfoId, loadType);
        // Boxed int 0, so a missing record for a numeric case comes back as an int rather than as
        // that case's own type.
        object defaultValue = 0;

        switch (defaultValueTypesForLoad)
        {
            // A missing record gives boxed false here instead of the int 0 preset above, keeping
            // the result a bool.
            case DefaultValueTypesForLoad.EditableHighEndAndLowEnd:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.AreHighEndAndLowEditable;
                }
                else
                {
                    defaultValue = false;
                }
                break;
            case DefaultValueTypesForLoad.HighEnd:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.HighEnd;
                }
                break;
            case DefaultValueTypesForLoad.MinAllowableHighEnd:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.MinAllowableHighEnd;
                }
                break;
            case DefaultValueTypesForLoad.MaxAllowableHighEnd:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.MaxAllowableHighEnd;
                }
                break;
            case DefaultValueTypesForLoad.LowEnd:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.LowEnd;
                }
                break;
            case DefaultValueTypesForLoad.MinAllowableLowEnd:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.MinAllowableLowEnd;
                }
                break;
            case DefaultValueTypesForLoad.MaxAllowableLowEnd:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.MaxAllowableLowEnd;
                }
                break;
            case DefaultValueTypesForLoad.AbsoluteMinimumLevel:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.AbsoluteMinimumLevel;
                }
                break;
            case DefaultValueTypesForLoad.MinAllowableAbsoluteMinimumLevel:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.MinAllowableAbsoluteMinimumLevel;
                }
                break;
            case DefaultValueTypesForLoad.MaxAllowableAbsoluteMinimumLevel:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.MaxAllowableAbsoluteMinimumLevel;
                }
                break;
            // Three outcomes: 0.0 when the configured product passes IsQuantumOrGulliverProduct,
            // the stored BoostPercentage otherwise, and -1 when there is no record.
            case DefaultValueTypesForLoad.BoostPercentageType:
                if (loadTypeDefaultValuesData != null)
                {
                    // The product check runs only when a record exists, so a missing record still
                    // yields -1 whatever the product type.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrGulliverProduct())
                    {
                        defaultValue = 0.0;
                    }
                    else
                    {
                        defaultValue = loadTypeDefaultValuesData.Value.BoostPercentage;
                    }
                }
                else
                {
                    // Boxed int -1, not double, unlike the other two boost outcomes.
                    defaultValue = -1;
                }
                break;
            // Like EditableHighEndAndLowEnd, a missing record gives boxed false so the result is
            // always a bool.
            case DefaultValueTypesForLoad.EditableManualOverride:
                if (loadTypeDefaultValuesData != null)
                {
                    defaultValue = loadTypeDefaultValuesData.Value.IsManualOverrideEditable;
                }
                else
                {
                    defaultValue = false;
                }
                break;
            // Any enum value not listed above falls through to boxed int 0.
            default:
                defaultValue = 0;
                break;
        }

        return defaultValue;
    }

    /// <summary>
    /// First-match search over the ballast's load types, as in GetHighEnd(ModelInfo, ModelInfo),
    /// returning LowEnd.
    /// </summary>
    public static ushort GetLowEnd(ModelInfo ballastInterfaceModelInfo, ModelInfo ballastModelInfo)
    {
        if (ballastInterfaceModelInfo == null || ballastModelInfo == null || ballastModelInfo.BallastInfo == null)
        {
            return 0;
        }

        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = null;

        foreach (LoadType loadType in ballastModelInfo.BallastInfo.LoadTypeList)
        {
            loadTypeDefaultValuesData = Instance.GetBallastInterfaceLoadTypeDefaultValuesData(ballastInterfaceModelInfo.Id, loadType);

            if (loadTypeDefaultValuesData is not null)
            {
                break;
            }
        }

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.LowEnd;
        }

        return 0;
    }

    /// <summary>
    /// MinAllowableLowEnd from the load type's IsDefault record, or 0 when none exists.
    /// </summary>
    public static ushort GetMinAllowableLowEnd(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MinAllowableLowEnd;
        }

        return 0;
    }

    /// <summary>
    /// Same ballast interface search, returning that row's MinAllowableLowEnd.
    /// </summary>
    public static ushort GetMinAllowableLowEnd(ModelInfo ballastInterfaceModelInfo, ModelInfo ballastModelInfo)
    {
        if (ballastInterfaceModelInfo == null || ballastModelInfo == null || ballastModelInfo.BallastInfo == null)
        {
            return 0;
        }

        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = null;

        foreach (LoadType loadType in ballastModelInfo.BallastInfo.LoadTypeList)
        {
            loadTypeDefaultValuesData = Instance.GetBallastInterfaceLoadTypeDefaultValuesData(ballastInterfaceModelInfo.Id, loadType);

            if (loadTypeDefaultValuesData is not null)
            {
                break;
            }
        }

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MinAllowableLowEnd;
        }

        return 0;
    }

    /// <summary>
    /// MaxAllowableLowEnd from the load type's IsDefault record, or 0 when none exists.
    /// </summary>
    public static ushort GetMaxAllowableLowEnd(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MaxAllowableLowEnd;
        }

        return 0;
    }

    /// <summary>
    /// Same ballast interface search, returning MaxAllowableLowEnd.
    /// </summary>
    public static ushort GetMaxAllowableLowEnd(ModelInfo ballastInterfaceModelInfo, ModelInfo ballastModelInfo)
    {
        if (ballastInterfaceModelInfo == null || ballastModelInfo == null || ballastModelInfo.BallastInfo == null)
        {
            return 0;
        }

        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = null;

        foreach (LoadType loadType in ballastModelInfo.BallastInfo.LoadTypeList)
        {
            loadTypeDefaultValuesData = Instance.GetBallastInterfaceLoadTypeDefaultValuesData(ballastInterfaceModelInfo.Id, loadType);

            if (loadTypeDefaultValuesData is not null)
            {
                break;
            }
        }

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MaxAllowableLowEnd;
        }

        return 0;
    }

    /// <summary>
    /// The absolute minimum level has no ballast interface overload because the ballast interface
    /// rows never fill these fields.
    /// </summary>
    public static byte GetAbsoluteMinimumLevel(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.AbsoluteMinimumLevel;
        }

        return 0;
    }

    /// <summary>
    /// Lower bound for the absolute minimum level from the IsDefault record, or 0 when none exists.
    /// </summary>
    public static byte GetMinAllowableAbsoluteMinimumLevel(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MinAllowableAbsoluteMinimumLevel;
        }

        return 0;
    }

    /// <summary>
    /// Upper bound for the absolute minimum level from the IsDefault record, or 0 when none exists.
    /// </summary>
    public static byte GetMaxAllowableAbsoluteMinimumLevel(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);

        if (loadTypeDefaultValuesData is not null)
        {
            return loadTypeDefaultValuesData.Value.MaxAllowableAbsoluteMinimumLevel;
        }

        return 0;
    }

    /// <summary>
    /// Pure enum test with no database access: true for exactly the five Smart load types listed,
    /// false for every other value, including None.
    /// </summary>
    public static bool IsLoadTypeSmart(LoadType resultantLoadType)
    {
        return (resultantLoadType == LoadType.SmartIncandescentCfl ||
                resultantLoadType == LoadType.SmartFluorescent ||
                resultantLoadType == LoadType.SmartLv ||
                resultantLoadType == LoadType.SmartIncandescentMlv ||
                resultantLoadType == LoadType.SmartIncandescentDrnMlv);
    }

    /// <summary>
    /// -1.0 marks a missing record. Unlike the BoostPercentageType case of GetLoadTypeDefaultValue,
    /// this does not check the product type.
    /// </summary>
    public static double GetBoostPercentage(LoadType loadType)
    {
        LoadTypeDefaultValuesData? loadTypeDefaultValuesData = Instance.GetLoadTypeDefaultValuesData(loadType);
        double boostPercentage = -1.0;

        if (loadTypeDefaultValuesData is not null)
        {
            boostPercentage = loadTypeDefaultValuesData.Value.BoostPercentage;
        }

        return boostPercentage;
    }

    /// <summary>
    /// Null when the load type has no IsDefault record, and also when the record's PhysicalLowEnd
    /// is itself null.
    /// </summary>
    public static ushort? GetPhysicalLowEnd(LoadType loadType)
    {
        return Instance.GetLoadTypeDefaultValuesData(loadType)?.PhysicalLowEnd;
    }

    /// <summary>
    /// Null when there is no IsDefault record, or when its PhysicalHighEnd is null.
    /// </summary>
    public static ushort? GetPhysicalHighEnd(LoadType loadType)
    {
        return Instance.GetLoadTypeDefaultValuesData(loadType)?.PhysicalHighEnd;
    }

    #endregion

    #region Static Private Methods

    /// <summary>
    /// Reads one row per ballast interface and load type pair and stores only the editable flag and
    /// the six trim fields. All other struct fields keep their defaults, so IsDefault is false for
    /// these records. A repeated pair in the result set makes the inner Add throw.
    /// </summary>
    private static void PopulateBallastInterfaceLoadTypeReferenceDataDictionary(Dictionary<uint, Dictionary<LoadType, LoadTypeDefaultValuesData>> ballastInterfaceLoadTypeDefaultValuesDataDictionary)
    {
        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_BlstIntfLoadTypeDefaultVal", true))
        {
            Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dbProvider.ExecuteReader();

            while (reader.Read())
            {
                uint ballastInterfaceModelInfoId = reader.GetNotNullUInt32("BallastInterfaceModelInfoID");
                LoadType loadType = (LoadType)reader.GetNotNullUInt32("LoadTypeID");
                LoadTypeDefaultValuesData loadTypeDefaultValues = new()
                {
                    AreHighEndAndLowEditable = reader.GetBool("AreHighEndAndLowEndEditable"),
                    HighEnd = reader.GetByte("HighEnd"),
                    MinAllowableHighEnd = reader.GetByte("MinAllowableHighEnd"),
                    MaxAllowableHighEnd = reader.GetByte("MaxAllowableHighEnd"),
                    LowEnd = reader.GetByte("LowEnd"),
                    MinAllowableLowEnd = reader.GetByte("MinAllowableLowEnd"),
                    MaxAllowableLowEnd = reader.GetByte("MaxAllowableLowEnd"),
                };

                // The inner dictionary is created the first time an interface id appears, so rows
                // for the same interface can arrive in any order.
                if (!ballastInterfaceLoadTypeDefaultValuesDataDictionary.ContainsKey(ballastInterfaceModelInfoId))
                {
                    ballastInterfaceLoadTypeDefaultValuesDataDictionary.Add(ballastInterfaceModelInfoId, []);
                }

                ballastInterfaceLoadTypeDefaultValuesDataDictionary[ballastInterfaceModelInfoId].Add(loadType, loadTypeDefaultValues);
            }
        }
    }

    /// <summary>
    /// Two-level lookup into the ballast interface cache: null when the interface id is unknown or
    /// has no row for this load type. It never falls back to the model cache.
    /// </summary>
    private LoadTypeDefaultValuesData? GetBallastInterfaceLoadTypeDefaultValuesData(uint ballastInterfaceModelInfoId, LoadType loadType)
    {
        Dictionary<uint, Dictionary<LoadType, LoadTypeDefaultValuesData>> ballastInterfaceLoadTypeDefaultValuesDataDictionary = BallastInterfaceLoadTypeDefaultValuesDataDictionary;

        if (ballastInterfaceLoadTypeDefaultValuesDataDictionary.ContainsKey(ballastInterfaceModelInfoId))
        {
            if (ballastInterfaceLoadTypeDefaultValuesDataDictionary[ballastInterfaceModelInfoId].ContainsKey(loadType))
            {
                return ballastInterfaceLoadTypeDefaultValuesDataDictionary[ballastInterfaceModelInfoId][loadType];
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Loads every model's row for every load type into the load-type-first cache. A model
    /// appearing twice for the same load type makes the inner Add throw.
    /// </summary>
    private static void PopulateLoadTypeDefaultValuesDataDictionary(Dictionary<LoadType, Dictionary<uint, LoadTypeDefaultValuesData>> loadTypeDefaultValuesDataDictionary)
    {
        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_LoadTypeDefaultValues", true))
        {
            Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dbProvider.ExecuteReader();

            while (reader.Read())
            {
                LoadTypeDefaultValuesData loadTypeDefaultValues = new();

                uint modelInfoId = reader.GetNotNullUInt32("ModelInfoID");
                LoadType loadType = (LoadType)reader.GetNotNullUInt32("LoadTypeID");
                loadTypeDefaultValues.AreHighEndAndLowEditable = reader.GetBool("AreHighEndAndLowEndEditable");
                loadTypeDefaultValues.HighEnd = reader.GetNotNullUInt16("HighEnd");
                loadTypeDefaultValues.MinAllowableHighEnd = reader.GetNotNullUInt16("MinAllowableHighEnd");
                loadTypeDefaultValues.MaxAllowableHighEnd = reader.GetNotNullUInt16("MaxAllowableHighEnd");
                loadTypeDefaultValues.LowEnd = reader.GetNotNullUInt16("LowEnd");
                loadTypeDefaultValues.MinAllowableLowEnd = reader.GetNotNullUInt16("MinAllowableLowEnd");
                loadTypeDefaultValues.MaxAllowableLowEnd = reader.GetNotNullUInt16("MaxAllowableLowEnd");
                loadTypeDefaultValues.AbsoluteMinimumLevel = reader.GetByte("AbsoluteMinimumLevel");
                loadTypeDefaultValues.MinAllowableAbsoluteMinimumLevel = reader.GetByte("MinAllowableAbsoluteMinLevel");
                loadTypeDefaultValues.MaxAllowableAbsoluteMinimumLevel = reader.GetByte("MaxAllowableAbsoluteMinLevel");
                loadTypeDefaultValues.BoostPercentage = reader.GetDouble("BoostPercentage");
                loadTypeDefaultValues.IsManualOverrideEditable = reader.GetBool("IsManualOverrideEditable");
                // PhysicalLowEnd and PhysicalHighEnd are nullable fields, so unlike the NotNull
                // reads above they can carry a null through to GetPhysicalLowEnd and
                // GetPhysicalHighEnd.
                loadTypeDefaultValues.PhysicalLowEnd = reader.GetUInt16("PhysicalLowEnd");
                loadTypeDefaultValues.PhysicalHighEnd = reader.GetUInt16("PhysicalHighEnd");
                // Marks the row that load-type-only lookups use in place of a specific model's
                // values.
                loadTypeDefaultValues.IsDefault = reader.GetBool("IsDefault");

                if (!loadTypeDefaultValuesDataDictionary.ContainsKey(loadType))
                {
                    loadTypeDefaultValuesDataDictionary.Add(loadType, []);
                }

                loadTypeDefaultValuesDataDictionary[loadType].Add(modelInfoId, loadTypeDefaultValues);
            }
        }
    }

    /// <summary>
    /// Returns the first row whose IsDefault is set among all models for the load type. It returns
    /// null when the load type is absent or no row is flagged. If several are flagged, whichever
    /// the Values enumeration yields first wins.
    /// </summary>
    private LoadTypeDefaultValuesData? GetLoadTypeDefaultValuesData(LoadType loadType)
    {
        Dictionary<LoadType, Dictionary<uint, LoadTypeDefaultValuesData>> loadTypeReferenceDataDictionary = LoadTypeReferenceDataDictionary;

        if (loadTypeReferenceDataDictionary.ContainsKey(loadType))
        {
            List<LoadTypeDefaultValuesData> defaultValues = loadTypeReferenceDataDictionary[loadType].Values.Where(item => item.IsDefault).ToList();

            if (defaultValues.Count > 0)
            {
                return defaultValues.First();
            }

            return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Exact model match first. For example, a model id with no row of its own under a load type
    /// that has a flagged default gets that default's values. A load type that is missing entirely
    /// gives null.
    /// </summary>
    private LoadTypeDefaultValuesData? GetLoadTypeDefaultValuesData(uint modelInfoId, LoadType loadType)
    {
        Dictionary<LoadType, Dictionary<uint, LoadTypeDefaultValuesData>> loadTypeReferenceDataDictionary = LoadTypeReferenceDataDictionary;

        if (loadTypeReferenceDataDictionary.ContainsKey(loadType))
        {
            if (loadTypeReferenceDataDictionary[loadType].ContainsKey(modelInfoId))
            {
                return loadTypeReferenceDataDictionary[loadType][modelInfoId];
            }
            else
            {
                // The fallback applies only when the load type is present; it can still return
                // null when none of its rows is flagged IsDefault.
                return GetLoadTypeDefaultValuesData(loadType);
            }
        }
        else
        {
            return null;
        }
    }

    #endregion

    #region Nested Types

    /// <summary>
    /// A value type, so every lookup hands back a copy; it is wrapped in Nullable so "no record"
    /// can be told apart from a record of zeros.
    /// </summary>
    private struct LoadTypeDefaultValuesData
    {
        #region Data Members

        public bool AreHighEndAndLowEditable;
        public ushort HighEnd;
        public ushort MinAllowableHighEnd;
        public ushort MaxAllowableHighEnd;
        public ushort LowEnd;
        public ushort MinAllowableLowEnd;
        public ushort MaxAllowableLowEnd;
        public byte AbsoluteMinimumLevel;
        public byte MinAllowableAbsoluteMinimumLevel;
        public byte MaxAllowableAbsoluteMinimumLevel;
        public double BoostPercentage;
        public bool IsManualOverrideEditable;
        /// <summary>
        /// Nullable so a database null survives to the physical-end getters, which pass it straight
        /// through.
        /// </summary>
        public ushort? PhysicalLowEnd;
        public ushort? PhysicalHighEnd;
        /// <summary>
        /// Set only from the model table; the ballast interface rows leave it false.
        /// </summary>
        public bool IsDefault;

        #endregion
    }

    #endregion
}
