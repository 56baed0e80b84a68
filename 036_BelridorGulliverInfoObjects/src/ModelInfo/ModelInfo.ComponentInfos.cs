/*
 * Exposes one device model's catalogue data and loads most of it from the product database the
 * first time each property is read, then keeps it in the instance. Every list property follows the
 * same path: while its backing field is null it opens a model-info provider for one stored
 * procedure, binds this model's Id, turns each row into an info object through that type's
 * CreateNew or Fetch, and returns the cached list wrapped by AsReadOnly. Single-component
 * properties only return the Value of their backing field. Derived answers are built on top of
 * those lists, so reading them can trigger the underlying queries; these include the button-kind
 * flags, the sensor system type, the device family and the toolbox name. Outside the DB product
 * type, button and link-node lists are taken from the shared ModelInfoController cache when it
 * holds an entry for this Id.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public partial class ModelInfo : ModelInfoObjectBase
    {
        /// <summary>
        /// Gets a value indicating whether the model info is a configurable product.
        /// </summary>
        public bool IsConfigurableProduct
        {
            // Fetches the configurable-product pair once and stores both halves. A first read of
            // either this property or ConfigurableProductFamily therefore also fills the other's
            // field. The lookup runs again only while isConfigurableProduct has no value.
            get
            {
                if (!isConfigurableProduct.HasValue)
                {
                    (bool, ConfigurableProductFamily?) result = GetConfigurableProductInfo();
                    isConfigurableProduct = result.Item1;
                    configurableProductFamily = result.Item2;
                }

                return isConfigurableProduct.Value;
            }
        }

        /// <summary>
        /// Gets the model info's configurable product family (if one exists).
        /// </summary>
        public ConfigurableProductFamily ConfigurableProductFamily
        {
            // Shares GetConfigurableProductInfo with IsConfigurableProduct and overwrites both
            // fields. When the returned family is null the field stays without a value, so every
            // read repeats the lookup and Nullable.Value then throws InvalidOperationException.
            // This property is only usable for models whose lookup returns a family.
            get
            {
                if (!configurableProductFamily.HasValue)
                {
                    (bool, ConfigurableProductFamily?) result = GetConfigurableProductInfo();
                    isConfigurableProduct = result.Item1;
                    configurableProductFamily = result.Item2;
                }

                return configurableProductFamily.Value;
            }
        }

        /// <summary>
        /// Gets a collection of the model info's model info list types.
        /// </summary>
        public IList<ModelInfoListType> ModelinfoListTypes
        {
            // Splits the stored flag value into individual ModelInfoListType values. A null field
            // gives an empty list, and a fresh list is built on every read, so callers may modify
            // the result without affecting the instance.
            get
            {
                IList<ModelInfoListType> returnList = new List<ModelInfoListType>();
                // x & (x - 1) clears the lowest set bit, so the result is non-zero only when two
                // or more bits are set. For example 6 (110) & 5 (101) = 4 takes the enumeration
                // branch. By contrast 4 (100) & 3 (011) = 0 takes the single-value branch, and so
                // does 0, which yields a one-element list holding 0 cast to ModelInfoListType.
                if (modelinfoListType != null)
                {
                    // Test to see if there is more than one bit
                    if ((modelinfoListType & (modelinfoListType - 1)) != 0)
                    {
                        // Enumerate the flags
                        foreach (ModelInfoListType eachFlag in Enum.GetValues(typeof(ModelInfoListType)))
                        {
                            // Matches any member that shares at least one bit with the stored
                            // value, not only exact single-bit members, so a defined combined
                            // member is also returned when any of its bits is set. Members whose
                            // value is zero never match. Results follow the order in which
                            // Enum.GetValues returns the members.
                            if (((uint)eachFlag & modelinfoListType.Value) != 0)
                                returnList.Add(eachFlag);
                        }
                    }
                    else
                    {
                        // At most one bit is set, so the stored value itself is the only entry and
                        // no enumeration is needed.
                        returnList.Add((ModelInfoListType)modelinfoListType.Value);
                    }

                }
                return returnList;
            }
        }

        /// <summary>
        /// Gets a list of the model infos that belong to the model info's product group.
        /// </summary>
        /// <value>
        /// A list of the model infos that belong to the model info's product group.
        /// </value>
        public ReadOnlyCollection<ModelInfo> ProductGroupMembersList
        {
            get
            {
                // The field is assigned before any query runs, so the membership decision and the
                // loaded members stay fixed for the life of the instance, even when no rows come
                // back.
                if (productGroupMembersList == null)
                {
                    productGroupMembersList = new List<ModelInfo>();
                    // Loads only when this model takes part in a product group: either
                    // productGroupMemberListCount is above zero or ProductGroupModelInfo is set.
                    // Otherwise the cached list stays empty and no query is made.
                    if (productGroupMemberListCount > 0 || ProductGroupModelInfo != null)
                    {
                        using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ProductGroupMembers", true))
                        {
                            // Members are keyed by the group's model. When ProductGroupModelInfo
                            // is set its Id is sent, so a model whose group model has Id 40
                            // queries with 40, not its own Id. When it is null, this model's own
                            // Id is used, which covers the case where only the member count is
                            // positive.
                            uint productGroupModelInfoId = (ProductGroupModelInfo != null) ? ProductGroupModelInfo.Id : Id;

                            provider.Add("@ProductGroupModelInfoID", productGroupModelInfoId);

                            // The reader is consumed inside the provider's using block, so all
                            // rows are read before the provider is disposed.
                            IBelridorDataReader dataReader = provider.ExecuteReader();
                            while (dataReader.Read())
                            {
                                // Each row supplies only a member ID. The ModelInfo is resolved
                                // through the controller's GetModelInfo instead of being built
                                // from the row here.
                                productGroupMembersList.Add
                                    (ModelInfoController.GetController().GetModelInfo(dataReader.GetNotNullUInt32("ProductGroupMemberModelInfoID")));
                            }
                        }
                    }
                }
                // AsReadOnly wraps the cached list without copying it, so callers see a read-only
                // view of the same list the instance holds.
                return productGroupMembersList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's model info power lookup infos. If the model info is not in the database, the list will
        /// be empty.
        /// </summary>
        /// <value>
        /// The model info's model info power lookup infos.
        /// </value>
        public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, PowerLookupInfo> PowerLookupInfos
        {
            get
            {
                // Unlike the other lists, an empty collection counts as not loaded. A model with
                // no power lookup rows therefore runs SEL_ModelInfoPowerLookupInfos again on every
                // read, and each reload replaces the field with a new ReferenceLazyLoadList.
                if (powerLookupInfos == null || powerLookupInfos.Count <= 0)
                {
                    powerLookupInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, PowerLookupInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_ModelInfoPowerLookupInfos", true))
                    {
                        provider.Add("@ModelInfoID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            // The ID column is read as nullable, and rows where it is null are
                            // skipped instead of failing. Each present ID is turned into an object
                            // by PowerLookupInfo.Fetch rather than by CreateNew from the row.
                            var powerLookupInfoId = dataReader.GetUInt32("POWERLOOKUPINFOID");
                            if (powerLookupInfoId != null)
                            {
                                this.powerLookupInfos.Add(PowerLookupInfo.Fetch(powerLookupInfoId.Value));
                            }
                        }
                    }
                }

                return powerLookupInfos.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's accessory info. If the model has no accessories, null is returned.
        /// </summary>
        /// <value>
        /// The model info's accessories info.
        /// </value>
        public AccessoryInfo AccessoryInfo
        {
            get
            {
                // Returns the Value of the accessoryInfo field on each read. This getter runs no
                // query itself, and when that value is produced is decided by the field.
                return accessoryInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's ballast info.
        /// </summary>
        /// <value>
        /// The model info's ballast info.
        /// </value>
        public BallastInfo BallastInfo
        {
            get
            {
                // Same pass-through as AccessoryInfo, reading ballastInfo.Value.
                return ballastInfo.Value;
            }
        }

        /// <summary>
        /// Gets the button group list.
        /// </summary>
        /// <value>
        /// The button group list.
        /// </value>
        public ReadOnlyCollection<ButtonGroupInfo> ButtonGroupInfoList
        {
            get
            {
                // Button groups come straight from sel_BtnGroupInfosForModelInfo in reader order.
                // Unlike ButtonInfoList, there is no controller cache and no product-type check
                // here.
                if (buttonGroupInfoList == null)
                {
                    buttonGroupInfoList = new List<ButtonGroupInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_BtnGroupInfosForModelInfo", true))
                    {
                        provider.Add("@ModelInfoID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            buttonGroupInfoList.Add(ButtonGroupInfo.CreateNew(dataReader));
                        }
                    }
                }
                return buttonGroupInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's button list.
        /// </summary>
        /// <value>
        /// The model info's button list.
        /// </value>
        public ReadOnlyCollection<ButtonInfo> ButtonInfoList
        {
            get
            {
                // Picks one of three sources on the first read, and the list it produces is then
                // kept for the instance.
                if (buttonInfoList == null)
                {
                    // In the DB product type the database is always queried, even when the
                    // controller holds cached buttons for this Id.
                    if (GulliverConfiguration.Instance.ProductType == ProductType.DB)
                    {
                        buttonInfoList = new List<ButtonInfo>();
                        using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ButtonInfosForModelInfo", true))
                        {
                            provider.Add("@ModelInfoID", Id);

                            IBelridorDataReader dataReader = provider.ExecuteReader();
                            while (dataReader.Read())
                            {
                                buttonInfoList.Add(ButtonInfo.CreateNew(dataReader));
                            }
                        }
                    }
                    else if (ModelInfoController.GetController().ButtonInfos != null && ModelInfoController.GetController().ButtonInfos.ContainsKey(this.Id))
                    {
                        // The field now refers to the controller's own list object, because a
                        // reference cast does not copy. Buttons added to that list later also
                        // appear here, but HasIRButton, HasPhantomButton and HasPhysicalButton
                        // keep the answer they computed first. The cast throws
                        // InvalidCastException if the stored value is not a List<ButtonInfo>.
                        buttonInfoList = (List<ButtonInfo>)ModelInfoController.GetController().ButtonInfos[Id];
                    }
                    else
                    {
                        if (buttonInfoList == null)
                        {
                            buttonInfoList = new List<ButtonInfo>();
                        }

                        // Neither the DB product type nor a controller entry applied, so the same
                        // procedure as the DB branch fills a new list.
                        using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ButtonInfosForModelInfo", true))
                        {
                            provider.Add("@ModelInfoID", Id);

                            IBelridorDataReader dataReader = provider.ExecuteReader();
                            while (dataReader.Read())
                            {
                                buttonInfoList.Add(ButtonInfo.CreateNew(dataReader));
                            }
                        }
                    }
                }
                return buttonInfoList.AsReadOnly();

            }
        }

        /// <summary>
        /// Gets the model info's contained model infos. If the model info is not a container model, the list will
        /// be empty.
        /// </summary>
        /// <value>
        /// The model info's contained model infos.
        /// </value>
        public ReadOnlyCollection<ContainedModelInfo> ContainedModelInfoList
        {
            get
            {
                if (containedModelInfoList == null)
                {
                    // Rows are keyed by this model as the container. A model that contains nothing
                    // keeps an empty list and does not query again.
                    containedModelInfoList = new List<ContainedModelInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ContainedModelInfos", true))
                    {
                        provider.Add("@ModelInfoID_ContainerModel", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            containedModelInfoList.Add(ContainedModelInfo.CreateNew(dataReader));
                        }
                    }
                }
                return containedModelInfoList.AsReadOnly();
            }
        }


        /// <summary>
        /// Gets the model info's contained link model infos.
        /// </summary>
        /// <value>
        /// The model info's contained link model infos.
        /// </value>
        public ReadOnlyCollection<ContainedModelLinkInfo> ContainedModelLinkInfoList
        {
            get
            {
                if (containedModelLinkInfoList == null)
                {
                    // Uses the same container parameter as ContainedModelInfoList but a different
                    // procedure, and is cached separately, so reading one list never loads the
                    // other.
                    containedModelLinkInfoList = new List<ContainedModelLinkInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ContainedModelLinkInfos", true))
                    {
                        provider.Add("@ModelInfoID_ContainerModel", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            containedModelLinkInfoList.Add(ContainedModelLinkInfo.CreateNew(dataReader));
                        }
                    }
                }
                return containedModelLinkInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's control station info. If the model has no control stations, null is returned.
        /// </summary>
        /// <value>
        /// The model info's control station info.
        /// </value>
        public ControlStationDeviceInfo ControlStationDeviceInfo
        {
            get
            {
                // Pass-through of controlStationDeviceInfo.Value. DeviceFamilyType reads this
                // first when choosing a family.
                return controlStationDeviceInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's description.
        /// </summary>
        /// <value>
        /// The model info's description.
        /// </value>
        public string Description
        {
            get
            {
                // Built on every read by GetModelInfoDescription with null as its argument.
                // Nothing is cached in this property.
                return GetModelInfoDescription(null);
            }
        }

        /// <summary>
        /// Gets the model info's description parameter string's string keys. If there are no parameters (this
        /// is most cases) the list will be empty.
        /// </summary>
        /// <value>
        /// The model info's description parameter string's string keys.
        /// </value>
        private ReadOnlyCollection<I18NStringKey> DescriptionParamStringKeyList
        {
            get
            {
                if (descriptionParamStringKeyList == null)
                {
                    // Keys keep the row order returned by SEL_DESCRIPTIONPARAMSFORMODELINFO. Each
                    // key is read from the STRINGKEY and STRINGID columns together through
                    // GetNotNullI18NStringKey.
                    descriptionParamStringKeyList = new List<I18NStringKey>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_DESCRIPTIONPARAMSFORMODELINFO", true))
                    {
                        provider.Add("@MODELINFOID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            descriptionParamStringKeyList.Add(dataReader.GetNotNullI18NStringKey("STRINGKEY", "STRINGID"));
                        }
                    }
                }
                return descriptionParamStringKeyList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's enclosure device info. If the model has no enclosure, null is returned.
        /// </summary>
        /// <value>
        /// The model info's enclosure device info.
        /// </value>
        public EnclosureDeviceInfo EnclosureDeviceInfo
        {
            get
            {
                // Pass-through of enclosureDeviceInfo.Value. DeviceFamilyType uses it only when
                // neither a control station nor a ceiling device is present.
                return enclosureDeviceInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's enclosure info. If the model has no enclosures, null is returned.
        /// </summary>
        /// <value>
        /// The model info's enclosure info.
        /// </value>
        public EnclosureInfo EnclosureInfo
        {
            get
            {
                // Pass-through of enclosureInfo.Value, kept apart from EnclosureDeviceInfo.
                return enclosureInfo.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is a 230 volts thermostat.
        /// </summary>
        /// <value>
        /// <see langword="true"/>
        /// if this is a 230 volts thermostat; otherwise, <see langword="false"/>
        /// </value>
        public bool IsTwoThirtyVoltsThermostat
        {
            get
            {
                // A single Id comparison against Thermostat230VModelInfoId. No component data is
                // consulted, so no query runs.
                return (Id == Thermostat230VModelInfoId);
            }
        }

        /// <summary>
        /// Gets the model info's toolbox platform types.
        /// </summary>
        /// <value>
        /// The model info's toolbox platform types.
        /// </value>
        public ToolboxPlatformTypes ToolboxPlatformTypes
        {
            get
            {
                // Falls back in three steps: the model's own toolboxPlatformTypes when set, else
                // the first family category's value, else None. The ?? chain short-circuits, so
                // FamilyCategoryInfoList is loaded only when the model's own value is null. Only
                // the first category counts, even if later categories differ.
                return toolboxPlatformTypes ?? FamilyCategoryInfoList.FirstOrDefault()?.ToolboxPlatformTypes ?? ToolboxPlatformTypes.None;
            }
        }

        /// <summary>
        /// Gets a <see cref="ReadOnlyCollection{T}"/> of the family category info objects for 
        /// this model info.
        /// </summary>
        /// <value>
        /// The family category info objects.
        /// </value>
        public ReadOnlyCollection<FamilyCategoryInfo> FamilyCategoryInfoList
        {
            get
            {
                if (familyCategoryInfoList == null)
                {
                    // Builds into a local list and assigns the field only after both queries
                    // finish. An exception during loading therefore leaves the field null, and the
                    // next read tries again.
                    List<FamilyCategoryInfo> localFamilyCatInfoList = new List<FamilyCategoryInfo>();

                    // Try to get the family category using the model info ID.
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FamilyCatInfosForModelInfo", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                         
                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            localFamilyCatInfoList.Add(FamilyCategoryInfo.CreateNew(dataReader));
                        }
                    }

                    // If the above attempt did not return any objects, then we need to get the family category using the default family category ID.
                    if (localFamilyCatInfoList.Count == 0)
                    {
                        // The fallback runs only when the model-specific query returned no rows.
                        // It reads the category named by defaultFamilyCategoryId, cast to ushort
                        // for the parameter. For example, a model with no rows of its own and a
                        // default ID of 3 gets the rows for category 3.
                        using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_FAMILYCATEGORYINFOBYID", true))
                        {
                            provider.Add("@FAMILYCATEGORYINFOID", (ushort)(defaultFamilyCategoryId));

                            IBelridorDataReader dataReader = provider.ExecuteReader();
                            while (dataReader.Read())
                            {
                                localFamilyCatInfoList.Add(FamilyCategoryInfo.CreateNew(dataReader));
                            }
                        }
                    }

                    familyCategoryInfoList = localFamilyCatInfoList;
                }

                return familyCategoryInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ModelInfo"/> has a IR button.
        /// </summary>
        /// <value>
        ///   <see langword="true"/> if this has a infrared button; otherwise, <see langword="false"/>.
        /// </value>
        public bool HasIRButton
        {
            get
            {
                // Scans the buttons once and caches the answer, loading ButtonInfoList first if
                // needed. The loop does not stop at the first match, but the result is the same:
                // true if any button is an IR button, and false for an empty list.
                if (!hasIRButton.HasValue)
                {
                    hasIRButton = false;
                    foreach(var buttonInfo in ButtonInfoList)
                    {
                        if (buttonInfo.IsIRButton)
                        {
                            hasIRButton = true;
                        }
                    }
                }
                return hasIRButton.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ModelInfo"/> has a phantom button.
        /// </summary>
        /// <value>
        ///   <see langword="true"/> if this has a phantom button; otherwise, <see langword="false"/>.
        /// </value>
        public bool HasPhantomButton
        {
            get
            {
                // Same cached scan as HasIRButton, testing IsPhantomButton instead.
                if (!hasPhantomButton.HasValue)
                {
                    hasPhantomButton = false;
                    foreach (var buttonInfo in ButtonInfoList)
                    {
                        if (buttonInfo.IsPhantomButton)
                        {
                            hasPhantomButton = true;
                        }
                    }
                }
                return hasPhantomButton.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ModelInfo"/> has a physical button.
        /// </summary>
        /// <value>
        ///   <see langword="true"/> if this has a physical button; otherwise, <see langword="false"/>.
        /// </value>
        public bool HasPhysicalButton
        {
            get
            {
                // Same cached scan as HasIRButton, testing IsPhysicalButton. A model can report
                // true for several of these flags at once.
                if (!hasPhysicalButton.HasValue)
                {
                    hasPhysicalButton = false;
                    foreach (var buttonInfo in ButtonInfoList)
                    {
                        if (buttonInfo.IsPhysicalButton)
                        {
                            hasPhysicalButton = true;
                        }
                    }
                }
                return hasPhysicalButton.Value;
            }
        }

        /// <summary>
        /// Gets the model info's integration port controller info. If the model has no integration ports, the list will be empty.
        /// </summary>
        /// <value>
        /// The model info's integration port controller info.
        /// </value>
        public ReadOnlyCollection<IntegrationPortControllerInfo> IntegrationPortControllerInfoList
        {
            get
            {
                // Loaded once from sel_IntgrnPortCntlrInfosByMdl. A model without integration
                // ports keeps an empty list and is not queried again.
                if (integrationPortControllerInfoList == null)
                {
                    integrationPortControllerInfoList = new List<IntegrationPortControllerInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_IntgrnPortCntlrInfosByMdl", true))
                    {
                        provider.Add("@ModelInfoID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            integrationPortControllerInfoList.Add(IntegrationPortControllerInfo.CreateNew(dataReader));
                        }
                    }
                }
                return integrationPortControllerInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's integration port.
        /// </summary>
        /// <value>
        /// The model info's integration port info list.
        /// </value>
        public ReadOnlyCollection<IntegrationPortInfo> IntegrationPortInfoList
        {
            get
            {
                // Port infos come from a different procedure than the controller infos above and
                // are cached independently.
                if (integrationPortInfoList == null)
                {
                    integrationPortInfoList = new List<IntegrationPortInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_IntegrationPortInfosForMdl", true))
                    {
                        provider.Add("@ModelInfoID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            integrationPortInfoList.Add(IntegrationPortInfo.CreateNew(dataReader));
                        }
                    }
                }
                return integrationPortInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this ModelInfo has the IsModelInactive attribute.
        /// </summary>
        /// <value><see langword="true"/> if this ModelInfo has the IsModelInactive attribute; otherwise, <see langword="false"/>.</value>
        public bool IsModelInactive
        {
            get
            {
                // Returns the stored flag. No query or derivation happens here.
                return isModelInactive;
            }
        }

        /// <summary>
        /// Gets the model info's device family type.
        /// </summary>
        /// <value>
        /// The model info's device family type.
        /// </value>
        public Infrastructure.DomainObjectFramework.DeviceFamily DeviceFamilyType
        {
            get
            {
                // Takes the family type from the first present component in priority order:
                // control station, then ceiling device, then enclosure device. A model with none
                // of them yields DeviceFamily.Unknown. Nothing is cached, so each read evaluates
                // these components again, and a lower-priority component is ignored whenever a
                // higher one exists.
                Infrastructure.DomainObjectFramework.DeviceFamily deviceFamilyType =
                    Infrastructure.DomainObjectFramework.DeviceFamily.Unknown;
                if (this.ControlStationDeviceInfo != null)
                {
                    deviceFamilyType = this.ControlStationDeviceInfo.DeviceFamilyType;
                }
                else if (this.CeilingDeviceInfo != null)
                {
                    deviceFamilyType = this.CeilingDeviceInfo.DeviceFamilyType;
                }
                else if (this.EnclosureDeviceInfo != null)
                {
                    deviceFamilyType = this.EnclosureDeviceInfo.DeviceFamilyType;
                }
                return deviceFamilyType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this ModelInfo is a virtual model.
        /// </summary>
        /// <value><see langword="true"/> if this ModelInfo has the virtual attribute; otherwise, <see langword="false"/>.</value>
        public bool IsModelVirtual
        {
            get
            {
                // Returns the stored flag as set on the instance.
                return isModelVirtual;
            }
        }

        /// <summary>
        /// Gets the model info's keypad controller info. If the model info has no keypad controller, null is returned.
        /// </summary>
        /// <value>
        /// The model info's keypad controller info.
        /// </value>
        public KeypadControllerInfo KeypadControllerInfo
        {
            get
            {
                // Pass-through of keypadControllerInfo.Value.
                return keypadControllerInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's Led controller info. If the model has no Led controller, null is returned.
        /// </summary>
        /// <value>
        /// The model info's Led controller info.
        /// </value>
        public LedControllerInfo LedControllerInfo
        {
            get
            {
                // Pass-through of ledControllerInfo.Value. This is separate from LedInfoList,
                // which loads per-LED rows.
                return ledControllerInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's LED information.  If the model has no LEDs, the list will be empty.
        /// </summary>
        /// <value>
        /// The model info's LED information.
        /// </value>
        public ReadOnlyCollection<LedInfo> LedInfoList
        {
            get
            {
                if (ledInfoList == null)
                {
                    // Each LED row becomes a LedInfo through LedInfo.CreateNew, in reader order.
                    // An empty result is cached as well.
                    ledInfoList = new List<LedInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LedInfosForModelInfo", true))
                    {
                        provider.Add("@ModelInfoID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            ledInfoList.Add(LedInfo.CreateNew(dataReader));
                        }
                    }
                }
                return ledInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's IR keypad info. If the model has no IR keypads, null is returned.
        /// </summary>
        /// <value>
        /// The model info's IR keypad info.
        /// </value>
        public IRKeypadInfo IRKeypadInfo
        {
            get
            {
                // Pass-through of irKeypadInfo.Value. HasIRButton looks at buttons instead and
                // does not use this.
                return irKeypadInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's RF controller info. If the model info has no RF controller, null is returned.
        /// </summary>
        /// <value>
        /// The model info's RF controller info.
        /// </value>
        public RFControllerInfo RFControllerInfo
        {
            get
            {
                return rfControllerInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's speaker info. If the model info has no speakers, null is returned.
        /// </summary>
        /// <value>
        /// The model info's speaker info.
        /// </value>
        public SpeakerInfo SpeakerInfo
        {
            get
            {
                return speakerInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's display component info. If the model info has no display components, null is returned.
        /// </summary>
        /// <value>
        /// The model info's display component info.
        /// </value>
        public DisplayComponentInfo DisplayComponentInfo
        {
            get
            {
                return displayComponentInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's Ald sensor info.
        /// </summary>
        /// <value>
        /// The model info's Ald sensor info.
        /// </value>
        public ALDSensorInfo ALDSensorInfo
        {
            get
            {
                // Pass-through of aldSensorInfo.Value.
                return aldSensorInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's slider filter info.
        /// </summary>
        /// <value>
        /// The model info's slider filter info.
        /// </value>
        public QSSliderFilterInfo QSSliderFilterInfo
        {
            get
            {
                // Pass-through of qsSliderFilterInfo.Value.
                return qsSliderFilterInfo.Value;
            }
        }


        /// <summary>
        /// Gets the link node info list.
        /// If the model info has not been loaded, it will be loaded.
        /// </summary>
        /// <value>
        /// The link node info list.
        /// </value>
        public ReadOnlyCollection<LinkNodeInfo> LinkNodeInfoList
        {
            get
            {
                if (linkNodeInfoList == null)
                {
                    // Uses the same source choice as ButtonInfoList's non-DB path: the
                    // controller's cached list for this Id when present, otherwise a query on
                    // sel_LinkNodeInfos. There is no product-type check here.
                    if (ModelInfoController.GetController().LinkNodeInfos != null && ModelInfoController.GetController().LinkNodeInfos.ContainsKey(this.Id))
                    {
                        // Shares the controller's list object through the cast rather than copying
                        // it. A stored value of any other type makes the cast throw
                        // InvalidCastException.
                        linkNodeInfoList = (List<LinkNodeInfo>)ModelInfoController.GetController().LinkNodeInfos[Id];
                    }
                    else
                    {
                        if (linkNodeInfoList == null)
                        {
                            linkNodeInfoList = new List<LinkNodeInfo>();
                        }

                        using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LinkNodeInfos", true))
                        {
                            provider.Add("@ModelInfoID", Id);

                            IBelridorDataReader dataReader = provider.ExecuteReader();
                            while (dataReader.Read())
                            {
                                linkNodeInfoList.Add(LinkNodeInfo.CreateNew(dataReader));
                            }
                        }
                    }
                }
                return linkNodeInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can have color appended to the model number.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if can have color in model number; otherwise, <see langword="false" />.
        /// </value>
        public bool CanAppendColorToModelNumber
        {
            get
            {
                // Delegates to CanAppendColorInModelNumberPrivate on every read. No value is
                // cached here.
                return CanAppendColorInModelNumberPrivate();
            }
        }

        /// <summary>
        /// Gets the model info's base belridor model number.
        /// </summary>
        /// <value>
        /// The model info's base belridor model number.
        /// </value>
        public string BelridorModelNumberBase
        {
            get
            {
                // Computed on every read by GetModelInfoBelridorModelNumberBase with a null
                // argument. ToolboxName also falls back to this value.
                return GetModelInfoBelridorModelNumberBase(null);
            }
        }

        /// <summary>
        /// Gets the maximum power.
        /// </summary>
        /// <value>
        /// The maximum power.
        /// </value>
        public uint MaximumPower
        {
            get
            {
                // Returns the stored value without any lookup.
                return maximumPower;
            }
        }

        /// <summary>
        /// Gets the model info's non-system contact closure output info. If the model does not have non-system contact closure outputs, null is returned.
        /// </summary>
        /// <value>
        /// The model info's non-system contact closure output info.
        /// </value>
        public NonSystemContactClosureOutputInfo NonSystemContactClosureOutputInfo
        {
            get
            {
                // Pass-through of nonSystemContactClosureOutputInfo.Value.
                return nonSystemContactClosureOutputInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's one way transmitter info. If the model has no one way transmitter, null is returned.
        /// </summary>
        /// <value>
        /// The model info's one way transmitter info.
        /// </value>
        public OneWayTransmitterInfo OneWayTransmitterInfo
        {
            get
            {
                return oneWayTransmitterInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's power supply info. If the model has no power supply, null is returned.
        /// </summary>
        /// <value>
        /// The model info's power supply info.
        /// </value>
        public PowerSupplyInfo PowerSupplyInfo
        {
            get
            {
                return powerSupplyInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's price group type.
        /// </summary>
        /// <value>
        /// The model info's price group type.
        /// </value>
        public PriceGroupType PriceGroupType
        {
            get
            {
                // Returns the stored price group without any lookup.
                return priceGroupType;
            }
        }

        /// <summary>
        /// Gets the model info's processor info. If the model info has no Processor, null will be returned.
        /// </summary>
        /// <value>
        /// The model info's Processor info.
        /// </value>
        public ProcessorInfo ProcessorInfo
        {
            get
            {
                return processorInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's RF map info. If the model info has no RF map, the result will be null.
        /// </summary>
        /// <value>
        /// The model Info's RF map Info.
        /// </value>
        public RFMapInfo RFMapInfo
        {
            get
            {
                // Pass-through of rfMapInfo.Value.
                return rfMapInfo.Value;
            }
        }

        /// <summary>
        /// Gets the scene controller info.
        /// </summary>
        /// <value>
        /// The scene controller info.
        /// </value>
        public SceneControllerInfo SceneControllerInfo
        {
            get
            {
                return sceneControllerInfo.Value;
            }
        }
      
        /// <summary>
        /// Gets the model info's sensor connection info. If the model has no sensor connection info, null is returned.
        /// </summary>
        /// <value>
        /// The model info's sensor connection info.
        /// </value>
        public SensorConnectionInfo SensorConnectionInfo
        {
            get
            {
                // Pass-through of sensorConnectionInfo.Value. SensorConnectionSystemType
                // dereferences this result directly.
                return sensorConnectionInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's sensor group info. If the model has no sensor group, null is returned.
        /// </summary>
        /// <value>
        /// The model info's sensor group info.
        /// </value>
        public SensorGroupInfo SensorGroupInfo
        {
            get
            {
                return sensorGroupInfo.Value;
            }
        }

        /// <summary>
        /// Gets the model info's fan configuration info. If the model info has no fan configuration, null is returned.
        /// </summary>
        /// <value>
        /// The model info's fan constituration info.
        /// </value>
        public FanConfigurationInfo FanConfigurationInfo
        {
            get
            {
                return fanConfigurationInfo.Value;
            }
        }

        /// <summary>
        /// Will get the first SensorInfo object relative to the SensorGroupModelInfo.  Will return null if there
        /// are no SensorInfo objects.
        /// </summary>
        /// <value>
        /// The first SensorInfo object in the list.
        /// </value>
        public SensorInfo FirstSensorInfo
        {
            get
            {
                // Returns element 0 of SensorInfoList, or null when that list is empty.
                // SensorInfoList is read twice when it has entries.
                if (SensorInfoList.Count > 0)
                {
                    return SensorInfoList[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the sensor connection system type.
        /// </summary>
        /// <value>
        /// The sensor connection system type.
        /// </value>
        public SystemTypes SensorConnectionSystemType
        {
            // Derived on each read from SensorConnectionInfo and independent of the stored
            // SystemTypes property. SensorConnectionInfo is dereferenced without a check, so a
            // model whose sensor connection info is null throws NullReferenceException here.
            get
            {
                // Counts the detail entries whose SensorTypes report wireless. The wired filter
                // below is independent, so an entry that reports both is counted in both totals.
                var sensorConnectionDetailInfo = SensorConnectionInfo.SensorConnectionDetailInfoList.Where(sensorConnectionDetailInfo => sensorConnectionDetailInfo.SensorTypes.IsWireless());
                int numberOfWirelessSensors = sensorConnectionDetailInfo.Count();
                var sensorConnectionDetailInfo2 = SensorConnectionInfo.SensorConnectionDetailInfoList.Where(sensorConnectionDetailInfo2 => sensorConnectionDetailInfo2.SensorTypes.IsWired());
                int numberOfWiredSensors = sensorConnectionDetailInfo2.Count();
                // The wired count decides first. Any wired entry gives Hybrid when at least one
                // wireless entry also exists, and Wired otherwise. For example, 2 wired and 1
                // wireless gives Hybrid, 0 wired and 3 wireless gives Wireless, and an empty
                // detail list gives None.
                if (numberOfWiredSensors > 0)
                {
                    if (numberOfWirelessSensors > 0)
                    {
                        return SystemTypes.Hybrid;
                    }
                    return SystemTypes.Wired;
                }

                if (numberOfWirelessSensors > 0)
                {
                    return SystemTypes.Wireless;
                }

                return SystemTypes.None;
            }
        }

        /// <summary>
        /// Gets a list of a short form property address map info objects
        /// </summary>
        /// <value>
        /// A list of a short form property address map info objects
        /// </value>
        public ReadOnlyCollection<ShortFormPropertyAddressMapInfo> ShortFormPropertyAddressMapInfoList
        {
            get
            {
                if (shortFormPropertyAddressMapInfoList == null)
                {
                    // Loaded once from sel_ShrtFrmPropAddrMapByMdl. Unlike FamilyCategoryInfoList,
                    // there is no fallback source when no rows come back.
                    shortFormPropertyAddressMapInfoList = new List<ShortFormPropertyAddressMapInfo>();

                    // Try to get the model info details using the model info ID.
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ShrtFrmPropAddrMapByMdl", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            shortFormPropertyAddressMapInfoList.Add(ShortFormPropertyAddressMapInfo.CreateNew(dataReader));
                        }
                    }
                }
                return shortFormPropertyAddressMapInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a list of SwitchLegControllerInfo for the Model.
        /// </summary>
        /// <value>
        /// A List of SwitchLegControllerInfo.
        /// </value>
        public ReadOnlyCollection<SwitchLegControllerInfo> SwitchLegControllerInfoList
        {
            get
            {
                if (switchLegControllerInfoList == null)
                {
                    // Switch-leg controllers are loaded once by Id. The field is set before the
                    // query, so an empty result is never re-queried.
                    switchLegControllerInfoList = new List<SwitchLegControllerInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_SwitchLegControllerInfos", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            switchLegControllerInfoList.Add(SwitchLegControllerInfo.CreateNew(dataReader));
                        }
                    }
                }

                return switchLegControllerInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a list of EmitterControllerInfo for for the Model.
        /// </summary>
        /// <value>
        /// A List of EmitterControllerInfo.
        /// </value>
        public ReadOnlyCollection<EmitterControllerInfo> EmitterControllerInfoInfoList
        {
            get
            {
                if (emitterControllerInfoList == null)
                {
                    // Loaded once from sel_EmitterControllerInfos into emitterControllerInfoList,
                    // following the same cache-on-first-read pattern.
                    emitterControllerInfoList = new List<EmitterControllerInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_EmitterControllerInfos", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            emitterControllerInfoList.Add(EmitterControllerInfo.CreateNew(dataReader));
                        }
                    }
                }

                return emitterControllerInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the system types (nothing, wired, wireless, or hybrid)
        /// </summary>
        /// <value>The system types.</value>
        public SystemTypes SystemTypes
        {
            get
            {
                // Returns the stored value. It is not recomputed from the sensor connections, as
                // SensorConnectionSystemType is.
                return systemTypes;
            }
        }

        /// <summary>
        /// Gets the model info's telnet port info list. If the model has no telnet ports, the list will be empty.
        /// </summary>
        /// <value>
        /// The model info's telnet port info list.
        /// </value>
        public ReadOnlyCollection<TelnetPortInfo> TelnetPortInfoList
        {
            get
            {
                if (telnetPortInfoList == null)
                {
                    // Telnet ports load once from sel_TelnetPortInfosForModelInfo. An empty list
                    // means the model has none, and no further query runs.
                    telnetPortInfoList = new List<TelnetPortInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TelnetPortInfosForModelInfo", true))
                    {
                        provider.Add("@ModelInfoID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            telnetPortInfoList.Add(TelnetPortInfo.CreateNew(dataReader));
                        }
                    }
                }
                return telnetPortInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the model info's toolbox name.
        /// </summary>
        /// <value>
        /// The model info's toolbox name.
        /// </value>
        public string ToolboxName
        {
            get
            {
                // Without a toolbox name key, the model number base is the name and localization
                // is not attempted. Nothing is cached, so the lookup below runs again on every
                // read.
                if (toolboxNameStringKey != null)
                {
                    string toolboxName = null;

                    try
                    {
                        // Parameters are resolved first, each through the same reader with a null
                        // culture. They are then passed in list order to the GetString overload
                        // that takes a string array. For example, two parameter keys give a
                        // two-element array whose first item is the first key's text.
                        IBelridorI18NReaderInstance i18nReader = BelridorI18NReader.GetReader().GetInstance();
                        // Reading ToolboxNameParamStringKeyList here runs its query on first use.
                        // Because it sits inside the try block, a BelridorException from it also
                        // leads to the fallback name.
                        if (ToolboxNameParamStringKeyList.Any())
                        {
                            string[] paramNameStrings = ToolboxNameParamStringKeyList.Select(stringKey => i18nReader.GetString(stringKey, (CultureInfo)null)).ToArray();
                            toolboxName = i18nReader.GetString(toolboxNameStringKey, paramNameStrings);
                        }
                        else
                        {
                            // The cast to CultureInfo selects the culture overload. A bare null
                            // could also match the string-array overload.
                            toolboxName = i18nReader.GetString(toolboxNameStringKey, (CultureInfo)null);
                        }
                    }
                    catch (BelridorException ex)
                    {
                        // Only BelridorException is caught: it is reported with Error severity, and
                        // the name falls back to BelridorModelNumberBase. Other exception types
                        // propagate to the caller. A key that keeps failing is reported again on
                        // each read.
                        ExceptionProcessor.ProcessException("Unable to find a toolbox name string with StringId = " + toolboxNameStringKey, ex, ExceptionSeverity.Error);
                        toolboxName = BelridorModelNumberBase;
                    }
                    return toolboxName;
                }

                return BelridorModelNumberBase;
            }
        }

        /// <summary>
        /// Gets the model info's toolbox name param string's string keys. If there are no parameters (this
        /// is most cases) the list will be empty.
        /// </summary>
        /// <value>
        /// The model info's toolbox name param string's string keys.
        /// </value>
        private ReadOnlyCollection<I18NStringKey> ToolboxNameParamStringKeyList
        {
            get
            {
                if (toolboxNameParamStringKeyList == null)
                {
                    // Same shape as DescriptionParamStringKeyList but read from
                    // SEL_TOOLBOXNAMEPARAMSFORMODELINFO. Row order becomes the parameter order
                    // used by ToolboxName, and an empty list makes ToolboxName request the plain
                    // string without parameters.
                    toolboxNameParamStringKeyList = new List<I18NStringKey>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_TOOLBOXNAMEPARAMSFORMODELINFO", true))
                    {
                        provider.Add("@MODELINFOID", Id);

                        IBelridorDataReader dataReader = provider.ExecuteReader();
                        while (dataReader.Read())
                        {
                            toolboxNameParamStringKeyList.Add(dataReader.GetNotNullI18NStringKey("STRINGKEY", "STRINGID"));
                        }
                    }
                }
                return toolboxNameParamStringKeyList.AsReadOnly();
            }
        }
    }
}
