/*
 * Loads and caches one ballast's fixed attributes by id, then loads its supported interfaces and
 * load types lazily the first time each list is read. Fetch checks the shared model-info cache and
 * otherwise reads the sel_BallastInfo row. When no row comes back the object has no valid id, and
 * null is returned without caching. Each list is filled once per instance using the Id set during
 * loading, and later callers get read-only wrappers over the same list.
 * GetSupportedBallastInterfaceInfoList filters the interface list by the interface type of each
 * interface model's enclosure.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class BallastInfo : ModelInfoComponentObjectBase
{
    private List<BallastInterfaceInfo> ballastInterfaceInfoList;
    private List<LoadType> loadTypeList;
    private int powerLookupFunction;
    private CaseSize caseSize;
    private bool isActive;
    private bool isObsolete;
    private bool isCustomBallast;
    private bool hasDriverLimit;
    private bool isUnspecifiedBallast;

    private BallastInfo() : base(ModelInfoObjectType.BallastInfo)
    {
    }

    public ReadOnlyCollection<BallastInterfaceInfo> BallastInterfaceInfoList
    {
        get
        {
            // Loaded only once; an empty result stays an empty list and is not queried again.
            if (ballastInterfaceInfoList == null)
            {
                ballastInterfaceInfoList = new List<BallastInterfaceInfo>();

                using (var cmd = DataAccessManager.NewModelInfoProvider("sel_BallastInterfaceInfos"))
                {
                    cmd.Add("@BallastInfoID", Id);

                    var dataReader = cmd.ExecuteReader();

                    while (dataReader.Read())
                    {
                        ballastInterfaceInfoList.Add(BallastInterfaceInfo.CreateNew(dataReader));
                    }
                }
            }

            return ballastInterfaceInfoList.AsReadOnly();
        }
    }

    /// <summary>
    /// Only the first supported load type counts; with none, the enum's zero value is returned.
    /// </summary>
    public LoadType LoadType => LoadTypeList.Count > 0 ? LoadTypeList.First() : 0;

    public ReadOnlyCollection<LoadType> LoadTypeList
    {
        get
        {
            if (loadTypeList == null)
            {
                loadTypeList = new List<LoadType>();

                using (var cmd = DataAccessManager.NewModelInfoProvider("sel_LoadTypesForBallast"))
                {
                    cmd.Add("@BallastInfoID", Id);

                    var dataReader = cmd.ExecuteReader();

                    while (dataReader.Read())
                    {
                        var loadType = (LoadType) dataReader.GetNotNullUInt32("LoadTypeID");
                        // Load types not in ProductInfo.Instance.LoadTypes are skipped, so a
                        // ballast whose rows all fall outside that set gets an empty list and
                        // LoadType 0.
                        if (ProductInfo.Instance.LoadTypes.Contains(loadType))
                        {
                            loadTypeList.Add(loadType);
                        }
                    }
                }
            }

            return loadTypeList.AsReadOnly();
        }
    }

    public int PowerLookupFunction => powerLookupFunction;

    public CaseSize CaseSize => caseSize;

    public bool IsActive => isActive;

    public bool IsObsolete => isObsolete;

    public bool IsCustomBallast => isCustomBallast;

    public bool HasDriverLimit => hasDriverLimit;

    public bool IsUnspecifiedBallast => isUnspecifiedBallast;

    /// <summary>
    /// Depends on the first entry of LoadTypeList, so the first call triggers the load-type query.
    /// </summary>
    public bool IsHiLumeBallast => LoadType == LoadType.HiLumeTrace;

    public static BallastInfo Fetch(uint id)
    {
        var obj = (BallastInfo) ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.BallastInfo, id);

        if (obj == null)
        {
            obj = new BallastInfo();
            obj.DBFetch(id);
            if (!obj.HasValidId)
            {
                obj = null;
            }
            else
            {
                ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
            }
        }

        return obj;
    }

    protected void DBFetch(uint id)
    {
        using (var cmd = DataAccessManager.NewModelInfoProvider("sel_BallastInfo"))
        {
            cmd.Add("@BallastInfoID", id);

            var dataReader = cmd.ExecuteReader();
            if (dataReader.Read())
            {
                InitializeFromDatabase(dataReader);
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = (uint) reader.GetNotNullUInt32("BallastInfoID");
        SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        // A null PowerLookupFunction leaves the field at 0.
        if (reader.GetInt32("PowerLookupFunction") != null)
        {
            powerLookupFunction = reader.GetInt32("PowerLookupFunction").Value;
        }
        // A null case size becomes CaseSize value 0.
        caseSize = (CaseSize) (reader.GetInt32("CaseSizeID") != null ? reader.GetNotNullInt32("CaseSizeID") : 0);
        isActive = reader.GetBool("IsActive");
        isObsolete = reader.GetBool("IsObsolete");
        isCustomBallast = reader.GetBool("IsCustomBallast");
        hasDriverLimit = reader.GetBool("HasDriverLimit");
        isUnspecifiedBallast = reader.GetBool("ISUNSPECIFIEDBALLAST");
    }

    public ReadOnlyCollection<BallastInterfaceInfo> GetSupportedBallastInterfaceInfoList(InterfaceType typeOfInterface)
    {
        // Reading InterfaceModelInfo resolves each interface's ModelInfo on demand, so this call
        // can trigger both the interface query and a model lookup per interface. Example:
        // interfaces on enclosures of types A, B and A, filtered with typeOfInterface A, give a
        // two-item list.
        return BallastInterfaceInfoList
            .Where(i => i.InterfaceModelInfo.EnclosureDeviceInfo.InterfaceTypeForEnclosure == typeOfInterface).ToList()
            .AsReadOnly();
    }
}
