#region usings
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This class allows you to set the reference info for a product.  This way no matter what your tool we
    /// don't need to hard code any product-specific data in our core project.
    /// </summary>
    public interface IProductInfo
    {
        /// <summary>
        /// use this to return different model info lists. First use the widescreen, then feel free to completely
        /// remove modelinfoes from the list.
        /// </summary>
        List<ModelInfo.ModelInfo> LineItems { get; }

        /// <summary>
        /// The ProductType for this project.
        /// </summary>
        ProductType ProductType { get; }

        /// <summary>
        /// Load types valid for the users currently viewing locale.
        /// If there are overrides based on different locales they will be applied.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<LoadType> LoadTypes { get; }

        /// <summary>
        /// Gets the types of fabric.
        /// </summary>
        /// <value>The fabric types.</value>
        /// <remarks>Note that these types <i>should</i> never be changed by a customer.  Fabric Type Descriptions
        /// can be changed, if you need to rename them.  Alternatively, form a new Fabric Type, then remove any of
        /// the old Fabric Types that are not applicable to you.</remarks>
        ReadOnlyCollection<FabricType> FabricTypes { get; }

        /// <summary>
        /// Gets the shade types.
        /// <remarks>This method will respond to changes to shade configurations.
        /// That is, if the available shade types change, you should clear
        /// the cached shade types and request this property again to fetch
        /// the shade types.</remarks>
        /// </summary>
        /// <returns></returns>
        IEnumerable<ShadeType> ShadeTypes { get; }

        /// <summary>
        /// Gets all possible shade types for the system type.  This is used in the configuration
        /// manager when we are setting defaults.  I expect to eventually obsolete this method.
        /// </summary>
        /// <value>All shade types.</value>
        ReadOnlyCollection<ShadeType> AllShadeTypes { get; }

        /// <summary>
        /// Gets all shade communication types.
        /// </summary>
        ReadOnlyCollection<ShadeCommunicationType> ShadeCommunicationTypes { get; }

        /// <summary>
        /// Returns all the modelinfo ids.
        /// </summary>
        List<uint> AllModelInfoIds { get; }

        /// <summary>
        /// Gets the faceplate system group info ids.
        /// </summary>
        Dictionary<uint, int?> FaceplateSystemGroupInfoIds { get; }

        /// <summary>
        /// Gets modelinfo ids as specified in the ModelDisplayOrder list for current product ID
        /// </summary>
        /// <returns>modelinfoids for the product specified by ProductType</returns>
        IEnumerable<uint> GetAllModelInfoIdsForProduct();

        /// <summary>
        /// Gets all valid modelinfo ids for the current product mode to retrieve modelNumber.
        /// </summary>
        /// <returns>Returns a list of valid modelinfoids.</returns>
        IEnumerable<uint> GetAllModelInfoIdsForProductMode();

        /// <summary>
        /// Gets the available packages.
        /// </summary>
        ReadOnlyCollection<ModelInfo.ModelInfo> AvailablePackages { get; }

        /// <summary>
        /// Returns the model info list types based on the model categories
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<uint> GetAllProductInfoModelInfoCategories(ProductInfoModelInfoListType listType);

        /// <summary>
        /// This method clears the cache for all 3 Shade type collections. 
        ///    1) ShadeTypes 
        ///    2) FilteredShadeTypesForCurrentLocation &amp; 
        ///    3) GroupedFilteredShadeTypesForCurrentLocation
        /// This should be done when the shade configuration is edited in LS-SS
        /// </summary>
        void ClearShadeTypeInfoCachedData();

        /// <summary>
        /// Gets the intensity load types with display string.
        /// </summary>
        /// <param name="locationCountryInfo">The location country info.</param>
        /// <param name="isDemo">if set to <c>true</c> [is demo].</param>
        /// <returns>list of selectable intensity Load Types</returns>
        IList<KeyValuePair<string, LoadType>> GetIntensityLoadTypesWithDisplayString(LocationCountryInfo locationCountryInfo, bool isDemo, bool isLocationOverrideEnabled);

        /// <summary>
        /// Gets the color load types with display string.
        /// </summary>
        /// <param name="locationCountryInfo">The location country info.</param>
        /// <param name="isDemo">if set to <c>true</c> [is demo].</param>
        /// <returns>list of selectable Load Type</returns>
        IList<KeyValuePair<string, LoadType>> GetColorLoadTypesWithDisplayString(LocationCountryInfo locationCountryInfo, bool isDemo, bool isLocationOverrideEnabled);

        /// <summary>
        /// Gets the load types with display string.
        /// </summary>
        /// <returns>list of all selectable Load Types</returns>
        IList<KeyValuePair<string, LoadType>> GetLoadTypesWithDisplayString(LocationCountryInfo locationCountryInfo, bool isDemo, bool isLocationOverrideEnabled);

        /// <summary>
        /// Determines whether [is load type valid for location] [the specified load type].
        /// </summary>
        /// <param name="loadType">Type of the load.</param>
        /// <param name="locationCountryInfo">The location country info.</param>
        /// <returns>
        ///   <c>true</c> if [is load type valid for location] [the specified load type]; otherwise, <c>false</c>.
        /// </returns>
        bool IsLoadTypeValidForLocation(LoadType loadType, LocationCountryInfo locationCountryInfo, bool isLocationOverrideEnabled = false);

        /// <summary>
        /// Gets the default load type.
        /// </summary>
        LoadType DefaultLoadType { get; }

        /// <summary>
        /// The name implies recognizes that based on your country, the widescreens available may differ.
        /// I havent looked at how it affects the color locale full support, but would assume full support excludes DLI.
        /// </summary>
        /// <param name="locationCountry"></param>
        /// <returns></returns>
        List<uint> GetListOfAvailableLicensesModelInfoIdsForLocation(LocationCountryInfo locationCountry);

        /// <summary>
        /// Gets the families. This will also be affected by Location and LightLimiting.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        ReadOnlyCollection<FamilyType> GetFamilies(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes);

        /// <summary>
        /// Changes the type of the product.
        /// </summary>
        /// <param name="newProductType">New type of the product.</param>
        /// <returns>The old ProdcutType</returns>
        ProductType ChangeProductType(ProductType newProductType);

        /// <summary>
        /// This will clear the model info lists.  Please only do this if your list are changing before any demo/shades/modelinfo are
        /// created.
        /// </summary>
        void ClearCachedData();

        /// <summary>
        /// Gets the filtered models for current product mode.
        /// </summary>
        /// <returns></returns>
        IList<ModelInfo.ModelInfo> GetFilteredModelsForCurrentProductMode();

        /// <summary>
        /// Gets the filtered models for current product mode.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <param name="productMode">The during setup.</param>
        /// <returns></returns>
        ReadOnlyCollection<ModelInfo.ModelInfo> GetFilteredModelsForCurrentProductMode(uint categoryId, uint productMode);

        /// <summary>
        /// Gets the default template for channel.
        /// </summary>
        /// <param name="channelTypes">The channel types.</param>
        /// <returns></returns>
        IEnumerable<DeviceTemplateInfo> GetDefaultTemplateForChannel(Infrastructure.myBelridorService.ChannelTypes channelTypes);

        /// <summary>
        /// Gets the model info list.
        /// </summary>
        /// <param name="modelInfoListTypes">The type of model to return</param>
        ReadOnlyCollection<ModelInfo.ModelInfo> GetModelInfoList(ModelInfoListType modelInfoListTypes);

        /// <summary>
        /// Returns the list.
        /// </summary>
        /// <param name="modelInfoListType">Type of the model info list.</param>
        /// <returns></returns>
        ProductInfoModelInfoList GetModelInfoList(ProductInfoModelInfoListType modelInfoListType);

        /// <param name="id"></param>
        /// <returns></returns>
        ProductInfoModelInfoList GetModelInfoList(uint id);

        /// <summary>
        /// Gets all lists of ProductInfoModelInfoList.
        /// </summary>
        /// <returns></returns>
        ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, ProductInfoModelInfoList> GetAllModelInfoLists();

        /// <summary>
        /// Determines whether [does model info list type exist] [the specified model info list type].
        /// </summary>
        /// <param name="modelInfoListType">Type of the model info list.</param>
        /// <returns></returns>
        bool DoesModelInfoListTypeExist(ModelInfoListType modelInfoListType);

        /// <summary>
        /// Gets the power supply panels.
        /// </summary>
        /// <returns></returns>
        List<ModelInfo.ModelInfo> GetPowerSupplyPanels();

        /// <summary>
        /// Resets the model info list type.
        /// </summary>
        /// <param name="modelInfoListType">Type of the model info list.</param>
        void SetModelInfoListTypeValue(ModelInfoListType modelInfoListType, ReadOnlyCollection<ModelInfo.ModelInfo> modelInfos);

        /// <summary>
        /// Gets the device styles.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <returns></returns>
        ReadOnlyCollection<DeviceStyles> GetDeviceStyles(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes);

        /// <summary>
        /// Gets the families.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="deviceStyles">The device styles.</param>
        /// <returns></returns>
        ReadOnlyCollection<FamilyType> GetFamilies(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, DeviceStyles deviceStyles);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="deviceStyles">The device styles.</param>
        /// <param name="familyType">Type of the family.</param>
        /// <returns></returns>
        ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, DeviceStyles deviceStyles, FamilyType familyType);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="familyType">Type of the family.</param>
        /// <returns></returns>
        ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, FamilyType familyType);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, params FamilyType[] familyTypes);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, ICollection<FamilyType> familyTypes);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="deviceStyles">The device styles.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, DeviceStyles deviceStyles, params FamilyType[] familyTypes);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="deviceStyles">The device styles.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        ReadOnlyCollection<FamilyCategoryInfo> GetFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, DeviceStyles deviceStyles, ICollection<FamilyType> familyTypes);

        /// <summary>
        /// Gets the grouped family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes,
                                                                                                                         params FamilyType[] familyTypes);

        /// <summary>
        /// Gets the grouped family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes,
                                                                                                                         ICollection<FamilyType> familyTypes);

        /// <summary>
        /// Gets the grouped family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="familyType">Type of the family.</param>
        /// <returns></returns>
        Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes,
                                                                                                                         FamilyType familyType);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="deviceStyles">The device styles.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes,
                                                                                                                         DeviceStyles deviceStyles, params FamilyType[] familyTypes);

        /// <summary>
        /// Gets the family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="deviceStyles">The device styles.</param>
        /// <param name="familyTypes">The family types.</param>
        /// <returns></returns>
        Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes,
                                                                                                                         DeviceStyles deviceStyles, ICollection<FamilyType> familyTypes);

        /// <summary>
        /// Gets the grouped family category infos.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <param name="systemTypes">The system types.</param>
        /// <param name="deviceStyles">The device styles.</param>
        /// <param name="familyType">Type of the family.</param>
        /// <returns></returns>
        Dictionary<FamilyGroupType, ReadOnlyCollection<FamilyCategoryInfo>> GetGroupedFamilyCategoryInfos(ModelInfoListType modelInfoListTypes, SystemTypes systemTypes, DeviceStyles deviceStyles,
                                                                                                                         FamilyType familyType);

        /// <summary>
        /// Gets the model info list.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <returns></returns>
        ReadOnlyCollection<ModelInfo.ModelInfo> GetProductInfoModelInfoList(uint categoryId);

        /// <summary>
        /// Sets the product info model info list.
        /// </summary>
        /// <param name="categoryId">The category id.</param>
        /// <param name="modelInfos">The model infos.</param>
        void SetProductInfoModelInfoList(uint categoryId, ReadOnlyCollection<ModelInfo.ModelInfo> modelInfos);

        /// <summary>
        /// Gets the shade types with shade group.
        /// </summary>
        /// <param name="locationCountryInfo">The location country info.</param>
        /// <param name="isDemo">if set to <c>true</c> [is demo].</param>
        /// <returns></returns>
        List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> GetShadeTypesWithShadeGroup(LocationCountryInfo locationCountryInfo, bool isDemo);

        /// <summary>
        /// Gets all shade types with shade group.
        /// </summary>
        /// <returns></returns>
        List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> GetAllShadeTypesWithShadeGroup();

        /// <summary>
        /// Gets valid key switch filter infos for the specified family.
        /// </summary>
        /// <param name="modelInfoID">The model info ID.</param>
        /// <returns></returns>
        IEnumerable<KeySwitchFilterInfo> GetKeySwitchFilterInfosForFamily(uint modelInfoID);

        /// <summary>
        /// Gets the product overridden high end.
        /// </summary>
        /// <param name="loadType">Type of the load.</param>
        ushort? GetProductOverriddenHighEnd(LoadType loadType);

        /// <summary>
        /// Gets the product overridden low end.
        /// </summary>
        /// <param name="loadType">Type of the load.</param>
        /// <returns></returns>
        ushort? GetProductOverriddenLowEnd(LoadType loadType);

        /// <summary>
        /// Gets the type of the model info feature flag.
        /// </summary>
        /// <param name="modelInfoId">The model info id.</param>
        /// <returns></returns>
        Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagType GetModelInfoFeatureFlagType(uint modelInfoId);

        /// <summary>
        /// Gets modelinfoids excluded for current Product mode
        /// </summary>
        /// <returns>Returns a list of modelinfoids</returns>
        ReadOnlyCollection<uint> GetModelInfoIdsExcludedForProductMode();

        /// <summary>
        /// Gets the loadtype for current location.
        /// </summary>
        /// <param name="locationCountryInfo">The location country info.</param>
        /// <returns></returns>
        IEnumerable<LoadType> GetLoadTypesForCurrentLocation(LocationCountryInfo locationCountryInfo);

        /// <summary>
        /// Gets the toolbox platform types that are not available for the location.
        /// </summary>
        /// <param name="locationCountryInfoID">The location country info ID.</param>
        /// <returns></returns>
        ToolboxPlatformTypes GetLocationBasedNotAvailableToolboxPlatformTypes(uint locationCountryInfoID);

        /// <summary>
        /// Gets the toolbox platform types of a model for the location.
        /// </summary>
        /// <param name="locationCountryInfoID">The location country info ID.</param>
        /// <param name="modelInfoID">The model info ID.</param>
        /// <returns></returns>
        ToolboxPlatformTypes GetLocationBasedToolboxPlatformTypesForModel(uint locationCountryInfoID, uint modelInfoID);

        /// <summary>
        /// Gets the available systemtypes for a given category.
        /// </summary>
        /// <param name="modelInfoListTypes">The model info list types.</param>
        /// <returns></returns>
        ReadOnlyCollection<SystemTypes> GetSystemTypes(ModelInfoListType modelInfoListTypes);

        /// <summary>
        /// Initialize ModelInfo for essential attributes.
        /// </summary>
        void InitializeModelInfoForEssentialAttributes();

        /// <summary>
        /// Gets the obsolete model info ids for product. ModelInfo should be considered obsolete if it is not available 
        /// in the mycommercialproduct and mysoftware. This is the state in which requeset is sent from mytouchscreen to get 
        /// the most up-to-date features availability. An array of modelinfos will be received in response and the modelinfoids 
        /// that are not present in this list is considered as obsolete ones. Search is always performed on modelinfoids for
        /// all relevant categories for the product
        /// </summary>
        /// <returns></returns>
        IList<uint> GetObsoleteModelInfoIdsForProduct();

        /// <summary>
        /// Resets the instance.
        /// </summary>
        void ResetInstance();

        /// <summary>
        /// Determines whether the loadtype should be supported or not based on the passed device class.
        /// </summary>
        /// <param name="deviceClass">The load type device class.</param>
        bool IsDeviceClassSupported(DeviceClass deviceClass);

        /// <summary>
        /// Gets the color group info for faceplate system.
        /// </summary>
        /// <param name="faceplateSystemInfo">The faceplate system info.</param>
        /// <returns></returns>
        List<ColorGroupInfo> GetColorGroupsForFaceplateSystem(FaceplateSystemInfo faceplateSystemInfo);

        /// <summary>
        /// Get the faceplate info ids for product.
        /// </summary>
        /// <param name="productType">Type of the product.</param>
        /// <returns>The faceplate warning info id.</returns>
        Dictionary<uint, int?> GetFaceplateSystemGroupInfoIdsForProduct(ProductType productType);

        /// <summary>
        /// Gets the faceplate system group display info.
        /// </summary>
        /// <param name="faceplateSystemGroupInfo">The faceplate system group info.</param>
        /// <returns></returns>
        FaceplateSystemGroupDisplayInfo GetDisplayInfoForFaceplateSystemGroupInfo(FaceplateSystemGroupInfo faceplateSystemGroupInfo);

        /// <summary>
        /// Resets the family category infos cached per model info list type, system types and family type.
        /// </summary>
        void ResetFamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType();

        /// <summary>
        /// Resets the family category infos cached per model info list type, system types, device styles and family type.
        /// </summary>
        void ResetFamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType();
    }
}
