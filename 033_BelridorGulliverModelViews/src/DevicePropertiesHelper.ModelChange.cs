/*
 * Backs a device properties editor by switching the model of an enclosure, sensor, control station
 * or slider control station. Certain business-rule failures are routed to
 * SelectedModelChangingEvent instead of escaping. Each model-change method first compares the new
 * model with the current one, so re-selecting the same model does nothing. AssignDefaultLoads
 * walks a control station's zone controls from a start index; for each one without a zone it
 * creates a zone and switch leg, sets wattage and phase control, then assigns it, retrying once
 * for a few known rule failures. The remaining helpers check a dimmer field against stored
 * preferences, map a keypad to a narrow or wide faceplate, and find keypad models for a faceplate
 * style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Coverage Ranges list depends on ceiling height
        /// Update the properties based on the different filter parameters
        /// </summary>
        /// <param name="selectedSensorFilterInfo"></param>
        private void UpdateProperties(SensorFilterInfo selectedSensorFilterInfo)
        {
            // The family group of the first model in the current collection stands for the whole
            // collection; when it differs from the chosen filter, the list is rebuilt from the
            // sensor's own model family.
            var item = ModelCollection.Cast<SensorFilterInfo>().FirstOrDefault();
            if (item.FamilyGroup != selectedSensorFilterInfo.FamilyGroup)
            {
                var model = ProjectModelView.GetInstance;
                
                // Obsolete models are dropped except the sensor's current model, which stays so
                // the current selection still has a matching entry.
                ModelCollection =
                    (model.GetSensorFilterInfosForFamilyGroup(((SensorModelView)this.device).ModelInfo.Id).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete || modelInfo.ModelInfo == ((SensorModelView)this.device).ModelInfo).ToList());
            }

            // Only models in the selected family group with the same ceiling-height dependence
            // feed the list, and Distinct keeps one entry per maximum range; for example, three
            // models with ranges 10, 10 and 20 give the list 10, 20.
            CoverageRanges = ModelCollection.Cast<SensorFilterInfo>().Where(model => model.FamilyGroup == selectedSensorFilterInfo.FamilyGroup && model.CoverageRangeDependsOnCeilingHeight == selectedSensorFilterInfo.CoverageRangeDependsOnCeilingHeight).Select(model => model.MaxCoverageRange).Distinct().ToList();

            // Raised after CoverageRanges is replaced, so bindings to the ceiling-based range
            // re-read it against the new list.
            RaisePropertyChangedEvent("CeilingBasedCoverageRange");
        }

        private void ChangeEnclosureModelInfo(ModelInfo oldModelInfo, ModelInfo modelInfo)
        {
            // Comparing against the current model makes re-selecting the same model a no-op.
            if (modelInfo != EnclosureDevice.ModelInfo)
            {
                try
                {
                    // Enclosures whose EnclosureType passes the processor check change through the
                    // enclosure model view rather than through the device itself.
                    if (modelInfo.EnclosureInfo != null && modelInfo.EnclosureInfo.EnclosureType.IsJanusProcessor())
                    {
                        EnclosureDevice.EnclosureModelView.ChangeModelInfo(modelInfo);
                    }
                    else
                    {
                        // Repeater devices of type RPDIN or RPDOUT also pass what their
                        // link-owning node is assigned to; such a device must have a link-owner
                        // node, because First throws InvalidOperationException when none matches.
                        if (modelInfo.EnclosureDeviceInfo != null && (modelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.RPDIN || modelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.RPDOUT))
                        {
                            //Associated DeviceLinksources of all Repeater linknodes with its same device but different linkType.
                            EnclosureDevice.ChangeModelInfo(modelInfo, EnclosureDevice.LinkNodeModelViewCollection.First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).LinkAssignedTo);
                        }
                        else
                        {
                            EnclosureDevice.ChangeModelInfo(modelInfo);
                        }
                    }
                }
                catch (PreValidationException ex)
                {
                    // Only missing-voltage and missing switch EPR value failures go to the editor,
                    // which receives the old model, the new model and the rule message.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.VoltageRequired ||
                        ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SwitchEPRMissingValue)
                    {
                        if (this.SelectedModelChangingEvent != null)
                        {
                            this.SelectedModelChangingEvent(this, new BelridorPropertyChangingEventArgs("SelectedModel", oldModelInfo, modelInfo, ex.Message));
                        }
                        else
                        {
                            // With no handler attached, nobody can resolve the failure, so the
                            // original exception is rethrown with its stack intact.
                            throw;
                        }
                    }
                    else
                    {
                        // Every other rule failure propagates unchanged.
                        throw;
                    }
                }
            }
        }

        private void ChangeSensorModelInfo(ModelInfoObjectBase oldSelectedModel, ModelInfo newModelInfo)
        {
            if (newModelInfo != Sensor.ModelInfo)
            {
                try
                {
                    // The assignment can throw PreValidationException, which is handled below.
                    Sensor.ModelInfo = newModelInfo;
                }
                catch (PreValidationException ex)
                {
                    // A missing sensor property or a missing maximum coverage range is reported
                    // through the event when a handler is attached, and otherwise through an error
                    // dialog; any other rule code is rethrown.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SensorPropertiesRequired ||
                        ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.OccupancySensorMaxCoverageRangeMissing)
                    {
                        if (this.SelectedModelChangingEvent != null)
                        {
                            // Unlike the enclosure path, this passes the old model's Id as the old
                            // value.
                            this.SelectedModelChangingEvent(this, new BelridorPropertyChangingEventArgs("SelectedModel", oldSelectedModel.Id, newModelInfo, ex.Message));
                        }
                        else
                        {
                            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                        }

                        // The backing field is reset to the previous model, so the selection no
                        // longer points at the rejected one.
                        selectedModel = oldSelectedModel;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This method is invoked when Any validation is failed in presenter layer. Calls just like method of the Bllview.InvokeUIValidationFailedAction(args)
        /// When we called through ChangeModelInfo call we must Revert to older value as we dont know whether we will get that validation exception or not on ChangeModelInfo call
        /// but for individual RaisePropertyChangedEvent properites we write our own code and modify the value so no need to Ravert older value.
        /// But we still need call this event.
        /// </summary>
        protected void RaiseSelectedModelChangingEvent(BelridorPropertyChangingEventArgs eventArgs)
        {
            // Does nothing when no handler is attached, so callers need not check the event
            // themselves.
            if (this.SelectedModelChangingEvent != null)
            {
                this.SelectedModelChangingEvent(this, eventArgs);
            }
        }

        private void ChangeCSDModelInfo(ModelInfo modelInfo)
        {
            if (modelInfo != ControlStationDevice.ModelInfo)
            {
                // Evaluated before ChangeModelInfo, while ControlStationDevice still holds the old
                // model; after the change only the new model could be checked, and a switch away
                // from a power-pack model would go unnoticed.
                bool isCurrentOrNewModelDivaPowerPack = ControlStationDevice.ModelInfo.IsDivaWithPowerPack()
                    || modelInfo.IsDivaWithPowerPack();

                ControlStationDevice.ChangeModelInfo(modelInfo);

                // Custom keypads carry a faceplate style, so the FaceplateStyle binding is
                // refreshed after the change.
                if (modelInfo.IsCustomQSKeypad())
                {
                    RaisePropertyChangedEvent("FaceplateStyle");
                }
                // The parent control station re-evaluates whether a power pack is required
                // whenever either the old or the new model involves one.
                if (isCurrentOrNewModelDivaPowerPack)
                {
                    (ControlStationDevice.ParentModelView as ControlStationModelView).OnPropertyChanged("IsPowerPackRequiredForDivaDimmer");
                }
            }
        }

        private void ChangeSliderCSDModelInfo(ModelInfo modelInfo)
        {
            if (modelInfo != ControlStationDevice.ModelInfo)
            {
                // The master slider index and each slider's low-end type are read before the model
                // change so they can be put back on the new model's zone controls.
                var masterSliderIndex = this.SliderControlStationDeviceModelView.MasterSliderSelectedIndex;
                // ToList takes a snapshot of the values, so later changes to the collection do not
                // alter them.
                var lowEnds = this.SliderControlStationDeviceModelView.ZoneControlUIModelViewCollection.ToList().Select(zoneControl => ((SliderZoneControlUIModelView)zoneControl).SliderLowEndType).ToList();
                ControlStationDevice.ChangeModelInfo(modelInfo);
                // A single-slider model can only have index 0 as its master.
                if (this.NumberOfSliders == 1)
                {
                    this.SliderControlStationDeviceModelView.MasterSliderSelectedIndex = 0;
                }
                else
                {
                    // The previous index is kept when it is below the new slider count and
                    // is reset to 0 otherwise; with 3 sliders, index 2 stays and index 5 becomes
                    // 0.
                    this.SliderControlStationDeviceModelView.MasterSliderSelectedIndex = masterSliderIndex < this.NumberOfSliders ? masterSliderIndex : 0;
                }
                // Restores low-end types by position, up to the shorter of the two lists; going
                // from four sliders to two restores the first two values and drops the rest.
                for (int i = 0; i < this.SliderControlStationDeviceModelView.ZoneControlUIModelViewCollection.Count && i < lowEnds.Count; i++)
                {
                    ((SliderZoneControlUIModelView)this.SliderControlStationDeviceModelView.ZoneControlUIModelViewCollection[i]).SliderLowEndType = lowEnds[i];
                }
            }
        }

        /// <summary>
        /// startIndex limits filling to controls from that position on. When phaseControlCalculator
        /// is given, it replaces the default phase control choice for each new switch leg. Controls
        /// filled before a failing one keep their zones.
        /// </summary>
        public void AssignDefaultLoads(int startIndex, PhaseControlCalculator phaseControlCalculator = null)
        {
            // For Quantum Residential and Radio RA3 products, Do not assign default loads for stand alone devices.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                && ControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneDevice())
            {
                return;
            }

            // but for other slc based devices, allow to assign default loads.
            if (ProjectModelView.GetInstance.IsAutoCreateLoadEnabled &&
                ControlStationDevice.ModelInfo.SwitchLegControllerInfoList != null && ControlStationDevice.ModelInfo.SwitchLegControllerInfoList.Count >= 1)
            {
                // Runs only when automatic load creation is on and the model has at least one
                // switch-leg controller; otherwise the method does nothing.
                ZoneControlUIModelViewCollection zoneControlUIModelViews = ControlStationDevice.ZoneControlUIModelViewCollection;
                ZoneControlUIModelView zoneControlUIModelView = null;

                // With six controls and startIndex 2, indices 2 to 5 are visited, and only those
                // without an assigned zone get a new load; a startIndex at or past the count
                // visits nothing.
                for (int i = startIndex; i < zoneControlUIModelViews.Count; i++)
                {
                    zoneControlUIModelView = zoneControlUIModelViews[i];

                    if (zoneControlUIModelView.AssignedZone == null)
                    {
                        // The control's Index is narrowed to ushort to look up its switch-leg
                        // controller.
                        var switchLegControllerModelView = ControlStationDevice.GetSwitchLegController((ushort)zoneControlUIModelView.Index);
                        
                        // The default load type depends on the device, its controller and the
                        // project's most common voltage.
                        LoadType loadType = DefaultLoadHelper.GetDefaultLoadTypeToAddForSLC(this.ControlStationDevice.ControlStationDevice, switchLegControllerModelView.SwitchLegController, ProjectModelView.GetInstance.MostCommonVoltage);
                        // The zone is created in the device's area before any validation, which is
                        // why the failure path below must delete it.
                        var zone = ControlStationDevice.AreaModelView.AddNewZoneModelView();
                        var switchLeg = zone.AddNewSwitchLegAndAssign(loadType);
                        var fixtureModelView = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView;

                        //Copy feed.
                        if (ControlStationDevice.SameFeedRequired && startIndex != 0)
                        {
                            // Copies the feed from the first control in the collection that
                            // already has a zone; this happens only when startIndex is not 0, so
                            // earlier controls may already carry loads.
                            var lastAssignedZoneCUIModelView = ControlStationDevice.ZoneControlUIModelViewCollection.FirstOrDefault(zoneCUI => zoneCUI.AssignedZone != null);
                            if (lastAssignedZoneCUIModelView != null)
                            {
                                switchLeg.Feed = lastAssignedZoneCUIModelView.AssignedZone.FirstSwitchLegModelView.Feed;
                            }
                            
                        }

                        Project project = Project.Fetch();
                        // We will use the default sorting method; which will ensure that the minimum power based on cdim ctrl is preferred.
                        double? defaultMinPower = null;
                        // A demo project set to the ALL voltage has no single voltage to look up,
                        // so the minimum of the first power lookup entry is used; an empty lookup
                        // table leaves defaultMinPower null and the wattage as created.
                        if (project.IsDemoProject && project.MostCommonVoltage == VoltageType.MixedVoltage)
                        {
                            // plugin devices in demo project are allowed with any voltage.
                            if (zoneControlUIModelView.AssignedSwitchLegControllerModelView.SwitchLegController.SwitchLegControllerInfo.PowerLookupInfos.Count > 0)
                            {
                                defaultMinPower = zoneControlUIModelView.AssignedSwitchLegControllerModelView.SwitchLegController.SwitchLegControllerInfo.PowerLookupInfos[0].MinimumPower;
                            }
                        }
                        else
                        {
                            // Otherwise the minimum in watts for the fixture's voltage and load
                            // type is used; a null result leaves the wattage as created.
                            defaultMinPower = zoneControlUIModelView.AssignedSwitchLegControllerModelView.SwitchLegController.SwitchLegControllerInfo.GetMinimumPower(fixtureModelView.Voltage, fixtureModelView.LoadType, PowerUnitType.Watts);
                        }

                        if (defaultMinPower.HasValue)
                        {
                            // Outside the product types matched by the early-return check,
                            // lighting loads get a lamp wattage; every other case sets the fixture
                            // wattage.
                            if (fixtureModelView.CurrentLoadTypePropertiesType.IsLighting() && !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                            {
                                // The cast truncates, so a minimum of 25.7 W becomes 25.
                                fixtureModelView.LampWattage = (uint)defaultMinPower.Value;
                            }
                            else
                            {
                                fixtureModelView.FixtureWattage = (uint)defaultMinPower.Value;
                            }
                        }

                        try
                        {
                            // A supplied calculator fully replaces the default phase control
                            // selection.
                            if(phaseControlCalculator != null)
                            {
                                phaseControlCalculator(ControlStationDevice.ModelInfo, switchLeg);
                            }
                            else
                            {
                                // The default is chosen from the device model, the switch leg's
                                // load type and its current phase control.
                                PhaseControl? phaseControl = PhaseControlHelper.GetDefaultPhaseControlForDeviceAndLoadType(this.ControlStationDevice.ModelInfo, switchLeg.LoadType, switchLeg.PhaseControl, true);

                                switchLeg.PhaseControl = phaseControl.Value;
                            }

                            // Assignment comes last, so it sees the final wattage, feed and phase
                            // control.
                            zoneControlUIModelView.AssignZone(zone);    
                        }
                        catch (PreValidationException ex)
                        {
                            // A missing-voltage failure for a voltage the model does not list is
                            // recovered by switching the fixture to the project's alternate
                            // voltage and assigning again.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.VoltageRequired && !this.ControlStationDevice.ModelInfo.VoltageTypeList.Contains(switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage))
                            {
                                switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage = ProjectModelView.GetInstance.AlternateVoltage;
                                zoneControlUIModelView.AssignZone(zone);
                            }
                            else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EmergencyModeTypeNotApplicable && switchLeg != null)
                            {
                                // Each recovery retries AssignZone once; an exception from the
                                // retry leaves the catch block and propagates out of this method.
                                switchLeg.EmergencyModeType = true;
                                zoneControlUIModelView.AssignZone(zone);
                            }
                            else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EmergencyModeTypeRequired && switchLeg != null)
                            {
                                // Flips the current emergency mode setting and retries.
                                switchLeg.EmergencyModeType = !switchLeg.EmergencyModeType;
                                zoneControlUIModelView.AssignZone(zone);
                            }
                            else
                            {
                                // Any other failure removes the zone and its zonables created in
                                // this pass before rethrowing; loads assigned in earlier passes of
                                // the loop remain.
                                zone.DeleteZoneAndAssociatedZonables();
                                throw;
                            }
                        }
                    }
                }
            }

        }
        // Returns the default Load type for a switchlegController
        public static LoadType GetDefaultLoadType(SwitchLegControllerModelView switchLegControllerModelView)
        {
            // Delegates to DefaultLoadHelper with the controller's domain object.
            return DefaultLoadHelper.GetDefaultLoadType(switchLegControllerModelView.SwitchLegController);
        }

        // Returns the default Load type for a ZoneControlUI
        public static LoadType GetDefaultLoadType(ZoneControlUIModelView zoneControlUIModelView)
        {
            // The same lookup, keyed by the zone control's domain object.
            return DefaultLoadHelper.GetDefaultLoadType(zoneControlUIModelView.ZoneControlUI);
        }

        /// <summary>
        /// Pairs zones with zone controls by position: zone i goes to control i when that control
        /// is empty. Null zones and occupied controls are skipped but still use up their position,
        /// so with three zones and five controls only the first three controls are considered.
        /// </summary>
        private static void AssignLoads(DeviceModelViewBase deviceModelViewBase, List<ZoneModelView> assignedZones)
        {
            int i = 0;

            foreach (ZoneControlUIModelView zoneControlUIModelView in deviceModelViewBase.ZoneControlUIModelViewCollection)
            {
                // Stops once the zone list runs out, leaving later controls untouched.
                if (i >= assignedZones.Count)
                {
                    break;
                }

                if (assignedZones[i] != null && zoneControlUIModelView.AssignedZone == null)
                {
                    zoneControlUIModelView.AssignZone(assignedZones[i]);
                }

                i++;
            }
        }

        /// <summary>
        /// This method checks if the form field has the same value as the value set in the preferences for that property
        /// </summary>
        /// <param name="field">Property Name</param>
        /// <param name="preferenceGroupName">Preference Group Name under which the property is defined</param>
        /// <returns></returns>
        private bool DimmerPropertyMatchesPreference(string field, int value, string preferenceGroupName)
        {
            // Stays false when no preference exists for the group and field.
            bool matchesPreference = false;
            PreferenceDomainObjectBase selectedPreference = Singleton<PreferenceManager>.Instance.GetPreference(preferenceGroupName, field);
            if (selectedPreference != null)
            {
                //adding the check for protecte preset level (ligth/fan) for demaing the projectUI changes
                if (field.Equals("ProtectedPresetLevel") || field.Equals("ProtectedPresetLevelForDartDimmer") || field.Equals("ProtectedPresetLevelForFanDimmer") || field.Equals("ProtectedPresetLevelForSunnataFanControl"))
                {
                    // Protected-preset fields start from the general enabled flag; the dart-dimmer
                    // field replaces it with the flag from its own preference group.
                    int protectedPresetEnabledValue = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetEnabled");
                    if (field.Equals("ProtectedPresetLevelForDartDimmer"))
                    {
                        protectedPresetEnabledValue = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("RFDarterDimmers", "ProtectedPresetEnabledForDartDimmer");
                    }
                    if (field.Equals("ProtectedPresetLevelForSunnataFanControl"))
                    {
                        protectedPresetEnabledValue = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("SunnataFanControls", "ProtectedPresetEnabledForSunnataFanControl");
                    }
                    // A value of -1 on a fan controller, or 0 on any other device, means protected
                    // preset is off, so it matches when the relevant enabled flag is 0; for
                    // example, value 0 on a dimmer matches when ProtectedPresetEnabled is 0.
                    if ((IsCurrentControlStationFanController && value == -1) ||
                        (!IsCurrentControlStationFanController && value == 0))//protect preset field part of Fan Block or light block
                    {
                        // Fan controls in the separate fan-control family read their own group's
                        // enabled flag, while other fan controllers use the fan flag in the
                        // advanced settings group.
                        if (IsCurrentControlStationDeviceSunnataFanControl)
                        {
                            matchesPreference = ((int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("SunnataFanControls", "ProtectedPresetEnabledForSunnataFanControl") == 0);
                        }
                        else if (IsCurrentControlStationFanController)
                        {
                            matchesPreference = ((int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetForFansEnabled") == 0);
                        }
                        else
                        {
                            matchesPreference = (protectedPresetEnabledValue == 0);
                        }
                    }
                    else
                    {
                        // A real level matches only while protection is enabled; for fans, the
                        // stored fan-speed preference is compared after mapping.
                        if (IsCurrentControlStationFanController)
                        {
                            if ((int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("QResiDeviceAdvancedSettings", "ProtectedPresetForFansEnabled") == 1)
                            {
                                Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.LevelValuesForDimmerFanSpeed selectedFanPreferenceLevel = (Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.LevelValuesForDimmerFanSpeed)(IsCurrentControlStationDeviceSunnataFanControl ?
                                                                                       (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("SunnataFanControls", field) :
                                                                                       (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("QResiDeviceAdvancedSettings", field));
                                // The stored value is a LevelValuesForDimmerFanSpeed; its enum
                                // name is parsed as LevelValuesForFanSpeedControlType and the
                                // numeric values are compared, so both enums must share member
                                // names or Enum.Parse throws.
                                if (Convert.ToInt32(Enum.Parse(typeof(LevelValuesForFanSpeedControlType), selectedFanPreferenceLevel.ToString())) == value)
                                {
                                    matchesPreference = true;
                                }
                            }
                        }
                        else
                        {
                            // For non-fan devices, a value of 75 matches a preference of 75 only
                            // while the enabled flag is 1.
                            matchesPreference = value == (int)selectedPreference.PreferenceValue && (protectedPresetEnabledValue == 1);
                        }
                    }
                }
                else
                {
                    // All other fields compare the value directly with the stored preference as an
                    // int.
                    matchesPreference = (value == (int)selectedPreference.PreferenceValue);
                }
            }
            return matchesPreference;
        }

        private static ModelAppearanceType.ArchitraveFaceplateType GetArchitraveFaceplateType(KeypadFilterInfo keypadFilterInfo)
        {
            // Returns Narrow when the model is flagged as a narrow-faceplate model and Wide
            // otherwise; there is no third outcome.
            return ((keypadFilterInfo.ModelInfo.IsNarrowFaceplateModel) ? ModelAppearanceType.ArchitraveFaceplateType.Narrow : ModelAppearanceType.ArchitraveFaceplateType.Wide);
        }

        public IList<KeypadFilterInfo> GetKeypadFilterInfosForInternationalCustomKeypadFamily(FaceplateStyle faceplateStyle)
        {
            var projectModelView = ProjectModelView.GetInstance;
            
            // The first lookup uses the current model's faceplate-style counterpart family,
            // filtered by the project's model filter parameters.
            IList<KeypadFilterInfo> filterInfos =
                ProductInfoHelper
                    .GetKeypadFilterInfosForFamily(this.ControlStationDevice.ModelInfo.ControlStationDeviceInfo.FaceplateStyleCounterPartInfo.Id, projectModelView.GetModelFilterParameters()).ToList();

            //Filterinfos based on opening style(In case of special series narrow/wide-style - faceplate - style, there will be no models based on narrow or wide-style so fetch them on the basis of opening style -- wide/narrow --.)
            if (!filterInfos.Any(kfi => kfi.ModelInfo.ControlStationDeviceInfo.FaceplateStyle == faceplateStyle) && filterInfos.Count > 0)
            {
                // When no result has the requested style, the family is fetched again through the
                // first result's opening-style counterpart; an empty first result skips this step
                // and is returned empty.
                filterInfos =
                    ProductInfoHelper
                        .GetKeypadFilterInfosForFamily(filterInfos.First().ModelInfo.ControlStationDeviceInfo.OpeningStyleCounterPartInfo.Id,
                            projectModelView.GetModelFilterParameters()).ToList();
            }

            // The list returned may come from either lookup, and the second one is returned even
            // when it also lacks the requested style.
            return filterInfos;
        }

    }
}
