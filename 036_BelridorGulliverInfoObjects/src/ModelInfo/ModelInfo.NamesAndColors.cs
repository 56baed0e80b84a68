/*
 * Exposes catalog data for one product model as read-only properties, most of them computed or
 * loaded on first access and then cached in private fields of this partial class. Names come from
 * the localized string reader, with the toolbox names chosen by family category, enclosure type
 * and associated line items. Colour, voltage, zone-control UI and certification data come from
 * dictionaries on the shared model-info controller, keyed by this model's Id. Sensor, coverage,
 * load, touchscreen, wireless, optional-accessory and network-switch data come from
 * stored-procedure queries run once per instance. Cached lists are never reloaded after their
 * first successful read, so catalog data is treated as fixed for the life of the object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public partial class ModelInfo : ModelInfoObjectBase
    {
        /// <summary>
        /// Looks up the localized string for defaultNameStringKey on every read, with no caching.
        /// Returns null when no key is set, and also when the lookup throws the framework
        /// exception, which is first logged at error severity; callers must handle null in both
        /// cases.
        /// </summary>
        public string DefaultName
        {
            get
            {
                if (defaultNameStringKey != null)
                {
                    try
                    {
                        return (BelridorI18NReader.GetReader().GetInstance().GetString(defaultNameStringKey));
                    }
                    catch (BelridorException ex)
                    {
                        ExceptionProcessor.ProcessException("Unable to find a default name string with StringId = " + defaultNameStringKey, ex, ExceptionSeverity.Error);
                        return null;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Computed on every read: starts from ToolboxName and replaces it with a localized name
        /// chosen by the model's family category.
        /// </summary>
        public string CustomToolboxName
        {
            get
            {
                string nameString = ToolboxName;
                // Only the first family category decides the name. A model with no categories, or
                // whose first category matches none of the cases below, keeps ToolboxName.
                if (FamilyCategoryInfoList.Count > 0)
                {
                    switch (FamilyCategoryInfoList[0].FamilyCategoryType)
                    {
                        case FamilyCategoryType.SwitchingHospitality:
                            // The two hospitality patterns are formatted with the controller count
                            // of the first switch-leg entry, so a model whose first entry reports
                            // 4 gets its pattern filled with 4.
                            nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SfsToolboxNamePattern, SwitchLegControllerInfoList[0].NumberOfSwitchLegControllers);
                            break;
                        case FamilyCategoryType.AdaptiveHospitality:
                            nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AdaptiveToolboxNamePattern, SwitchLegControllerInfoList[0].NumberOfSwitchLegControllers);
                            break;
                        case FamilyCategoryType.ESNMotor:
                            nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ESN_Motor);
                            break;
                        case FamilyCategoryType.ESNAdaptive:
                            nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ESN_Adaptive);
                            break;
                        case FamilyCategoryType.ZeroToTenVolt:
                            // When the configured product type passes this check, the
                            // zero-to-ten-volt case leaves ToolboxName in place.
                            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                            {
                                nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZeroToTenVolt);
                            }
                            break;
                        case FamilyCategoryType.ESNSwitching:
                            nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ESN_Switching);
                            break;
                        case FamilyCategoryType.Eco:
                            nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Eco);
                            break;
                        case FamilyCategoryType.Dali:
                            nameString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Dali);
                            break;
                    }
                }
                return nameString;
            }
        }

        /// <summary>
        /// Recomputes the combined name on each read and stores it in toolboxNameWithModelNumber,
        /// starting from the base model number. The base number alone is returned when no toolbox
        /// key is set or when the toolbox name already equals the base number. Otherwise the name,
        /// or the base number, and a second part become the two format arguments of the
        /// ToolboxNameWithModelNumber pattern.
        /// </summary>
        public string ToolboxNameWithModelNumber
        {
            get
            {
                toolboxNameWithModelNumber = BelridorModelNumberBase;
                if (toolboxNameStringKey != null)
                {
                    try
                    {
                        List<string> foramtStrings = new List<string>();
                        string toolboxName = this.ToolboxName;

                        // Setting the first two format strings: name and model number (with power supply model numbers)
                        if (this.IsCustomQSKeypad() || (EnclosureInfo != null && EnclosureInfo.EnclosureType.IsModelNumberContainedInToolBoxName())
                            || (FamilyCategoryInfoList.Any() && FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.PhoenixQP2L1EProc))
                        {
                            // Custom keypads, enclosure types for which
                            // IsModelNumberContainedInToolBoxName is true, and the listed
                            // processor family get the plain toolbox name without the pattern.
                            toolboxNameWithModelNumber = toolboxName; // No added model number
                        }
                        else if (!toolboxName.Equals(BelridorModelNumberBase))
                        {
                            if (EnclosureInfo != null && EnclosureInfo.EnclosureType == EnclosureType.QP2LightingHub)
                            {
                                // Contained models are split by whether their held model has
                                // processor info. With 2 such models and 3 without, the
                                // power-supply text is formatted with 2 and 3. In this branch the
                                // base model number, not the toolbox name, is the first format
                                // argument.
                                int numControlStation = this.ContainedModelInfoList.Count(modelInfo => modelInfo.HeldModelInfo.ProcessorInfo != null);
                                int numKeypadDevices = this.ContainedModelInfoList.Count(modelInfo => modelInfo.HeldModelInfo.ProcessorInfo == null);
                                foramtStrings.Add(BelridorModelNumberBase);
                                foramtStrings.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProcessorToolboxNameWithPowerSupply, numControlStation, numKeypadDevices));
                            }
                            else if (this.IsProcessorExistsWithPowerSupplyOnly())
                            {
                                // Appends each associated line item's base number in turn: a base
                                // of M1 with items whose bases are P1 and P2 gives "M1 + P1 + P2".
                                // Each item is fetched by id, so every id in AssociatedLineItems
                                // must resolve to a model.
                                string powerSupplyNumber = BelridorModelNumberBase;
                                foreach (uint lineItemId in this.AssociatedLineItems)
                                {
                                    ModelInfo associatedModelInfo = ModelInfo.Fetch(lineItemId);
                                    powerSupplyNumber = string.Format("{0} + {1}", powerSupplyNumber, associatedModelInfo.BelridorModelNumberBase);
                                }
                                foramtStrings.Add(toolboxName);
                                foramtStrings.Add(powerSupplyNumber);
                            }
                            else if (this.FamilyCategoryInfoList.Any() && this.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.PanelOneProc)
                            {
                                // toolboxNameWithModelNumber still holds the base model number set
                                // at the top of the getter, so the panel patterns receive that
                                // number as their argument.
                                foramtStrings.Add(toolboxName);
                                foramtStrings.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PanelOneProcToolboxName, toolboxNameWithModelNumber));
                            }
                            else if (this.FamilyCategoryInfoList.Any() && this.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.PanelTwoProc)
                            {
                                foramtStrings.Add(toolboxName);
                                foramtStrings.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PanelTwoProcToolboxName, toolboxNameWithModelNumber));
                            }
                            else
                            {
                                foramtStrings.Add(toolboxName);
                                foramtStrings.Add(BelridorModelNumberBase);
                            }
                            // Every branch above adds exactly two values, so the pattern always
                            // receives two format arguments.
                            this.toolboxNameWithModelNumber = VisualIdManager.GetManager().GetString(I18NStringKey.ToolboxNameWithModelNumber, foramtStrings.ToArray());
                        }
                    }
                    catch (BelridorException ex)
                    {
                        // The formatted result is assigned only as the last step of the try block,
                        // so the field still holds the base model number when this is returned.
                        ExceptionProcessor.ProcessException("Unable to find a toolbox name string with StringId = " + toolboxNameStringKey, ex, ExceptionSeverity.Error);
                        return toolboxNameWithModelNumber;
                    }
                }
                else
                {
                    return toolboxNameWithModelNumber;
                }
                return toolboxNameWithModelNumber;
            }
        }

        /// <summary>
        /// Takes the list stored under this Id in the controller's ColorInfos dictionary, or an
        /// empty list when there is none, and keeps it for later reads. The cached field refers to
        /// the controller's own list, and the read-only wrapper keeps callers from changing it
        /// through this property.
        /// </summary>
        public ReadOnlyCollection<ColorInfo> ColorInfoList
        {
            get
            {
                if (colorInfoList == null)
                {
                    if (ModelInfoController.GetController().ColorInfos.ContainsKey(Id))
                    {
                        colorInfoList = (List<ColorInfo>)ModelInfoController.GetController().ColorInfos[Id];
                    }
                    else
                    {
                        colorInfoList = new List<ColorInfo>();
                    }
                }
                return colorInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// True only when control-station info exists and its device type is Receptacle; a model
        /// without control-station info is never a receptacle device.
        /// </summary>
        public bool IsReceptacleDevice
        {
            get
            {
                bool isReceptacleDevice = false;
                if (ControlStationDeviceInfo != null &&
                    ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Receptacle)
                {
                    isReceptacleDevice = true;
                }
                return isReceptacleDevice;
            }
        }

        /// <summary>
        /// Checks whether the device is Diva dimmer switch and is not a RA Radio.
        /// </summary>
        /// <returns>Boolean</returns>
        public bool IsDivaDimmerSwitch
        {
            get
            {
                return ControlStationDeviceInfo != null && ControlStationDeviceInfo.ControlStationDeviceType.IsDivaDimmerSwitch() && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct();
            }
        }

        /// <summary>
        /// A model with no receptacle info, or with receptacle info whose LoadType is None, is not
        /// a load device.
        /// </summary>
        public bool IsReceptacleLoadDevice
        {
            get
            {
                return ReceptacleInfo != null && ReceptacleInfo.LoadType != LoadType.None;
            }
        }

        public bool SupportReceptacleInCircuit
        {
            get
            {
                // IsReceptacleLoadDevice is tested first, so ReceptacleInfo is known to be
                // non-null before IsDownstream is read. The third-party downstream group type is
                // excluded even when downstream.
                return IsReceptacleLoadDevice && ReceptacleInfo.IsDownstream && ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.ThirdPartyDownStreamReceptacleGroup;
            }
        }

        /// <summary>
        /// For a model with product-group members that is not a receptacle device, gathers the
        /// available colours of every member that has control-station info, in member order with
        /// repeats kept, and caches the result. Any other model falls back to ColorInfoList; the
        /// cache is only built and read in the product-group branch.
        /// </summary>
        public ReadOnlyCollection<ColorInfo> ProductGroupColorInfoList
        {
            get
            {
                if (ProductGroupMembersList.Count > 0 && !(IsReceptacleDevice))
                {
                    if (productGroupColorInfoList == null)
                    {
						productGroupColorInfoList = new List<ColorInfo>();
						foreach (ModelInfo member in ProductGroupMembersList)
                    	{
							if (member.ControlStationDeviceInfo != null)
							{
							productGroupColorInfoList.AddRange(member.ControlStationDeviceInfo.AvailableColors);
							}
						}
					}
					return productGroupColorInfoList.AsReadOnly();
                }

                return ColorInfoList;
            }
        }

        public VoltageTypes VoltageTypes
        {
            get
            {
                return voltageTypes;
            }
        }

        /// <summary>
        /// Keyed by voltageTypeListID rather than Id, so models with the same voltageTypeListID get
        /// the same controller list. An id missing from VoltageInfos yields an empty list, which is
        /// then cached.
        /// </summary>
        public ReadOnlyCollection<VoltageTypes> VoltageTypeList
        {
            get
            {
                if (voltageTypeList == null)
                {
                    if (ModelInfoController.GetController().VoltageInfos.ContainsKey(voltageTypeListID))
                        voltageTypeList = (List<VoltageTypes>)ModelInfoController.GetController().VoltageInfos[voltageTypeListID];
                    else
                        voltageTypeList = new List<VoltageTypes>();
                }
                return voltageTypeList.AsReadOnly();
            }
        }
        
        /// <summary>
        /// Resolves through the lazy-load reference in wirelessTransmitterInfo;
        /// TouchscreenDeviceInfo, LedFixtureInfo and TemperatureUnitInfo follow the same pattern
        /// with their own fields.
        /// </summary>
        public WirelessTransmitterInfo WirelessTransmitterInfo
        {
            get
            {
                return wirelessTransmitterInfo.Value;
            }
        }

        /// <summary>
        /// Runs the listened-to query once for this Id and builds one entry per row. The list is
        /// assigned before the query, so a query that returns no rows leaves an empty list that is
        /// kept and not queried again.
        /// </summary>
        public ReadOnlyCollection<WirelessTransmitterInfo> WirelessTransmitterInfosListenedToList
        {

            get
            {
                if (wirelessTransmitterInfosListenedToList == null)
                {
                    wirelessTransmitterInfosListenedToList = new List<WirelessTransmitterInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_WrlsTransInfosListenedTo", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            wirelessTransmitterInfosListenedToList.Add(WirelessTransmitterInfo.CreateNew(reader));
                        }
                    }
                }
                return wirelessTransmitterInfosListenedToList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ZoneControlUIInfo> ZoneControlUIInfoList
        {
            get
            {
                if (zoneControlUIInfoList == null)
                {
                    if (ModelInfoController.GetController().ZoneControlUIInfos.ContainsKey(Id))
                    {
                        zoneControlUIInfoList = (List<ZoneControlUIInfo>)ModelInfoController.GetController().ZoneControlUIInfos[Id];
                    }
                    else
                    {
                        zoneControlUIInfoList = new List<ZoneControlUIInfo>();
                    }
                }
                return zoneControlUIInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Loaded once per instance from the sensor-association query for this Id.
        /// </summary>
        public ReadOnlyCollection<DeviceSensorAssociationInfo> DeviceSensorAssociationInfoList
        {
            get
            {
                if (deviceSensorAssociationInfoList == null)
                {
                    deviceSensorAssociationInfoList = new List<DeviceSensorAssociationInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DevSensorAssociationInfos", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Rows flagged IsObsolete are skipped, so this list holds only current
                            // associations, unlike most other lists loaded here, which keep every
                            // row.
                            if (reader.GetBool("IsObsolete") == false)
                                deviceSensorAssociationInfoList.Add(DeviceSensorAssociationInfo.CreateNew(reader));
                        }
                    }
                }
                return deviceSensorAssociationInfoList.AsReadOnly();
            }
        }

        public string ModelAppearanceEnumerationName
        {
            get
            {
               return modelAppearanceEnumerationName;
            }
        }

        public string ModelAppearanceEnumerationValue
        {
            get
            {
                return modelAppearanceEnumerationValue;
            }
        }

        /// <summary>
        /// Returned as object; IsShadeTableTop and IsNarrowFaceplateModel cast it to specific
        /// appearance enumerations before comparing.
        /// </summary>
        public object ModelAppearance
        {
            get
            {
                return modelAppearance;
            }
        }

        /// <summary>
        /// Get all the ModelInfo objects in all the FamilyCategories that the current ModelInfo is present in.
        /// </summary>
        public List<ModelInfo> FamilyCategoryModelInfoList
        {
            // Builds a new list on every read, so callers may change it freely. A model that
            // belongs to several categories appears once per category it is listed in.
            get
            {
                List<ModelInfo> modelInfoList = new List<ModelInfo>();

                foreach (FamilyCategoryInfo familyCategoryInfo in FamilyCategoryInfoList)
                {
                    foreach (ModelInfo modelInfo in familyCategoryInfo.ModelInfos)
                    {
                        modelInfoList.Add(modelInfo);
                    }
                }

                return modelInfoList;
            }
        }

        /// <summary>
        /// Holds the SensorInfo of the Ceiling Occupancy Sensor
        /// </summary>
        public ReadOnlyCollection<SensorInfo> SensorInfoList
        {
            get
            {
                // Loaded once from the ceiling sensor query and cached, including when no rows
                // come back.
                if (sensorInfoList == null)
                {
                    sensorInfoList = new List<SensorInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_CeilingDeviceSensorInfos", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            sensorInfoList.Add(SensorInfo.CreateNew(reader));
                        }
                    }
                }
                return sensorInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the DeviceLoadInfo
        /// </summary>
        public ReadOnlyCollection<DeviceLoadInfo> DeviceLoadInfoList
        {
            get
            {
                // Loaded once from the device-load query for this Id; every row is kept, with no
                // obsolete filter.
                if (deviceLoadInfoList == null)
                {
                    deviceLoadInfoList = new List<DeviceLoadInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DeviceLoadInfosForDevice", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                            deviceLoadInfoList.Add(DeviceLoadInfo.CreateNew(reader));
                    }
                }
                return deviceLoadInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Holds the Coverage Infros of the Ceiling Occupancy Sensor
        /// </summary>
        //Is not Readonly because we decided not to change ModelInfoCollection view 
        public List<CoverageInfo> SensorCoverageInfos
        {
            get
            {
                // Callers receive the cached list itself, so anything they add or remove is seen
                // by every later read of this property.
                if (sensorCoverageInfos == null)
                {
                    sensorCoverageInfos = new List<CoverageInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_CoverageInfoForModelInfo", true))
                    {
                        provider.Add("@ModelInfoId", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            sensorCoverageInfos.Add(CoverageInfo.CreateNew(reader));
                        }
                    }
                }
                return sensorCoverageInfos;
            }
        }

        /// <summary>
        /// Holds only the optional models whose catalog entry is not obsolete; both this and the
        /// next property are filled by the same single query.
        /// </summary>
        public ReadOnlyCollection<AvailableOptionalModelInfo> AvailableOptionalModelInfoList
        {
            get
            {
                FillAvailableOptionalModelInfos();
                return availableOptionalModelInfoList;
            }
        }

        /// <summary>
        /// Same rows as AvailableOptionalModelInfoList but with obsolete optional models kept.
        /// </summary>
        public ReadOnlyCollection<AvailableOptionalModelInfo> AllAvailableOptionalModelInfoList
        {
            get
            {
                FillAvailableOptionalModelInfos();
                return allAvailableOptionalModelInfoList;
            }
        }

        /// <summary>
        /// Fills both optional-model lists from one query and assigns them together at the end, so
        /// after a successful run both are set and later calls return at once. If the query or a
        /// model lookup throws, neither field is assigned and the next read runs the query again.
        /// Entries keep the order the reader returns; SortOrder is only stored on each entry, not
        /// used to sort.
        /// </summary>
        private void FillAvailableOptionalModelInfos()
        {
            if (availableOptionalModelInfoList != null)
            {
                return;
            }

            if (allAvailableOptionalModelInfoList != null)
            {
                return;
            }

            List<AvailableOptionalModelInfo> availableOptionalModelInfoTempList = new List<AvailableOptionalModelInfo>();
            List<AvailableOptionalModelInfo> allAvailableOptionalModelInfoTempList = new List<AvailableOptionalModelInfo>();

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_AvailableOptionalModelInfos", true))
            {
                provider.Add("@InpModelInfoID", Id);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    AvailableOptionalModelType availableOptioanlModelType = (AvailableOptionalModelType)(reader.GetNotNullInt32("AvailableOptionalModelTypeId"));
                    uint availableOptionalModelInfoId = (uint)reader.GetNotNullInt32("AvailableOptionalModelInfoId");
                    Int16 sortOrder = reader.GetNotNullInt16("SortOrder");
                    AvailableOptionalModelInfo availableOptionalModelInfo = new AvailableOptionalModelInfo(availableOptioanlModelType, availableOptionalModelInfoId, sortOrder);

                    allAvailableOptionalModelInfoTempList.Add(availableOptionalModelInfo);

                    // Each optional model id is resolved through the controller just to read
                    // IsObsolete, so every id in the result must resolve to a model.
                    ModelInfo availableOptionalModelInfoFromTable = ModelInfoController.GetController().GetModelInfo(availableOptionalModelInfoId);

                    if (!availableOptionalModelInfoFromTable.IsObsolete)
                    {
                        availableOptionalModelInfoTempList.Add(availableOptionalModelInfo);
                    }
                }
            }
            availableOptionalModelInfoList = availableOptionalModelInfoTempList.AsReadOnly();
            allAvailableOptionalModelInfoList = allAvailableOptionalModelInfoTempList.AsReadOnly();
        }

        public IEnumerable<AvailableOptionalModelInfo> AvailableBackboxModels
        {
            get
            {
                // The filter is deferred: it runs over the cached list each time the returned
                // sequence is enumerated.
                return AvailableOptionalModelInfoList.Where(model => model.AvailableOptionalModelType.IsBackBox());
            }
        }


		/// <summary>
		/// Chooses the default colour in a fixed order: the preferred colour if this model supports
		/// it; else the sensor group's colour with the lowest SortOrder; else the faceplate
		/// system's default if supported; else the control-station device's lowest SortOrder
		/// colour. Returns null when none applies. For example, a preferred id the model lacks, no
		/// sensor group, and a faceplate whose default is unsupported falls through to the
		/// control-station colours.
		/// </summary>
		public ColorInfo DefaultColorInfo(uint colorInfoIDFromPreference)
		{
			ColorInfo defaultColorInfo = null;
			//This is to take care of R IC device workflow.
			if (DoesSupportColor(colorInfoIDFromPreference))
			{
				defaultColorInfo = ColorInfo.Fetch(colorInfoIDFromPreference);
			}
			//This is to take care of seetouch device workflow.			
			else if (SensorGroupInfo != null && SensorGroupInfo.AvailableColors.Count > 0)
			{
				defaultColorInfo = SensorGroupInfo.AvailableColors.OrderBy(color => color.SortOrder).FirstOrDefault();
			}
			else if (ControlStationDeviceInfo != null)
			{
				FaceplateSystemInfo faceplateSystemInfo = ControlStationDeviceInfo.FaceplateSystemInfo;
				if (faceplateSystemInfo != null && DoesSupportColor(faceplateSystemInfo.DefaultColor.Id))
				{
					defaultColorInfo = faceplateSystemInfo.DefaultColor;
				}
				else if (ControlStationDeviceInfo.AvailableColors.Count > 0)
				{
					defaultColorInfo = ControlStationDeviceInfo.AvailableColors.OrderBy(color => color.SortOrder).FirstOrDefault();
				}
			}
			return defaultColorInfo;
		}

        /// <summary>
        /// Returns the default color info of the faceplate system of the device .
        /// </summary>
        public ColorInfo FaceplateDefaultColorInfo
        {
            get
            {
                // Unlike DefaultColorInfo, returns the faceplate default without checking that the
                // model supports it, and null when control-station or faceplate info is missing.
                FaceplateSystemInfo faceplateSystemInfo = ControlStationDeviceInfo != null ? ControlStationDeviceInfo.FaceplateSystemInfo : null;
                return faceplateSystemInfo != null ? faceplateSystemInfo.DefaultColor : null;
            }
        }

        public TouchscreenDeviceInfo TouchscreenDeviceInfo
        {
            get
            {
                return touchScreenDeviceInfo.Value;
            }
        }

        public ReadOnlyCollection<TouchscreenButtonGroupInfo> TouchscreenButtonGroupInfoList
        {
            get
            {
                if (touchscreenButtonGroupInfoList == null)
                {
                    touchscreenButtonGroupInfoList = new List<TouchscreenButtonGroupInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenButtonGroupInfos", true))
                    {
                        provider.Add("@InpModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            touchscreenButtonGroupInfoList.Add(TouchscreenButtonGroupInfo.CreateNew(reader));
                        }
                    }
                }
                return touchscreenButtonGroupInfoList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<TouchscreenButtonInfo> TouchscreenButtonInfoList
        {
            get
            {
                if (touchscreenButtonInfoList == null)
                {
                    touchscreenButtonInfoList = new List<TouchscreenButtonInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenButtonInfos", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            touchscreenButtonInfoList.Add(TouchscreenButtonInfo.CreateNew(reader));
                        }
                    }
                }
                return touchscreenButtonInfoList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<TouchscreenLedInfo> TouchscreenLedInfoList
        {
            get
            {
                if (touchscreenLedInfoList == null)
                {
                    touchscreenLedInfoList = new List<TouchscreenLedInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenLedInfos", true))
                    {
                        provider.Add("@InpModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            touchscreenLedInfoList.Add(TouchscreenLedInfo.CreateNew(reader));
                        }
                    }
                }
                return touchscreenLedInfoList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<TouchscreenFunctionGroupInfo> TouchscreenFunctionGroupInfoList
        {
            get
            {
                if (touchscreenFunctionGroupInfoList == null)
                {
                    touchscreenFunctionGroupInfoList = new List<TouchscreenFunctionGroupInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TscrFunctionGroupInfos", true))
                    {
                        provider.Add("@ModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            touchscreenFunctionGroupInfoList.Add(TouchscreenFunctionGroupInfo.CreateNew(reader));
                        }
                    }
                }
                return touchscreenFunctionGroupInfoList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<TouchscreenKeypadInfo> TouchscreenKeypadInfoList
        {
            get
            {
                if (touchscreenKeypadInfoList == null)
                {
                    touchscreenKeypadInfoList = new List<TouchscreenKeypadInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenKeypadInfos", true))
                    {
                        provider.Add("@InpModelInfoID", Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            touchscreenKeypadInfoList.Add(TouchscreenKeypadInfo.CreateNew(reader));
                        }
                    }
                }
                return touchscreenKeypadInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Built once from GetcontainerItemList and cached as read-only; ToolboxNameWithModelNumber
        /// reads these ids to append associated model numbers.
        /// </summary>
        public ReadOnlyCollection<uint> AssociatedLineItems
        {
            get
            {
                if (associatedLineItems == null)
                {
                    associatedLineItems = GetcontainerItemList().AsReadOnly();
                }
                return associatedLineItems;
            }
        }

        /// <summary>
        /// Always returns true, whatever the model.
        /// </summary>
        public bool IsShadeTableTopSupportEngraving
        {
            get
            {
                return true;
            }
        }

        //This is need to make instance of the DeiveLine available by
        //default on shade page for SeeTouch Shade TableTop models
        //The infrastructure to support Engraving and SwitchLegController/Dimming Channels for Shades
        //is currently not implemented for SeeTouch.
        public bool IsShadeTableTop
        {
            // Only tabletop control-station devices are examined. For them the appearance is read
            // as the tabletop keypad kit enumeration, and only the three shade kits return true;
            // every other kit or device returns false.
            get
            {
                if (ControlStationDeviceInfo != null && ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouchTableTop)
                {
                    switch ((ModelAppearanceType.seeTouchTabletopKeypadKits)ModelAppearance)
                    {
                        case ModelAppearanceType.seeTouchTabletopKeypadKits.seeTouchT5Shades:
                        case ModelAppearanceType.seeTouchTabletopKeypadKits.seeTouchT10Shades:
                        case ModelAppearanceType.seeTouchTabletopKeypadKits.seeTouchT15Shades:
                            return true;
                        default:
                            return false;
                    }
                }
                return false;
            }
        }

        public LedFixtureInfo LedFixtureInfo
        {
            get
            {
                return ledFixtureInfo.Value;
            }
        }

        public TemperatureUnitInfo TemperatureUnitInfo
        {
            get
            {
                return temperatureUnitInfo.Value;
            }
        }

        /// <summary>
        /// Resolves each certificate id stored under this Id in the controller's
        /// CertificationInfos, in stored order, and caches the result; with no entry the list stays
        /// empty.
        /// </summary>
        public ReadOnlyCollection<CertificateInfo> UnavailableCertificateInfos
        {
            get
            {
                if (unavailableCertificateInfos == null)
                {
                    unavailableCertificateInfos=new List<CertificateInfo>();
                    if (ModelInfoController.GetController().CertificationInfos.ContainsKey(Id))
                    {
                        foreach (uint certificateInfoId in ModelInfoController.GetController().CertificationInfos[Id])
                        {
                            unavailableCertificateInfos.Add(CertificateInfo.Fetch(certificateInfoId));
                        }
                    }
                }
                
                return unavailableCertificateInfos.AsReadOnly();
            }
        }

        /// <summary>
        /// Queries once and reads at most the first row. The result is wrapped in a
        /// ReferenceLazyLoad and stored even when it is null because no row came back, so
        /// poESwitchInfo is non-null afterwards and the query is not repeated for a model with no
        /// switch info.
        /// </summary>
        public PoESwitchInfo PoESwitchInfo
        {
            get
            {
                if (poESwitchInfo == null)
                {
                    PoESwitchInfo switchInfo = null;
					using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_POESWITCHINFOSBYMODELINFO", true))
					{
						provider.Add("@INPMODELINFOID", Id);
						// Unlike the other queries in this class, the reader here is disposed by
						// its own using block as well as the provider's.
						using (IBelridorDataReader reader = provider.ExecuteReader())
						{
							if (reader.Read())
							{
                                switchInfo = PoESwitchInfo.Fetch(reader);
							}
						}
					}

					poESwitchInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, global::Belridor.Gulliver.InfoObjects.ModelInfo.PoESwitchInfo>(switchInfo);
				}
                return poESwitchInfo.Value;
			}
		}

        public bool IsNarrowFaceplateModel
        {
            get
            {
                // The type test runs first, so appearances of any other enumeration return false
                // instead of failing the cast; only the three narrow keypad values listed return
                // true.
                if (ModelAppearance is ModelAppearanceType.ArchitraveKeypads)
                {
                    if ((ModelAppearanceType.ArchitraveKeypads)ModelAppearance == ModelAppearanceType.ArchitraveKeypads.Architrave_KP5_DN ||
                        (ModelAppearanceType.ArchitraveKeypads)ModelAppearance == ModelAppearanceType.ArchitraveKeypads.ArchitraveKP5DN ||
                        (ModelAppearanceType.ArchitraveKeypads)ModelAppearance == ModelAppearanceType.ArchitraveKeypads.Architrave_KP7_DN)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public TemplateType TemplateType
        {
            get
            {
                return templateType;
            }
        }

        public float? RFRange
        {
            get
            {
                return rFRange;
            }
        }
    }
}
