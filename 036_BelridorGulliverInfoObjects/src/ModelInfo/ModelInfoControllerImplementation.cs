/*
 * Serves the product catalogue, meaning device models and their related tables, from the model
 * database, loading each table on first request and keeping it in memory. The public controller
 * forwards almost every query to a nested cache instance for one product type. That instance is
 * chosen on every access by the product type in the current configuration, so changing that
 * setting moves all queries to a separate set of caches. The nested instance turns query rows into
 * dictionaries grouped by an id column, through FetchAll, or into flat lists. On top of these the
 * controller adds lookups, ballast and power-lookup queries, and compatibility checks for
 * containers, devices and accessories. A few tables sit on the controller itself and are shared by
 * every product type, and ClearCache drops the current instance's tables so the next read goes
 * back to the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Holds three tables that are loaded once per controller, a map from product type to its cache
    /// instance, and the loading flags and lock object. The nested instance reads those flags and
    /// that lock back through its reference to this controller.
    /// </summary>
    public sealed class ModelInfoControllerImplementation : IModelInfoController
    {
        #region Private Variables ---------------- ---------------- ---------------- ----------------

        #region Collections with collection keys ---------------- ---------------- ---------------- ----------------

        /// <summary>
        /// These three tables live on the controller rather than on a per-product-type instance, so
        /// every product type sees the same rows and the instance ClearCache does not reach them;
        /// each stays null until its property first reads it.
        /// </summary>
        private IList<UnitItemConfigurationInfo> unitItemConfigurationInfos;
        private MultiKeyDictionary<uint, LinkType, LinkInfoOverrideData> modelInfoLinkInfoData;
        private IList<SingleToDualColumnKeypadMap> singleToDualColumnKeypadMaps;

        /// <summary>
        /// One cache instance per product type, created on demand by InternalInstance and never
        /// removed, so instances for product types used earlier keep their loaded tables.
        /// </summary>
        private readonly IDictionary<ProductType, ModelInfoControllerInstanceImplementation> productTypeToModelInfoControllerInstance
            = new Dictionary<ProductType, ModelInfoControllerInstanceImplementation>();

        /// <summary>
        /// Guards every read of and add to the map in InternalInstance.
        /// </summary>
        private readonly object productTypeToModelInfoControllerInstanceLock = new object();

        /// <summary>
        /// Taken by the instance ModelInfos getter while it builds the model id map; because it
        /// sits on the controller, all product-type instances share this one lock.
        /// </summary>
        public object ModelInfosLockObject
        {
            get; private set;
        } = new object();

        #endregion

        #endregion

        #region Properties ---------------- ---------------- ---------------- ----------------

        public ModelInfoControllerImplementation()
        {
            // nothing to do
        }

        #region Data from IModelInfoController

        /// <summary>
        /// Each forwarding property here reads the instance for the current product type, so the
        /// same property can return a different collection after the configured product type
        /// changes. The cached collection itself is handed back, so a caller's change to it stays
        /// visible to every later caller until the cache is cleared.
        /// </summary>
        public IDictionary<uint, IList<ButtonInfo>> ButtonInfos
        {
            get
            {
                return this.InternalInstance.ButtonInfos;
            }
        }

        public IDictionary<uint, IList<ButtonPositionInfo>> ButtonPositionInfos
        {
            get
            {
                return this.InternalInstance.ButtonPositionInfos;
            }
        }

        public IDictionary<uint, IList<uint>> CertificationInfos
        {
            get
            {
                return this.InternalInstance.CertificationInfos;
            }
        }

        public IDictionary<uint, IList<ColorInfo>> ColorInfos
        {
            get
            {
                return this.InternalInstance.ColorInfos;
            }
        }

        // We expose a separate interface here in case we need to either
        // redirect to a specific domain, adapter, etc. Otherwise it would
        // be a direct handoff of this object rather than some other
        // controller, and that would be awkward for calling code.
        public IModelInfoControllerInstance Instance
        {
            get
            {
                return InternalInstance;
            }
        }

        /// <summary>
        /// These flags are read and set by the instance getters for link nodes, button positions,
        /// buttons and link-node link types. While one of those loads runs, its getter returns null
        /// to any call that reaches it, because the flag blocks a second load and the field is
        /// still null. The flags are public and shared by all product-type instances.
        /// </summary>
        public bool IsLinkNodeInfoLoading
        {
            get; set;
        }

        public bool IsButtonPositionInfoLoading
        {
            get; set;
        }

        public bool IsButtonInfoLoading
        {
            get; set;
        }

        public bool IsLinkNodeInfoToLinkTypeIDsLoading
        {
            get; set;
        }

        public IList<OblaniaCableInfo> OblaniaCableInfos
        {
            get
            {
                return this.InternalInstance.OblaniaCableInfos;
            }
        }

        public IList<PoEPortInfo> PoEPortInfos
        {
            get
            {
                return this.InternalInstance.PoEPortInfos;
            }
        }

        public IDictionary<uint, IList<FixtureColorCombination>> LedClassicFixtureColorCombinationMap
        {
            get
            {
                return this.InternalInstance.LedClassicFixtureColorCombinationMap;
            }
        }

        public IList<LinkColorInfo> LinkColorInfos
        {
            get
            {
                return this.InternalInstance.LinkColorInfos;
            }
        }

        public IDictionary<uint, IList<LinkNodeInfo>> LinkNodeInfos
        {
            get
            {
                return this.InternalInstance.LinkNodeInfos;
            }
        }

        public IDictionary<uint, IList<uint>> LinkNodeInfoToLinkTypeIDs
        {
            get
            {
                return this.InternalInstance.LinkNodeInfoToLinkTypeIDs;
            }
        }

        public IDictionary<uint, int> LinkNodeInfoToComponentNumber
        {
            get
            {
                return this.InternalInstance.LinkNodeInfoToComponentNumber;
            }
        }

        public List<EnclosureTypePanelTypeDefaultBaudRateMap> EnclosureTypePanelTypeDefaultBaudRateMappings
        {
            get
            {
                return this.InternalInstance.EnclosureTypePanelTypeDefaultBaudRateMappings;
            }
        }

        public IDictionary<uint, IList<LinkType>> LinkTypeLists
        {
            get
            {
                return this.InternalInstance.LinkTypeLists;
            }
        }

        /// <summary>
        /// The object cache belongs to the current product type's instance; ClearCache empties it
        /// but keeps the same object.
        /// </summary>
        public ThreadSafeInfoObjectCache<uint, ModelInfoObjectType, ModelInfoObjectBase> ModelInfoObjectCache
        {
            get
            {
                return this.InternalInstance.ModelInfoObjectCache;
            }
        }

        public IDictionary<uint, IList<VoltageTypes>> VoltageInfos
        {
            get
            {
                return this.InternalInstance.VoltageInfos;
            }
        }

        public IDictionary<uint, IList<uint>> CountryInfos
        {
            get
            {
                return this.InternalInstance.CountryInfos;
            }
        }

        public IList<ZoneColorInfo> ZoneColorInfos
        {
            get
            {
                return this.InternalInstance.ZoneColorInfos;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this list is held in a static field of the nested class, so every
        /// product type sees the same rows.
        /// </summary>
        public ReadOnlyCollection<DimCurveDefinitionInfo> DimCurveDefinitionInfos
        {
            get
            {
                return this.InternalInstance.DimCurveDefinitionInfos;
            }
        }

        public IDictionary<uint, IList<ZoneControlUIInfo>> ZoneControlUIInfos
        {
            get
            {
                return this.InternalInstance.ZoneControlUIInfos;
            }
        }

        public IEnumerable<ShadeTypeInfo> ShadeTypeInfos
        {
            get
            {
                return this.InternalInstance.ShadeTypeInfos;
            }
        }

        public IList<SingleToDualColumnKeypadMap> SingleToDualColumnKeypadMaps
        {
            get
            {
                // The list is assigned once the query has been read in full, so an empty result
                // still counts as loaded and the table is not read again; each row becomes one map
                // through SingleToDualColumnKeypadMap.Create, in query order.
                if(this.singleToDualColumnKeypadMaps == null)
                {
                    List<SingleToDualColumnKeypadMap> maps = new List<SingleToDualColumnKeypadMap>();
                    using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_SINGLETODUALCOLUMNKEYPADMAPPINGS", true))
                    {
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while(reader.Read())
                        {
                            maps.Add(SingleToDualColumnKeypadMap.Create(reader));
                        }
                    }

                    this.singleToDualColumnKeypadMaps = maps;
                }

                return this.singleToDualColumnKeypadMaps;
            }
        }

        #endregion

        #region Data specific to ModelInfoControllerImplementation

        /// <summary>
        /// Any id that is not a key in FamilyCategoryAllModelInfos, including an unknown id, gets
        /// the shared uncategorized list rather than an empty one. A category only becomes a key
        /// when the query returned at least one model row for it.
        /// </summary>
        public IList<uint> GetAllModelInfosFromFamilyCategoryInfo(uint familyCategoryInfoId)
        {
            if(this.InternalInstance.FamilyCategoryAllModelInfos.ContainsKey(familyCategoryInfoId))
            {
                return this.InternalInstance.FamilyCategoryAllModelInfos[familyCategoryInfoId];
            }
            else
            {
                return this.InternalInstance.UncategorizedModelInfos;
            }
        }

        #endregion

        #endregion

        #region Private Implementation Methods ---------------- ---------------- ---------------- ----------------

        /// <summary>
        /// Reads the product type from the current configuration on every access, so which cache
        /// each forwarding member uses follows that setting. The lookup and any add of a missing
        /// entry take place under the lock, so two threads never both add the same product type,
        /// which would make Dictionary.Add throw.
        /// </summary>
        private ModelInfoControllerInstanceImplementation InternalInstance
        {
            get
            {
                ProductType productType = GulliverConfiguration.GetConfiguration().ProductType;
                lock(this.productTypeToModelInfoControllerInstanceLock)
                {
                    ModelInfoControllerInstanceImplementation instance;
                    if(!this.productTypeToModelInfoControllerInstance.TryGetValue(productType, out instance))
                    {
                        instance = new ModelInfoControllerInstanceImplementation(this);
                        this.productTypeToModelInfoControllerInstance.Add(productType, instance);
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Builds a table keyed by model info id and then link type from every override row. A null
        /// column becomes a null limit in LinkInfoOverrideData. GetLinkInfoOverrideData is the only
        /// reader of this table.
        /// </summary>
        private MultiKeyDictionary<uint, LinkType, LinkInfoOverrideData> ModelInfoLinkInfoData
        {
            get
            {
                if(this.modelInfoLinkInfoData == null)
                {
                    // WE NEED TO RUN USP to get the latest data
                    this.modelInfoLinkInfoData = new MultiKeyDictionary<uint, LinkType, LinkInfoOverrideData>();
                    using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_AllLinkInfoOverrideData", true))
                    {
                        var reader = dbProvider.ExecuteReader();
                        while(reader.Read())
                        {
                            uint linkInfoOverrideData_Mdlinfoid = reader.GetNotNullUInt32("MODELINFOID");
                            // The stored id is cast straight to LinkType, so a number with no
                            // matching enum member still becomes a LinkType value and is stored
                            // under it.
                            LinkType linkInfoOverrideData_LinkTypeId = (LinkType)reader.GetNotNullUInt32("LINKTYPEID");
                            uint? linkInfoOverrideData_MaximumNumberOfDevices = reader.GetUInt32("MAXIMUMNUMBEROFDEVICES");
                            uint? linkInfoOverrideData_MaximumNumberOfZones = reader.GetUInt32("MAXIMUMNUMBEROFZONES");
                            uint? linkInfoOverrideData_MaximumNumberOfDmxInterfaces = reader.GetUInt32("MAXIMUMNUMBEROFDMXINTERFACES");
                            uint? linkInfoOverrideData_MaximumNumberOfWallCtrls = reader.GetUInt32("MAXIMUMNUMBEROFWALLCTRLS");
                            uint? linkInfoOverrideData_MaximumNumberOfOccVacSensors = reader.GetUInt32("MAXIMUMNUMBEROFOCCVACSENSORS");
                            uint? linkInfoOverrideData_MaxNumberOfDaylightSensors = reader.GetUInt32("MAXNUMBEROFDAYLIGHTSENSORS");

                            this.modelInfoLinkInfoData.Add(linkInfoOverrideData_Mdlinfoid,
                                                           linkInfoOverrideData_LinkTypeId,
                                                           new LinkInfoOverrideData(
                                                               linkInfoOverrideData_MaximumNumberOfDevices,
                                                               linkInfoOverrideData_MaximumNumberOfZones,
                                                               linkInfoOverrideData_MaximumNumberOfDmxInterfaces,
                                                               linkInfoOverrideData_MaximumNumberOfWallCtrls,
                                                               linkInfoOverrideData_MaximumNumberOfOccVacSensors,
                                                               linkInfoOverrideData_MaxNumberOfDaylightSensors));
                        }
                    }
                }

                return this.modelInfoLinkInfoData;
            }
        }

        /// <summary>
        /// Loaded once, one UnitItemConfigurationInfo.Create call per row, and returned as the same
        /// mutable list on every call; GetAllUnitItemConfigurations is its public entry point.
        /// </summary>
        private IList<UnitItemConfigurationInfo> UnitItemConfigurationInfos
        {
            get
            {
                if(this.unitItemConfigurationInfos == null)
                {
                    this.unitItemConfigurationInfos = new List<UnitItemConfigurationInfo>();
                    using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_UNITITEMCONFIGURATIONINFOS", true))
                    {
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while(reader.Read())
                        {
                            this.unitItemConfigurationInfos.Add(UnitItemConfigurationInfo.Create(reader));
                        }
                    }
                }

                return this.unitItemConfigurationInfos;
            }
        }

        #endregion

        /// <summary>
        /// Clears only the instance for the product type configured at the time of the call;
        /// instances for other product types and the controller-level tables keep their data.
        /// </summary>
        public void ClearCache()
        {
            this.InternalInstance.ClearCache();
        }

        /// <summary>
        /// The Get methods from here on are thin aliases of the matching properties and share their
        /// loading behaviour, including the null result while a flag-guarded load is running.
        /// </summary>
        public IDictionary<uint, IList<ButtonPositionInfo>> GetButtonPositionInfos()
        {
            return this.ButtonPositionInfos;
        }

        public IDictionary<uint, IList<ButtonInfo>> GetButtonInfos()
        {
            return this.ButtonInfos;
        }

        public IList<UnitItemConfigurationInfo> GetAllUnitItemConfigurations()
        {
            return this.UnitItemConfigurationInfos;
        }

        public IDictionary<uint, IList<LinkNodeInfo>> GetLinkNode()
        {
            return this.LinkNodeInfos;
        }

        public IDictionary<uint, IList<uint>> GetCertificationInfos()
        {
            return this.CertificationInfos;
        }

        public IDictionary<uint, IList<uint>> GetLinkNodeInfoToLinkTypeIDs()
        {
            return this.LinkNodeInfoToLinkTypeIDs;
        }

        public IDictionary<uint, IList<ColorInfo>> GetColorInfos()
        {
            return this.ColorInfos;
        }

        public IDictionary<uint, IList<VoltageTypes>> GetVoltageInfos()
        {
            return this.VoltageInfos;
        }

        public IDictionary<uint, IList<uint>> GetFamilyCategoryAllModelInfos()
        {
            return this.InternalInstance.FamilyCategoryAllModelInfos;
        }

        /// <summary>
        /// Passes default(LoadType), which the overload below reads as no filter, so every ballast
        /// pair comes back.
        /// </summary>
        public ReadOnlyCollection<ModelInterfaceInfoPair> GetBallastModelInterfaceInfos()
        {
            return this.GetBallastModelInterfaceInfos(default(LoadType));
        }

        /// <summary>
        /// Gets all the ModelInfo objects that are BallastInfo objects that support the given load type, or if the value is
        /// the default load type, all BallastInfo ModelInfos.
        /// </summary>
        /// <param name="loadType">The load type filter to query on, or the default load type for no filter.</param>
        /// <returns>The matching ModelInfo objects.</returns>
        public ReadOnlyCollection<ModelInterfaceInfoPair> GetBallastModelInterfaceInfos(LoadType loadType)
        {
            // default(LoadType) is the enum's zero value, so a load type whose numeric value is
            // zero cannot act as a filter and returns the full list instead. A load type with no
            // entry gives a new empty list, not null. The other two results wrap the cached list
            // without copying it, so they reflect later changes to that list.
            if(loadType != default(LoadType))
            {
                if(!this.InternalInstance.BallastModelInterfaceInfos.ContainsKey(loadType))
                {
                    return new List<ModelInterfaceInfoPair>().AsReadOnly();
                }

                return this.InternalInstance.BallastModelInterfaceInfos[loadType].AsReadOnly();
            }

            return this.InternalInstance.AllBallastModelInterfaceInfos.AsReadOnly();
        }

        /// <summary>
        /// Returns the short-description text for the value. If that lookup throws the exception
        /// type caught here, the error is reported as a severe issue and the value's own name is
        /// returned, or an empty string when the value is null. Exceptions of other types pass
        /// through to the caller.
        /// </summary>
        public string GetEnumValueDescription(Enum enumValue)
        {
            try
            {
                return BelridorEnum.GetValueString(enumValue, TextFlavor.ShortDescription);
            }
            catch(BelridorException e)
            {
                if(enumValue != null)
                {
                    ExceptionProcessor.ProcessException("Trying to find value string for enum value: " + enumValue.ToString(), e, ExceptionSeverity.SevereIssue);
                    return enumValue.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null for a link type with no row in sel_LinkInfoIDs; otherwise the stored
        /// reference, built from the id and LinkInfo.Fetch, supplies the LinkInfo through its
        /// Value.
        /// </summary>
        public LinkInfo GetLinkInfo(LinkType linkType)
        {
            if(this.InternalInstance.LinkInfos.ContainsKey(linkType))
            {
                return this.InternalInstance.LinkInfos[linkType].Value;
            }

            return null;
        }

        /// <summary>
        /// Follows the same pattern as GetLinkInfo over the model id map: null for an id the
        /// database did not list, else the referenced ModelInfo. The first call for a product type
        /// loads the full id list under the shared lock.
        /// </summary>
        public ModelInfo GetModelInfo(uint id)
        {
            if(this.InternalInstance.ModelInfos.ContainsKey(id))
            {
                return this.InternalInstance.ModelInfos[id].Value;
            }
            return null;
        }

        /// <summary>
        /// Scans every shade row for the first one whose shade type and communication type both
        /// match, and returns its ShadeEnclosureModelInfo. Enumerable.First throws
        /// InvalidOperationException when nothing matches, so an unsupported combination raises an
        /// exception instead of returning null.
        /// </summary>
        public ModelInfo GetShadeModelInfo(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            return this.InternalInstance.AllShadeInfos.Where(mi => mi.ShadeType == shadeType && mi.ShadeCommunicationType == shadeCommunicationType)
                .Select(mi => mi.ShadeEnclosureModelInfo).First();
        }


        /// <summary>
        /// Fetches the model id list for exactly one list type and caches it per product type,
        /// empty results included. The check below clears the lowest set bit: x &amp; (x - 1) is
        /// zero only when x has at most one bit set. For 4 it is 4 &amp; 3 = 0, which is accepted;
        /// for 6 it is 6 &amp; 5 = 4, which is rejected with an invalid-argument exception. Zero
        /// also passes and is sent to the query unchanged.
        /// </summary>
        public ReadOnlyCollection<uint> GetOneModelInfoList(ModelInfoListType modelInfoListType)
        {
            // One and only one AFAIK.
            if((modelInfoListType & modelInfoListType - 1) != 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NameIdInvalid);
            }

            if(!this.InternalInstance.ModelInfoLists.ContainsKey(modelInfoListType))
            {
                var _idList = new List<uint>();

                // The list type goes to the query as a nullable int parameter, and each returned
                // ModelInfoID is added in row order.
                using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_MdlInfoIdsForMdlInfoLstType", true))
                {
                    dbProvider.Add("@ModelInfoListType", (int?)modelInfoListType);
                    var reader = dbProvider.ExecuteReader();
                    while(reader.Read())
                    {
                        _idList.Add(reader.GetNotNullUInt32("ModelInfoID"));
                    }
                }
                // Stored as a read-only wrapper, so callers share it but cannot add to it; a later
                // call for the same type skips the database.
                this.InternalInstance.ModelInfoLists.Add(modelInfoListType, _idList.AsReadOnly());
            }

            return this.InternalInstance.ModelInfoLists[modelInfoListType];
        }

        /// <summary>
        /// A value with two or more bits set is split by walking every declared enum value and
        /// collecting the list for each one that shares a bit with the input. With flags 1, 2 and 4
        /// and an input of 5, the values 1 and 4 qualify and their lists are joined in
        /// Enum.GetValues order. The joined result is a new list that is never cached, and an id
        /// found in both lists appears twice.
        /// </summary>
        public ReadOnlyCollection<uint> GetModelInfoList(ModelInfoListType modelInfoListTypes)
        {
            // Multiple, go get 'em one at a time and cat.
            if((modelInfoListTypes & modelInfoListTypes - 1) != 0)
            {
                List<uint> _temp = new List<uint>();
                foreach(ModelInfoListType t in Enum.GetValues(typeof(ModelInfoListType)))
                {
                    if((t & modelInfoListTypes) != 0)
                    {
                        _temp.AddRange(GetOneModelInfoList(t));
                    }
                }

                return _temp.AsReadOnly();
            }

            // One and only one AFAIK.
            else
            {
                return GetOneModelInfoList(modelInfoListTypes);
            }
        }

        /// <summary>
        /// Returns null when no override row exists for the model and link type pair; a row that
        /// does exist may still carry null limits.
        /// </summary>
        public LinkInfoOverrideData GetLinkInfoOverrideData(uint modelInfoId, LinkType linkType)
        {
            LinkInfoOverrideData _lnk = null;

            if(this.ModelInfoLinkInfoData.ContainsKey(modelInfoId, linkType))
            {
                _lnk = this.ModelInfoLinkInfoData[modelInfoId][linkType];
            }

            return _lnk;
        }

        /// <summary>
        /// Gets the <c>BallastInfo.PowerLookupFunction</c> for the given BallastInfo ID.
        /// </summary>
        /// <param name="ballastInfoId">The ID of the BallastInfo.</param>
        /// <returns>The power lookup function based on the BallastInfo ID.</returns>
        public int? GetPowerLookupFunction(uint ballastInfoId)
        {
            // Null means no row with a non-null PowerLookupFunction was read for this ballast;
            // when several rows share a ballast id, the first one read wins.
            if(this.InternalInstance.BallastInfoToPowerLookupFunctionMap.ContainsKey(ballastInfoId))
            {
                return this.InternalInstance.BallastInfoToPowerLookupFunctionMap[ballastInfoId];
            }

            return null;
        }

        /// <summary>
        /// Reads ballastInfo.Id directly, so a null ballast throws NullReferenceException before
        /// any lookup takes place.
        /// </summary>
        public int? GetPowerLookupFunction(BallastInfo ballastInfo)
        {
            return GetPowerLookupFunction(ballastInfo.Id);
        }

        /// <summary>
        /// Looks up the per-load-type table, which comes from its own query and is separate from
        /// the per-ballast table above; returns null when the load type has no row.
        /// </summary>
        public int? GetPowerLookupFunction(LoadType loadType)
        {
            if(this.InternalInstance.LoadTypeToPowerLookupFunctionMap.ContainsKey(loadType))
            {
                return this.InternalInstance.LoadTypeToPowerLookupFunctionMap[loadType];
            }

            return null;
        }

        /// <summary>
        /// Delegates by id; as with the power lookup overload, a null ballast throws.
        /// </summary>
        public uint? GetModelId(BallastInfo ballastInfo)
        {
            return this.GetModelId(ballastInfo.Id);
        }

        /// <summary>
        /// Null covers both an unknown ballast and one whose ModelId column is null, because rows
        /// of the second kind are never added to the map.
        /// </summary>
        public uint? GetModelId(uint ballastInfoId)
        {
            if(this.InternalInstance.BallastInfoToModelIdMap.ContainsKey(ballastInfoId))
            {
                return this.InternalInstance.BallastInfoToModelIdMap[ballastInfoId];
            }

            return null;
        }

        /// <summary>
        /// Long descriptions are cached per catalog number for the current product type, but only
        /// when one is found. A number that has no rows, or whose rows all have a null
        /// LongDescriptionVisualID, is queried again on every call and yields an empty string.
        /// </summary>
        public string GetLongDesciptionForCatalogModelNumber(string catalogModelNumber)
        {
            string longDescriptionInfo = string.Empty;
            // if dictionary was not filled already -> fill it.
            if(this.InternalInstance.CatalogLongDescriptions == null)
            {
                this.InternalInstance.CatalogLongDescriptions = new Dictionary<string, string>();
            }
            // catalogModelNumber not found in the Long description dictionary
            if(!this.InternalInstance.CatalogLongDescriptions.ContainsKey(catalogModelNumber))
            {
                using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_CatalogLongDescription", true))
                {
                    dbProvider.Add("@CatalogModelNumber", catalogModelNumber);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while(reader.Read())
                    {
                        //getting the long description's visual id to see if the long description shpuld be shown
                        int? longDescriptionVisualId = reader.GetInt32("LongDescriptionVisualID");
                        if(longDescriptionVisualId.HasValue)
                        {
                            // The resource key is read from two columns and turned into text
                            // through the I18N reader before caching, so later calls get the text
                            // as it was resolved at first lookup.
                            var resourcsId = reader.GetNotNullI18NStringKey("LongDescriptionStringKey",
                                "LongDescriptionStringID");
                            this.InternalInstance.CatalogLongDescriptions.Add(catalogModelNumber,
                                BelridorI18NReader.GetReader().GetInstance().GetString(resourcsId));
                        }
                    }
                }
            }

            // catalogModelNumber found in the long descriptions dictionary -> return the value
            if(this.InternalInstance.CatalogLongDescriptions.ContainsKey(catalogModelNumber))
            {
                return this.InternalInstance.CatalogLongDescriptions[catalogModelNumber];
            }
            // if catalogModelNumber was not in the dictionary, and its long description could not be retrieved from the DB -> return empty string
            return longDescriptionInfo;
        }

        /// <summary>
        /// Returns false unless the container has both a child-device list and a container row with
        /// a non-null compatibility flag. With the flag true, every child must be on the list; with
        /// the flag false, none may be. For the list {10, 11}, children {10} pass when the flag is
        /// true and fail when it is false, while children {12} do the opposite. An empty child list
        /// passes either way, because All is true and Any is false over no elements.
        /// </summary>
        public bool IsChidDevicesModelInfoCompatibleWithParentContainer(ModelInfo parentModelInfo, IList<ModelInfo> childDeviceModelInfos)
        {
            if(this.InternalInstance.ContainerDeviceToChildDeviceMapping.ContainsKey(parentModelInfo.Id)
                && this.InternalInstance.ConatinerDeviceInfos.ContainsKey(parentModelInfo.Id))
            {
                if(this.InternalInstance.ConatinerDeviceInfos[parentModelInfo.Id].Key.HasValue)
                {
                    bool isInclusiveDevice = this.InternalInstance.ConatinerDeviceInfos[parentModelInfo.Id].Key.Value;

                    if(isInclusiveDevice)
                    {
                        return childDeviceModelInfos.All(childModelInfo => this.InternalInstance.ContainerDeviceToChildDeviceMapping[parentModelInfo.Id].Contains(childModelInfo.Id));
                    }
                    else
                    {
                        return !childDeviceModelInfos.Any(childModelInfo => this.InternalInstance.ContainerDeviceToChildDeviceMapping[parentModelInfo.Id].Contains(childModelInfo.Id));
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// When the container and device pair has no accessory rows, anything is allowed and the
        /// result is true. Otherwise no accessory (null) passes only if a null entry was stored for
        /// the pair, and a real accessory passes only if its id is listed. With rows (5, 8, null)
        /// and (5, 8, 20), no accessory and accessory 20 pass, and accessory 21 fails.
        /// </summary>
        public bool IsAccessoryModelInfoCompatibleWithParentContainerAndDevice(ModelInfo containerModelInfo, ModelInfo deviceModelInfo, ModelInfo accessoryModelInfo)
        {
            if(this.InternalInstance.ContainerModelInfoToDeviceModelInfoToAccesorryListMap.ContainsKey(containerModelInfo.Id)
                && this.InternalInstance.ContainerModelInfoToDeviceModelInfoToAccesorryListMap[containerModelInfo.Id].ContainsKey(deviceModelInfo.Id))
            {
                if(accessoryModelInfo == null)
                {
                    return this.InternalInstance.ContainerModelInfoToDeviceModelInfoToAccesorryListMap[containerModelInfo.Id][deviceModelInfo.Id].Any(id => !id.HasValue);
                }
                else
                {
                    return this.InternalInstance.ContainerModelInfoToDeviceModelInfoToAccesorryListMap[containerModelInfo.Id][deviceModelInfo.Id].Any(id => id.HasValue && id.Value == accessoryModelInfo.Id);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns MaxChildDevices from the container row, or null when the container has no row or
        /// that column was null; callers cannot tell those two cases apart.
        /// </summary>
        public uint? GetContainerDeviceMaxChildLimit(ModelInfo modelInfo)
        {
            if(this.InternalInstance.ConatinerDeviceInfos.ContainsKey(modelInfo.Id))
            {
                return this.InternalInstance.ConatinerDeviceInfos[modelInfo.Id].Value;
            }

            return null;
        }

        /// <summary>
        /// Applies IsModelInfoAllowedForUserChannel on top of GetModelInfo, returning null both for
        /// unknown ids and for models that check rejects.
        /// </summary>
        public ModelInfo GetChannelFilteredModelInfo(uint id)
        {
            var modelInfo = this.GetModelInfo(id);
            if(modelInfo != null && modelInfo.IsModelInfoAllowedForUserChannel())
            {
                return modelInfo;
            }

            return null;
        }

        /// <summary>
        /// Holds every lazily loaded table for one product type. Each property loads its table on
        /// first read and keeps it in a private field. ClearCache nulls a set of those fields so
        /// that the next read goes back to the database. The back reference to the controller
        /// supplies the shared loading flags and the model lock.
        /// </summary>
        private class ModelInfoControllerInstanceImplementation : IModelInfoControllerInstance
        {

            #region Private Variables

            private List<AccessoryInfo> accessoryInfos;

            private List<ShadeInfo> allShadeInfos;
            private List<AreaTemplateColorInfo> areaTemplateColorInfos;
            private List<RiserColorInfo> riserColorInfos;
            private List<CustomControlColorInfo> customControlColorInfos;
            private Dictionary<string, string> currencyCodes;
            private Dictionary<uint, uint?> ballastInfoToModelIdMap;
            private Dictionary<uint, int> ballastInfoToPowerLookupFunctionMap;
            private Dictionary<LoadType, List<ModelInterfaceInfoPair>> ballastModelInterfaceInfos;
            private IDictionary<uint, IList<ColorInfo>> colorInfos;
            private IDictionary<uint, IList<uint>> certificationInfos;
            private IDictionary<uint, IList<ButtonInfo>> buttonInfos;
            private IDictionary<uint, IList<ButtonPositionInfo>> buttonPositionInfos;
            private List<ModelInterfaceInfoPair> allBallastModelInterfaceInfos;
            private Dictionary<LoadType, int> loadTypeToPowerLookupFunctionMap;
            private IDictionary<uint, IList<LinkType>> linkTypeLists;
            private IDictionary<uint, IList<uint>> linkNodeInfoToLinkTypeIDs;
            private IDictionary<uint, int> linkNodeInfoToComponentNumber;
            private List<EnclosureTypePanelTypeDefaultBaudRateMap> enclosureTypePanelTypeDefaultBaudRateMappings;

            private IDictionary<uint, IList<LinkNodeInfo>> linkNodeInfos;
            private Dictionary<LinkType, ReferenceLazyLoad<uint, ModelInfoObjectType, LinkInfo>> linkInfos;
            private IList<LinkColorInfo> linkColorInfos;
            private IDictionary<uint, IList<FixtureColorCombination>> ledClassicFixtureColorCombinationMap;
            private IList<OblaniaCableInfo> oblaniaCableInfos;
            private IList<PoEPortInfo> poEPortInfos;
            private IDictionary<uint, IList<uint>> familyCategoryAllModelInfos;
            private IDictionary<uint, IDictionary<uint, List<uint?>>> containerInfoToDeviceInfoToAccessoryInfoMap;
            private IDictionary<uint, IList<uint>> containerDeviceToChildDeviceMapping;
            private IDictionary<uint, KeyValuePair<bool?, uint?>> conatinerDeviceInfos;
            /// <summary>
            /// Static, unlike the other fields, so one list serves every instance and all product
            /// types see the rows loaded first.
            /// </summary>
            private static List<DimCurveDefinitionInfo> dimCurveDefinitionInfos;
            private IDictionary<uint, IList<ZoneControlUIInfo>> zoneControlUIInfos;
            private Dictionary<ModelInfoListType, ReadOnlyCollection<uint>> modelInfoLists;
            private Dictionary<uint, ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>> modelInfos;
            private IDictionary<uint, IList<VoltageTypes>> voltageInfos;
            private IDictionary<uint, IList<uint>> countryInfos;
            private IList<ZoneColorInfo> zoneColorInfos;
            private ThreadSafeInfoObjectCache<uint, ModelInfoObjectType, ModelInfoObjectBase> modelInfoObjectCache;
            private IList<uint> uncategorizedModelInfos;

            /// <summary>
            /// The owning controller, used for its loading flags and ModelInfosLockObject.
            /// </summary>
            private readonly ModelInfoControllerImplementation modelInfoControllerImplementation;
            private IEnumerable<ShadeTypeInfo> shadeTypeInfos;

            public ModelInfoControllerInstanceImplementation(ModelInfoControllerImplementation modelInfoControllerImplementation)
            {
                this.modelInfoControllerImplementation = modelInfoControllerImplementation;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Reads only accessory ids from the query and then fetches each AccessoryInfo by id,
            /// one call per row. The result wraps the cached list read-only, and
            /// GetAllAccessoryInfos filters it.
            /// </summary>
            public ReadOnlyCollection<AccessoryInfo> AllAccessoryInfos
            {
                get
                {
                    if(this.accessoryInfos == null)
                    {
                        this.accessoryInfos = new List<AccessoryInfo>();
                        using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_AccessoryInfoAll", true))
                        {
                            IBelridorDataReader reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                uint accessoryInfoId = reader.GetNotNullUInt32("AccessoryInfoID");
                                this.accessoryInfos.Add(AccessoryInfo.Fetch(accessoryInfoId));
                            }
                        }
                    }

                    return this.accessoryInfos.AsReadOnly();
                }
            }

            /// <summary>
            /// Built by concatenating every load-type list of BallastModelInterfaceInfos in
            /// dictionary order, so it holds both master entries and ballast-interface pairs. It is
            /// cached apart from its source, and ClearCache nulls both so they are rebuilt
            /// together.
            /// </summary>
            public List<ModelInterfaceInfoPair> AllBallastModelInterfaceInfos
            {
                get
                {
                    if(this.allBallastModelInterfaceInfos == null)
                    {
                        this.allBallastModelInterfaceInfos = new List<ModelInterfaceInfoPair>();
                        foreach(List<ModelInterfaceInfoPair> ballastModelInterfaceInfoList in this.BallastModelInterfaceInfos.Values)
                        {
                            this.allBallastModelInterfaceInfos.AddRange(ballastModelInterfaceInfoList);
                        }
                    }
                    return this.allBallastModelInterfaceInfos;
                }
            }

            /// <summary>
            /// Each row fetches its ModelInfo at once and pairs it with the shade and communication
            /// types, which are narrowed to byte before the enum cast. GetShadeModelInfo searches
            /// this list.
            /// </summary>
            public ReadOnlyCollection<ShadeInfo> AllShadeInfos
            {
                get
                {
                    if(this.allShadeInfos == null)
                    {
                        this.allShadeInfos = new List<ShadeInfo>();
                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("SEL_SHADEINFOALL", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                ModelInfo modelInfo = ModelInfo.Fetch(reader.GetNotNullUInt32("MODELINFOID"));
                                ShadeType shadeType = (ShadeType)(byte)reader.GetNotNullUInt32("SHADETYPEID");
                                ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)(byte)reader.GetNotNullUInt32("SHADECOMNTYPEID");
                                this.allShadeInfos.Add(new ShadeInfo(modelInfo, shadeType, shadeCommunicationType));
                            }
                        }
                    }

                    return this.allShadeInfos.AsReadOnly();
                }
            }

            /// <summary>
            /// The three colour tables below share one pattern: each row is passed to the type's
            /// CreateNewIfNotInCacheElseReturnCachedVersion, and the cached list is returned behind
            /// a read-only wrapper.
            /// </summary>
            public ReadOnlyCollection<AreaTemplateColorInfo> AreaTemplateColorInfos
            {
                get
                {
                    if(this.areaTemplateColorInfos == null)
                    {
                        this.areaTemplateColorInfos = new List<AreaTemplateColorInfo>();
                        using(IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("Sel_AreaTemplateColorInfos", true))
                        {
                            var reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                this.areaTemplateColorInfos.Add(AreaTemplateColorInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }

                    return this.areaTemplateColorInfos.AsReadOnly();
                }
            }

            public ReadOnlyCollection<RiserColorInfo> RiserColorInfos
            {
                get
                {
                    if(this.riserColorInfos == null)
                    {
                        this.riserColorInfos = new List<RiserColorInfo>();
                        using(IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("Sel_RiserColorInfos", true))
                        {
                            var reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                this.riserColorInfos.Add(RiserColorInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }

                    return this.riserColorInfos.AsReadOnly();
                }
            }

            public ReadOnlyCollection<CustomControlColorInfo> CustomControlColorInfos
            {
                get
                {
                    if(this.customControlColorInfos == null)
                    {
                        this.customControlColorInfos = new List<CustomControlColorInfo>();
                        using(IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("Sel_CustomControlColorInfos", true))
                        {
                            var reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                this.customControlColorInfos.Add(CustomControlColorInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }

                    return this.customControlColorInfos.AsReadOnly();
                }
            }

            /// <summary>
            /// Maps each currency code to its description; Dictionary.Add throws ArgumentException
            /// if the query returns the same code twice.
            /// </summary>
            public Dictionary<string, string> CurrencyCodes
            {
                get
                {
                    if(this.currencyCodes == null)
                    {
                        this.currencyCodes = new Dictionary<string, string>();

                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_AllCurrencyCodes", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                string currencyCode = reader.GetString("CurrencyCode");
                                string description = reader.GetString("Description");
                                this.currencyCodes.Add(currencyCode, description);
                            }
                        }
                    }
                    return currencyCodes;
                }
            }

            /// <summary>
            /// Each of the three ballast tables below runs its own query of sel_BallastInfos. This
            /// one keeps only rows that have a ModelId, keyed by BallastInfoID.
            /// </summary>
            public Dictionary<uint, uint?> BallastInfoToModelIdMap
            {
                get
                {
                    if(this.ballastInfoToModelIdMap == null)
                    {
                        this.ballastInfoToModelIdMap = new Dictionary<uint, uint?>();

                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_BallastInfos", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                uint ballastId = reader.GetNotNullUInt32("BallastInfoID");
                                if(reader.GetInt32("ModelId").HasValue)
                                {
                                    uint? modelId = reader.GetUInt32("ModelId").Value;
                                    this.ballastInfoToModelIdMap.Add(ballastId, modelId);
                                }
                            }
                        }
                    }
                    return this.ballastInfoToModelIdMap;
                }
            }

            /// <summary>
            /// Rows with a null PowerLookupFunction are skipped, and the ContainsKey check keeps
            /// the first value read for a ballast id, so repeated ids never throw.
            /// </summary>
            public Dictionary<uint, int> BallastInfoToPowerLookupFunctionMap
            {
                get
                {
                    if(this.ballastInfoToPowerLookupFunctionMap == null)
                    {
                        this.ballastInfoToPowerLookupFunctionMap = new Dictionary<uint, int>();

                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_BallastInfos", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                uint ballastId = reader.GetNotNullUInt32("BallastInfoID");
                                if(reader.GetInt32("PowerLookupFunction").HasValue)
                                {
                                    int powerLookupFunction = reader.GetInt32("PowerLookupFunction").Value;

                                    if(!this.ballastInfoToPowerLookupFunctionMap.ContainsKey(ballastId))
                                    {
                                        this.ballastInfoToPowerLookupFunctionMap.Add(ballastId, powerLookupFunction);
                                    }
                                }
                            }
                        }
                    }
                    return this.ballastInfoToPowerLookupFunctionMap;
                }
            }

            public Dictionary<LoadType, List<ModelInterfaceInfoPair>> BallastModelInterfaceInfos
            {
                get
                {
                    if(this.ballastModelInterfaceInfos == null)
                    {
                        this.ballastModelInterfaceInfos = new Dictionary<LoadType, List<ModelInterfaceInfoPair>>();

                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_BallastInfos", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                // The model comes from this instance's ModelInfos map, and the
                                // load type from the model's BallastInfo rather than from a column
                                // of the row.
                                ModelInfo modelInfo = this.GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
                                LoadType loadType = modelInfo.BallastInfo.LoadType;

                                if(!this.ballastModelInterfaceInfos.ContainsKey(loadType))
                                {
                                    this.ballastModelInterfaceInfos.Add(loadType, new List<ModelInterfaceInfoPair>());
                                }

                                this.ballastModelInterfaceInfos[loadType].Add(new ModelInterfaceInfoPair(modelInfo, null, loadType));
                            }
                        }

                        // now fill ballast info -> discover the load types not found in the SP sel_BallastInfos by quering the auxiluary SP, sel_BallastInterfaceLoadTypes.
                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_BallastInterfaceLoadTypes", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                LoadType loadType = (LoadType)reader.GetNotNullUInt32("LoadTypeID");
                                if(!this.ballastModelInterfaceInfos.ContainsKey(loadType))
                                {
                                    this.ballastModelInterfaceInfos.Add(loadType, new List<ModelInterfaceInfoPair>());
                                }
                            }
                        }

                        // Enumerating the dictionary's values is allowed here because only the
                        // inner lists grow, never the dictionary itself.
                        foreach(var modelInfoListForLoadTypes in this.ballastModelInterfaceInfos.Values)
                        {
                            // Only ballasts with no interface model info.
                            // These are all the master ballast ModelInfos. If there's a load-type handling using variable resistors for
                            // dimming, we also store it under that load type with a corresponding reference to the corresponding variable resistor,
                            // allowing us to enumerate combos without an active determination of what combinations are possible.
                            for(int i = 0; i < modelInfoListForLoadTypes.Count; i++)
                            {
                                if(modelInfoListForLoadTypes[i].InterfaceModelInfo == null)
                                {
                                    ModelInfo modelInfo = modelInfoListForLoadTypes[i].ModelInfo;

                                    foreach(BallastInterfaceInfo bii in modelInfo.BallastInfo.BallastInterfaceInfoList)
                                    {
                                        this.ballastModelInterfaceInfos[bii.LoadType].Add(new ModelInterfaceInfoPair(
                                                                                modelInfo,
                                                                                bii.InterfaceModelInfo,
                                                                                bii.LoadType));
                                    }
                                }
                            }
                        }
                    }
                    return this.ballastModelInterfaceInfos;
                }
            }

            /// <summary>
            /// Guarded by the controller's IsButtonInfoLoading flag: while the load runs, any call
            /// that reaches this getter returns null instead of starting a second load. Rows are
            /// grouped by MODELINFOID through FetchAll.
            /// </summary>
            public IDictionary<uint, IList<ButtonInfo>> ButtonInfos
            {
                get
                {
                    if(this.buttonInfos == null && !this.modelInfoControllerImplementation.IsButtonInfoLoading)
                    {
                        this.modelInfoControllerImplementation.IsButtonInfoLoading = true;
                        try
                        {
                            this.buttonInfos = FetchAll<ButtonInfo>("SEL_ALLBUTTONINFOIDS", "MODELINFOID", (reader) => ButtonInfo.CreateNew(reader));
                        }
                        finally
                        {
                            this.modelInfoControllerImplementation.IsButtonInfoLoading = false;
                        }
                    }

                    return this.buttonInfos;
                }
            }

            /// <summary>
            /// Keyed by BUTTONINFOID, not by model; each row's BUTTONPOSITIONINFOID is fetched as
            /// its own object. Uses the same loading-flag guard as ButtonInfos.
            /// </summary>
            public IDictionary<uint, IList<ButtonPositionInfo>> ButtonPositionInfos
            {
                get
                {
                    if(this.buttonPositionInfos == null && !this.modelInfoControllerImplementation.IsButtonPositionInfoLoading)
                    {
                        this.modelInfoControllerImplementation.IsButtonPositionInfoLoading = true;
                        try
                        {
                            this.buttonPositionInfos = FetchAll<ButtonPositionInfo>(
                                "SEL_ALLBUTTONINPOSITIONIFOIDS", "BUTTONINFOID", (reader) => ButtonPositionInfo.Fetch(reader.GetNotNullUInt32("BUTTONPOSITIONINFOID")));
                        }
                        finally
                        {
                            this.modelInfoControllerImplementation.IsButtonPositionInfoLoading = false;
                        }
                    }

                    return this.buttonPositionInfos;
                }
            }

            /// <summary>
            /// Holds the long description for all the model infos (product's CatalogModelNumber from the DB).
            /// </summary>
            public IDictionary<string, string> CatalogLongDescriptions
            {
                // Null until GetLongDesciptionForCatalogModelNumber first creates it, and null
                // again after ClearCache; only that controller method fills it.
                get;
                set;
            }

            /// <summary>
            /// Grouped by MODELINFOID, with the certificate ids as values; a model that is absent
            /// from the map had no rows in that query.
            /// </summary>
            public IDictionary<uint, IList<uint>> CertificationInfos
            {
                get
                {
                    if(this.certificationInfos == null)
                    {
                        this.certificationInfos = FetchAll<uint>(
                            "SEL_ALLUNAVAILAVLECERT", "MODELINFOID", (reader) => reader.GetNotNullUInt32("CertificateInfoId"));
                    }

                    return this.certificationInfos;
                }
            }

            /// <summary>
            /// Each colour id row triggers a separate ColorInfo.Fetch, and the results are grouped
            /// by MODELINFOID.
            /// </summary>
            public IDictionary<uint, IList<ColorInfo>> ColorInfos
            {
                get
                {
                    if(this.colorInfos == null)
                    {
                        this.colorInfos = FetchAll<ColorInfo>("SEL_ALLCOLORINFOIDS", "MODELINFOID", (reader) => ColorInfo.Fetch(reader.GetNotNullUInt32("COlORINFOID")));
                    }

                    return this.colorInfos;
                }
            }

            /// <summary>
            /// A dictionary holding all the container model info ids as keys mapped to their accepetible devices model info
            /// ids and whether they are inclusive or exclusive.
            /// Inclusive means that any combination of the devices is possible.
            /// Exclusive means that only one of the combination is possible. 
            /// </summary>
            public IDictionary<uint, KeyValuePair<bool?, uint?>> ConatinerDeviceInfos
            {
                get
                {
                    // In each pair the Key is IsDeviceListCompatible and the Value is
                    // MaxChildDevices, and either can be null. The compatibility check treats true
                    // as every child listed, false as no child listed, and null as not compatible.
                    if(this.conatinerDeviceInfos == null)
                    {
                        this.conatinerDeviceInfos = new Dictionary<uint, KeyValuePair<bool?, uint?>>();
                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("FetchContainerDeviceInfos", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                uint containerDeviceModelInfoId = reader.GetNotNullUInt32("ContainerDeviceModelInfoID");
                                bool? isDeviceListCompatible = reader.GetNullableBool("IsDeviceListCompatible");
                                uint? maxChildDevices = reader.GetUInt32("MaxChildDevices");

                                this.conatinerDeviceInfos.Add(
                                   containerDeviceModelInfoId,
                                   new KeyValuePair<bool?, uint?>(isDeviceListCompatible, maxChildDevices));
                            }
                        }
                    }

                    return this.conatinerDeviceInfos;
                }
            }

            /// <summary>
            /// A dictionary holding all the container model info ids as keys mapped to their accepetible devices model info ids.
            /// </summary>
            public IDictionary<uint, IList<uint>> ContainerDeviceToChildDeviceMapping
            {
                get
                {
                    // Groups child model ids under each container model id; the child-device check
                    // needs an entry here as well as one in ConatinerDeviceInfos.
                    if(this.containerDeviceToChildDeviceMapping == null)
                    {
                        this.containerDeviceToChildDeviceMapping = FetchAll<uint>(
                                "FetchContainerDeviceToChildDeviceMappings",
                                "ContainerDeviceModelInfoID",
                                (reader) => reader.GetNotNullUInt32("ChildDeviceModelInfoID"));
                    }

                    return this.containerDeviceToChildDeviceMapping;
                }
            }

            /// <summary>
            /// A dictionary holding all the container model info ids as keys mapped to devices' model infos as keys of a dictionary
            /// mapped to the corresponding list of accesorries. First key is container's model info id, second key is device's model info id. Could be a null value indicating
            /// that no accessory is allowed.
            /// </summary>
            public IDictionary<uint, IDictionary<uint, List<uint?>>> ContainerModelInfoToDeviceModelInfoToAccesorryListMap
            {
                get
                {
                    // Builds two levels of grouping as rows arrive, creating the inner dictionary
                    // and the list on first sight of a container or a device. A null
                    // AccessoryModelInfoId is kept as a null entry, which the accessory check
                    // reads as permission to have no accessory.
                    if(this.containerInfoToDeviceInfoToAccessoryInfoMap == null)
                    {
                        this.containerInfoToDeviceInfoToAccessoryInfoMap = new Dictionary<uint, IDictionary<uint, List<uint?>>>();
                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("FetchContainerInfoDeviceInfoToAccessoryMappings", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                uint containerModelInfoId = reader.GetNotNullUInt32("ContainerModelInfoID");
                                if(!this.containerInfoToDeviceInfoToAccessoryInfoMap.ContainsKey(containerModelInfoId))
                                {
                                    this.containerInfoToDeviceInfoToAccessoryInfoMap.Add(containerModelInfoId, new Dictionary<uint, List<uint?>>());
                                }

                                uint deviceModelInfoId = reader.GetNotNullUInt32("DeviceModelInfoID");
                                if(!this.containerInfoToDeviceInfoToAccessoryInfoMap[containerModelInfoId].ContainsKey(deviceModelInfoId))
                                {
                                    this.containerInfoToDeviceInfoToAccessoryInfoMap[containerModelInfoId].Add(deviceModelInfoId, new List<uint?>());
                                }

                                uint? accessoryModelInfoId = reader.GetUInt32("AccessoryModelInfoId");
                                this.containerInfoToDeviceInfoToAccessoryInfoMap[containerModelInfoId][deviceModelInfoId].Add(accessoryModelInfoId);
                            }
                        }
                    }
                    return this.containerInfoToDeviceInfoToAccessoryInfoMap;
                }
            }

            public IDictionary<uint, IList<uint>> FamilyCategoryAllModelInfos
            {
                get
                {
                    // Grouped by FamilyCategoryID; a category with no model rows is absent, which
                    // sends GetAllModelInfosFromFamilyCategoryInfo to the uncategorized list.
                    if(this.familyCategoryAllModelInfos == null)
                    {
                        this.familyCategoryAllModelInfos = FetchAll<uint>(
                            "SEL_ALLFAMILYCATEGORYMODELINFO", "FamilyCategoryID", (reader) => reader.GetNotNullUInt32("ModelInfoID"));
                    }

                    return this.familyCategoryAllModelInfos;
                }
            }

            /// <summary>
            /// This list and the cable, link colour and zone colour lists below are plain lists
            /// returned as the cached mutable instance, with each row passed to the type's
            /// cache-or-create factory.
            /// </summary>
            public IList<PoEPortInfo> PoEPortInfos
            {
                get
                {
                    if(this.poEPortInfos == null)
                    {
                        this.poEPortInfos = new List<PoEPortInfo>();
                        using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ALLPOEPORTINFOS", true))
                        {
                            IBelridorDataReader reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                this.poEPortInfos.Add(PoEPortInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }
                    return this.poEPortInfos;
                }
            }

            public IList<OblaniaCableInfo> OblaniaCableInfos
            {
                get
                {
                    if(this.oblaniaCableInfos == null)
                    {
                        this.oblaniaCableInfos = new List<OblaniaCableInfo>();
                        using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_AllOblaniaCableInfos", true))
                        {
                            IBelridorDataReader reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                this.oblaniaCableInfos.Add(OblaniaCableInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }

                    return this.oblaniaCableInfos;
                }
            }

            /// <summary>
            /// Keyed by ColorCombinationListId, not by model id; FixtureColorCombination.Fetch
            /// reads each row whole.
            /// </summary>
            public IDictionary<uint, IList<FixtureColorCombination>> LedClassicFixtureColorCombinationMap
            {
                get
                {
                    if(this.ledClassicFixtureColorCombinationMap == null)
                    {
                        this.ledClassicFixtureColorCombinationMap = FetchAll<FixtureColorCombination>(
                            "Sel_AllFixtureColorCmbintnMap", "ColorCombinationListId", (reader) => FixtureColorCombination.Fetch(reader));
                    }

                    return this.ledClassicFixtureColorCombinationMap;
                }
            }

            public IList<LinkColorInfo> LinkColorInfos
            {
                get
                {
                    if(this.linkColorInfos == null)
                    {
                        this.linkColorInfos = new List<LinkColorInfo>();
                        using(IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("Sel_AllLinkColorInfos", true))
                        {
                            var reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                this.linkColorInfos.Add(LinkColorInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }

                    return this.linkColorInfos;
                }
            }

            public Dictionary<LinkType, ReferenceLazyLoad<uint, ModelInfoObjectType, LinkInfo>> LinkInfos
            {
                get
                {
                    // The LinkTypeID value serves both as the dictionary key, after a cast to
                    // LinkType, and as the id handed with LinkInfo.Fetch to the reference, so a
                    // link type and its LinkInfo share one number.
                    if(this.linkInfos == null)
                    {
                        this.linkInfos = new Dictionary<LinkType, ReferenceLazyLoad<uint, ModelInfoObjectType, LinkInfo>>();
                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_LinkInfoIDs", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                uint linkInfoId = reader.GetNotNullUInt32("LinkTypeID");

                                this.linkInfos.Add(
                                    (LinkType)linkInfoId,
                                    new ReferenceLazyLoad<uint, ModelInfoObjectType, LinkInfo>(
                                    linkInfoId,
                                    LinkInfo.Fetch));
                            }
                        }
                    }

                    return this.linkInfos;
                }
            }

            public IDictionary<uint, IList<LinkNodeInfo>> LinkNodeInfos
            {
                get
                {
                    // Guarded like ButtonInfos, here by IsLinkNodeInfoLoading; rows are grouped by
                    // MODELINFOID.
                    if(this.linkNodeInfos == null && !this.modelInfoControllerImplementation.IsLinkNodeInfoLoading)
                    {
                        this.modelInfoControllerImplementation.IsLinkNodeInfoLoading = true;
                        try
                        {
                            this.linkNodeInfos = FetchAll<LinkNodeInfo>("SEL_ALLLINKNODEINFOIDS", "MODELINFOID", (reader) => LinkNodeInfo.CreateNew(reader));
                        }
                        finally
                        {
                            this.modelInfoControllerImplementation.IsLinkNodeInfoLoading = false;
                        }
                    }

                    return this.linkNodeInfos;
                }
            }

            public IDictionary<uint, IList<uint>> LinkNodeInfoToLinkTypeIDs
            {
                get
                {
                    // Maps each link node to its link type ids, guarded by a flag of its own so it
                    // can load while the other guarded tables are loading.
                    if(this.linkNodeInfoToLinkTypeIDs == null && !this.modelInfoControllerImplementation.IsLinkNodeInfoToLinkTypeIDsLoading)
                    {
                        this.modelInfoControllerImplementation.IsLinkNodeInfoToLinkTypeIDsLoading = true;
                        try
                        {
                            this.linkNodeInfoToLinkTypeIDs = FetchAll<uint>(
                                "sel_AllLinkNodeInfoLinkInfo", "LINKNODEINFOID", (reader) => reader.GetNotNullUInt32("LINKTYPEID"));
                        }
                        finally
                        {
                            this.modelInfoControllerImplementation.IsLinkNodeInfoToLinkTypeIDsLoading = false;
                        }
                    }

                    return this.linkNodeInfoToLinkTypeIDs;
                }
            }

            public IDictionary<uint, int> LinkNodeInfoToComponentNumber
            {
                get
                {
                    // Holds one component number per link node; a repeated LinkNodeInfoId makes
                    // Dictionary.Add throw.
                    if(this.linkNodeInfoToComponentNumber == null)
                    {
                        this.linkNodeInfoToComponentNumber = new Dictionary<uint, int>();

                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("Sel_AllLinkNodeInfoComponentNumberMappings", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                uint linkNodeInfoId = reader.GetNotNullUInt32("LinkNodeInfoId");
                                int componentNumber = reader.GetNotNullInt32("ComponentNumber");

                                this.linkNodeInfoToComponentNumber.Add(linkNodeInfoId, componentNumber);
                            }
                        }
                    }

                    return this.linkNodeInfoToComponentNumber;
                }
            }

            public List<EnclosureTypePanelTypeDefaultBaudRateMap> EnclosureTypePanelTypeDefaultBaudRateMappings
            {
                get
                {
                    // Each row becomes a new map object carrying the enclosure type, panel type
                    // and default baud rate. Nothing is merged, so repeated pairs stay as separate
                    // entries.
                    if(this.enclosureTypePanelTypeDefaultBaudRateMappings == null)
                    {
                        this.enclosureTypePanelTypeDefaultBaudRateMappings = new List<EnclosureTypePanelTypeDefaultBaudRateMap>();

                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("Sel_AllEnclosureTypePanelTypeDefaultBaudRateMappings", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                EnclosureTypePanelTypeDefaultBaudRateMap map = new EnclosureTypePanelTypeDefaultBaudRateMap();
                                map.EnclosureType = (EnclosureType)reader.GetNotNullInt32("EnclosureType");
                                map.PanelType = (PanelType)reader.GetNotNullInt32("PanelType");
                                map.QsInterfaceBaudRate = reader.GetNotNullInt32("DefaultBaudRate");

                                this.enclosureTypePanelTypeDefaultBaudRateMappings.Add(map);
                            }
                        }
                    }

                    return this.enclosureTypePanelTypeDefaultBaudRateMappings;
                }
            }

            public IDictionary<uint, IList<LinkType>> LinkTypeLists
            {
                get
                {
                    // Keyed by LINKTYPELISTID, so callers look up a list id, not a model id.
                    if(this.linkTypeLists == null)
                    {
                        this.linkTypeLists = FetchAll<LinkType>(
                            "SEL_ALLLINKTYPELISTS", "LINKTYPELISTID", (reader) => (LinkType)reader.GetNotNullUInt32("LINKTYPEID"));
                    }

                    return this.linkTypeLists;
                }
            }

            public Dictionary<LoadType, int> LoadTypeToPowerLookupFunctionMap
            {
                get
                {
                    // As with the per-ballast map, the first row wins when a load type repeats.
                    if(this.loadTypeToPowerLookupFunctionMap == null)
                    {
                        this.loadTypeToPowerLookupFunctionMap = new Dictionary<LoadType, int>();

                        using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_LoadTypeToPwrLookupFuncMap", true))
                        {
                            IBelridorDataReader reader = idbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                LoadType loadType = (LoadType)reader.GetNotNullInt32("LoadTypeID");
                                int powerLookupFunction = reader.GetNotNullInt32("PowerLookupFunction");

                                if(!this.loadTypeToPowerLookupFunctionMap.ContainsKey(loadType))
                                {
                                    this.loadTypeToPowerLookupFunctionMap.Add(loadType, powerLookupFunction);
                                }
                            }
                        }
                    }

                    return this.loadTypeToPowerLookupFunctionMap;
                }
            }

            public Dictionary<ModelInfoListType, ReadOnlyCollection<uint>> ModelInfoLists
            {
                get
                {
                    // Starts empty and is filled only by the controller's GetOneModelInfoList, one
                    // entry per list type requested.
                    if(this.modelInfoLists == null)
                    {
                        this.modelInfoLists = new Dictionary<ModelInfoListType, ReadOnlyCollection<uint>>();
                    }

                    return this.modelInfoLists;
                }
            }

            public ThreadSafeInfoObjectCache<uint, ModelInfoObjectType, ModelInfoObjectBase> ModelInfoObjectCache
            {
                get
                {
                    // Created on first read and then reused; ClearCache empties it through Clear
                    // but keeps the same object, so references held elsewhere stay attached to the
                    // live cache.
                    if(this.modelInfoObjectCache == null)
                    {
                        this.modelInfoObjectCache = new ThreadSafeInfoObjectCache<uint, ModelInfoObjectType, ModelInfoObjectBase>();
                    }

                    return this.modelInfoObjectCache;
                }
            }

            public Dictionary<uint, ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>> ModelInfos
            {
                get
                {
                    // Double-checked under the controller's shared lock. The map is built in a
                    // local variable and assigned only once complete, so a thread that sees a
                    // non-null field outside the lock always sees a full map. Only ids are read
                    // here; each entry holds the id together with ModelInfo.Fetch.
                    if(this.modelInfos == null)
                    {
                        lock(this.modelInfoControllerImplementation.ModelInfosLockObject)
                        {
                            if(this.modelInfos == null)
                            {
                                // It would be great to find a better way to handle this that doesn't require this specific
                                // SP name identifier, but at the same time allows ModelInfo to try to do it this way (eg., a
                                // "just load the damn thing" attribute that works alongside a flag on the SP for a dynamic query)
                                Dictionary<uint, ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>> mapBeingBuilt =
                                    new Dictionary<uint, ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>>();

                                using(IDBProvider idbProvider = DataAccessManager.NewModelInfoProvider("sel_ModelInfoIDs", true))
                                {
                                    IBelridorDataReader reader = idbProvider.ExecuteReader();
                                    while(reader.Read())
                                    {
                                        uint modelInfoId = reader.GetNotNullUInt32("ModelInfoID");
                                        mapBeingBuilt.Add(
                                            modelInfoId,
                                            new ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>(
                                                modelInfoId,
                                                ModelInfo.Fetch));
                                    }
                                }
                                this.modelInfos = mapBeingBuilt;
                            }
                        }
                    }

                    return this.modelInfos;
                }
            }

            public IList<uint> UncategorizedModelInfos
            {
                get
                {
                    // Model ids that belong to no family category; the list is cached even when
                    // empty.
                    if(this.uncategorizedModelInfos == null)
                    {
                        using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ALLUNCATEGORIZEDMODELINFO", true))
                        {
                            IBelridorDataReader reader = dbProvider.ExecuteReader();
                            this.uncategorizedModelInfos = new List<uint>();
                            while(reader.Read())
                            {
                                uint modelInfoId = reader.GetNotNullUInt32("ModelInfoID");
                                this.uncategorizedModelInfos.Add(modelInfoId);
                            }
                        }
                    }

                    return this.uncategorizedModelInfos;
                }
            }

            public IDictionary<uint, IList<VoltageTypes>> VoltageInfos
            {
                get
                {
                    // Keyed by VOLTAGETYPELISTID, with each value cast to VoltageTypes.
                    if(this.voltageInfos == null)
                    {
                        this.voltageInfos = FetchAll<VoltageTypes>(
                            "SEL_ALLVOLTAGETYPES", "VOLTAGETYPELISTID", (reader) => (VoltageTypes)reader.GetNotNullUInt32("VOLTAGETYPEID"));
                    }

                    return this.voltageInfos;
                }
            }

            public IDictionary<uint, IList<uint>> CountryInfos
            {
                get
                {
                    // Keyed by LOCATIONCOUNTRYLISTID, with the country ids as values.
                    if(this.countryInfos == null)
                    {
                        this.countryInfos = FetchAll<uint>(
                            "SEL_ALLLOCATIONCOUNTRIES", "LOCATIONCOUNTRYLISTID", (reader) => reader.GetNotNullUInt32("LOCATIONCOUNTRYID"));
                    }

                    return this.countryInfos;
                }
            }

            public IList<ZoneColorInfo> ZoneColorInfos
            {
                get
                {
                    if(this.zoneColorInfos == null)
                    {
                        this.zoneColorInfos = new List<ZoneColorInfo>();
                        using(IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("Sel_AllZoneColorInfos", true))
                        {
                            var reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                this.zoneColorInfos.Add(ZoneColorInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }

                    return this.zoneColorInfos;
                }
            }

            public IDictionary<uint, IList<ZoneControlUIInfo>> ZoneControlUIInfos
            {
                get
                {
                    if(this.zoneControlUIInfos == null)
                    {
                        this.zoneControlUIInfos = FetchAll<ZoneControlUIInfo>(
                            "SEL_ALLZONECONTROLUIINFOIDIDS", "MODELINFOID", (reader) => ZoneControlUIInfo.CreateNew(reader));
                    }

                    return this.zoneControlUIInfos;
                }
            }

            public ReadOnlyCollection<DimCurveDefinitionInfo> DimCurveDefinitionInfos
            {
                get
                {
                    // Reads and writes the static field, so whichever instance loads it first
                    // serves all product types; every call wraps it read-only again.
                    if(dimCurveDefinitionInfos == null)
                    {
                        dimCurveDefinitionInfos = new List<DimCurveDefinitionInfo>();
                        using(IDBProvider dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("SEL_ALLDimCurveDefinition", true))
                        {
                            var reader = dbProvider.ExecuteReader();
                            while(reader.Read())
                            {
                                dimCurveDefinitionInfos.Add(DimCurveDefinitionInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                            }
                        }
                    }

                    return dimCurveDefinitionInfos.AsReadOnly();
                }
            }

            public IEnumerable<ShadeTypeInfo> ShadeTypeInfos
            {
                get
                {
                    if(this.shadeTypeInfos == null)
                    {
                        // Loaded through FetchInfoList as a flat list, one item per row.
                        this.shadeTypeInfos = FetchInfoList<ShadeTypeInfo>("sel_AllShadeTypeInfo", ShadeTypeInfo.CreateNewIfNotInCacheElseReturnCachedVersion);
                    }

                    return this.shadeTypeInfos;
                }
            }

            #endregion

            public void ClearCache()
            {
                // Throws when Assembly.GetEntryAssembly returns null, a case the message ties to
                // unit tests; the check comes first, so nothing is cleared when it fails.
                if (Assembly.GetEntryAssembly() == null)
                {
                    throw new BelridorException("Land's sakes! Unit tests should not be calling ModelInfoController.GetController().ClearCache!" +
                    " It causes major performance issues to do so!");
                }

                // The object cache is emptied in place rather than dropped.
                if(this.modelInfoObjectCache != null)
                {
                    this.modelInfoObjectCache.Clear();
                }

                // Each field nulled here reloads on its next read. Fields not named here keep
                // their data, among them the area, riser, custom control, link and zone colour
                // lists, the port and shade type lists, the country lists, and the container
                // device and child mapping tables.
                this.modelInfos = null;
                this.ballastInfoToPowerLookupFunctionMap = null;
                this.ballastInfoToModelIdMap = null;
                this.modelInfoLists = null;
                this.loadTypeToPowerLookupFunctionMap = null;
                this.ballastModelInterfaceInfos = null;
                this.allBallastModelInterfaceInfos = null;
                this.linkInfos = null;
                this.CatalogLongDescriptions = null;
                this.colorInfos = null;
                this.buttonInfos = null;
                this.buttonPositionInfos = null;
                this.zoneControlUIInfos = null;
                this.linkNodeInfos = null;
                this.voltageInfos = null;
                this.linkTypeLists = null;
                this.familyCategoryAllModelInfos = null;
                this.certificationInfos = null;
                this.linkNodeInfoToLinkTypeIDs = null;
                this.linkNodeInfoToComponentNumber = null;
                this.enclosureTypePanelTypeDefaultBaudRateMappings = null;
                this.currencyCodes = null;
                this.accessoryInfos = null;
                this.allShadeInfos = null;
                this.oblaniaCableInfos = null;
                this.containerInfoToDeviceInfoToAccessoryInfoMap = null;
                // Also drops a map held by SensorFilterInfo, so sensor filter data reloads along
                // with the model tables.
                SensorFilterInfo.ClearModelInfoIDToSensorFilterInfoIDsMap();
            }

            #region Real Implementation Methods ---------------- ---------------- ---------------- ----------------

            public IEnumerable<AccessoryInfo> GetAllAccessoryInfos(ControlStationDeviceType deviceType)
            {
                // Deferred LINQ: the filter runs over the cached accessory list each time the
                // result is enumerated. Accessories whose model lacks control-station device info
                // are left out.
                return this.AllAccessoryInfos.Where(info =>
                    info.ModelInfo.ControlStationDeviceInfo != null &&
                    info.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == deviceType);
            }

            private ModelInfo GetModelInfo(uint id)
            {
                // A private lookup used while building ballast pairs; returns null for ids that
                // were not listed.
                if(this.ModelInfos.ContainsKey(id))
                {
                    return this.ModelInfos[id].Value;
                }
                return null;
            }

            /// <summary>
            /// General purpose method to load all info IDs and create a dictionary out of the IDs, mapping them to a list of values.
            /// </summary>
            /// <typeparam name="T">The value type to be stored in a dictionary mapping.</typeparam>
            /// <param name="spName">The name of the stored procedure to load info IDs.</param>
            /// <param name="columnNameId">The column name of the identifier that acts as a key.</param>
            /// <param name="readMethod">A method to load and result them in a proper type.</param>
            /// <returns>An IDictionary object mapping UInt32 to IList&lt;T&gt;.</returns>
            private static IDictionary<uint, IList<T>> FetchAll<T>(string spName, string columnNameId, Func<IBelridorDataReader, T> readMethod)
            {
                // Groups rows by the key column in read order, creating a list the first time a
                // key appears. Rows (5, a), (7, b), (5, c) give {5: [a, c], 7: [b]}. A key with no
                // rows is absent, so callers check ContainsKey, and no rows at all give an empty
                // dictionary rather than null, which callers cache as loaded.
                IDictionary<uint, IList<T>> fetched = new Dictionary<uint, IList<T>>();
                using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider(spName, true))
                {
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while(reader.Read())
                    {
                        uint id = reader.GetNotNullUInt32(columnNameId);
                        if(!fetched.ContainsKey(id))
                        {
                            fetched.Add(id, new List<T>());
                        }
                        fetched[id].Add(readMethod(reader));
                    }
                }
                return fetched;
            }

            /// <summary>
            /// General purpose method to load all infos into a list.
            /// </summary>
            /// <typeparam name="T">The value type to be stored in the list.</typeparam>
            /// <param name="spName">The name of the stored procedure to load infos.</param>
            /// <param name="readMethod">A method to load and result them in a proper type.</param>
            /// <returns>An IEnumerable&lt;T&gt; of the loaded infos.</returns>
            private static IEnumerable<T> FetchInfoList<T>(string spName, Func<IBelridorDataReader, T> readMethod)
            {
                // Collects one item per row in query order; the result is a List<T> returned as an
                // IEnumerable<T>.
                IList<T> fetch = new List<T>();
                using(IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider(spName, true))
                {
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while(reader.Read())
                    {
                        fetch.Add(readMethod(reader));
                    }
                }

                return fetch;
            }
            #endregion
        }
    }
}
