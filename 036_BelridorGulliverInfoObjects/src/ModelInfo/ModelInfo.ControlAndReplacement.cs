/*
 * Describes a single catalog model and answers questions that the design tool asks about it. It
 * classifies the model's control type, which decides whether the model can be locked. It works out
 * how buttons, engraving and IR or contact-closure programming carry over when another model
 * replaces this one. It builds order numbers by putting color abbreviations into placeholders or
 * appending them. Shade-power-supply and engraving-suggestion data are read from the database on
 * first access and then cached. Maximum power is found by matching voltage, unit, optional load
 * type and ballast against the model's power lookup entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    #region class ModelInfo
    /// <summary>
    /// Represents Belridor NWK Devices (local).
    /// </summary>    
    public partial class ModelInfo : ModelInfoObjectBase
    {
        #region Public Properties

        /// <summary>
        /// Property to check whether the Model Info contains Coverage Info or not.
        /// </summary>
        public bool HasCoverageInfoAndDependentOnHeight
        {
            get
            {
                // True when any coverage entry has a min-breach, max-breach or success behavior
                // without the Draw flag set, or has a drawing that depends on floor height. For
                // example, a MinHeightBreachBehavior lacking the Draw bit is enough to return
                // true. An empty SensorCoverageInfos gives false.
                return SensorCoverageInfos.Any(coverageInfo => (coverageInfo.MinHeightBreachBehavior & HeightBehavior.Draw) != HeightBehavior.Draw
                                                               || (coverageInfo.MaxHeightBreachBehavior & HeightBehavior.Draw) != HeightBehavior.Draw
                                                               || (coverageInfo.SuccessHeightBehavior & HeightBehavior.Draw) != HeightBehavior.Draw
                                                               || coverageInfo.CoverageDrawingInfos.Any(info => info.DrawingData.DependsOnFloorHeight));
            }
        }

        /// <summary>
        /// Property to check whether control station device is Grafik phase selectable dimmer or not
        /// </summary> 
        public bool IsGrafikTPhaseSelectableDimmer
        {
            get
            {
                // The null check comes first so that models with no control-station device report
                // false instead of throwing.
                return ControlStationDeviceInfo != null &&
                       ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.StandardDeviceClasses.ModuleControlled_GrafikT_PhaseSelectableDimmer;
            }
        }

        /// <summary>
        /// Property to check whether Control Station Device is Viking Dimmer or not
        /// </summary>
        public bool IsVikingDimmer
        {
            get
            {
                return ControlStationDeviceInfo != null && ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.StandardDeviceClasses.HWQS_Viking_Dimmer;
            }
        }

        /// <summary>
        /// Weak Referencing for FanCoilUnitControllerInfo Object
        /// </summary>
        public FanCoilUnitControllerInfo FanCoilUnitControllerInfo
        {
            get
            {
                // Both this getter and the ones below read through the lazy-load wrapper's Value,
                // so the referenced object is resolved when first asked for, not when the model is
                // built.
                return fanCoilUnitControllerInfo.Value;
            }
        }

        /// <summary>
        /// Weak referencing for ReceptacleInfo object
        /// </summary>
        public ReceptacleInfo ReceptacleInfo
        {
            get
            {
                return receptacleInfo.Value;
            }
        }

        /// <summary>
        /// Weak referencing for DeviceExtendedPropertiesInfo object
        /// </summary>
        public DeviceExtendedPropertiesInfo DeviceExtendedPropertiesInfo
        {
            get
            {
                return deviceExtendedPropertiesInfo.Value;
            }
        }

        /// <summary>
        /// Weak referencing for ShadePowerSupplyInfo object
        /// </summary>
        public ShadePowerSupplyInfo ShadePowerSupplyInfo
        {
            get
            {
                // The query runs only while the field is null. After one attempt the field holds a
                // wrapper, even when no row was found, so a model with no shade power supply is
                // not queried again and keeps returning null.
                if (shadePowerSupplyInfo is null)
                {
                    ShadePowerSupplyInfo shadePowerSupplyInfoValue = null;

                    // The provider is disposed at the end of the using block, so the reader is
                    // consumed inside it.
                    using (var dataProvider = DataAccessManager.NewModelInfoProvider("sel_ShadePSInfoForModelInfoID"))
                    {
                        dataProvider.Add("@MODELINFOID", this.Id);
                        IBelridorDataReader reader = dataProvider.ExecuteReader();

                        // Only the first row is read; any further rows for the same model ID are
                        // ignored.
                        if (reader.Read())
                        {
                            shadePowerSupplyInfoValue = ShadePowerSupplyInfo.Fetch(reader);
                        }
                    }

                    // The fetched value, or null, is wrapped so that later calls return it from
                    // the cached field.
                    shadePowerSupplyInfo = new ReferenceLazyLoad<UInt32, ModelInfoObjectType, ShadePowerSupplyInfo>(shadePowerSupplyInfoValue);
                }

                return shadePowerSupplyInfo.Value;
            }
        }

        /// <summary>
        /// Checks to see if the PNL Kit with model appearance DomesticDRPPanel
        /// </summary>
        public bool IsDomesticDRPPanel
        {
            get
            {
                // The type check guards the cast, so appearances other than PNL kits give false
                // without calling into the PNL-specific check.
                return ModelAppearance is ModelAppearanceType.PNLKits &&
                       ((ModelAppearanceType.PNLKits) ModelAppearance).IsDomesticDRPPanel();
            }
        }
        
        /// <summary>
        /// Checks to see if the PNL Kit has LV Compartment or not
        /// </summary>
        public bool DoesntHaveLVCompartment
        {
            get
            {
                return ModelAppearance is ModelAppearanceType.PNLKits &&
                       ((ModelAppearanceType.PNLKits) ModelAppearance).DoesntHaveLVCompartment();
            }
        }

        private ReferenceLazyLoadReadOnlyCollection<UInt32, ModelInfoObjectType, ModelEngravingSuggestionInfo> ModelEngravingSuggestionInfos
        {
            get
            {
                // A list that exists but is empty counts as not loaded. A model with no engraving
                // suggestions therefore runs the query again on every access, while a model with
                // at least one keeps its cached list.
                if (modelEngravingSuggestionInfos is null || modelEngravingSuggestionInfos.Count <= 0)
                {
                    // A fresh list is created before reading so that entries from an earlier load
                    // are never mixed with the new results.
                    modelEngravingSuggestionInfos = new ReferenceLazyLoadList<UInt32, ModelInfoObjectType, ModelEngravingSuggestionInfo>();

                    using (var dataProvider = DataAccessManager.NewModelInfoProvider("sel_ModelEngravingSuggestionInfos"))
                    {
                        dataProvider.Add("@ModelInfoId", Id);
                        var reader = dataProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            var engravingDescriptionInfoId = reader.GetUInt32("ModelEngravingSuggestionInfoId");
                            // Rows whose ID column reads as null are skipped, and each remaining
                            // ID is fetched as a full suggestion object.
                            if (engravingDescriptionInfoId.HasValue)
                            {
                                modelEngravingSuggestionInfos.Add(ModelEngravingSuggestionInfo.Fetch(engravingDescriptionInfoId.Value));
                            }
                        }
                    }
                }                
                // Callers get a read-only view, so the cached list can only be changed by this
                // getter.
                return modelEngravingSuggestionInfos.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns the list of Engraving Suggestion Info Ids associated with the model info.
        /// </summary>
        /// <returns>List of EngravingDescriptionInfo</returns>
        public IList<ModelEngravingSuggestionInfo> GetModelEngravingSuggestionInfos()
        {            
            // The resolved values are copied into a new list, so callers can change the result
            // without affecting the cached collection.
            var engravingDescriptionInfoIds = new List<ModelEngravingSuggestionInfo>();
            foreach (var refInfo in ModelEngravingSuggestionInfos)
            {                
                engravingDescriptionInfoIds.Add(refInfo.Value);
            }
            return engravingDescriptionInfoIds;
        }

        /// <summary>
        /// Returns ModelEngravingSuggestionInfo based on the engraving suggestion info
        /// </summary>
        public ModelEngravingSuggestionInfo GetModelEngravingSuggestionInfo(EngravingSuggestionInfo engravingDescriptionInfo)
        {
            // A null argument returns null without touching the database-backed collection.
            if (engravingDescriptionInfo != null)
            {
                foreach (var refInfo in ModelEngravingSuggestionInfos)
                {
                    // Matching is by the ID of the linked engraving suggestion, not by reference.
                    // The first match in load order wins.
                    if (refInfo.Value.EngravingSuggestionInfo.Id == engravingDescriptionInfo.Id)
                    {
                        return refInfo.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks whether the model appearance for the model info is PICO
        /// </summary>
        public bool IsPico
        {
            get
            {
                return ControlStationDeviceInfo != null && ControlStationDeviceInfo.IsPico;
            }
        }
        
        /// <summary>
        /// Checks whether the model appearance for the model info is VIERTI Keypad
        /// </summary>
        public bool IsViertiKeypad
        {
            get
            {
                return ControlStationDeviceInfo != null && ControlStationDeviceInfo.IsViertiKeypad;
            }
        }
        /// <summary>
        /// Returns the FamilyType loaded in ModelInfo.
        /// </summary>
        public FamilyType FamilyType
        {
            get
            {
                // Only the first family category counts. A null list, an empty list or a missing
                // family type on that first entry all give FamilyType.Unknown.
                return FamilyCategoryInfoList?.FirstOrDefault()?.FamilyType ?? FamilyType.Unknown;
            }
        }

        /// <summary>
        /// Property to get Control Type for the device
        /// </summary>
        /// <param name="objectType">O</param>
        /// <returns></returns>
        public ControlType GetControlTypeForDevice(ObjectType objectType)
        {
            // Starts at 0 so that inputs matching no case below return the zero value of
            // ControlType.
            ControlType controlType = 0;
            switch (objectType)
            {
                // Three checks run in sequence and a later match overwrites an earlier one: device
                // family first, then the specific device type, then the device class. For example,
                // a GrafikT lighting controller whose device type is DynamicKeypad ends as
                // DynamicKeypad, not as the slider control. This branch expects
                // ControlStationDeviceInfo to be set.
                case Infrastructure.DomainObjectFramework.ObjectType.ControlStationDevice:
                    switch (ControlStationDeviceInfo.DeviceFamilyType)
                    {
                        case DeviceFamily.SeeTouch:
                            controlType = ControlType.DimmerControl;
                            break;
                        case DeviceFamily.Wallstation:
                        case DeviceFamily.Multicontrol:
                            controlType = ControlType.WallstationControl;
                            break;
                        case DeviceFamily.ModuleControlled:
                            controlType = ControlType.ModuleControlled;
                            break;
                        case DeviceFamily.GrafikTLightingController:
                            // Inside this family only the slider device type sets a value; other
                            // types fall through to the second switch or keep 0.
                            if (ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider)
                            {
                                controlType = ControlType.GrafikTQSSliderControl;
                            }
                            break;
                    }
                    switch (ControlStationDeviceInfo.ControlStationDeviceType)
                    {
                        case ControlStationDeviceType.LightsPICO:
                        case ControlStationDeviceType.ShadesPICO:
                        case ControlStationDeviceType.QSIREye:
                        case ControlStationDeviceType.PhantomKeypad:
                        case ControlStationDeviceType.HWIPhantomKeypad:
                        case ControlStationDeviceType.HomeownerKeypad:
                        case ControlStationDeviceType.LightShadePico:
                        case ControlStationDeviceType.PalladiomThermostat:
                        case ControlStationDeviceType.HWQSPalladiomThermostat:
                        case ControlStationDeviceType.FanPico:
                            controlType = ControlType.WallstationControl;
                            break;
                        case ControlStationDeviceType.DynamicKeypad:
                            controlType = ControlType.DynamicKeypad;
                            break;
                        case ControlStationDeviceType.GRXGrafikEye:
                        case ControlStationDeviceType.GXIGrafikEye:
                            controlType = ControlType.ModulalLLControl;
                            break;
                        case ControlStationDeviceType.InLineDimmer:
                        case ControlStationDeviceType.InLineSwitch:
                        case ControlStationDeviceType.EuropeanPlugInDimmer:
                        case ControlStationDeviceType.InLineFanControl:
                            controlType = ControlType.SelectiveLightingControl;
                            break;
                        case ControlStationDeviceType.AlisseKeypad:
                        case ControlStationDeviceType.DartKeypad:
                        case ControlStationDeviceType.SunnataFanControl:
                            controlType = ControlType.VariableSpeedFanControl;
                            break;
                    }
                    // This device-class check runs last, so for that class it overrides whatever
                    // either switch chose.
                    if (ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.StandardDeviceClasses.GrafikTV_CEDIBridge_DimmingControl)
                    {
                        controlType = ControlType.TemperatureSensor;
                    }
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.EnclosureDevice:
                    // Preset-controller classes are checked before the enclosure device type, so
                    // they win even when the enclosure type also matches a later branch. This
                    // branch expects EnclosureDeviceInfo to be set.
                    if (EnclosureDeviceInfo.DeviceClassType == DeviceClassTypes.StandardDeviceClasses.Enclosure_PresetController_QS ||
                        EnclosureDeviceInfo.DeviceClassType == DeviceClassTypes.StandardDeviceClasses.Enclosure_PresetController_HW)
                    {
                        controlType = ControlType.PresetController;
                    }
                    else if (EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.VCRX)
                    {
                        controlType = ControlType.IRControl;
                    }
                    else if (EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HWIContactClosureInput)
                    {
                        controlType = ControlType.SensorControl;
                    }
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.EcoSystem:
                    controlType = ControlType.LightingControl;
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.Sensor:
                    controlType = ControlType.SensorModels;
                    break;
            }
            return controlType;
        }

        /// <summary>
        /// Property to check if device can be locked/unlocked using lock commands(K+0, K+1, M+3, M+4)
        /// </summary>
        /// <param name="objectType">device type</param>
        /// <param name="isCSD">sensor connection device or not</param>
        /// <returns></returns>
        public bool IsDeviceLockable(ObjectType objectType, bool isCSD)
        {
            // Lockability follows only from the control type that GetControlTypeForDevice derives,
            // so any change to that mapping also changes which devices report as lockable.
            var controlType = GetControlTypeForDevice(objectType);

            return controlType.DoesSupportLockingOptions();
        }

        internal static bool IsQSSlider(uint modelInfoId)
        {
            // Looks the model up through the shared controller by ID, so this static check works
            // without an instance.
            var deviceInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId);

            return deviceInfo.ControlStationDeviceInfo != null &&
                   deviceInfo.ControlStationDeviceInfo.ControlStationDeviceType ==
                   ControlStationDeviceType.QSSlider;
        }

        /// <summary>
        /// Will check whether IR prog is retained when the model is changed to targetModelInfo . In this case both will have IR
        /// </summary>
        public bool IsIRProgrammingRetained(ModelInfo targetModelInfo)
        {
            // Both models must have an IR button; if either lacks one, IR programming is reported
            // as not retained.
            return (HasIRButton && targetModelInfo.HasIRButton);
        }

        /// <summary>
        /// Will check whether Contact Closure prog is retained when the model is changed to targetModelInfo . In this case both will have CCI
        /// </summary>
        public bool IsCCIProgrammingRetained(ModelInfo targetModelInfo)
        {
            var isCCIProgRetained = false;

            // Either model without sensor connection info means contact-closure programming is not
            // retained.
            if (SensorConnectionInfo != null && targetModelInfo.SensorConnectionInfo != null)
            {
                // Each model needs at least one sensor connection detail flagged as a
                // contact-closure input for programming to carry over.
                if (SensorConnectionInfo.SensorConnectionDetailInfoList.Count(p => p.IsContactClosureInputSensorConnection) > 0)
                {
                    if (targetModelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList.Count(p => p.IsContactClosureInputSensorConnection) > 0)
                    {
                        isCCIProgRetained = true;
                    }
                }
            }
            return isCCIProgRetained;
        }

        /// <summary>
        /// This will take the targetModelinfo and fetch the engraving mapping info b/w them.
        /// </summary>
        public FaceplateEngravingMappingInfo FetchFaceplateEngravingMappingInfo(ModelInfo targetModelInfo)
        {
            FaceplateEngravingMappingInfo mappingInfo = null;
            // Only architrave keypads with appearance info have a faceplate engraving mapping;
            // every other model returns null.
            if (ModelAppearance is ModelAppearanceType.ArchitraveKeypads && ArchitraveAppearanceTypeInfo != null)
            {
                mappingInfo = ArchitraveAppearanceTypeInfo.GetFaceplateMappingInfo(targetModelInfo);
            }
            return mappingInfo;
        }

        /// <summary>
        /// Will check if function is supported in standalone qs template info
        /// </summary>
        public bool IsFunctionSupported()
        {
            var isSupported = false;

            // Stops at the first button group that has standalone QS template button groups. An
            // empty ButtonGroupInfoList returns false.
            foreach (ButtonGroupInfo buttonGroup in ButtonGroupInfoList)
            {
                var standAloneQsTemplateBtnGrpInfos = StandAloneQSTemplateButtonGroupInfo.GetStandAloneQSTemplateButtonGroupInfos(buttonGroup);
                isSupported = standAloneQsTemplateBtnGrpInfos.Any();
                if (isSupported)
                {
                    break;
                }
            }
            return isSupported;
        }

        /// <summary>
        /// This will take the targetModelinfo and fetch the button mapping info b/w them.
        /// </summary>
        public ButtonMappingInfo FetchButtonMappingInfo(ModelInfo targetModelInfo)
        {
            ButtonMappingInfo mappingInfo;
            // Each supported appearance hands off to its own appearance-type info. When that info
            // is missing the null-conditional gives null, which IsProgrammingLost reads as all
            // programming lost. Appearances not listed get an empty mapping object instead of
            // null.
            switch (ModelAppearance)
            {
                case ModelAppearanceType.seeTouchWallButtonKits:
                    mappingInfo = SeetouchAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.OblaniaKeypadKits:
                    mappingInfo = OblaniaAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.MaestroColorChangeKits:
                    mappingInfo = MaestroAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.PlugInDimmer:
                    mappingInfo = PluginDimmerAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.InLineDevice:
                    mappingInfo = InLineDeviceAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.seeTouchTabletopKeypadKits:
                    mappingInfo = TabletopAppearnceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.EuroSeeTouchWallButtonKits:
                    mappingInfo = EuroSeetouchAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.GrafikEyeType:
                    mappingInfo = QSGAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.PicoKits:
                    mappingInfo = PicoAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.ArchitraveKeypads:
                    mappingInfo = ArchitraveAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.LargeButtonArchitraveModels:
                    mappingInfo = LargeButtonArchitraveAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.QSKeySwitches:
                    mappingInfo = QSKeySwitchAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.QSSlider:
                    mappingInfo = QSSliderAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.PalladiomKits:
                    mappingInfo = PalladiomAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.PalladiomInternationalKits:
                    mappingInfo = PalladiomInternationalAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.AlisseKeypads:
                    mappingInfo = AlisseKeypadAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.DarterDevices:
                    mappingInfo = DarterKeypadAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.ViertiKeypads:
                    mappingInfo = ViertiKeypadAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                case ModelAppearanceType.AvienaKeypad:
                    mappingInfo = AvienaKeypadAppearanceTypeInfo?.GetButtonMappingInfo(targetModelInfo);
                    break;
                default:
                    mappingInfo = new ButtonMappingInfo();
                    break;
            }
            return mappingInfo;
        }
        
        /// <summary>
        /// This will take the keypad info and fetch the button mapping.
        /// </summary>
        public ButtonMappingInfo FetchButtonMappingInfoForDynamicKeypad(TouchscreenKeypadInfo targetkeypadInfo)
        {
            var mappingInfo = new ButtonMappingInfo();
            // Only seeTouch, architrave and large-button architrave keypads can map onto a
            // touchscreen keypad; otherwise the empty mapping created above is returned.
            if((IsKeypadModelAppearanceCompatibleWithDKP() && KeypadToTouchScreenKeypadAppearanceTypeInfo != null))
            {                              
                mappingInfo = KeypadToTouchScreenKeypadAppearanceTypeInfo.GetButtonMappingInfo(targetkeypadInfo);
            }
            return mappingInfo;
        }

        /// <summary>
        /// Will check whether programming is lost when the model is changed to targetModelInfo
        /// </summary>
        public ProgrammingLostType IsProgrammingLost(ModelInfo newModelInfo)
        {
            // A null mapping, which comes from a supported appearance whose appearance-type info
            // is missing, means nothing carries over, so the result is All. A mapping object
            // defers to its own IsProgrammingLost to choose Partial or None.
            var buttonMappingInfo = FetchButtonMappingInfo(newModelInfo);
            if (buttonMappingInfo == null)
            {
                return ProgrammingLostType.All;
            }
            else if (buttonMappingInfo != null && buttonMappingInfo.IsProgrammingLost())
            {
                return ProgrammingLostType.Partial;
            }

            return ProgrammingLostType.None;
        }

        /// <summary>
        /// Returns Cloud Links without switch leg
        /// </summary>
        [DebuggerStepThrough]
        public int GetLinkLoad()
        {
            var numCloudLink = 0;
            // Devices with switch legs that are not accessories with zones count their legs. All
            // other devices count link nodes.
            if (SwitchLegControllerInfoList != null && SwitchLegControllerInfoList.Count > 0 &&
                (ControlStationDeviceInfo == null || !ControlStationDeviceInfo.ControlStationDeviceType.IsAccessoryWithZone()))
            {
                if (ControlStationDeviceInfo != null && ControlStationDeviceInfo.DeviceClassType == DeviceClassTypes.StandardDeviceClasses.GrafikT_ZGT)
                {
                    // The GrafikT ZGT class counts as a single link no matter how many switch legs
                    // it has.
                    numCloudLink = 1;
                }
                else
                {
                    // Otherwise the load is the total of MaxScenesNumber across all switch legs.
                    // For example, legs with 4 and 8 scenes give 12. The total is cast to int.
                    numCloudLink = (int)SwitchLegControllerInfoList.Sum(switchLeg => switchLeg.MaxScenesNumber);
                }
            }
            else
            {
                // Without qualifying switch legs the load is simply the number of link nodes, so
                // an empty LinkNodeInfoList gives 0.
                numCloudLink = LinkNodeInfoList.Count;
            }
            return numCloudLink;
        }

        /// <summary>
        ///Get the containerItemList Ids present in English master database
        /// </summary>
        [DebuggerStepThrough]
        private List<uint> GetcontainerItemList()
        {
            var containerItemList = new List<uint>();
            using (var dataProvider = DataAccessManager.NewModelInfoProvider("Sel_ContainerItemModelInfoID"))
            {
                dataProvider.Add("@MODELINFOID", this.Id);
                var reader = dataProvider.ExecuteReader();
                while (reader.Read())
                {
                    // Each row adds one contained model ID read with GetNotNullUInt32; the list
                    // keeps the order in which rows are read.
                    containerItemList.Add(reader.GetNotNullUInt32("CONTAINERITEMMODELINFOID"));
                }
            }
            return containerItemList;
        }

        [DebuggerStepThrough]
        private bool IsKeypadModelAppearanceCompatibleWithDKP()
        {
            var isCompatible = false;
            // These three keypad appearances are the only ones
            // FetchButtonMappingInfoForDynamicKeypad will map onto a touchscreen keypad.
            if (ModelAppearance is ModelAppearanceType.seeTouchWallButtonKits || ModelAppearance is ModelAppearanceType.ArchitraveKeypads || ModelAppearance is ModelAppearanceType.LargeButtonArchitraveModels)
            {
                isCompatible = true;
            }            
            return isCompatible;
        }

        /// <summary>
        /// Weak referencing for CeilingDeviceInfo object
        /// </summary>
        public CeilingDeviceInfo CeilingDeviceInfo
        {
            get
            {
                return ceilingDeviceInfo.Value;
            }
        }

        /// <summary>
        /// This function returns the ButtonInfo of a button with the specified number
        /// </summary>
        public ButtonInfo GetButtonInfo(uint buttonNumber)
        {
            // Linear scan by button number that returns the first match, or null when no button
            // has that number.
            foreach (ButtonInfo buttonInfo in ButtonInfoList)
            {
                if (buttonInfo.Number == buttonNumber)
                {
                    return buttonInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the TouchscreenButtonInfo object that represents the button given its ID.
        /// </summary>
        public TouchscreenButtonInfo GetTouchscreenButtonInfo(uint touchscreenButtonId)
        {
            // Matches on the touchscreen button's ID, not its number, and returns null when
            // nothing matches.
            foreach (TouchscreenButtonInfo touchscreenButtonInfo in TouchscreenButtonInfoList)
            {
                if (touchscreenButtonInfo.Id == touchscreenButtonId)
                {
                    return touchscreenButtonInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the belridor model number.
        /// </summary>
        public string GetFullBelridorModelNumber()
        {
            // This overload adds no color and returns the stored base model number as it is.
            return BelridorModelNumberBase;
        }

        /// <summary>
        /// Returns the full Belridor model number which is the Belridor model number + Button Color Abbreviation + Adapter Color Abbreviation.
        /// </summary>
        public string GetFullBelridorModelNumber(ColorInfo colorInfo)
        {
            // Uses the model's own base number and its CanAppendColorToModelNumber setting, and
            // goes through the private overload's rules for default colors and placeholders.
            return GetFullBelridorModelNumber(colorInfo, BelridorModelNumberBase);
        }
        
        /// <summary>
        /// Returns the full belridor model number which is the given Belridor model number + Button Color Abbreviation + Adapter Color Abbreviation.
        /// </summary>
        public string GetFullBelridorModelNumber(ColorInfo colorInfo, string belridorModelNumberBase)
        {
            // Lets callers supply a different base number while keeping this model's setting for
            // whether a color may be added.
            return GetFullBelridorModelNumber(colorInfo, CanAppendColorToModelNumber, belridorModelNumberBase);
        }

        /// <summary>
        /// Returns the full Belridor model number which is the Belridor model number and color info abbreviations.
        /// </summary>
        public string GetFullBelridorModelNumber(ColorInfo colorInfo, bool canAppendColorToModelNumber)
        {
            // Lets callers override whether a color may be added while keeping the model's own
            // base number.
            return GetFullBelridorModelNumber(colorInfo, canAppendColorToModelNumber, BelridorModelNumberBase);
        }

        /// <summary>
        /// Returns the full given Belridor model number which is the Belridor model number and color info abbreviations.
        /// </summary>
        public static string GetFullBelridorModelNumber(string belridorModelNumber, ColorInfo buttonColor, ColorInfo adapterColor)
        {
            // Unlike the instance overloads, this one does not check defaults or whether colors
            // are allowed, and it expects buttonColor to be non-null.
            string fullBelridorModelNumber;

            // Without a placeholder the colors are appended with hyphens. For example, base "ABC"
            // with button color "WH" and adapter "BL" gives "ABC-WH-BL". An empty abbreviation is
            // skipped.
            if (!belridorModelNumber.Contains(ColorReplacementText))
            {
                fullBelridorModelNumber = AppendColorToBelridorModelNumber(buttonColor.Abbreviation, belridorModelNumber);

                if (adapterColor != null)
                {
                    return AppendColorToBelridorModelNumber(adapterColor.Abbreviation, fullBelridorModelNumber);
                }

                return fullBelridorModelNumber;
            }

            // Need to deal with the X's coming over as XXX from HWI.  So change this to a single X before doing a replace.
            fullBelridorModelNumber = belridorModelNumber.Replace(ThreeLetterXColorPlaceholder, ColorReplacementText);            

            // With no adapter color, every placeholder is filled with the button color.
            if (adapterColor == null)
            {
                return fullBelridorModelNumber.Replace(ColorReplacementText, buttonColor.Abbreviation);
            }

            // With an adapter color, placeholders are filled in order: the first takes the button
            // color and the next takes the adapter color. Any further placeholders are left as
            // they are.
            fullBelridorModelNumber = ReplaceFirstColorPlaceholder(fullBelridorModelNumber, buttonColor.Abbreviation);
            
            return ReplaceFirstColorPlaceholder(fullBelridorModelNumber, adapterColor.Abbreviation);
        }

        private string GetFullBelridorModelNumber(ColorInfo colorInfo, bool canAppendColorToModelNumber, string belridorModelNumberBase)
        {
            // Returns the base number unchanged when there is no color or when adding colors is
            // not allowed for this call.
            if (colorInfo == null || !canAppendColorToModelNumber)
            { 
                // If the color info does not exist, or if we are not supposed to append it to the model number.
                return belridorModelNumberBase;
            }

            // If we are dealing with a keypad, pass the color abbriviation as is.
            if (belridorModelNumberBase.Contains(ColorReplacementText) && ControlStationDeviceInfo != null)
            {
                // Control-station devices with a placeholder always get the abbreviation, even
                // when it is the faceplate default color, because the default-color check below is
                // skipped for them.
                return GetBelridorModelNumberWithColor(colorInfo.Abbreviation, belridorModelNumberBase);
            }

            // For the rest of the types of devices, we need to check if the engraved buttons are present and the color of the base is the default color.
            var colorSuffix = GetColorSuffix(colorInfo);
            if (string.IsNullOrEmpty(colorSuffix))
            {
                return belridorModelNumberBase;
            }

            // A placeholder in the base number is filled in place; otherwise the suffix is
            // appended after a hyphen.
            if (belridorModelNumberBase.Contains(ColorReplacementText))
            {
                return GetBelridorModelNumberWithColor(colorSuffix, belridorModelNumberBase);
            }

            return AppendColorToBelridorModelNumber(colorSuffix, belridorModelNumberBase);
        }

        private static string ReplaceFirstColorPlaceholder(string modelNumber, string colorAbbreviation)
        {
            // The search ignores case, so a placeholder is found whatever its casing.
            var index = modelNumber.IndexOf(ColorReplacementText, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return modelNumber;
            }

            // Only the first occurrence is removed and the abbreviation is inserted at the same
            // index, so later placeholders remain for the next call.
            return modelNumber.Remove(index, ColorReplacementText.Length).Insert(index, colorAbbreviation);
        }

        private static string AppendColorToBelridorModelNumber(string colorAbbreviation, string belridorModelNumberBase)
        {
            // An empty or null abbreviation leaves the number unchanged, so no trailing hyphen is
            // produced.
            if(string.IsNullOrEmpty(colorAbbreviation))
            {
                return belridorModelNumberBase;
            }

            return belridorModelNumberBase + "-" + colorAbbreviation;
        }

        private string GetColorSuffix(ColorInfo colorInfo)
        {
            if (colorInfo == null)
            {
                return string.Empty;
            }

            // The faceplate checks apply only when this model has an enclosure device. Models
            // without one always return the color's abbreviation.
            var deviceInfo = this.GetEnclosureDeviceInfo();
            if (deviceInfo != null)
            {
                if (deviceInfo.FaceplateSystemInfo == null)
                {
                    return string.Empty;
                }

                // Choosing the faceplate's default color adds no suffix. A faceplate with no
                // default color makes the comparison false, so the abbreviation is used.
                if (colorInfo.Id == deviceInfo.FaceplateSystemInfo.DefaultColor?.Id)
                {
                    return string.Empty;
                }
            }

            return colorInfo.Abbreviation;
        }

        private string GetBelridorModelNumberWithColor(string colorAbbreviation, string belridorModelNumberBase)
        {
            // Need to deal with the X's coming over as XXX from HWI.  So change this to a single X before doing a replace.
            return belridorModelNumberBase.Replace(ThreeLetterXColorPlaceholder, ColorReplacementText).Replace(ColorReplacementText, colorAbbreviation);
        }

        /// <summary>
        /// This function returns the description of the Shade type.
        /// </summary>
        public string GetShadeDesciption(ShadeType shadeType)
        {
            // The shade type enum is cast to byte and used as the key for the fetch.
            ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((byte)shadeType);
            return shadeTypeInfo.Description;
        }

        /// <summary>
        /// This function returns the family of the Shade type.
        /// </summary>
        public string GetShadeFamily(ShadeType shadeType)
        {
            // Uses the same byte-keyed fetch as GetShadeDesciption and returns the family text
            // instead of the description.
            ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((byte)shadeType);
            return shadeTypeInfo.Family;
        }

        /// <summary>
        /// Returns compatible Model Info corresponding to current ColorInfo
        /// </summary>
        public ModelInfo GetCompatibleProductMemberModelInfo(ColorInfo colorInfo)
        {
            // Adapter factory wont be product group model info always
            if (colorInfo == null)
                return null;

            // If it is Product Group Members then assign Model Info with ProductGroupModelInfo property
            // Else use current Model Info to look for current compatible product member.

            var localModelInfo = this;
            // When this model belongs to a product group, the search runs over the group's
            // members, so any member can lead to a sibling in another color.
            if (ProductGroupModelInfo != null)
            {
                localModelInfo = ProductGroupModelInfo;
            }

            if (localModelInfo.ProductGroupMembersList != null)
            {
                // Returns the first member whose color list contains the given color. List order
                // decides ties, and null means no member offers that color.
                foreach (var modelInfo in localModelInfo.ProductGroupMembersList)
                {
                    if (modelInfo.ColorInfoList.Contains(colorInfo))
                        return modelInfo;
                }
            }

            // If no product models found, return null.
            return null;
        }

        [DebuggerStepThrough]
        private IEnumerable<PowerLookupInfo> GetCompatiblePowerLookupInfosFromVoltageGroup(VoltageTypes voltage)
        {
            // Filters on exact equality with the single voltage chosen by the callers. The query
            // is lazy and is evaluated again each time it is enumerated.
            return PowerLookupInfos.Where(powerLookupInfo => powerLookupInfo.VoltageTypes == voltage);

        }

        [DebuggerStepThrough]
        private PowerLookupInfo GetCompatiblePowerLookupInfo(VoltageTypes voltageType, PowerUnitType powerUnitType, ModelInfo ballastInfo = null)
        {
            PowerLookupInfo compatiblePowerLookupInfo = null;
            // A multi-value voltage type is reduced to its first voltage, so only entries stored
            // for that one voltage are considered.
            VoltageTypes voltage = voltageType.GetFirstVoltage();
            foreach (var powerLookupInfo in GetCompatiblePowerLookupInfosFromVoltageGroup(voltage))
            {
                // The ballast is compared by reference, so a null ballast matches only entries
                // that have no compatible ballast. The first match in PowerLookupInfos order wins,
                // and load type is not checked.
                if (powerLookupInfo.PowerUnitType == powerUnitType && ReferenceEquals(powerLookupInfo.CompatibleBallastInfo, ballastInfo))
                {
                    compatiblePowerLookupInfo = powerLookupInfo;
                    break;
                }
            }
            return compatiblePowerLookupInfo;
        }

        [DebuggerStepThrough]
        private PowerLookupInfo GetCompatiblePowerLookupInfo(VoltageTypes voltageType, PowerUnitType powerUnitType, LoadType loadType, ModelInfo ballastInfo = null)
        {
            PowerLookupInfo compatiblePowerLookupInfo = null;
            var voltage = voltageType.GetFirstVoltage();
            foreach (var powerLookupInfo in GetCompatiblePowerLookupInfosFromVoltageGroup(voltage))
            {
                // Same search as the overload above but also requires the load type to match, so
                // it can return null where that overload would find an entry.
                if (powerLookupInfo.PowerUnitType == powerUnitType && powerLookupInfo.LoadType == loadType && ReferenceEquals(powerLookupInfo.CompatibleBallastInfo, ballastInfo))
                {
                    compatiblePowerLookupInfo = powerLookupInfo;
                    break;
                }
            }
            return compatiblePowerLookupInfo;
        }

        /// <summary>
        /// This function returns the maximum power for the specified voltage type and power unit type for this model info.
        /// NOTE : If there is no power lookup info, then defaulting it to legacy value read from 
        /// </summary>
        public double? GetMaximumPower(VoltageTypes voltageType, PowerUnitType powerUnitType)
        {
            // Load type is ignored here, so the first entry for the voltage and unit counts
            // whatever its load type is. When no entry matches, the value falls back to the stored
            // maximumPower field.
            var compatiblePowerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, powerUnitType);
            //If the model info has no associated Power Lookup Info use direct property
            return compatiblePowerLookupInfo != null ? compatiblePowerLookupInfo.MaximumPower : maximumPower;
        }
        
        /// <summary>
        /// returns maximum power in power lookup table matching the load type 
        /// </summary>
        /// <param name="voltageType"></param>
        /// <param name="powerUnitType"></param>
        /// <returns></returns>
        public double? GetMaximumPowerFromPowerLookupInfo(VoltageTypes voltageType, PowerUnitType powerUnitType)
        {
            // Same lookup as GetMaximumPower, but with no fallback, so callers can tell a missing
            // lookup entry apart from the stored value.
            var compatiblePowerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, powerUnitType);

            if (compatiblePowerLookupInfo != null)
            {
                return compatiblePowerLookupInfo.MaximumPower;
            }

            return null;
        }

        /// <summary>
        /// This function returns the maximum power for the specified voltage type, power unit type and load type for this model info.
        /// </summary>
        public double? GetMaximumPowerForLoadType(VoltageTypes voltageType, PowerUnitType powerUnitType, LoadType loadType)
        {
            // Requires voltage, unit and load type to all match, with no ballast. When nothing
            // matches the result is null, with no fallback.
            var compatiblePowerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, powerUnitType, loadType);

            if (compatiblePowerLookupInfo != null)
            {
                return compatiblePowerLookupInfo.MaximumPower;
            }
            return null;
        }

        #endregion
    }
    #endregion
}
