/*
 * Serves the per-product reference catalog of the design tool: load, shade, fabric and shade
 * communication types, model-info lists, families, device styles, system types, default templates,
 * licence model ids and faceplate display data. Each item is read from a reference stored
 * procedure on first use and then held in memory. Callers reach the one ProductInfo through the
 * static ProductInfoResolver, and almost every cache lives in the nested InternalState object; two
 * shade lists sit in fields of ProductInfo itself. Some caches are keyed by the product type read
 * from GulliverConfiguration at call time, while the family, style and model-list caches hold
 * results for whatever product was current when they were filled. ChangeProductType and
 * ClearCachedData discard the state so the next access rebuilds everything, and
 * InitializeModelInfoForEssentialAttributes bulk-loads model, colour and control-station rows once
 * per state.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Implements IProductInfo over lazily filled caches; the constructor is internal, so instances
    /// are created inside the assembly and normally handed out through ProductInfoResolver.
    /// </summary>
    public class ProductInfo : IProductInfo
    {
        /// <summary>
        /// Set only after InitializeModelInfoForEssentialAttributes has finished all three bulk
        /// loads, and reset by ClearCachedData so the next call loads again.
        /// </summary>
        private bool IsModelInfoInitialized;
        /// <summary>
        /// Cache for GetShadeTypesWithShadeGroup, filled on the first call using that call's
        /// location and demo flag, and returned unchanged to later calls until ClearCachedData sets
        /// it to null.
        /// </summary>
        private List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> groupedComboBoxItemCollection;
        /// <summary>
        /// Cache for GetAllShadeTypesWithShadeGroup; it lives on ProductInfo rather than in
        /// InternalState, so ResetInstance on its own leaves it in place.
        /// </summary>
        private List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> allShadeTypesWithShadeGroupCollection;

        /// <summary>
        /// Replaceable hook that decides which instance GetInfo and Instance return; it starts as a
        /// SingletonProductInfoResolver and can be swapped by assigning another resolver.
        /// </summary>
        public static IProductInfoResolver ProductInfoResolver { get; set; } = new SingletonProductInfoResolver();

        /// <summary>
        /// Gives the same result as Instance; both ask the resolver on every call instead of
        /// keeping their own reference.
        /// </summary>
        public static IProductInfo GetInfo()
        {
            return ProductInfoResolver.ResolveProductInfo();
        }
        public static IProductInfo Instance => ProductInfoResolver.ResolveProductInfo();

        /// <summary>
        /// Backing field for State; null until first use and set back to null by ResetInstance.
        /// </summary>
        private ProductInfo.InternalState state;

        /// <summary>
        /// Creates the InternalState on first access and stamps it with the product type configured
        /// at that moment; after ResetInstance the next access builds a fresh, empty state for
        /// whatever product the configuration names then.
        /// </summary>
        private ProductInfo.InternalState State
        {
            get
            {
                if (state == null)
                    state = new ProductInfo.InternalState(this)
                    {
                        ProductType = GulliverConfiguration.GetConfiguration().ProductType
                    };
                return state;
            }
            set
            {
                if (state == value)
                    return;
                state = value;
            }
        }

        internal ProductInfo()
        {
        }

        /// <summary>
        /// Reads the product stored on the current state, which ChangeProductType overwrites; most
        /// list properties below key their caches by GulliverConfiguration.Instance.ProductType
        /// instead.
        /// </summary>
        public ProductType ProductType => State.ProductType;

        /// <summary>
        /// Packages for the state's product, read once with SPConstants.FETCH_PACKAGES and resolved
        /// to ModelInfo objects through ModelInfoController; callers get a read-only view over the
        /// cached list.
        /// </summary>
        public ReadOnlyCollection<ModelInfo.ModelInfo> AvailablePackages
        {
            get
            {
                if (State.AvailablePackages == null)
                {
                    // The list is stored before the query runs, so an empty result still leaves a
                    // non-null list and the query runs at most once per state.
                    State.AvailablePackages = new List<ModelInfo.ModelInfo>();
                    using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider(SPConstants.FETCH_PACKAGES, true))
                    {
                        dbProvider.Add(SPConstants.INP_PARAM_PRODUCT_INFO_ID, (byte)ProductType);
                        IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                        while (belridorDataReader.Read())
                        {
                            ModelInfo.ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(belridorDataReader.GetNotNullUInt32(SPConstants.OP_PACKAGE_MODELINFO_ID));
                            State.AvailablePackages.Add(modelInfo);
                        }
                    }
                }
                return State.AvailablePackages.AsReadOnly();
            }
        }

        /// <summary>
        /// Default load type per configured product, fetched by GetDefaultLoadTypeForProduct the
        /// first time that product is asked for and kept in a dictionary, so switching products
        /// back and forth reuses earlier results.
        /// </summary>
        public LoadType DefaultLoadType
        {
            get
            {
                if (!State.ProductTypeToDefaltLoadType.ContainsKey(GulliverConfiguration.Instance.ProductType))
                    State.ProductTypeToDefaltLoadType[GulliverConfiguration.Instance.ProductType] = ProductInfo.GetDefaultLoadTypeForProduct(GulliverConfiguration.Instance.ProductType);
                return State.ProductTypeToDefaltLoadType[GulliverConfiguration.Instance.ProductType];
            }
        }

        /// <summary>
        /// Uses the same per-product pattern: the key is the configuration's current product type,
        /// so a product change fetches its own list without clearing those of other products.
        /// </summary>
        public ReadOnlyCollection<LoadType> LoadTypes
        {
            get
            {
                if (!State.ProductTypeToLoadTypeList.ContainsKey(GulliverConfiguration.Instance.ProductType))
                    State.ProductTypeToLoadTypeList[GulliverConfiguration.Instance.ProductType] = ProductInfo.GetLoadTypesForProduct(GulliverConfiguration.Instance.ProductType);
                return State.ProductTypeToLoadTypeList[GulliverConfiguration.Instance.ProductType].AsReadOnly();
            }
        }

        /// <summary>
        /// Intersect yields the location's load types for the product that also appear in
        /// LoadTypes, each once, in the order of the location's sequence.
        /// </summary>
        public IEnumerable<LoadType> GetLoadTypesForCurrentLocation(LocationCountryInfo locationCountryInfo)
        {
            return locationCountryInfo.GetLoadTypes(GulliverConfiguration.Instance.ProductType).Intersect(LoadTypes);
        }

        /// <summary>
        /// All shade types linked to the configured product, before the feature-flag filter applied
        /// by ShadeTypes; ShadeType.NoLoad has already been taken out by GetShadeTypesForProduct.
        /// </summary>
        public ReadOnlyCollection<ShadeType> AllShadeTypes
        {
            get
            {
                if (!State.ProductTypeToShadeTypeList.ContainsKey(GulliverConfiguration.Instance.ProductType))
                    State.ProductTypeToShadeTypeList[GulliverConfiguration.Instance.ProductType] = ProductInfo.GetShadeTypesForProduct(GulliverConfiguration.Instance.ProductType);
                return State.ProductTypeToShadeTypeList[GulliverConfiguration.Instance.ProductType].AsReadOnly();
            }
        }

        /// <summary>
        /// Shade communication types for the configured product, fetched once per product type and
        /// returned as a read-only view.
        /// </summary>
        public ReadOnlyCollection<ShadeCommunicationType> ShadeCommunicationTypes
        {
            get
            {
                if (!State.ProductTypeToShadeCommunicationTypeList.ContainsKey(GulliverConfiguration.Instance.ProductType))
                    State.ProductTypeToShadeCommunicationTypeList[GulliverConfiguration.Instance.ProductType] = ProductInfo.GetShadeCommunicationTypesForProduct(GulliverConfiguration.Instance.ProductType);
                return State.ProductTypeToShadeCommunicationTypeList[GulliverConfiguration.Instance.ProductType].AsReadOnly();
            }
        }

        /// <summary>
        /// The filter is deferred, so every enumeration of ShadeTypes re-evaluates
        /// IsFeatureFlagEnabled for each shade type.
        /// </summary>
        public IEnumerable<ShadeType> ShadeTypes => AllShadeTypes.Where<ShadeType>((System.Func<ShadeType, bool>)(shadeType => shadeType.IsFeatureFlagEnabled()));

        /// <summary>
        /// Builds shade type and group pairs for a location: a type is kept when it has at least
        /// one communication type and is supported for the location id, or always when isDemo is
        /// true, because &amp;&amp; binds tighter than ||. The list is built only on the first
        /// call; later calls return it as is, whatever location or demo flag they pass, until
        /// ClearCachedData runs.
        /// </summary>
        public List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> GetShadeTypesWithShadeGroup(
          LocationCountryInfo locationCountryInfo,
          bool isDemo)
        {
            if (this.groupedComboBoxItemCollection == null)
            {
                this.groupedComboBoxItemCollection = new List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>>();
                foreach (ShadeType shadeType in ShadeTypes)
                {
                    // Looks up the per-type details by the type's byte value; the pair takes both
                    // the type and its group from that info object.
                    ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((byte)shadeType);
                    if (shadeTypeInfo.ShadeCommunicationTypes.Any() && shadeType.IsShadeTypeSupportedForLocation(locationCountryInfo.Id) || isDemo)
                        this.groupedComboBoxItemCollection.Add(new GroupedComboBoxItemType<ShadeType, ShadeGroupType>(shadeTypeInfo.ShadeType, shadeTypeInfo.ShadeGroupType));
                }
            }
            return this.groupedComboBoxItemCollection;
        }

        /// <summary>
        /// Like GetShadeTypesWithShadeGroup but with no location or communication test: every
        /// feature-flag-enabled shade type is paired with its group, once, and the list is cached
        /// until ClearCachedData.
        /// </summary>
        public List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> GetAllShadeTypesWithShadeGroup()
        {
            if (this.allShadeTypesWithShadeGroupCollection == null)
            {
                this.allShadeTypesWithShadeGroupCollection = new List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>>();
                foreach (ShadeType shadeType1 in ShadeTypes)
                {
                    ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((byte)shadeType1);
                    ShadeType shadeType2 = shadeTypeInfo.ShadeType;
                    ShadeGroupType shadeGroupType = shadeTypeInfo.ShadeGroupType;
                    this.allShadeTypesWithShadeGroupCollection.Add(new GroupedComboBoxItemType<ShadeType, ShadeGroupType>(shadeType2, shadeGroupType));
                }
            }
            return this.allShadeTypesWithShadeGroupCollection;
        }

        /// <summary>
        /// Enumerates AllShadeTypes, which queries the database if this product's list is not
        /// cached yet, and asks ShadeTypeInfo to drop its stored model details for each type.
        /// </summary>
        public void ClearShadeTypeInfoCachedData()
        {
            foreach (ShadeType shadeType in AllShadeTypes)
                ShadeTypeInfo.ClearModelInfoDetailsForShadeType(shadeType);
        }

        /// <summary>
        /// Fabric types for the configured product, fetched by GetFabricTypesForProduct and cached
        /// per product type.
        /// </summary>
        public ReadOnlyCollection<FabricType> FabricTypes
        {
            get
            {
                if (!State.ProductTypeToFabricTypeList.ContainsKey(GulliverConfiguration.Instance.ProductType))
                    State.ProductTypeToFabricTypeList[GulliverConfiguration.Instance.ProductType] = GetFabricTypesForProduct(GulliverConfiguration.Instance.ProductType);
                return State.ProductTypeToFabricTypeList[GulliverConfiguration.Instance.ProductType].AsReadOnly();
            }
        }

        /// <summary>
        /// Map from faceplate system group id to its override filter id, cached per configured
        /// product; the dictionary itself is returned, not a copy, so changes made by a caller also
        /// change the cache.
        /// </summary>
        public Dictionary<uint, int?> FaceplateSystemGroupInfoIds
        {
            get
            {
                if (!State.ProductTypeToFaceplateSystemGroupInfoIdList.ContainsKey(GulliverConfiguration.Instance.ProductType))
                    State.ProductTypeToFaceplateSystemGroupInfoIdList[GulliverConfiguration.Instance.ProductType] = GetFaceplateSystemGroupInfoIdsForProduct(GulliverConfiguration.Instance.ProductType);
                return State.ProductTypeToFaceplateSystemGroupInfoIdList[GulliverConfiguration.Instance.ProductType];
            }
        }

        /// <summary>
        /// Method to return the collection of AllModelIDs for the current product.
        /// </summary>
        /// <returns></returns>
        public List<uint> AllModelInfoIds
        {
            get
            {
                // Every model id listed for the configured product by sel_AllModelInfoIds, fetched
                // once per product type; the returned List is the cached instance.
                if (!State.AllModelInfoIds.ContainsKey(GulliverConfiguration.Instance.ProductType))
                {
                    State.AllModelInfoIds[GulliverConfiguration.Instance.ProductType] = ProductInfo.GetAllModelIds(GulliverConfiguration.Instance.ProductType);
                }
                return State.AllModelInfoIds[GulliverConfiguration.Instance.ProductType];
            }
        }

        /// <summary>
        /// Runs sel_AllModelInfoIds for the product and collects the ModelInfoID column of each row
        /// in row order; a product with no rows gives an empty list.
        /// </summary>
        private static List<uint> GetAllModelIds(ProductType productType)
        {
            List<uint> AllModelInfoIds = new List<uint>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_AllModelInfoIds", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                {
                    AllModelInfoIds.Add(belridorDataReader.GetNotNullUInt32("ModelInfoID"));
                }
            }

            return AllModelInfoIds;
        }

        /// <summary>
        /// Reads the product's load type ids and casts each to LoadType; it is internal so other
        /// classes in the assembly can call it directly.
        /// </summary>
        internal static List<LoadType> GetLoadTypesForProduct(ProductType productType)
        {
            List<LoadType> loadTypes = new List<LoadType>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LoadTypesForProductInfo", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                {
                    LoadType loadType = (LoadType)belridorDataReader.GetNotNullUInt32("LoadTypeId");
                    loadTypes.Add(loadType);
                }
            }

            return loadTypes;
        }

        /// <summary>
        /// Reads the product's shade type ids in row order and then removes ShadeType.NoLoad so it
        /// never reaches the shade lists.
        /// </summary>
        private static List<ShadeType> GetShadeTypesForProduct(ProductType productType)
        {
            List<ShadeType> shadeTypes = new List<ShadeType>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_ShadeTypesForProductInfo", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                {
                    ShadeType shadeType = (ShadeType)belridorDataReader.GetNotNullUInt32("ShadeTypeID");
                    shadeTypes.Add(shadeType);
                }
            }
            // List.Remove drops only the first matching entry and does nothing when NoLoad is not
            // in the list.
            shadeTypes.Remove(ShadeType.NoLoad);
            return shadeTypes;
        }

        /// <summary>
        /// Collects the SHADECOMNTYPEID values for the product as ShadeCommunicationType values, in
        /// row order.
        /// </summary>
        private static List<ShadeCommunicationType> GetShadeCommunicationTypesForProduct(
          ProductType productType)
        {
            List<ShadeCommunicationType> communicationTypes = new List<ShadeCommunicationType>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_SHADECOMMUNICATIONTYPEFORPRODUCTINFO", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                {
                    ShadeCommunicationType communicationType = (ShadeCommunicationType)belridorDataReader.GetNotNullUInt32("SHADECOMNTYPEID");
                    communicationTypes.Add(communicationType);
                }
            }

            return communicationTypes;
        }

        /// <summary>
        /// Reads the product's overridden HighEnd and LowEnd per load type;
        /// InternalState.LoadTypeDefaultValueDatas calls this through its productInfo reference and
        /// caches the result per product type.
        /// </summary>
        private List<ProductInfo.LoadTypeDefaultValueData> FetchLoadTypeDefaultValuesData(
          ProductType productType)
        {
            List<ProductInfo.LoadTypeDefaultValueData> typeDefaultValueDataList = new List<ProductInfo.LoadTypeDefaultValueData>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_OVERRIDEDEDEFAULTLOADTYPEDATA", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                {
                    LoadType enumLoadType = (LoadType)belridorDataReader.GetNotNullUInt32("LOADTYPEID");
                    ushort notNullUshort1 = belridorDataReader.GetNotNullUInt16("HighEnd");
                    ushort notNullUshort2 = belridorDataReader.GetNotNullUInt16("LowEnd");
                    // The constructor takes the low value before the high one, so the two columns
                    // are passed in the reverse of the order they were read.
                    typeDefaultValueDataList.Add(new ProductInfo.LoadTypeDefaultValueData(enumLoadType, notNullUshort2, notNullUshort1));
                }
            }
            return typeDefaultValueDataList;
        }

        /// <summary>
        /// Collects the FabricTypeID values for the product in row order.
        /// </summary>
        private List<FabricType> GetFabricTypesForProduct(ProductType productType)
        {
            List<FabricType> fabricTypes = new List<FabricType>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_FabricTypesForProductInfo", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                {
                    FabricType fabricType = (FabricType)belridorDataReader.GetNotNullUInt32("FabricTypeID");
                    fabricTypes.Add(fabricType);
                }
            }
            return fabricTypes;
        }

        /// <summary>
        /// Method to get the FaceplateSystemGroup's Override Filter Group Info
        /// </summary>
        /// <param name="productType"></param>
        /// <returns></returns>
        public Dictionary<uint, int?> GetFaceplateSystemGroupInfoIdsForProduct(ProductType productType)
        {
            // Dictionary.Add throws ArgumentException if the procedure returns the same
            // FaceplateSystemGroupInfoID twice, so ids must be unique per product; the values come
            // from the nullable GetInt32.
            Dictionary<uint, int?> faceplateSystemGroupInfoIds = new Dictionary<uint, int?>();
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_FpSysGrpInfoIdsByProdInfo", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                while (dataReader.Read())
                {
                    faceplateSystemGroupInfoIds.Add(dataReader.GetNotNullUInt32("FaceplateSystemGroupInfoID"), dataReader.GetInt32("OverrideFilterInfoID"));
                }

            }

            return faceplateSystemGroupInfoIds;
        }

        #region GetLocationBasedToolboxPlatformTypesForModel

        /// <summary>
        /// Gives the toolbox platforms left for a model in a country after removing those marked
        /// AlwaysHide for that country. On the first call for a country with no stored records it
        /// walks every list type, category and model with an override filter, and stores one record
        /// per model whose AlwaysHide entry for the given country names some platforms. Later calls
        /// reuse the stored records and return None when no record matches.
        /// </summary>
        public ToolboxPlatformTypes GetLocationBasedToolboxPlatformTypesForModel(
          uint locationCountryInfoID, uint modelInfoID)
        {
            if (this.State.LocationBasedModelToolboxPlatformTypes == null || !this.State.LocationBasedModelToolboxPlatformTypes.Exists(stored => stored.LocationCountryInfoId == locationCountryInfoID))
            {
                if (this.State.LocationBasedModelToolboxPlatformTypes == null)
                    this.State.LocationBasedModelToolboxPlatformTypes = new List<ProductInfo.ModelInfoCountryOverrideData>();
                // Enum.GetValues visits every declared list type; types with no list for this
                // product are skipped by the null check before the categories are read.
                foreach (ProductInfoModelInfoListType modelInfoListType in Enum.GetValues(typeof(ProductInfoModelInfoListType)))
                {
                    if (this.GetModelInfoList(modelInfoListType) != null && this.GetModelInfoList(modelInfoListType).GetModelInfoListCategories().Count > 0)
                    {
                        foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoListCategory> infoListCategory in this.GetModelInfoList(modelInfoListType).GetModelInfoListCategories())
                        {
                            foreach (uint modelInfoId in infoListCategory.Value.ModelInfoIDs)
                            {
                                if (infoListCategory.Value.OverrideFilterInfoList.ContainsKey(modelInfoId))
                                {
                                    OverrideFilterInfo overrideFilterInfo = infoListCategory.Value.OverrideFilterInfoList[modelInfoId].Value;
                                    ToolboxPlatformTypes toolboxPlatformTypes = ModelInfoController.GetController().GetModelInfo(modelInfoId).ToolboxPlatformTypes;
                                    // Only the first AlwaysHide entry for the country is
                                    // considered, and a model without such an entry adds no
                                    // record.
                                    CountryOverrideInfo countryOverrideInfo = ((IEnumerable<CountryOverrideInfo>)overrideFilterInfo.CountryOverrideFlagMap).FirstOrDefault<CountryOverrideInfo>((Func<CountryOverrideInfo, bool>)(filterInfo => (int)filterInfo.LocationCountryInfoId == (int)locationCountryInfoID && filterInfo.OverrideFlagType == OverrideFlagType.AlwaysHide));
                                    if (countryOverrideInfo != null && countryOverrideInfo.ToolboxPlatformTypes != ToolboxPlatformTypes.None)
                                    {
                                        // Clears the hidden bits from the model's own platforms:
                                        // for example platforms A|B with B hidden leave A, and
                                        // that remainder is what gets stored.
                                        toolboxPlatformTypes &= ~countryOverrideInfo.ToolboxPlatformTypes;
                                        this.State.LocationBasedModelToolboxPlatformTypes.Add(new ProductInfo.ModelInfoCountryOverrideData(modelInfoId, locationCountryInfoID, toolboxPlatformTypes));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // FirstOrDefault on this struct returns an all-default record when nothing matches;
            // comparing against a new ModelInfoCountryOverrideData is how that case is told apart
            // and turned into None.
            ProductInfo.ModelInfoCountryOverrideData modelCountryOverrideData = ((IEnumerable<ProductInfo.ModelInfoCountryOverrideData>)this.State.LocationBasedModelToolboxPlatformTypes).FirstOrDefault<ProductInfo.ModelInfoCountryOverrideData>((Func<ProductInfo.ModelInfoCountryOverrideData, bool>)(oData => (int)oData.ModelInfoID == (int)modelInfoID && (int)oData.LocationCountryInfoId == (int)locationCountryInfoID));
            return !modelCountryOverrideData.Equals((object)new ProductInfo.ModelInfoCountryOverrideData()) ? modelCountryOverrideData.ToolboxPlatformTypes : ToolboxPlatformTypes.None;
        }

        /// <summary>
        /// Returns the platforms marked AlwaysHide for a country, computed on the first request for
        /// that country id and kept in LocationBasedRestrictedToolboxPlatformTypes. For each
        /// category of each list, the first product override filter whose country map mentions the
        /// country is taken, and its AlwaysHide entries supply the stored value.
        /// </summary>
        public ToolboxPlatformTypes GetLocationBasedNotAvailableToolboxPlatformTypes(
          uint locationCountryInfoID)
        {
            if (!this.State.LocationBasedRestrictedToolboxPlatformTypes.ContainsKey(locationCountryInfoID))
            {
                foreach (ProductInfoModelInfoListType modelInfoListType in Enum.GetValues(typeof(ProductInfoModelInfoListType)))
                {
                    if (this.GetModelInfoList(modelInfoListType) != null && this.GetModelInfoList(modelInfoListType).GetModelInfoListCategories().Count > 0)
                    {
                        foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoListCategory> infoListCategory in this.GetModelInfoList(modelInfoListType).GetModelInfoListCategories())
                        {
                            ReferenceLazyLoad<uint, ReferenceInfoObjectType, OverrideFilterInfo> filterInfo = ((IEnumerable<ReferenceLazyLoad<uint, ReferenceInfoObjectType, OverrideFilterInfo>>)infoListCategory.Value.ProductOverrideFilterInfoList)
                              .FirstOrDefault<ReferenceLazyLoad<uint, ReferenceInfoObjectType, OverrideFilterInfo>>((Func<ReferenceLazyLoad<uint, ReferenceInfoObjectType, OverrideFilterInfo>, bool>)(info =>
                              ((IEnumerable<CountryOverrideInfo>)info.Value.CountryOverrideFlagMap)
                              .Any<CountryOverrideInfo>((Func<CountryOverrideInfo, bool>)(
                              map => (int)map.LocationCountryInfoId == (int)locationCountryInfoID))));
                            // Categories whose product filters do not mention the country at all
                            // contribute nothing.
                            if (filterInfo != null && filterInfo.Value != null)
                            {
                                filterInfo.Value.CountryOverrideFlagMap.ForEach((Action<CountryOverrideInfo>)(info =>
                                {
                                    if (info.OverrideFlagType != OverrideFlagType.AlwaysHide || (int)info.LocationCountryInfoId != (int)locationCountryInfoID)
                                        return;
                                    this.State.LocationBasedRestrictedToolboxPlatformTypes.TryGetValue(locationCountryInfoID, out ToolboxPlatformTypes hidden);
                                    this.State.LocationBasedRestrictedToolboxPlatformTypes[locationCountryInfoID] = hidden | info.ToolboxPlatformTypes;
                                }));
                            }
                        }
                    }
                }
            }
            // A country that never gets an AlwaysHide entry is not stored, so each call for it
            // repeats the full walk and returns None.
            return !this.State.LocationBasedRestrictedToolboxPlatformTypes.ContainsKey(locationCountryInfoID) ? ToolboxPlatformTypes.None : this.State.LocationBasedRestrictedToolboxPlatformTypes[locationCountryInfoID];
        }
        #endregion

        #region GetDefaultLoadTypeForProduct
        /// <summary>
        /// Reads sel_DefLoadTypeForProductInfo; when several rows come back the last one read wins,
        /// and with no rows the result stays default(LoadType).
        /// </summary>
        private static LoadType GetDefaultLoadTypeForProduct(ProductType productType)
        {
            LoadType defaultLoadType = default(LoadType);
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_DefLoadTypeForProductInfo", true))
            {
                dbProvider.Add("@ProductInfoID", (uint)productType);
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                    defaultLoadType = (LoadType)belridorDataReader.GetNotNullUInt32("DefaultLoadTypeID");
            }

            return defaultLoadType;
        }
        #endregion
        /// <summary>
        /// Returns the state's own list, created empty on first access rather than a copy, so
        /// whatever a caller adds stays visible to others until ClearCachedData discards it.
        /// </summary>
        public List<ModelInfo.ModelInfo> LineItems
        {
            get
            {
                return this.State.LineItems;
            }
        }

        #region DefaultTemplate
        /// <summary>
        /// Loads the default device templates once, then filters them through CanAddDeviceTemplate
        /// on every enumeration. The channelTypes argument is only sent with the first, loading
        /// call; later calls return the stored templates whatever value they pass.
        /// </summary>
        public IEnumerable<DeviceTemplateInfo> GetDefaultTemplateForChannel(ChannelTypes channelTypes)
        {
            if (this.State.TemplateInfos == null)
            {
                this.State.TemplateInfos = new List<DeviceTemplateInfo>();
                using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_DEFAULTDEVICETEMPLATEINFOSFORNEWPROJECT", true))
                {
                    dbProvider.Add("@InpChannelTypes", (uint)channelTypes);
                    IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                    while (belridorDataReader.Read())
                    {
                        State.TemplateInfos.Add(new DeviceTemplateInfo(belridorDataReader.GetNotNullUInt32("MODELINFOID"), belridorDataReader.GetNotNullUInt32("CHANNELTYPES")));
                    }
                }
            }

            // Where is deferred, so the model checks run each time the result is enumerated,
            // against the product's model ids at that moment.
            return State.TemplateInfos.Where<DeviceTemplateInfo>(templateInfo => CanAddDeviceTemplate(templateInfo));
        }
        #endregion
        #region DefaultTemplate
        /// <summary>
        /// Keeps a template only if its model resolves after channel filtering, is not obsolete and
        /// is one of the product's model ids; the inline notes name the case each test rejects.
        /// </summary>
        private bool CanAddDeviceTemplate(DeviceTemplateInfo templateInfo)
        {
            ModelInfo.ModelInfo modelInfo = ModelInfoController.GetController().GetChannelFilteredModelInfo(templateInfo.ModelInfoID);
            return (modelInfo != null) && // The template's model info does not exist.
                   (!modelInfo.IsObsolete) && // The template's Model is obsolete.
                   (GetAllModelInfoIdsForProduct().Contains(templateInfo.ModelInfoID)); // The template's model does not belong to any of the current ProductModeInfos.
        }

        #endregion DefaultTemplate

        /// <summary>
        /// Fetches every category of every model-info list the product has;
        /// InternalState.ProductInfoModelInfoListCategories caches this per product type and
        /// GetAllModelInfoIdsForProduct flattens it into model ids.
        /// </summary>
        private List<ProductInfoModelInfoListCategory> GetAllProductInfoModelInfoListCategories()
        {
            List<ProductInfoModelInfoListCategory> modelInfoListCategoryList = new List<ProductInfoModelInfoListCategory>();
            foreach (ProductInfoModelInfoListType modelInfoListType in Enum.GetValues(typeof(ProductInfoModelInfoListType)))
            {
                // GetAllProductInfoModelInfoCategories uses GetModelInfoList(listType) without its
                // own null check, so this guard must stay in front of that call.
                if (GetModelInfoList(modelInfoListType) != null)
                {
                    foreach (uint modelInfoListCategoryId in GetAllProductInfoModelInfoCategories(modelInfoListType))
                    {
                        ProductInfoModelInfoListCategory productInfoModelInfo = ProductInfoModelInfoListCategory.Fetch(modelInfoListCategoryId);
                        modelInfoListCategoryList.Add(productInfoModelInfo);
                    }
                }
            }
            return modelInfoListCategoryList;
        }

        /// <summary>
        /// Counts the product's model ids and bulk-loads their ModelInfo rows, running the whole
        /// load a second time if the first attempt throws; an exception from the second attempt
        /// reaches the caller.
        /// </summary>
        private void InitializeAllModelInfosForProduct()
        {
            IEnumerable<uint> allProductModelInfoIDs = GetAllModelInfoIdsForProduct();
            // Count() enumerates the lazy SelectMany over all categories, and FetchModelInfo
            // enumerates the same sequence again for each Contains test.
            int countForProductModelInfosTobeLoaded = allProductModelInfoIDs.Count();

            try
            {
                FetchModelInfo(allProductModelInfoIDs, countForProductModelInfosTobeLoaded);
            }
            catch (Exception)
            {
                FetchModelInfo(allProductModelInfoIDs, countForProductModelInfosTobeLoaded);
            }
        }

        /// <summary>
        /// Streams every row of SEL_MODELINFOALL with a 180-second command timeout and calls
        /// ModelInfo.CreateNew for each row whose ModelInfoID is one of the product's ids,
        /// returning how many rows it passed on. Reading continues while that count is at most the
        /// expected total and rows remain.
        /// </summary>
        private static int FetchModelInfo(IEnumerable<uint> allProductModelInfoIDs, int countForProductModelInfosTobeLoaded)
        {
            int countOfProductModelInfosLoaded = 0;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_MODELINFOALL", true))
            {
                using (IBelridorDataReader dataReader = dbProvider.ExecuteReader(commandTimeOut: 180))
                {
                    while (dataReader.Read() && countOfProductModelInfosLoaded <= countForProductModelInfosTobeLoaded)
                    {
                        if (allProductModelInfoIDs.Contains(dataReader.GetNotNullUInt32("ModelInfoID")))
                        {
                            countOfProductModelInfosLoaded++;
                            // CreateNew receives the reader positioned on the current row; its
                            // return value is not kept here.
                            ModelInfo.ModelInfo.CreateNew(dataReader);
                        }
                    }
                }
            }
            return countOfProductModelInfosLoaded;
        }



        /// <summary>
        /// Calls ColorInfo.CreateNew for every row of SEL_AllCOLORINFOS with no product filter; the
        /// created objects are not kept here.
        /// </summary>
        private static void InitializeColorInfo()
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_AllCOLORINFOS", true))
            {
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                    ColorInfo.CreateNew(belridorDataReader);
            }
        }

        /// <summary>
        /// Calls ControlStationDeviceInfo.CreateNew for every row of SEL_AllCNTRLSTATIONDEVICEINFOS
        /// with no product filter; the created objects are not kept here.
        /// </summary>
        private void InitializeControlStationDeviceInfo()
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_AllCNTRLSTATIONDEVICEINFOS", true))
            {
                IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                while (belridorDataReader.Read())
                    ControlStationDeviceInfo.CreateNew(belridorDataReader);
            }
        }

        /// <summary>
        /// Looks the model id up in a map loaded once for all models; ids with no mapped flag give
        /// FeatureFlagType.NotDefined.
        /// </summary>
        public FeatureFlagType GetModelInfoFeatureFlagType(uint modelInfoId)
        {
            if (!State.ModelInfoIdFeatureFlagTypeMap.ContainsKey(modelInfoId))
                return FeatureFlagType.NotDefined;
            return State.ModelInfoIdFeatureFlagTypeMap[modelInfoId];
        }

        /// <summary>
        /// Runs the three bulk loads once per state lifetime, in the order product models, colour
        /// infos, control-station device infos. The flag is set only after all three finish, so an
        /// exception leaves it false and the next call starts again from the first load.
        /// </summary>
        public void InitializeModelInfoForEssentialAttributes()
        {
            if (!IsModelInfoInitialized)
            {
                InitializeAllModelInfosForProduct();
                InitializeColorInfo();
                InitializeControlStationDeviceInfo();
                IsModelInfoInitialized = true;
            }

        }

        #region DeviceClass support

        /// <summary>
        /// This method determines if there are any Models supporting deviceClass, for the current product.
        /// </summary>
        /// <param name="deviceClass">The device class to check for in Models.</param>
        /// <returns>True if there are any Models supporting the deviceClass, False otherwise.</returns>
        public bool IsDeviceClassSupported(DeviceClass deviceClass)
        {
            // Builds the set of supported classes once, from the DeviceClassType of each model's
            // control-station, enclosure and ceiling info where present, and keeps it until the
            // state is cleared.
            if (State.SupportedDeviceClasses == null)
            {
                // Passing several flags makes GetModelInfoList build and cache a merged list for
                // this exact combination of list types.
                ReadOnlyCollection<ModelInfo.ModelInfo> modelInfos = GetModelInfoList(ModelInfoListType.ControlStationDevices |
                                                                                      ModelInfoListType.Sensors |
                                                                                      ModelInfoListType.Equipment |
                                                                                      ModelInfoListType.PlugInPowerSupply);

                // Union and Distinct leave each device class once; the list is stored in
                // SupportedDeviceClasses and reused by later calls.
                State.SupportedDeviceClasses = modelInfos.Where<ModelInfo.ModelInfo>(p => (p.ControlStationDeviceInfo != null))
                                                         .Select<ModelInfo.ModelInfo, DeviceClass>(p => p.ControlStationDeviceInfo.DeviceClassType)
                                                         .Union(modelInfos.Where<ModelInfo.ModelInfo>(p => (p.EnclosureDeviceInfo != null))
                                                                          .Select<ModelInfo.ModelInfo, DeviceClass>(p => p.EnclosureDeviceInfo.DeviceClassType))
                                                         .Union(modelInfos.Where<ModelInfo.ModelInfo>(p => (p.CeilingDeviceInfo != null))
                                                                          .Select<ModelInfo.ModelInfo, DeviceClass>(p => p.CeilingDeviceInfo.DeviceClassType)).Distinct<DeviceClass>().ToList<DeviceClass>();
            }

            return State.SupportedDeviceClasses.Contains(deviceClass);
        }

        #endregion DeviceClass support

        #region ProductInfoModelInfoList Methods

        /// <summary>
        /// Wraps the entries of ModelInfoLists, which is read from the database on first access;
        /// each entry holds a list id and ProductInfoModelInfoList.Fetch as its loader.
        /// </summary>
        public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, ProductInfoModelInfoList> GetAllModelInfoLists()
        {
            return new ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, ProductInfoModelInfoList>(State.ModelInfoLists.Values);
        }

        /// <summary>
        /// Looks a list up by its id among the product's lists and returns null when the product
        /// has no list with that id.
        /// </summary>
        public ProductInfoModelInfoList GetModelInfoList(uint id)
        {
            if (State.ModelInfoLists.ContainsKey(id))
                return State.ModelInfoLists[id].Value;
            return null;
        }

        /// <summary>
        /// Returns the first product list whose list type equals the argument, reading Value on
        /// each entry in turn up to the match, or null when none matches.
        /// </summary>
        public ProductInfoModelInfoList GetModelInfoList(
          ProductInfoModelInfoListType modelInfoListType)
        {
            foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoList> modelInfoList in State.ModelInfoLists.Values)
            {
                if (modelInfoList.Value.ProductInfoModelInfoListType.Equals((object)modelInfoListType))
                    return modelInfoList.Value;
            }
            return null;
        }
        /// <summary>
        /// Returns the models of a list type from ModelInfoListForModelInfoListType. A combination
        /// of flags not yet cached is built by appending each member type's list in enum order and
        /// cached under the combined value. x &amp; (x - 1) is non-zero exactly when more than one
        /// bit is set: 6 &amp; 5 = 4 marks a combination, while 4 &amp; 3 = 0 marks a single flag.
        /// </summary>
        public ReadOnlyCollection<ModelInfo.ModelInfo> GetModelInfoList(ModelInfoListType modelInfoListTypes)
        {
            if (!State.ModelInfoListForModelInfoListType.ContainsKey(modelInfoListTypes) && ((int)modelInfoListTypes & (int)modelInfoListTypes - 1) != 0)
            {
                List<ModelInfo.ModelInfo> source = new List<ModelInfo.ModelInfo>();
                foreach (ModelInfoListType modelInfoListType in Enum.GetValues(typeof(ModelInfoListType)))
                {
                    // ModelInfoListType.None has no bits, so it never matches and adds nothing to
                    // the merged list.
                    if ((modelInfoListType & modelInfoListTypes) != ModelInfoListType.None)
                        source.AddRange((IEnumerable<ModelInfo.ModelInfo>)State.ModelInfoListForModelInfoListType[modelInfoListType]);
                }
                State.ModelInfoListForModelInfoListType.Add(modelInfoListTypes, source.AsReadOnly());
            }
            return State.ModelInfoListForModelInfoListType[modelInfoListTypes];
        }
        //LinQ Method
        public ushort? GetProductOverriddenHighEnd(LoadType loadType)
        {
            // Finds the override for the load type among the rows cached for the configured
            // product; FirstOrDefault on this struct yields an all-default value when no row
            // matches, which the comparison with a new instance turns into a null result.
            ProductInfo.LoadTypeDefaultValueData typeDefaultValueData = this.State.LoadTypeDefaultValueDatas.FirstOrDefault<ProductInfo.LoadTypeDefaultValueData>((Func<ProductInfo.LoadTypeDefaultValueData, bool>)(l => l.LoadType == loadType));
            return !typeDefaultValueData.Equals((object)new ProductInfo.LoadTypeDefaultValueData()) ? new ushort?(typeDefaultValueData.HighEnd) : new ushort?();
        }

        public ushort? GetProductOverriddenLowEnd(LoadType loadType)
        {
            // Same lookup as GetProductOverriddenHighEnd, returning the LowEnd of the matching
            // row, or null when the product has no override for the load type.
            ProductInfo.LoadTypeDefaultValueData typeDefaultValueData = this.State.LoadTypeDefaultValueDatas.FirstOrDefault<ProductInfo.LoadTypeDefaultValueData>((Func<ProductInfo.LoadTypeDefaultValueData, bool>)(l => l.LoadType == loadType));
            return !typeDefaultValueData.Equals((object)new ProductInfo.LoadTypeDefaultValueData()) ? new ushort?(typeDefaultValueData.LowEnd) : new ushort?();
        }

        /// <summary>
        /// Collects the ids of every category in the list of the given type; GetModelInfoList
        /// returns null when the product lacks that type, and the loop reads from that result
        /// directly, so callers check for the list first.
        /// </summary>
        public ReadOnlyCollection<uint> GetAllProductInfoModelInfoCategories(
          ProductInfoModelInfoListType listType)
        {
            List<uint> uintList = new List<uint>();
            foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoListCategory> infoListCategory in GetModelInfoList(listType).GetModelInfoListCategories())
                uintList.Add(infoListCategory.Value.Id);
            return uintList.AsReadOnly();
        }

        /// <summary>
        /// Returns the cached models of a category, or null for an unknown category id; the first
        /// call builds the whole category-to-models map.
        /// </summary>
        public ReadOnlyCollection<ModelInfo.ModelInfo> GetProductInfoModelInfoList(uint categoryId)
        {
            if (State.ModelInfoListForProductInfoModelInfoListCategory.ContainsKey(categoryId))
                return State.ModelInfoListForProductInfoModelInfoListCategory[categoryId];
            return null;
        }
        
        //LinQ Method
        public ReadOnlyCollection<ModelInfo.ModelInfo> GetFilteredModelsForCurrentProductMode(
          uint categoryId,
          uint productMode)
        {
            // Stores the mode on the state before ExcludedModelsForCurrentProductMode is read,
            // because that list is loaded with this value. Once loaded the exclusions are not
            // refreshed, so a later call with another mode keeps the first mode's exclusions until
            // the state is cleared.
            State.ProductMode = productMode;
            // The category id must be known: for an unknown id GetProductInfoModelInfoList returns
            // null and ToList throws ArgumentNullException.
            List<ModelInfo.ModelInfo> modelInfoList = GetProductInfoModelInfoList(categoryId).ToList<ModelInfo.ModelInfo>();
            //If there are Models associated for the selected ProductInfoModelInfoList.
            if (modelInfoList.Count > 0)
            {
                // Removes models not allowed for the user's channel and models excluded for the
                // mode; working on the ToList copy leaves the cached collection unchanged.
                modelInfoList.RemoveAll((Predicate<ModelInfo.ModelInfo>)(modelinfo =>
               !modelinfo.IsModelInfoAllowedForUserChannel() || State.ExcludedModelsForCurrentProductMode.Contains(modelinfo.Id)));
            }
            return modelInfoList.AsReadOnly();
        }

        /// <summary>
        /// Gathers the distinct colour groups of every control-station model whose faceplate system
        /// is the given one, in the order they are first met.
        /// </summary>
        public List<ColorGroupInfo> GetColorGroupsForFaceplateSystem(
          FaceplateSystemInfo faceplateSystemInfo)
        {
            List<ColorGroupInfo> colorGroupList = new List<ColorGroupInfo>();
            foreach (ModelInfo.ModelInfo modelInfo in GetModelInfoList(ModelInfoListType.ControlStationDevices))
                AddColorGroupForModelInfo(colorGroupList, modelInfo, faceplateSystemInfo);
            return colorGroupList;
        }

        /// <summary>
        /// Adds a model's colour groups when its faceplate system is the requested one; Euro
        /// systems take their groups from the faceplate system, all others from the model's own
        /// control-station info. The Contains test keeps each group once, in first-seen order.
        /// </summary>
        private static void AddColorGroupForModelInfo(
          List<ColorGroupInfo> colorGroupList,
          ModelInfo.ModelInfo modelInfo,
          FaceplateSystemInfo faceplateSystemInfo)
        {
            // ControlStationDeviceInfo is read without a null check, so every model passed in
            // needs one; the control-station list used by GetColorGroupsForFaceplateSystem is the
            // expected source.
            if (modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo !=
                faceplateSystemInfo)
                return;
            if (faceplateSystemInfo.FaceplateSystem == FaceplateSystem.Euro)
            {
                foreach (ColorGroupInfo availableColorGroup in modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.AvailableColorGroups)
                {
                    if (!colorGroupList.Contains(availableColorGroup))
                        colorGroupList.Add(availableColorGroup);
                }
            }
            else
            {
                foreach (ColorGroupInfo availableColorGroup in modelInfo.ControlStationDeviceInfo.AvailableColorGroups)
                {
                    if (!colorGroupList.Contains(availableColorGroup))
                        colorGroupList.Add(availableColorGroup);
                }
            }
        }

        /// <summary>
        /// Copies the cached power-supply-panel models into a new list that the caller may change
        /// without touching the cache.
        /// </summary>
        public List<ModelInfo.ModelInfo> GetPowerSupplyPanels()
        {
            List<ModelInfo.ModelInfo> powerSupplyPanels = new List<ModelInfo.ModelInfo>();
            foreach (ModelInfo.ModelInfo modelInfo in GetModelInfoList(ModelInfoListType.PowerSupplyPanel))
            {
                powerSupplyPanels.Add(modelInfo);
            }
            return powerSupplyPanels;
        }
        #endregion
        #region SystemType Methods
        //LinQ Method
        public ReadOnlyCollection<SystemTypes> GetSystemTypes(
          ModelInfoListType modelInfoListTypes)
        {
            // ORs the SystemTypes flags of every model in the list types whose first family
            // category has a real family, then splits the union into single flags. Example: models
            // with A|B and B|C give A|B|C and the list [A, B, C] in enum order. An empty union
            // yields a one-item list holding None; results are cached per list-type value.
            if (!State.SystemTypesForModelInfoListType.ContainsKey(modelInfoListTypes))
            {
                SystemTypes allSystemTypes = SystemTypes.None;
                // Only the first FamilyCategoryInfo is checked against FamilyType.Unknown; a model
                // with no categories is skipped before that index is read.
                Array.ForEach<SystemTypes>((((IEnumerable<ModelInfo.ModelInfo>)GetModelInfoList(modelInfoListTypes)).Where<ModelInfo.ModelInfo>((Func<ModelInfo.ModelInfo, bool>)(modelInfo => modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyType != FamilyType.Unknown)).Select<ModelInfo.ModelInfo, SystemTypes>((Func<ModelInfo.ModelInfo, SystemTypes>)(modelInfo => modelInfo.SystemTypes))).ToArray<SystemTypes>(), (Action<SystemTypes>)(systemType => allSystemTypes |= systemType));
                List<SystemTypes> listFromBitwiseEnumValue = ProductInfo.CreateListFromBitwiseEnumValue<SystemTypes>(allSystemTypes);
                if (listFromBitwiseEnumValue.Count == 0)
                    listFromBitwiseEnumValue.Add(SystemTypes.None);
                State.SystemTypesForModelInfoListType.Add(modelInfoListTypes, listFromBitwiseEnumValue.AsReadOnly());
            }
            return State.SystemTypesForModelInfoListType[modelInfoListTypes];
        }
        //LinQ method

        public ReadOnlyCollection<DeviceStyles> GetDeviceStyles(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes)
        {
            // Same approach for device styles: ORs the DeviceStyles of control-station models
            // sharing at least one bit with systemTypes, splits the result into single flags and
            // caches it per list type and system type pair. An empty result becomes [None].
            if (!State.DeviceStylesForModelInfoListTypeAndSystemTypes.ContainsKey(modelInfoListTypes, systemTypes))
            {
                DeviceStyles allDeviceStyles = DeviceStyles.None;
                Array.ForEach<DeviceStyles>((((IEnumerable<ModelInfo.ModelInfo>)GetModelInfoList(modelInfoListTypes)).Where<ModelInfo.ModelInfo>((Func<ModelInfo.ModelInfo, bool>)(modelInfo => modelInfo.ControlStationDeviceInfo != null && (modelInfo.SystemTypes & systemTypes) != SystemTypes.None)).Select<ModelInfo.ModelInfo, DeviceStyles>((Func<ModelInfo.ModelInfo, DeviceStyles>)(modelInfo => modelInfo.ControlStationDeviceInfo.DeviceStyles))).ToArray<DeviceStyles>(), (Action<DeviceStyles>)(deviceStyle => allDeviceStyles |= deviceStyle));
                List<DeviceStyles> listFromBitwiseEnumValue = ProductInfo.CreateListFromBitwiseEnumValue<DeviceStyles>(allDeviceStyles);
                if (listFromBitwiseEnumValue.Count == 0)
                    listFromBitwiseEnumValue.Add(DeviceStyles.None);
                State.DeviceStylesForModelInfoListTypeAndSystemTypes.Add(modelInfoListTypes, systemTypes, listFromBitwiseEnumValue.AsReadOnly());
            }
            return State.DeviceStylesForModelInfoListTypeAndSystemTypes[modelInfoListTypes, systemTypes];
        }
        //LinQ method
        public ReadOnlyCollection<FamilyType> GetFamilies(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          DeviceStyles deviceStyles)
        {
            // DeviceStyles.None means no style filter, so the two-argument overload answers
            // instead, from its own cache.
            if (deviceStyles == DeviceStyles.None)
                return this.GetFamilies(modelInfoListTypes, systemTypes);
            if (!this.State.FamilyTypesForModelInfoListTypeSystemTypesAndDeviceStyles.ContainsKey(modelInfoListTypes, systemTypes, deviceStyles))
            {
                // Families come from control-station models matching both the system bits and the
                // style bits, whatever list types were passed; None families are dropped and each
                // family appears once.
                List<FamilyType> list = ((IEnumerable<ModelInfo.ModelInfo>)this.GetModelInfoList(ModelInfoListType.ControlStationDevices)).Where<ModelInfo.ModelInfo>((Func<ModelInfo.ModelInfo, bool>)(modelInfo => modelInfo.ControlStationDeviceInfo != null && (modelInfo.SystemTypes & systemTypes) != SystemTypes.None && (modelInfo.ControlStationDeviceInfo.DeviceStyles & deviceStyles) != DeviceStyles.None)).SelectMany<ModelInfo.ModelInfo, FamilyCategoryInfo>((Func<ModelInfo.ModelInfo, IEnumerable<FamilyCategoryInfo>>)(modelInfo => (IEnumerable<FamilyCategoryInfo>)modelInfo.FamilyCategoryInfoList)).Where<FamilyCategoryInfo>((Func<FamilyCategoryInfo, bool>)(familyCategoryInfo => familyCategoryInfo.FamilyType != FamilyType.Unknown)).Select<FamilyCategoryInfo, FamilyType>((Func<FamilyCategoryInfo, FamilyType>)(familyCategoryInfo => familyCategoryInfo.FamilyType)).Distinct<FamilyType>().ToList<FamilyType>();
                // When more than one list-type bit is set, the families found by the two-argument
                // overload, which leaves control stations out, are appended unless already
                // present.
                if (ProductInfo.AreMulitpleModelInfoListTypesSpecified(modelInfoListTypes))
                    list.AddRange((IEnumerable<FamilyType>)((IEnumerable<FamilyType>)this.GetFamilies(modelInfoListTypes, systemTypes)).Except<FamilyType>((IEnumerable<FamilyType>)list));
                this.State.FamilyTypesForModelInfoListTypeSystemTypesAndDeviceStyles.Add(modelInfoListTypes, systemTypes, deviceStyles, list.AsReadOnly());
            }
            return this.State.FamilyTypesForModelInfoListTypeSystemTypesAndDeviceStyles[modelInfoListTypes, systemTypes, deviceStyles];
        }

        //LinQ method

        public ReadOnlyCollection<FamilyType> GetFamilies(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes)
        {
            if (!this.State.FamilyTypesForModelInfoListTypeAndSystemTypes.ContainsKey(modelInfoListTypes, systemTypes))
            {
                // Takes families of enclosure or sensor models in the given list types with the
                // control-station bit removed, keeping models that share a system bit and are not
                // obsolete; None families are dropped and each family appears once.
                List<FamilyType> list = ((IEnumerable<ModelInfo.ModelInfo>)this.GetModelInfoList(ProductInfo.ClearControlStationFromModelInfoListType(modelInfoListTypes))).Where<ModelInfo.ModelInfo>((Func<ModelInfo.ModelInfo, bool>)(modelInfo =>
               {
                   // Models with no enclosure, no sensor group and an empty sensor list are
                   // rejected before the system and obsolete tests.
                   if (modelInfo.EnclosureInfo == null && modelInfo.SensorGroupInfo == null && modelInfo.SensorInfoList.Count <= 0)
                       return false;
                   return (modelInfo.SystemTypes & systemTypes) != SystemTypes.None && !modelInfo.IsObsolete;
               })).SelectMany<ModelInfo.ModelInfo, FamilyCategoryInfo>((Func<ModelInfo.ModelInfo, IEnumerable<FamilyCategoryInfo>>)(modelInfo => (IEnumerable<FamilyCategoryInfo>)modelInfo.FamilyCategoryInfoList)).Where<FamilyCategoryInfo>((Func<FamilyCategoryInfo, bool>)(familyCategoryInfo => familyCategoryInfo.FamilyType != FamilyType.Unknown)).Select<FamilyCategoryInfo, FamilyType>((Func<FamilyCategoryInfo, FamilyType>)(familyCategoryInfo => familyCategoryInfo.FamilyType)).Distinct<FamilyType>().ToList<FamilyType>();
                this.State.FamilyTypesForModelInfoListTypeAndSystemTypes.Add(modelInfoListTypes, systemTypes, list.AsReadOnly());
            }
            return this.State.FamilyTypesForModelInfoListTypeAndSystemTypes[modelInfoListTypes, systemTypes];
        }

        //LinQ method

        public ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          DeviceStyles deviceStyles,
          FamilyType familyType)
        {
            // Wraps the single family in a list and hands it to the collection overload, so
            // single-family and collection calls share cache entries.
            return this.GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, deviceStyles, (ICollection<FamilyType>)new List<FamilyType>()
      {
        familyType
      });
        }
        public ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          DeviceStyles deviceStyles,
          params FamilyType[] familyTypes)
        {
            // Copies the params array into a list for the collection overload; an empty array
            // matches no model, since the family intersection is then always empty.
            return this.GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, deviceStyles, (ICollection<FamilyType>)new List<FamilyType>((IEnumerable<FamilyType>)familyTypes));
        }

        //LinQ method

        public ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          DeviceStyles deviceStyles,
          ICollection<FamilyType> familyTypes)
        {
            // Without a style filter the request goes to the overload that takes no deviceStyles.
            if (deviceStyles == DeviceStyles.None)
                return GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, familyTypes);
            // Builds an order-independent key from the family set, so {B, A} and {A, B} share one
            // cache slot.
            string key = CreateKey<FamilyType>(familyTypes);
            if (!State.FamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType
              .ContainsKey(modelInfoListTypes, systemTypes, deviceStyles, key))
            {
                // Control-station models that match the system bits, the style bits and at least
                // one requested family; this stays a lazy query, so it is re-run each time it is
                // enumerated below.
                IEnumerable<ModelInfo.ModelInfo> modelInfos = GetModelInfoList(ModelInfoListType.ControlStationDevices)
                  .Where<ModelInfo.ModelInfo>((Func<ModelInfo.ModelInfo, bool>)(modelInfo =>
                modelInfo.ControlStationDeviceInfo != null &&
                (modelInfo.SystemTypes & systemTypes) != SystemTypes.None &&
                (modelInfo.ControlStationDeviceInfo.DeviceStyles & deviceStyles) != DeviceStyles.None &&
                (modelInfo.FamilyCategoryInfoList.Select<FamilyCategoryInfo, FamilyType>(
                (Func<FamilyCategoryInfo, FamilyType>)(familyCategoryInfo => familyCategoryInfo.FamilyType)).Intersect<FamilyType>((IEnumerable<FamilyType>)familyTypes).Count<FamilyType>() != 0)));
                // Takes every category of each matching model, including categories whose family
                // was not requested, with duplicates removed.
                List<FamilyCategoryInfo> list = modelInfos.SelectMany<ModelInfo.ModelInfo, FamilyCategoryInfo>((Func<ModelInfo.ModelInfo, IEnumerable<FamilyCategoryInfo>>)
                  (modelInfo => (IEnumerable<FamilyCategoryInfo>)modelInfo.FamilyCategoryInfoList)).Distinct<FamilyCategoryInfo>().ToList<FamilyCategoryInfo>();
                // Each category's filtered models become those of its models that passed the
                // filter; the same FamilyCategoryInfo object can sit in other cache entries, and
                // its filtered set reflects the most recent call that set it.
                list.ForEach((Action<FamilyCategoryInfo>)(familyCategoryInfo =>
                {
                    familyCategoryInfo.SetFilteredModelInfos(familyCategoryInfo.AllModelInfos.Intersect<ModelInfo.ModelInfo>((IEnumerable<ModelInfo.ModelInfo>)modelInfos));
                }));
                // For a multi-type request the style-less results for the same families are
                // appended, without removing categories already in the list.
                if (ProductInfo.AreMulitpleModelInfoListTypesSpecified(modelInfoListTypes))
                    list.AddRange((IEnumerable<FamilyCategoryInfo>)GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, familyTypes));
                State.FamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType.Add(modelInfoListTypes, systemTypes, deviceStyles, key, list.AsReadOnly());
            }
            return State.FamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType[modelInfoListTypes, systemTypes, deviceStyles, key];
        }
        public ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          FamilyType familyType)
        {
            // Single-family form of the style-less overload; it builds a one-item list so the
            // cache key is the same as for a collection holding that family.
            return this.GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, (ICollection<FamilyType>)new List<FamilyType>()
      {
        familyType
      });
        }

        //LinQ Method
        public ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          params FamilyType[] familyTypes)
        {
            // Copies the params array into a list for the collection overload.
            return this.GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, (ICollection<FamilyType>)new List<FamilyType>((IEnumerable<FamilyType>)familyTypes));
        }


        //LinQ Method
        public ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          ICollection<FamilyType> familyTypes)
        {
            // Cached per list type, system type and family key; the models come only from
            // enclosure or sensor models, because the control-station bit is cleared first.
            string key = CreateKey<FamilyType>(familyTypes);
            if (!State.FamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType.ContainsKey(modelInfoListTypes, systemTypes, key))
            {
                // A sensor group counts here only when it has members, whereas the style-less
                // GetFamilies accepts any non-null sensor group.
                IEnumerable<ModelInfo.ModelInfo> modelInfos =
                  GetModelInfoList(ProductInfo.ClearControlStationFromModelInfoListType(modelInfoListTypes))
                  .Where<ModelInfo.ModelInfo>((Func<ModelInfo.ModelInfo, bool>)(modelInfo =>
                    ((modelInfo.EnclosureInfo != null) ||
                     (modelInfo.SensorInfoList.Count != 0) ||
                     (modelInfo.SensorGroupInfo != null && modelInfo.SensorGroupInfo.SensorGroupMemberInfos.Count != 0))
                    && ((modelInfo.SystemTypes & systemTypes) != SystemTypes.None &&
                      (modelInfo.FamilyCategoryInfoList.Select<FamilyCategoryInfo, FamilyType>(
                      (Func<FamilyCategoryInfo, FamilyType>)(familyCategoryInfo => familyCategoryInfo.FamilyType)).Intersect<FamilyType>((IEnumerable<FamilyType>)
                      familyTypes).Count<FamilyType>() != 0))));
                // SetFilteredModelInfos runs before Distinct, so a category shared by several
                // models is set more than once, each time with the same result.
                List<FamilyCategoryInfo> list = modelInfos.SelectMany<ModelInfo.ModelInfo, FamilyCategoryInfo>((Func<ModelInfo.ModelInfo, IEnumerable<FamilyCategoryInfo>>)(modelInfo => (IEnumerable<FamilyCategoryInfo>)modelInfo.FamilyCategoryInfoList)).ToList<FamilyCategoryInfo>();
                list.ForEach((Action<FamilyCategoryInfo>)(familyCategoryInfo =>
                {
                    familyCategoryInfo.SetFilteredModelInfos(familyCategoryInfo.AllModelInfos.Intersect<ModelInfo.ModelInfo>(modelInfos));
                }));
                list = new List<FamilyCategoryInfo>(list.Distinct<FamilyCategoryInfo>());
                State.FamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType.Add(modelInfoListTypes, systemTypes, key, list.AsReadOnly());
            }
            return State.FamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType[modelInfoListTypes, systemTypes, key];
        }
        #endregion

        /// <summary>
        /// Builds display name and load type pairs for general load selection, sorted by
        /// AlphaNumericStringComparer. A type is kept if it passes its feature-flag check, is not a
        /// shade or HVAC load, is not a receptacle load when the product supports receptacle
        /// devices with load, and then is demo, or valid for the channel under location override,
        /// or offered at the location and valid for the channel.
        /// </summary>
        public IList<KeyValuePair<string, LoadType>> GetLoadTypesWithDisplayString(
          LocationCountryInfo locationCountryInfo,
          bool isDemo,
          bool isLocationOverrideEnabled)
        {
            SortedList<string, LoadType> sortedList = new SortedList<string, LoadType>((IComparer<string>)new AlphaNumericStringComparer());
            IEnumerable<LoadType> forCurrentLocation = GetLoadTypesForCurrentLocation(locationCountryInfo);
            foreach (LoadType loadType in LoadTypes)
            {
                // By this grouping isDemo bypasses only the channel and location tests, not the
                // flag, shade, HVAC and receptacle tests before them.
                if (IsLoadTypeValidForLocation(loadType, locationCountryInfo, isLocationOverrideEnabled) && !(loadType.IsShadeLoadType()) && !(loadType.IsHvac()) && (!(GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported()) || !(loadType.IsReceptacleLoad())) && (isDemo || (isLocationOverrideEnabled && loadType.IsValidWithCurrentChannel() || forCurrentLocation.Contains<LoadType>(loadType) && loadType.IsValidWithCurrentChannel())))
                    sortedList.Add(loadType.GetDisplayName(locationCountryInfo.IsDomesticLocation), loadType);
            }
            return (IList<KeyValuePair<string, LoadType>>)sortedList.ToList<KeyValuePair<string, LoadType>>();
        }

        /// <summary>
        /// Intensity variant: same location and channel tests, but the type filter is
        /// IsLoadTypeSupportedOnEditFixture for the configured product instead of the shade, HVAC
        /// and receptacle exclusions.
        /// </summary>
        public IList<KeyValuePair<string, LoadType>> GetIntensityLoadTypesWithDisplayString(
          LocationCountryInfo locationCountryInfo,
          bool isDemo,
          bool isLocationOverrideEnabled)
        {
            SortedList<string, LoadType> sortedList = new SortedList<string, LoadType>((IComparer<string>)new AlphaNumericStringComparer());
            IEnumerable<LoadType> forCurrentLocation = GetLoadTypesForCurrentLocation(locationCountryInfo);
            foreach (LoadType loadType in LoadTypes)
            {
                if (IsLoadTypeValidForLocation(loadType, locationCountryInfo, isLocationOverrideEnabled) && loadType.IsLoadTypeSupportedOnEditFixture(GulliverConfiguration.Instance.ProductType) && (isDemo || (isLocationOverrideEnabled && loadType.IsValidWithCurrentChannel() || forCurrentLocation.Contains<LoadType>(loadType) && loadType.IsValidWithCurrentChannel())))
                    sortedList.Add(loadType.GetDisplayName(locationCountryInfo.IsDomesticLocation), loadType);
            }
            return (IList<KeyValuePair<string, LoadType>>)sortedList.ToList<KeyValuePair<string, LoadType>>();
        }

        /// <summary>
        /// Colour-temperature variant: keeps only colour-temperature loads and does not apply the
        /// IsLoadTypeValidForLocation flag check used by the two methods above.
        /// </summary>
        public IList<KeyValuePair<string, LoadType>> GetColorLoadTypesWithDisplayString(
          LocationCountryInfo locationCountryInfo,
          bool isDemo,
          bool isLocationOverrideEnabled)
        {
            SortedList<string, LoadType> sortedList = new SortedList<string, LoadType>((IComparer<string>)new AlphaNumericStringComparer());
            IEnumerable<LoadType> forCurrentLocation = this.GetLoadTypesForCurrentLocation(locationCountryInfo);
            foreach (LoadType loadType in this.LoadTypes)
            {
                if (loadType.IsColorTempLoad() && (isDemo || (isLocationOverrideEnabled && loadType.IsValidWithCurrentChannel() || forCurrentLocation.Contains<LoadType>(loadType) && loadType.IsValidWithCurrentChannel())))
                    sortedList.Add(loadType.GetDisplayName(locationCountryInfo.IsDomesticLocation), loadType);
            }
            // Copying pair by pair gives the same ordered result that ToList gives in the sibling
            // methods.
            List<KeyValuePair<string, LoadType>> list = new List<KeyValuePair<string, LoadType>>();
            foreach (KeyValuePair<string, LoadType> keyValuePair in sortedList)
                list.Add(keyValuePair);
            return (IList<KeyValuePair<string, LoadType>>)list;
        }

        #region GroupedFamilyCategoryInfos
        //LinQ methods

        public Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          DeviceStyles deviceStyles,
          FamilyType familyType)
        {
            // Single-family form; forwards to the collection overload so both share one cache
            // entry.
            return this.GetGroupedFamilyCategoryInfos(modelInfoListTypes, systemTypes, deviceStyles, (ICollection<FamilyType>)new List<FamilyType>()
      {
        familyType
      });
        }

        public Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          DeviceStyles deviceStyles,
          params FamilyType[] familyTypes)
        {
            // Copies the params array into a list for the collection overload.
            return this.GetGroupedFamilyCategoryInfos(modelInfoListTypes, systemTypes, deviceStyles, (ICollection<FamilyType>)new List<FamilyType>((IEnumerable<FamilyType>)familyTypes));
        }

        /// <summary>
        /// Groups the results of the matching GetFamilyCategoryInfos overload by FamilyGroupType,
        /// keeping each group's category order, and caches the dictionary under list type, system
        /// type, device style and sorted family key. DeviceStyles.None forwards to the overload
        /// without styles.
        /// </summary>
        public Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          DeviceStyles deviceStyles,
          ICollection<FamilyType> familyTypes)
        {
            if (deviceStyles == DeviceStyles.None)
                return this.GetGroupedFamilyCategoryInfos(modelInfoListTypes, systemTypes, familyTypes);
            string key = ProductInfo.CreateKey<FamilyType>(familyTypes);
            if (!this.State.FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes.ContainsKey(modelInfoListTypes, systemTypes, deviceStyles, key))
            {
                Dictionary<FamilyGroupType, List<FamilyCategoryInfo>> source = new Dictionary<FamilyGroupType, List<FamilyCategoryInfo>>();
                foreach (FamilyCategoryInfo familyCategoryInfo in this.GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, deviceStyles, familyTypes))
                {
                    if (!source.ContainsKey(familyCategoryInfo.FamilyGroupType))
                        source.Add(familyCategoryInfo.FamilyGroupType, new List<FamilyCategoryInfo>());
                    source[familyCategoryInfo.FamilyGroupType].Add(familyCategoryInfo);
                }
                Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> dictionary = new Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>();
                foreach (FamilyGroupType key1 in source.Keys)
                    dictionary.Add(key1, source[key1].AsReadOnly());
                // The cached Dictionary is the same object returned to every caller, so a caller
                // that adds or removes groups changes later results.
                this.State.FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes.Add(modelInfoListTypes, systemTypes, deviceStyles, key, dictionary);
            }
            return this.State.FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes[modelInfoListTypes, systemTypes, deviceStyles, key];
        }

        public Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          FamilyType familyType)
        {
            // Single-family form of the style-less grouped lookup.
            return this.GetGroupedFamilyCategoryInfos(modelInfoListTypes, systemTypes, (ICollection<FamilyType>)new List<FamilyType>()
      {
        familyType
      });
        }

        public Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          params FamilyType[] familyTypes)
        {
            // Copies the params array into a list for the collection overload.
            return this.GetGroupedFamilyCategoryInfos(modelInfoListTypes, systemTypes, (ICollection<FamilyType>)new List<FamilyType>((IEnumerable<FamilyType>)familyTypes));
        }

        /// <summary>
        /// Same grouping over the style-less GetFamilyCategoryInfos, cached under list type, system
        /// type and sorted family key.
        /// </summary>
        public Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(
          ModelInfoListType modelInfoListTypes,
          SystemTypes systemTypes,
          ICollection<FamilyType> familyTypes)
        {
            string key = ProductInfo.CreateKey<FamilyType>(familyTypes);
            if (!this.State.FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes.ContainsKey(modelInfoListTypes, systemTypes, key))
            {
                Dictionary<FamilyGroupType, List<FamilyCategoryInfo>> source = new Dictionary<FamilyGroupType, List<FamilyCategoryInfo>>();
                foreach (FamilyCategoryInfo familyCategoryInfo in this.GetFamilyCategoryInfos(modelInfoListTypes, systemTypes, familyTypes))
                {
                    if (!source.ContainsKey(familyCategoryInfo.FamilyGroupType))
                        source.Add(familyCategoryInfo.FamilyGroupType, new List<FamilyCategoryInfo>());
                    source[familyCategoryInfo.FamilyGroupType].Add(familyCategoryInfo);
                }
                Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> dictionary = new Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>();
                foreach (FamilyGroupType key1 in source.Keys)
                    dictionary.Add(key1, source[key1].AsReadOnly());
                this.State.FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes.Add(modelInfoListTypes, systemTypes, key, dictionary);
            }
            return this.State.FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes[modelInfoListTypes, systemTypes, key];
        }
        #endregion
        // Change Variale Setting, t change the behaviour across the application tab.
        public ProductType ChangeProductType(ProductType newProductType)
        {
            // Clears every cache first, which also discards the state object, so the State read
            // below creates a new InternalState before newProductType is set on it.
            this.ClearCachedData();
            // This value comes from the freshly created state, which was stamped from the
            // configuration, so it is the configured product type rather than the state's product
            // before the call.
            ProductType productType = this.State.ProductType;
            // Setting ProductType on the fresh state makes ModelInfoLists, which queries with this
            // value, load the new product's lists.
            this.State.ProductType = newProductType;
            // Drops the model list map so its getter reloads for the new product; on a
            // just-created state it is already null.
            this.State.ModelInfoLists = (Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoList>>)null;
            // Bulk-loads models, colours and control-station data again, since ClearCachedData
            // reset the initialised flag.
            this.InitializeModelInfoForEssentialAttributes();
            return productType;
        }

        /// <summary>
        /// Drops the state so the next State access builds a new one; the two shade lists held in
        /// fields of ProductInfo are not affected.
        /// </summary>
        public void ResetInstance()
        {
            state = null;
        }

        /// <summary>
        /// Clears the caches of the current state if one exists, the model-initialised flag,
        /// per-shade-type details and both shade lists, and then discards the state object.
        /// </summary>
        public void ClearCachedData()
        {
            if (this.state != null)
                State.ClearCachedData();
            IsModelInfoInitialized = false;
            // Reads AllShadeTypes through State; the per-product shade list is not among the
            // caches cleared above, so it is normally still held, and if no state existed the
            // getter creates one that ResetInstance then discards.
            ClearShadeTypeInfoCachedData();
            groupedComboBoxItemCollection = null;
            allShadeTypesWithShadeGroupCollection = null;
            ResetInstance();
        }

        /// <summary>
        /// Returns the display info for a faceplate system group under the state's product, read
        /// once per product and group and kept in a two-level map. When the procedure returns no
        /// row the result is null and nothing is cached, so the query repeats on the next call.
        /// </summary>
        public FaceplateSystemGroupDisplayInfo GetDisplayInfoForFaceplateSystemGroupInfo(
          FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            FaceplateSystemGroupDisplayInfo groupDisplayInfo = (FaceplateSystemGroupDisplayInfo)null;
            if (this.State.DisplayInfoCache.ContainsKey(this.ProductType) && this.State.DisplayInfoCache[this.ProductType].ContainsKey(faceplateSystemGroupInfo))
            {
                groupDisplayInfo = this.State.DisplayInfoCache[this.ProductType][faceplateSystemGroupInfo];
            }
            else
            {
                using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_FpSysGrpDispInfoByFpSysGrp", true))
                {
                    dbProvider.Add("@ProductInfoID", (uint)this.ProductType);
                    dbProvider.Add("@FaceplateSystemGroupInfoID", faceplateSystemGroupInfo.Id);
                    IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                    // Only the first row is read; any further rows are ignored.
                    if (belridorDataReader.Read())
                    {
                        groupDisplayInfo = FaceplateSystemGroupDisplayInfo.CreateNew(belridorDataReader);
                        if (this.State.DisplayInfoCache.ContainsKey(this.ProductType))
                            this.State.DisplayInfoCache[this.ProductType].Add(faceplateSystemGroupInfo, groupDisplayInfo);
                        else
                            this.State.DisplayInfoCache.Add(this.ProductType, (IDictionary<FaceplateSystemGroupInfo, FaceplateSystemGroupDisplayInfo>)new Dictionary<FaceplateSystemGroupInfo, FaceplateSystemGroupDisplayInfo>()
                {
                  {
                    faceplateSystemGroupInfo,
                    groupDisplayInfo
                  }
                });
                    }
                }
            }
            return groupDisplayInfo;
        }
        //LinQ method

        public bool IsLoadTypeValidForLocation(
          LoadType loadType,
          LocationCountryInfo locationCountryInfo,
          bool isLocationOverrideEnabled = false)
        {
            (IEnumerable<FeatureFlagType> featureFlags, bool result) = GetLoadTypeFeatureFlags(loadType, locationCountryInfo);

            // requireAll true means every flag must be on, otherwise one is enough. With no flags
            // All gives true and Any gives false, so a load type without flags passes only in the
            // requireAll case.
            return result ? featureFlags.All(flag => IsEnabled(flag, locationCountryInfo, isLocationOverrideEnabled))
                : featureFlags.Any(flag => IsEnabled(flag, locationCountryInfo, isLocationOverrideEnabled));
        }

        /// <summary>
        /// Picks the flags a load type depends on and whether all are needed. SystemInputKO needs
        /// its own flag and, when ProductType.IsQuantumOrStandAloneQS() is true, also
        /// StandAloneQSSupport with all required; SystemInputTA needs its region flag or
        /// InternationalLocalizedLoadTypeSupport; SystemInput0_10V needs the third-party shade flag
        /// for its region; every other type uses its own GetFeatureFlagTypes.
        /// </summary>
        private (IEnumerable<FeatureFlagType>, bool) GetLoadTypeFeatureFlags(LoadType loadType, LocationCountryInfo locationCountryInfo)
        {
            bool requireAll = false;
            IEnumerable<FeatureFlagType> requiredFlags;
            switch (loadType)
            {
                case LoadType.SystemInputKO:
                    requiredFlags = new FeatureFlagType[1] { FeatureFlagType.SystemsInputAPIVCKOSupport };
                    if (ProductType.IsQuantumOrStandAloneQS())
                    {
                        requireAll = true;
                        requiredFlags = requiredFlags.Append(FeatureFlagType.StandAloneQSSupport);
                    }
                    break;
                case LoadType.SystemInputTA:
                    {
                        // The region is decided by GetFeatureFlagByLocationRegion: countries
                        // listed in that override filter get the international flag, all others
                        // the domestic one.
                        FeatureFlagType countryApplicableFeatureFlagType = GetFeatureFlagByLocationRegion(locationCountryInfo,
                          domesticFlag: FeatureFlagType.LocalizedLoadTypeSupportForSystemInputTABatten,
                          internationalFlag: FeatureFlagType.LocalizedLoadTypeSupportForSystemInputTACove);
                        requiredFlags =  new FeatureFlagType[2]
                        { countryApplicableFeatureFlagType, FeatureFlagType.InternationalLocalizedLoadTypeSupport };
                        break;
                    }
                case LoadType.SystemInput0_10V:
                    requiredFlags = new FeatureFlagType[1] { GetFeatureFlagByLocationRegion(locationCountryInfo, FeatureFlagType.ThirdPartyShadesSupport, FeatureFlagType.ThirdPartShadeSupportIntl) };
                    break;
                default:
                    requiredFlags = loadType.GetFeatureFlagTypes().ToList();
                    break;
            }
            requiredFlags ??= new List<FeatureFlagType>();
            return (requiredFlags, requireAll);
        }

        /// <summary>
        /// Under location override a flag counts if enabled for any location, except
        /// InternationalLocalizedLoadTypeSupport, which is always judged for the given location;
        /// without override every flag is judged for the given location.
        /// </summary>
        private static bool IsEnabled(FeatureFlagType featureFlagType, LocationCountryInfo locationCountryInfo, bool isLocationOverrideEnabled)
        {
            bool isPerLocationFeature = featureFlagType == FeatureFlagType.InternationalLocalizedLoadTypeSupport;

            return !isLocationOverrideEnabled || isPerLocationFeature ? locationCountryInfo.IsFeatureFlagEnabledForLocation(featureFlagType) : LocationCountryInfo.IsFeatureFlagEnabledForAnyLocation(featureFlagType);
        }

        /// <summary>
        /// Chooses internationalFlag when the country's id appears in the country map of override
        /// filter 93 and domesticFlag otherwise; OverrideFilterInfo.Fetch is called on every call.
        /// </summary>
        private static FeatureFlagType GetFeatureFlagByLocationRegion(LocationCountryInfo locationCountryInfo, FeatureFlagType domesticFlag, FeatureFlagType internationalFlag)
        {
            return OverrideFilterInfo.Fetch(93u).CountryOverrideFlagMap.Exists(map => map.LocationCountryInfoId == locationCountryInfo.Id) ? internationalFlag : domesticFlag;
        }

        /// <summary>
        /// Sorts the values and joins their string forms with commas, so the key ignores input
        /// order: {C, A} gives "A,C". Duplicates are kept, so {A, A} and {A} produce different
        /// keys.
        /// </summary>
        private static string CreateKey<T>(ICollection<T> enumValues)
        {
            List<T> list = enumValues.OrderBy<T, T>((Func<T, T>)(value => value)).ToList<T>();
            StringBuilder stringBuilder = new StringBuilder();
            bool flag = true;
            foreach (T obj in list)
            {
                if (!flag)
                    stringBuilder.Append(",");
                stringBuilder.Append((object)obj);
                flag = false;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// True when more than one bit is set, because x &amp; (x - 1) clears the lowest set bit: 5
        /// &amp; 4 = 4 counts as several, 8 &amp; 7 = 0 as one, and 0 also counts as not several.
        /// </summary>
        private static bool AreMulitpleModelInfoListTypesSpecified(
          ModelInfoListType modelInfoListTypes)
        {
            return ((int)modelInfoListTypes & (int)modelInfoListTypes - 1) != 0;
        }

        /// <summary>
        /// Removes only the ControlStationDevices bit and keeps all others.
        /// </summary>
        private static ModelInfoListType ClearControlStationFromModelInfoListType(
          ModelInfoListType modelInfoListTypes)
        {
            return modelInfoListTypes & ~ModelInfoListType.ControlStationDevices;
        }

        /// <summary>
        /// Splits a flags value into the declared single-bit members it contains, in Enum.GetValues
        /// order. Non-enum types give an empty list, and enums without [Flags] give a one-item list
        /// with the value unchanged. Zero and multi-bit members are skipped by the power-of-two
        /// test, so for 6 the members 2 and 4 are returned rather than a declared 6; values pass
        /// through Convert.ToInt32, so they must fit in int.
        /// </summary>
        private static List<T> CreateListFromBitwiseEnumValue<T>(T bitwiseEnumValue) where T : struct, IConvertible
        {
            List<T> listFromBitwiseEnumValue = new List<T>();
            if (!typeof(T).IsEnum)
                return listFromBitwiseEnumValue;
            if (typeof(T).GetCustomAttributes(typeof(FlagsAttribute), true).Length != 1)
            {
                listFromBitwiseEnumValue.Add(bitwiseEnumValue);
                return listFromBitwiseEnumValue;
            }
            int int32_1 = Convert.ToInt32((object)bitwiseEnumValue);
            foreach (T enumValue in Enum.GetValues(typeof(T)))
            {
                int int32_2 = Convert.ToInt32((object)enumValue);
                if ((int32_2 & int32_1) != 0 && (int32_2 & int32_2 - 1) == 0)
                    listFromBitwiseEnumValue.Add(enumValue);
            }
            return listFromBitwiseEnumValue;
        }

        //LinQ method

        public IEnumerable<KeySwitchFilterInfo> GetKeySwitchFilterInfosForFamily(
          uint modelInfoID)
        {
            // Keeps the key switch filter infos of the model's family whose Id is one of the
            // product's model ids; the id sequence is lazy and re-enumerated for each Contains
            // test.
            IEnumerable<uint> familyModelInfoIds = this.GetAllModelInfoIdsForProduct();
            return KeySwitchFilterInfo.GetKeySwitchFilterInfosForFamily(modelInfoID)
              .Where<KeySwitchFilterInfo>((Func<KeySwitchFilterInfo, bool>)(s => familyModelInfoIds.Contains<uint>(s.Id)));
        }
        //LinQ method

        public IEnumerable<uint> GetAllModelInfoIdsForProduct()
        {
            // Return modelInfoIDs from all ProductInfoModelInfoListCategories
            return State.ProductInfoModelInfoListCategories.SelectMany(category => category.ModelInfoIDs);
        }

        //LinQ method
        public IList<ModelInfo.ModelInfo> GetFilteredModelsForCurrentProductMode()
        {
            // Merges the models of every category, then drops those not allowed for the user's
            // channel or excluded for the state's ProductMode, whose exclusion list is loaded with
            // the mode held when it is first read.
            List<ModelInfo.ModelInfo> modelInfoList = new List<ModelInfo.ModelInfo>();
            foreach (uint key in this.State.ModelInfoListForProductInfoModelInfoListCategory.Keys)
            {
                ReadOnlyCollection<ModelInfo.ModelInfo> collection = this.State.ModelInfoListForProductInfoModelInfoListCategory[key];
                modelInfoList.AddRange((IEnumerable<ModelInfo.ModelInfo>)collection);
            }
            modelInfoList.RemoveAll((Predicate<ModelInfo.ModelInfo>)(modelInfo => !modelInfo.IsModelInfoAllowedForUserChannel() || this.State.ExcludedModelsForCurrentProductMode.Contains(modelInfo.Id)));
            return (IList<ModelInfo.ModelInfo>)modelInfoList;
        }

        /// <summary>
        /// Exposes the exclusion list for the state's ProductMode, loading it from the database on
        /// first use.
        /// </summary>
        public ReadOnlyCollection<uint> GetModelInfoIdsExcludedForProductMode()
        {
            return this.State.ExcludedModelsForCurrentProductMode.AsReadOnly();
        }

        //LinQ method

        public IEnumerable<uint> GetAllModelInfoIdsForProductMode()
        {
            // Copies the product's model ids, then removes each id whose model is not allowed for
            // the user's channel or is excluded for the mode; every id is resolved through
            // ModelInfoController.
            List<uint> source = this.GetAllModelInfoIdsForProduct().ToList<uint>();
            source.RemoveAll((Predicate<uint>)(modelInfoId =>
      {
          ModelInfo.ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId);

          return (!modelInfo.IsModelInfoAllowedForUserChannel() || this.State.ExcludedModelsForCurrentProductMode.Contains(modelInfoId));
      }));
            return source.AsEnumerable<uint>();
        }

        /// <summary>
        /// Obsolete ids come from the first category of the product master list; when that list is
        /// absent or has no categories the shared EMPTY_LIST is returned.
        /// </summary>
        public IList<uint> GetObsoleteModelInfoIdsForProduct()
        {
            ProductInfoModelInfoList modelInfoList = GetModelInfoList(ProductInfoModelInfoListType.ProductMasterList);
            if (((modelInfoList != null) && (modelInfoList.GetModelInfoListCategories().Count > 0)))
            {
                return modelInfoList.GetModelInfoListCategories()[0].ObsoleteModelInfoIDs;
            }

            return Collections<uint>.EMPTY_LIST;
        }

        /// <summary>
        /// Licence model ids for a country, read once per LocationCountryInfo key and cached, so
        /// lookups depend on how LocationCountryInfo compares for equality; GetUInt32(...).Value
        /// throws if a row's LICENSEMODELINFOID is null.
        /// </summary>
        public List<uint> GetListOfAvailableLicensesModelInfoIdsForLocation(LocationCountryInfo locationCountry)
        {
            if (!State.AvailableLicensesModelInfoIdsForLocation.ContainsKey(locationCountry))
            {
                List<uint> idsForLocation = new List<uint>();
                using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_LICENSEINFOBYLOCATION", true))
                {
                    dbProvider.Add("@LOCATIONCOUNTRYINFOID", new uint?(locationCountry.Id));
                    IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                    while (belridorDataReader.Read())
                        idsForLocation.Add(belridorDataReader.GetUInt32("LICENSEMODELINFOID").Value);
                }
                State.AvailableLicensesModelInfoIdsForLocation.Add(locationCountry, idsForLocation);
            }
            return State.AvailableLicensesModelInfoIdsForLocation[locationCountry];
        }

        /// <summary>
        /// Reading ModelInfoListForModelInfoListType first builds the full per-type map if it is
        /// not loaded yet, so this replaces or adds one entry, including combined-flag keys that
        /// GetModelInfoList then returns without rebuilding.
        /// </summary>
        public void SetModelInfoListTypeValue(
          ModelInfoListType modelInfoListType,
          ReadOnlyCollection<ModelInfo.ModelInfo> modelInfos)
        {
            State.ModelInfoListForModelInfoListType[modelInfoListType] = modelInfos;
        }

        /// <summary>
        /// Replaces or adds one category's models; the getter builds the full category map first if
        /// it is not loaded, and GetProductInfoModelInfoList then returns the stored collection.
        /// </summary>
        public void SetProductInfoModelInfoList(
          uint categoryId,
          ReadOnlyCollection<ModelInfo.ModelInfo> modelInfos)
        {
            State.ModelInfoListForProductInfoModelInfoListCategory[categoryId] = modelInfos;
        }

        /// <summary>
        /// True for every declared enum value once the map is built, since the getter builds it on
        /// first read; combined keys exist only after GetModelInfoList or SetModelInfoListTypeValue
        /// has added them.
        /// </summary>
        public bool DoesModelInfoListTypeExist(ModelInfoListType modelInfoListType)
        {
            return State.ModelInfoListForModelInfoListType.ContainsKey(modelInfoListType);
        }

        /// <summary>
        /// Setting null makes the next read create an empty map, so family-category results are
        /// recomputed; the grouped caches built from them keep their entries.
        /// </summary>
        public void ResetFamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType()
        {
            State.FamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType = (MultiKeyDictionary<ModelInfoListType, SystemTypes, string, ReadOnlyCollection<FamilyCategoryInfo>>)null;
        }

        /// <summary>
        /// Same reset for the style-filtered family-category cache; the grouped caches keep their
        /// entries.
        /// </summary>
        public void ResetFamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType()
        {
            State.FamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType = (MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, ReadOnlyCollection<FamilyCategoryInfo>>)null;
        }

        /// <summary>
        /// One override row: the low and high values the product uses for a load type. The lookups
        /// treat a value equal to the default instance as meaning no row was found.
        /// </summary>
        private struct LoadTypeDefaultValueData
        {
            internal LoadType LoadType { get; set; }

            internal ushort LowEnd { get; set; }

            internal ushort HighEnd { get; set; }

            internal LoadTypeDefaultValueData(LoadType loadType, ushort lowEnd, ushort highEnd)
            {
                // Resets every field to its default before the property setters run.
                this = new ProductInfo.LoadTypeDefaultValueData();
                this.LoadType = loadType;
                this.LowEnd = lowEnd;
                this.HighEnd = highEnd;
            }
        }

        /// <summary>
        /// Records the platforms left for a model in a country after AlwaysHide removal, as stored
        /// by GetLocationBasedToolboxPlatformTypesForModel.
        /// </summary>
        private struct ModelInfoCountryOverrideData
        {
            internal uint ModelInfoID;
            internal uint LocationCountryInfoId;
            internal ToolboxPlatformTypes ToolboxPlatformTypes;

            internal ModelInfoCountryOverrideData(
              uint modelInfoId,
              uint locationCountryInfoId,
              ToolboxPlatformTypes toolboxPlatformTypes)
            {
                this.ModelInfoID = modelInfoId;
                this.LocationCountryInfoId = locationCountryInfoId;
                this.ToolboxPlatformTypes = toolboxPlatformTypes;
            }
        }

        /// <summary>
        /// Holds every cache for one product state. Some maps are keyed by product type and read
        /// the product from the configuration on each access; the rest are lazy fields that
        /// ClearCachedData sets to null so their getters rebuild on next use.
        /// </summary>
        private class InternalState
        {
            private MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<DeviceStyles>> deviceStylesForModelInfoListTypeAndSystemTypes;
            private List<uint> excludedModelsForCurrentProductMode;
            private MultiKeyDictionary<ModelInfoListType, SystemTypes, string, ReadOnlyCollection<FamilyCategoryInfo>> familyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyTypes;
            private MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, ReadOnlyCollection<FamilyCategoryInfo>> familyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes;
            private MultiKeyDictionary<ModelInfoListType, SystemTypes, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>> familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes;
            private MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>> familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes;
            public MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<FamilyType>> familyTypesForModelInfoListTypeAndSystemTypes;
            private MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, ReadOnlyCollection<FamilyType>> familyTypesForModelInfoListTypeSystemTypesAndDeviceStyles;
            private List<ModelInfo.ModelInfo> lineItems;
            private Dictionary<uint, FeatureFlagType> modelInfoIdFeatureFlagTypeMap;
            private Dictionary<ModelInfoListType, ReadOnlyCollection<ModelInfo.ModelInfo>> modelInfoListForModelInfoListType;
            private Dictionary<uint, ReadOnlyCollection<ModelInfo.ModelInfo>> modelInfoListForProductInfoModelInfoListCategory;
            private Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoList>> modelInfoLists;
            private Dictionary<ModelInfoListType, ReadOnlyCollection<SystemTypes>> systemTypesForModelInfoListType;
            /// <summary>
            /// Readonly and untouched by ClearCachedData; the product-type key keeps one entry per
            /// product seen by this state.
            /// </summary>
            private readonly Dictionary<ProductType, List<ProductInfo.LoadTypeDefaultValueData>> productTypeToLoadTypeDefaultValueDataList = new Dictionary<ProductType, List<ProductInfo.LoadTypeDefaultValueData>>();
            private readonly Dictionary<ProductType, List<ProductInfoModelInfoListCategory>> productTypeToModelInfoListCategories = new Dictionary<ProductType, List<ProductInfoModelInfoListCategory>>();
            private readonly ProductInfo productInfo;

            /// <summary>
            /// Per-product model id lists filled by ProductInfo.AllModelInfoIds through the
            /// indexer.
            /// </summary>
            public ConcurrentDictionary<ProductType, List<uint>> AllModelInfoIds { get; } = new ConcurrentDictionary<ProductType, List<uint>>();

            /// <summary>
            /// ClearCachedData sets this to null; ProductInfo.ClearCachedData discards the whole
            /// state straight afterwards, so the null is not read through this state.
            /// </summary>
            public Dictionary<LocationCountryInfo, List<uint>> AvailableLicensesModelInfoIdsForLocation = new Dictionary<LocationCountryInfo, List<uint>>();

            public IDictionary<ProductType, IDictionary<FaceplateSystemGroupInfo, FaceplateSystemGroupDisplayInfo>> DisplayInfoCache { get; } = new Dictionary<ProductType, IDictionary<FaceplateSystemGroupInfo, FaceplateSystemGroupDisplayInfo>>();

            /// <summary>
            /// Country id to the platforms hidden there, filled by
            /// GetLocationBasedNotAvailableToolboxPlatformTypes only for countries that have an
            /// AlwaysHide entry.
            /// </summary>
            public Dictionary<uint, ToolboxPlatformTypes> LocationBasedRestrictedToolboxPlatformTypes { get; set; } = new Dictionary<uint, ToolboxPlatformTypes>();

            public Dictionary<ProductType, LoadType> ProductTypeToDefaltLoadType { get; } = new Dictionary<ProductType, LoadType>();

            public Dictionary<ProductType, List<FabricType>> ProductTypeToFabricTypeList { get; } = new Dictionary<ProductType, List<FabricType>>();

            public Dictionary<ProductType, Dictionary<uint, int?>> ProductTypeToFaceplateSystemGroupInfoIdList { get; } = new Dictionary<ProductType, Dictionary<uint, int?>>();

            public Dictionary<ProductType, List<LoadType>> ProductTypeToLoadTypeList { get; } = new Dictionary<ProductType, List<LoadType>>();

            public Dictionary<ProductType, List<ShadeCommunicationType>> ProductTypeToShadeCommunicationTypeList { get; } = new Dictionary<ProductType, List<ShadeCommunicationType>>();

            public Dictionary<ProductType, List<ShadeType>> ProductTypeToShadeTypeList { get; } = new Dictionary<ProductType, List<ShadeType>>();

            /// <summary>
            /// Null until ProductInfo.AvailablePackages first runs, and again after
            /// ClearCachedData.
            /// </summary>
            public List<ModelInfo.ModelInfo> AvailablePackages { get; set; }

            public MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<DeviceStyles>> DeviceStylesForModelInfoListTypeAndSystemTypes
            {
                get
                {
                    if (this.deviceStylesForModelInfoListTypeAndSystemTypes == null)
                        this.deviceStylesForModelInfoListTypeAndSystemTypes = new MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<DeviceStyles>>();
                    return this.deviceStylesForModelInfoListTypeAndSystemTypes;
                }
            }

            /// <summary>
            /// Models excluded for ProductMode, loaded once with the mode set at that moment; after
            /// ClearCachedData the next read queries with the then-current mode.
            /// </summary>
            public List<uint> ExcludedModelsForCurrentProductMode
            {
                get
                {
                    if (this.excludedModelsForCurrentProductMode == null)
                    {
                        this.excludedModelsForCurrentProductMode = new List<uint>();
                        using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_MDLSNTAVLFORCURRENTPRODMODE", true))
                        {
                            dbProvider.Add("@ProductModeId", this.ProductMode);
                            IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                            while (belridorDataReader.Read())
                                this.excludedModelsForCurrentProductMode.Add(belridorDataReader.GetNotNullUInt32("ModelInfoID"));
                        }
                    }

                    return this.excludedModelsForCurrentProductMode;
                }
            }

            public MultiKeyDictionary<ModelInfoListType, SystemTypes, string, ReadOnlyCollection<FamilyCategoryInfo>> FamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType
            {
                get
                {
                    if (this.familyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyTypes == null)
                        this.familyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyTypes = new MultiKeyDictionary<ModelInfoListType, SystemTypes, string, ReadOnlyCollection<FamilyCategoryInfo>>();
                    return this.familyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyTypes;
                }
                set
                {
                    this.familyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyTypes = value;
                }
            }

            public MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, ReadOnlyCollection<FamilyCategoryInfo>> FamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType
            {
                get
                {
                    if (this.familyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes == null)
                        this.familyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes = new MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, ReadOnlyCollection<FamilyCategoryInfo>>();
                    return this.familyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes;
                }
                set
                {
                    this.familyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes = value;
                }
            }

            public MultiKeyDictionary<ModelInfoListType, SystemTypes, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>> FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes
            {
                get
                {
                    if (this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes == null)
                        this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes = new MultiKeyDictionary<ModelInfoListType, SystemTypes, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>>();
                    return this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes;
                }
            }

            public MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>> FamilyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes
            {
                get
                {
                    if (this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes == null)
                        this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes = new MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>>();
                    return this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes;
                }
            }

            public MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<FamilyType>> FamilyTypesForModelInfoListTypeAndSystemTypes
            {
                get
                {
                    if (this.familyTypesForModelInfoListTypeAndSystemTypes == null)
                        this.familyTypesForModelInfoListTypeAndSystemTypes = new MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<FamilyType>>();
                    return this.familyTypesForModelInfoListTypeAndSystemTypes;
                }
            }

            public MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, ReadOnlyCollection<FamilyType>> FamilyTypesForModelInfoListTypeSystemTypesAndDeviceStyles
            {
                get
                {
                    if (this.familyTypesForModelInfoListTypeSystemTypesAndDeviceStyles == null)
                        this.familyTypesForModelInfoListTypeSystemTypesAndDeviceStyles = new MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, ReadOnlyCollection<FamilyType>>();
                    return this.familyTypesForModelInfoListTypeSystemTypesAndDeviceStyles;
                }
            }

            public List<ModelInfo.ModelInfo> LineItems
            {
                get
                {
                    if (this.lineItems == null)
                        this.lineItems = new List<ModelInfo.ModelInfo>();
                    return this.lineItems;
                }
            }

            /// <summary>
            /// Override rows for the configured product, fetched through the owning ProductInfo
            /// once per product type and returned read-only.
            /// </summary>
            public ReadOnlyCollection<ProductInfo.LoadTypeDefaultValueData> LoadTypeDefaultValueDatas
            {
                get
                {
                    if (!this.productTypeToLoadTypeDefaultValueDataList.ContainsKey(GulliverConfiguration.GetConfiguration().ProductType))
                        this.productTypeToLoadTypeDefaultValueDataList[GulliverConfiguration.GetConfiguration().ProductType] = this.productInfo.FetchLoadTypeDefaultValuesData(GulliverConfiguration.GetConfiguration().ProductType);
                    return this.productTypeToLoadTypeDefaultValueDataList[GulliverConfiguration.GetConfiguration().ProductType].AsReadOnly();
                }
            }

            /// <summary>
            /// Null until GetLocationBasedToolboxPlatformTypesForModel fills it; ClearCachedData
            /// leaves it, and ProductInfo.ClearCachedData discards the whole state instead.
            /// </summary>
            public List<ProductInfo.ModelInfoCountryOverrideData> LocationBasedModelToolboxPlatformTypes { get; set; }

            /// <summary>
            /// Builds, once, a model list for every declared ModelInfoListType from the first
            /// category of the product master list. Each id is resolved with channel filtering and
            /// skipped if it resolves to null, and a model appears under every type its
            /// ModelinfoListTypes contains.
            /// </summary>
            public Dictionary<ModelInfoListType, ReadOnlyCollection<ModelInfo.ModelInfo>> ModelInfoListForModelInfoListType
            {
                get
                {
                    if (this.modelInfoListForModelInfoListType == null)
                    {
                        Dictionary<ModelInfoListType, ReadOnlyCollection<ModelInfo.ModelInfo>> dictionary = new Dictionary<ModelInfoListType, ReadOnlyCollection<ModelInfo.ModelInfo>>();
                        // Requires the product to have a master list with at least one category; a
                        // null list or an empty category collection makes this throw.
                        var modelsFromMasterProductModeList = ProductInfo.Instance.GetModelInfoList(ProductInfoModelInfoListType.ProductMasterList).GetModelInfoListCategories()[0].ModelInfoIDs;
                        // The ids are resolved again for each list type, so the work is the number
                        // of types times the number of ids: 10 types and 500 ids give 5000
                        // lookups.
                        foreach (ModelInfoListType modelInfoListType in Enum.GetValues(typeof(ModelInfoListType)))
                        {
                            var filteredModelInfos = new List<ModelInfo.ModelInfo>();
                            foreach (uint modelInfoId in modelsFromMasterProductModeList)
                            {
                                var modelInfo = ModelInfoController.GetController().GetChannelFilteredModelInfo(modelInfoId);
                                if (modelInfo != null && modelInfo.ModelinfoListTypes.Contains(modelInfoListType))
                                {
                                    filteredModelInfos.Add(modelInfo);
                                }
                            }
                            dictionary.Add(modelInfoListType, filteredModelInfos.AsReadOnly());
                        }
                        this.modelInfoListForModelInfoListType = dictionary;
                    }
                    return this.modelInfoListForModelInfoListType;
                }
            }

            /// <summary>
            /// Model id to feature flag for all models, loaded once; names that do not parse as a
            /// FeatureFlagType are skipped, and a repeated MODELINFOID would make Add throw.
            /// </summary>
            public Dictionary<uint, FeatureFlagType> ModelInfoIdFeatureFlagTypeMap
            {
                get
                {
                    if (modelInfoIdFeatureFlagTypeMap == null)
                    {
                        modelInfoIdFeatureFlagTypeMap = new Dictionary<uint, FeatureFlagType>();
                        using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("SEL_ALLMODELINFOFEATUREFLAGTYPEMAP", true))
                        {
                            IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                            while (dataReader.Read())
                            {
                                FeatureFlagType featureFlagType;
                                if (Enum.TryParse(dataReader.GetString("FEATUREFLAGTYPENAME"), out featureFlagType))
                                    modelInfoIdFeatureFlagTypeMap.Add(dataReader.GetNotNullUInt32("MODELINFOID"), featureFlagType);
                            }
                        }
                    }
                    return modelInfoIdFeatureFlagTypeMap;
                }
            }

            /// <summary>
            /// Category id to its models, built once from the configured product's categories; ids
            /// are resolved with GetModelInfo, without the channel filtering used by
            /// ModelInfoListForModelInfoListType.
            /// </summary>
            public Dictionary<uint, ReadOnlyCollection<ModelInfo.ModelInfo>> ModelInfoListForProductInfoModelInfoListCategory
            {
                get
                {
                    if (this.modelInfoListForProductInfoModelInfoListCategory == null)
                    {
                        this.modelInfoListForProductInfoModelInfoListCategory = new Dictionary<uint, ReadOnlyCollection<ModelInfo.ModelInfo>>();
                        foreach (ProductInfoModelInfoListCategory infoListCategory in this.ProductInfoModelInfoListCategories)
                        {
                            List<ModelInfo.ModelInfo> modelInfoList = new List<ModelInfo.ModelInfo>();
                            foreach (uint modelInfoID in infoListCategory.ModelInfoIDs)
                            {
                                ModelInfo.ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoID);
                                modelInfoList.Add(modelInfo);
                            }
                            this.modelInfoListForProductInfoModelInfoListCategory.Add(infoListCategory.Id, modelInfoList.AsReadOnly());
                        }
                    }
                    return this.modelInfoListForProductInfoModelInfoListCategory;
                }
            }

            /// <summary>
            /// Product list ids for the state's ProductType, each wrapped with
            /// ProductInfoModelInfoList.Fetch as its loader; the setter lets ChangeProductType
            /// force a reload.
            /// </summary>
            public Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoList>> ModelInfoLists
            {
                get
                {
                    if (this.modelInfoLists == null)
                    {
                        this.modelInfoLists = new Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoList>>();
                        using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_ProductInfoModelInfoListIDs", true))
                        {
                            dbProvider.Add("@ProductInfoID", (uint)ProductType);
                            IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                            while (dataReader.Read())
                            {
                                uint notNullUint = dataReader.GetNotNullUInt32("ProductInfoModelInfoListID");
                                // Add throws if the procedure returns the same list id twice.
                                this.modelInfoLists.Add(notNullUint, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoList>(new uint?(notNullUint), ProductInfoModelInfoList.Fetch));
                            }
                        }
                    }
                    return this.modelInfoLists;
                }
                set
                {
                    this.modelInfoLists = value;
                }
            }

            /// <summary>
            /// Categories cached per configured product type, built by the owning ProductInfo the
            /// first time that product is asked for.
            /// </summary>
            public List<ProductInfoModelInfoListCategory> ProductInfoModelInfoListCategories
            {
                get
                {
                    if (!this.productTypeToModelInfoListCategories.ContainsKey(GulliverConfiguration.GetConfiguration().ProductType))
                        this.productTypeToModelInfoListCategories[GulliverConfiguration.GetConfiguration().ProductType] = this.productInfo.GetAllProductInfoModelInfoListCategories();
                    return this.productTypeToModelInfoListCategories[GulliverConfiguration.GetConfiguration().ProductType];
                }
            }

            public uint ProductMode { get; set; }

            /// <summary>
            /// Product this state serves, queried by ModelInfoLists; stamped from the configuration
            /// when the state is created and replaced by ChangeProductType.
            /// </summary>
            public ProductType ProductType { get; set; }

            /// <summary>
            /// Null until IsDeviceClassSupported fills it; ClearCachedData leaves it set.
            /// </summary>
            public List<DeviceClass> SupportedDeviceClasses { get; set; }

            public Dictionary<ModelInfoListType, ReadOnlyCollection<SystemTypes>> SystemTypesForModelInfoListType
            {
                get
                {
                    if (this.systemTypesForModelInfoListType == null)
                        this.systemTypesForModelInfoListType = new Dictionary<ModelInfoListType, ReadOnlyCollection<SystemTypes>>();
                    return this.systemTypesForModelInfoListType;
                }
            }

            /// <summary>
            /// Null until GetDefaultTemplateForChannel loads it, and reset by ClearCachedData.
            /// </summary>
            public List<DeviceTemplateInfo> TemplateInfos { get; set; }

            /// <summary>
            /// Keeps the owning ProductInfo so the lazy getters can call its private loaders.
            /// </summary>
            public InternalState(ProductInfo productInfo) => this.productInfo = productInfo;

            /// <summary>
            /// Sets the lazy caches to null so their getters rebuild on next read. The per-product
            /// dictionaries, display cache, restricted-platform map, country override list, product
            /// mode and supported device classes keep their values.
            /// </summary>
            public void ClearCachedData()
            {
                this.AvailableLicensesModelInfoIdsForLocation = null;
                this.AvailablePackages = (List<ModelInfo.ModelInfo>)null;
                this.deviceStylesForModelInfoListTypeAndSystemTypes = (MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<DeviceStyles>>)null;
                this.excludedModelsForCurrentProductMode = (List<uint>)null;
                this.familyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyTypes = (MultiKeyDictionary<ModelInfoListType, SystemTypes, string, ReadOnlyCollection<FamilyCategoryInfo>>)null;
                this.familyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes = (MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, ReadOnlyCollection<FamilyCategoryInfo>>)null;
                this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesAndFamilyTypes = (MultiKeyDictionary<ModelInfoListType, SystemTypes, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>>)null;
                this.familyCategoryInfosGroupedByFamilyGroupTypeForModelInfoListTypeSystemTypesDeviceStylesAndFamilyTypes = (MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, string, Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>>>)null;
                this.familyTypesForModelInfoListTypeAndSystemTypes = (MultiKeyDictionary<ModelInfoListType, SystemTypes, ReadOnlyCollection<FamilyType>>)null;
                this.familyTypesForModelInfoListTypeSystemTypesAndDeviceStyles = (MultiKeyDictionary<ModelInfoListType, SystemTypes, DeviceStyles, ReadOnlyCollection<FamilyType>>)null;
                this.lineItems = (List<ModelInfo.ModelInfo>)null;
                this.modelInfoListForModelInfoListType = (Dictionary<ModelInfoListType, ReadOnlyCollection<ModelInfo.ModelInfo>>)null;
                this.modelInfoListForProductInfoModelInfoListCategory = (Dictionary<uint, ReadOnlyCollection<ModelInfo.ModelInfo>>)null;
                this.modelInfoLists = (Dictionary<uint, ReferenceLazyLoad<uint, ReferenceInfoObjectType, ProductInfoModelInfoList>>)null;
                this.systemTypesForModelInfoListType = (Dictionary<ModelInfoListType, ReadOnlyCollection<SystemTypes>>)null;
                this.TemplateInfos = (List<DeviceTemplateInfo>)null;
            }

        }
    }
}
