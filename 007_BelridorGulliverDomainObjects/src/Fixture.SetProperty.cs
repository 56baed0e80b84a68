/*
 * Applies one named setting change to a fixture and returns the value it replaced, which suits
 * undo or change records. A switch on the property name sends each case to a field, to the current
 * load-type property object, or to a typed helper; unknown names fall through to the base class.
 * Load type, ballast, ballast interface and fixture controller changes go further: they rebuild
 * switch legs and drawings, move fixture quantities, update licences, re-pick controllers and push
 * values to the rest of the fixture group. The smart-load state is read before the switch and
 * compared after it. That comparison lets every case other than LoadType refresh group type and
 * drawings when a change flipped that state.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using System.Data;
using Belridor.Gulliver.CoreInfrastructure;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Fixture instance
    /// </summary>
    /// <internal>Not for external use</internal>
    public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
    {

        #region Implementation of IDomainObjectBase
        /// <summary>
        /// Runs without validation and returns the prior value as an object, so value-type results
        /// come back boxed. Any InvalidLoadTypePropertyException, cast error or Convert overflow is
        /// thrown from inside the matching case. A case that throws part-way leaves any earlier
        /// steps of that case in place.
        /// </summary>
        internal override object SetPropertyInternalWithoutValidation(string propertyName, object propertyValue)
        {
            object oldValue;
            // Read before any case runs, so the check after the switch can tell whether this
            // change turned smart-load on or off. The ballast cases also pass it to
            // CreateSwitchLegsAndGraphicalObjects as the state before the change.
            bool initialSmartLoadFixture = IsSmartLoadFixture;
            switch (propertyName)
            {
                case "LoadType":
                    // Boxed copy of the old load type, returned to the caller. oldLoadType below
                    // keeps the typed copy for the comparisons later in this case.
                    oldValue = LoadType;
                    LoadType oldLoadType = LoadType;
                    LoadType newLoadType = (LoadType)propertyValue;
                    // Compares the backing field, so setting the same load type skips all
                    // rebuilding. Only the graphical refresh loop after this block still runs.
                    if (loadType != newLoadType)
                    {
                        // Taken before anything changes, so CreateSwitchLegsAndGraphicalObjects
                        // near the end can compare the new switch-leg layout with the old one.
                        var switchLegFixtureAssignmentMapping = GetSwitchLegFixtureAssignmentMapping();
                        Dictionary<SwitchLeg, int> switchLegsToFixtureQuantityMapping = new Dictionary<SwitchLeg, int>();
                        // Only for the listed product families and only when no integrated fixture
                        // controller is chosen. Switch legs that are no longer needed for the new
                        // load type are deleted here. The surviving legs and their fixture
                        // quantities are written into the dictionary, and those quantities are
                        // applied after the rebuild below.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && FixtureControllerModelInfo == null)
                        {
                            DeleteExtraSWLsOnChangingFromSingleToMultiFixtureQty(newLoadType, switchLegsToFixtureQuantityMapping);
                        }

                        // The display text of the current integrated controller is kept because
                        // the controller list is rebuilt for the new load type. After the rebuild
                        // the code looks for an entry with the same text and selects it again.
                        string previousFixtureController = string.Empty;
                        if (FixtureControllerModelInfo != null)
                        {
                            previousFixtureController = AvailableIntegratedControls[FixtureControllerModelInfo];
                        }

                        // ObjectType.Count serves as the "no shade-specific type" result. The
                        // object type changes only when a specific type comes back and differs
                        // from the current one. The conditional cast makes this a no-op for
                        // fixtures that are not ShadeFixture.
                        var shadeTypeObject = newLoadType.GetShadeSpecificFixtureObjectType();
                        if (shadeTypeObject != ObjectType.Count && ObjectType != shadeTypeObject)
                        {
                            (this as ShadeFixture)?.ChangeObjectType(shadeTypeObject);
                        }

                        // Unsubscribing must use the old value, so this runs before the field is
                        // overwritten at the assignment below. Unspecified has no project-wide
                        // load-type values to watch.
                        if (loadType != LoadType.Unspecified)
                        {
                            // Load-type values are looked up per load type on the project. The
                            // handler is detached so changes to the old type's values stop
                            // reaching this fixture.
                            LoadTypeValues oldLoadTypeDimmingRange = Project.Fetch().GetLoadTypeValues(loadType);
                            if (oldLoadTypeDimmingRange != null)
                            {
                                oldLoadTypeDimmingRange.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(LoadType_PropertyChanged);
                            }
                        }

                        // The changing notice goes out before the field write, so listeners still
                        // see the old load type.
                        OnPropertyChanging("LoadType");
                        loadType = newLoadType;
                        if (loadType != LoadType.Unspecified)
                        {
                            // Subscribing to the new type's shared values lets
                            // LoadType_PropertyChanged react when they are edited elsewhere. At
                            // most one subscription is live at a time because the old one was
                            // removed above.
                            LoadTypeValues newLoadTypeDimmingRange = Project.Fetch().GetLoadTypeValues(loadType);
                            if (newLoadTypeDimmingRange != null)
                            {
                                newLoadTypeDimmingRange.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LoadType_PropertyChanged);

                            }
                        }

                        GetAllFixtureAssignments();
                        // The old properties type and object are captured before
                        // SetLoadTypeProperties replaces currentLoadTypeProperties. The shade copy
                        // and the lighting-transition test below both need the old state.
                        LoadTypePropertiesType oldLoadTypePropertiesType = CurrentLoadTypePropertiesType;
                        var oldLoadTypeProperties = currentLoadTypeProperties;
                        SetLoadTypeProperties(newLoadType);

                        // Only a shade-to-shade change carries the single child setting over.
                        // Every other change starts from the fresh property object created for the
                        // new type.
                        if (oldLoadTypeProperties is QSShadeLoadTypeProperties &&
                            currentLoadTypeProperties is QSShadeLoadTypeProperties)
                        {
                            oldLoadTypeProperties.CopySingleChildProperty(currentLoadTypeProperties);
                        }

                        if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.LegacyLighting ||
                            CurrentLoadTypePropertiesType == LoadTypePropertiesType.ELVLighting)
                        {
                            // Reset fixture wattage when we changed loadtype in between Lighting (older) and LegacyLighting and ELVLighting
                            this.FixtureWattage = 0;
                            // Raised here by hand so bindings and the dirty flag pick up the reset
                            // wattage. The FixtureWattage case accepts zero for these two
                            // properties types, so the reset stays consistent with that rule.
                            RaisePropertyChangeAndMarkDirty("FixtureWattage");
                        }
                       
                        // Load types of this family always get one lamp. Their voltage is then
                        // either copied from the switch leg or switched to a compatible type.
                        if (newLoadType.IsOblaniaLinearOrSmartLamp())
                        {
                            this.LampQuantity = 1;
                            RaisePropertyChangeAndMarkDirty("LampQuantity");
                            bool voltageTakenFromSwitchLeg = false;
                            // The copy from the switch leg happens only for fixtures with no
                            // smart-lamp product type. The grandparent must be a SwitchLeg with
                            // more than one fixture assignment. In that case this fixture takes
                            // the leg's voltage so every fixture on the leg shares one voltage. In
                            // all other cases ChangeToCompatibleVoltageType picks the voltage.
                            if(FixtureProductType == SmartLampFixtureType.None)
                            {
                                SwitchLeg switchLeg = BelridorParent.BelridorParent as SwitchLeg;
                                if (switchLeg != null && switchLeg.GetFixtureAssignments().Count > 1)
                                {
                                    this.Voltage = switchLeg.Voltage;
                                    voltageTakenFromSwitchLeg = true;
                                }
                            }
                            if (!voltageTakenFromSwitchLeg)
                            {
                                this.ChangeToCompatibleVoltageType();
                            }
                        }
                        
                        // Runs after SetLoadTypeProperties, so the dimming range update acts on
                        // the new lighting property object, not the old one.
                        if (CurrentLoadTypePropertiesType.IsLighting())
                        {
                            ((LightingLoadTypeProperties)currentLoadTypeProperties).UpdateDimmingRangeOnLoadTypeChange();
                        }

                        // The LoadType change is announced only after the new property object,
                        // lamp count, voltage and dimming range are in place. Listeners therefore
                        // read a consistent fixture.
                        RaisePropertyChangeAndMarkDirty("LoadType");
                        if (CurrentLoadTypePropertiesType.IsLighting())
                        {
                            // Stays null when the fixture has no switch-leg fixture assignment or
                            // that assignment has no controller device.
                            // UpdateLoadDependentProperties then gets no device-based
                            // phase-control default.
                            PhaseControl? loadTypeBasedDefaultPhaseControl = null;
                            SwitchLegFixtureAssignment fixtureAssignment = GetAllFixtureAssignments().FirstOrDefault() as SwitchLegFixtureAssignment;
                            if (fixtureAssignment != null && fixtureAssignment.ControllerDevice != null)
                            {
                                // PhaseControl should not be per fixture, consider the first assigned switchleg
                                loadTypeBasedDefaultPhaseControl = PhaseControlHelper.GetDefaultPhaseControlForDeviceAndLoadType(
                                    fixtureAssignment.ControllerDevice.ModelInfo, this.LoadType, this.PhaseControl, false);
                            }

                            (currentLoadTypeProperties as LightingLoadTypeProperties).UpdateLoadDependentProperties(loadTypeBasedDefaultPhaseControl);

                        }
                        else
                        {
                            // Phase control only applies to lighting properties types. Any
                            // non-lighting load type clears it to None.
                            this.PhaseControl = PhaseControl.None;
                        }
                        
                        if (oldValue != propertyValue)
                        {
                            // Each associated smart lamp gets its emitter channel configuration
                            // reassigned for the new load type. The FixtureProductType case
                            // repeats the same reassignment.
                            foreach (SmartLampBase smartLampBase in ObservableAssociatedSmartLamps)
                            {
                                AssignEmitterChannelConfigOnChangingLoadTypeOrProductType((SmartLamp)smartLampBase);

                            }
                        }

                        // Fires only when moving from a non-lighting type into a lighting type.
                        // Wattage is then derived from the lamps for user-defined fixtures and the
                        // one product type tested. Example: LampQuantity 2 and LampWattage 32 give
                        // FixtureWattage 64.
                        if (oldLoadTypePropertiesType.IsLighting() == false && CurrentLoadTypePropertiesType.IsLighting())
                        {
                            if (IsUserDefined || GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2) // Calculate fixture wattage for user defined fixtures and RA3 fixtures
                            {
                                FixtureWattage = LampQuantity * LampWattage;
                            }
                        }

                        // These flags are derived from the load type. The notices let bound views
                        // re-read them, and the first one also marks the object dirty.
                        RaisePropertyChangeAndMarkDirty("IsSmartLoadFixture");
                        OnPropertyChanged("IsWhiteTunableFixture");
                        OnPropertyChanged("IsOblaniaLinearOrSmartLampFixture");
                        OnPropertyChanged("IsBelridorLight");

                        // The group's type depends on the load types of its member fixtures, so
                        // the group is told to refresh it.
                        if (AssociatedFixtureGroup != null)
                        {
                            AssociatedFixtureGroup.RaisePropertyChangeAndMarkDirty("FixtureGroupType");
                        }

                        // Skipped on a first assignment from Unspecified. Preference defaults are
                        // applied only when an existing load type is replaced by a different one.
                        if (oldLoadType != LoadType.Unspecified && oldLoadType != LoadType)
                        {
                            //The callback registered in the Lighting Inventory UC is executed by this action. 
                            //It clears the old Fixture reference that is currently held which allows the 
                            //XamlMarkUp Extension in the XAML file to get a new reference of the current selected fixture
                            Project.InitializeFixtureDefaultValuesFromPreference(this);
                        }

                        // Applies the fixture quantities saved when extra switch legs were deleted
                        // above. Every fixture assignment on a kept leg gets that leg's count,
                        // converted to uint.
                        foreach (var switchLegToFixQty in switchLegsToFixtureQuantityMapping)
                        {
                            switchLegToFixQty.Key.GetFixtureAssignments().ToList().ForEach(fa => { fa.SetProperty("NumberOfFixtures", (uint)switchLegToFixQty.Value); });
                        }
                        // Each distinct switch leg holding one of this fixture's assignments is
                        // processed once. ToList takes a snapshot first, so the leg creation
                        // inside the loop does not change the sequence being iterated.
                        foreach (SwitchLeg switchLeg in GetAllFixtureAssignments().Select(fa => fa.BelridorParent).OfType<SwitchLeg>().Distinct().ToList())
                        {
                            CreateNewSwitchLegAndAssociateSwitchLegGroup(switchLeg);
                        }

                        // Zone assignment is redone with both the previous load type and this
                        // fixture. Zones suited to the old type can then be swapped for ones
                        // suited to the new type.
                        AssignZonesOnChangingLoadType(oldLoadType, this);
                        // Licences are adjusted only when a real load type was replaced and the
                        // fixture is actually assigned somewhere. A first choice from Unspecified,
                        // or an unassigned fixture, leaves licences alone.
                        if (oldLoadType != LoadType.Unspecified && GetAllFixtureAssignments().Count > 0)
                        {
                            if (newLoadType.IsDALIEmergency())
                            {
                                QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.DaliEmergency, true);
                            }

                            // A shade load type adds the shade licence. Otherwise a lighting load
                            // type adds the lighting licence, except on sample lights. A DALI
                            // emergency type adds the DALI licence in addition to either.
                            if (newLoadType.IsShadeLoadType())
                            {
                                QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Shades, true);
                            }
                            else if (ObjectType != ObjectType.SampleLight && newLoadType.RequiredLoadTypePropertiesType().IsLighting())
                            {

                                QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Lights, true);
                            }
                            // The old type's licence is re-evaluated so it can be dropped when no
                            // other fixture still needs it.
                            if (oldLoadType.IsShadeLoadType() || oldLoadType.RequiredLoadTypePropertiesType().IsLighting())
                            {
                                QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(oldLoadType);
                            }
                        }

                        // Rebuilds the integrated controllers offered for the new load type. The
                        // current controller is kept when it is still offered. Otherwise the entry
                        // whose text matches the saved previous controller is selected. With no
                        // match, FirstOrDefault yields a null key and the controller is cleared.
                        UpdateAvailableFixtureControllers();
                        if (FixtureControllerModelInfo == null || AvailableIntegratedControls.ContainsKey(FixtureControllerModelInfo) == false)
                        {
                            ModelInfo currentFixtureController = AvailableIntegratedControls.
                                FirstOrDefault(controller => controller.Value.Equals(previousFixtureController)).Key;
                            if (FixtureControllerModelInfo != currentFixtureController)
                            {
                                FixtureControllerModelInfo = currentFixtureController;
                            }
                        }
                        // Compares the new switch-leg layout with the mapping saved at the start
                        // and the smart-load state read before the switch. It then creates any
                        // switch legs and drawings the new load type needs.
                        CreateSwitchLegsAndGraphicalObjects(initialSmartLoadFixture, switchLegFixtureAssignmentMapping);
                        //Task 187327: HVAC fixture type is changed
                        //Unspecified fixtures is not considered default parent floor.
                        //So explicit delete and creation is added so that count of Unspecified fixture is updated every time an HVAC fixture type is changed.
                        if (newLoadType.IsHvac() && !IsUserDefined)
                        {
                            // Here the direct parent is used, unlike the grandparent lookup above.
                            // When it is a switch-leg fixture assignment, its entry in the
                            // undefined-fixture count is cleared. Its fixture count is then
                            // recorded against its default floor in the HVAC undefined count.
                            SwitchLegFixtureAssignment fixtureAssignment = BelridorParent as SwitchLegFixtureAssignment;
                            if (fixtureAssignment != null)
                            {
                                Project.Fetch().UndefinedFixtureAssignmentsCountOnFloors.ClearContextualCount(fixtureAssignment.Id);
                                if (fixtureAssignment.DefaultParentFloor != null)
                                {
                                    Project.Fetch().UndefinedHVACFixtureAssignmentsCountOnFloors.UpdateContextualCount(fixtureAssignment.Id, fixtureAssignment.DefaultParentFloor.Id, fixtureAssignment.NumberOfFixtures);
                                }
                            }
                        }
                        // Refreshes the configuration information once, after every other change
                        // for the new load type has been made.
                        UpdateConfigurationInformation();
                    }
                    // Runs even when the load type did not change, so setting LoadType always
                    // refreshes the drawings of every fixture assignment.
                    foreach (FixtureAssignment fixtureAssignment in GetAllFixtureAssignments())
                    {
                        fixtureAssignment.UpdateAssociatedGraphicalObject(true);
                    }
                    break;
                case "FixtureSize":
                    oldValue = FixtureSize;
                    // Size belongs to lighting load-type properties. For a non-lighting fixture
                    // the conditional access makes this case a silent no-op, yet it still returns
                    // the old size.
                    LightingLoadTypeProperties lightingLoadTypeProperties = currentLoadTypeProperties as LightingLoadTypeProperties;
                    lightingLoadTypeProperties?.SetPropertyInternal("Size", propertyValue);
                    break;
                case "FixtureProductType":
                    oldValue = FixtureProductType;
                    // The product type is stored only on the load-type properties of the linear
                    // and smart-lamp family. For other load types the value is dropped without
                    // error.
                    OblaniaLightingLoadTypeProperties oblaniaLightingLoadTypeProperties = CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                    if (oblaniaLightingLoadTypeProperties != null)
                    {
                        oblaniaLightingLoadTypeProperties.SetPropertyInternal("FixtureType", propertyValue);
                    }

                    if (!object.Equals(oldValue, propertyValue))
                    {
                        foreach (SmartLampBase smartLampBase in ObservableAssociatedSmartLamps)
                        {
                            AssignEmitterChannelConfigOnChangingLoadTypeOrProductType((SmartLamp)smartLampBase);

                        }
                    }

                    // Read after the product type is stored, so a change into the linear or
                    // smart-lamp family at once forces one lamp.
                    if (IsOblaniaLinearOrSmartLampFixture)
                    {
                        this.LampQuantity = 1;
                    }
                    break;
                case "FixtureWattage":
                    oldValue = FixtureWattage;
                    // Nothing happens when the converted value equals the current wattage.
                    // Convert.ToUInt32 throws on negative or too-large input before any state
                    // changes.
                    if (FixtureWattage != Convert.ToUInt32(propertyValue))
                    {
                        // Legacy and ELV lighting accept only zero, which the load-type change
                        // itself writes. Other properties types accept any value. Example: 60 on
                        // LegacyLighting throws InvalidLoadTypePropertyException, while 0 is
                        // stored.
                        if ((CurrentLoadTypePropertiesType != LoadTypePropertiesType.LegacyLighting && CurrentLoadTypePropertiesType != LoadTypePropertiesType.ELVLighting) ||
                            Convert.ToUInt32(propertyValue) == 0)
                        {
                            fixtureWattage = Convert.ToUInt32(propertyValue);
                            //Task 178469: Fixture assignment's controller wattage consumed are not updated on 
                            //modifying the fixture wattage and in the which Zone Consumed NL Power shows wrong value
                            //Update wattage consumed on modifying the fixture wattage
                            GetAllFixtureAssignments();
                            //To update nl current consumed on modify of fixture wattage.
                            RaisePropertyChangeAndMarkDirty("FixtureWattage");
                        }
                        else
                        {
                            throw new InvalidLoadTypePropertyException(loadType, "FixtureWattage");
                        }
                    }
                    break;
                case "OblaniaLightBarTrim":
                    oldValue = OblaniaLightBarTrim;
                    OblaniaLightingLoadTypeProperties oblaniaLightingLoadTypePropertiesForTrim = CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                    // The trim is stored only when the fixture has the linear/smart-lamp lighting
                    // properties and their fixture-properties object exists. In all other cases
                    // the value is ignored without error.
                    if (oblaniaLightingLoadTypePropertiesForTrim != null && oblaniaLightingLoadTypePropertiesForTrim.OblaniaFixtureProperties != null)
                    {
                        oblaniaLightingLoadTypePropertiesForTrim.OblaniaFixtureProperties.Trim = (OblaniaLightBarTrim)propertyValue;
                    }
                    break;
                case "FormFactor":
                    oldValue = FormFactor;
                    OblaniaLightingLoadTypeProperties oblaniaLampLoadTypeProperties = CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                    if (oblaniaLampLoadTypeProperties != null)
                    {
                        // Form factor exists only on the RobinFixtureProperties variant. For any
                        // other fixture-properties type the value is ignored.
                        RobinFixtureProperties robinFixtureProperties = oblaniaLampLoadTypeProperties.OblaniaFixtureProperties as RobinFixtureProperties;

                        if (robinFixtureProperties != null)
                        {
                            robinFixtureProperties.FormFactor = (SmartLampFormFactor)propertyValue;
                        }
                    }
                    break;
                case "OblaniaLightBarLensStyle":
                    oldValue = OblaniaLightBarLensStyle;
                    OblaniaLightingLoadTypeProperties oblaniaLightingLoadTypePropertiesForLens = CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                    // The lens style is written only when the light-bar fixture properties exist.
                    // Otherwise the value is ignored without error.
                    if (oblaniaLightingLoadTypePropertiesForLens != null && oblaniaLightingLoadTypePropertiesForLens.OblaniaLightBarFixtureProperties != null)
                    {
                        oblaniaLightingLoadTypePropertiesForLens.OblaniaLightBarFixtureProperties.LensStyle = (OblaniaLightBarLensStyle)propertyValue;
                    }
                    break;
                case "ManufacturerModel":
                    oldValue = ManufacturerModel;
                    // When the value changes, the new model is pushed to every fixture in the
                    // associated group. A plain repeat of the same value leaves through the
                    // else-branch break, so no change notice is raised.
                    if (oldValue != propertyValue)
                    {
                        string newManufactureModel = (string)propertyValue;
                        manufacturerModel = newManufactureModel;
                        if (AssociatedFixtureGroup!=null)
                        {
                            AssociatedFixtureGroup.GetAssignedFixtures().ToList().ForEach(fixture=>fixture.ManufacturerModel = newManufactureModel);
                        }
                    }
                    else
                    {
                        break;
                    }
                    RaisePropertyChangeAndMarkDirty("ManufacturerModel");
                    break;
                case "ManufacturerName":
                    oldValue = ManufacturerName;
                    // The field reference is passed so SetAndMarkDirty can store the new name and
                    // raise its change under that property name.
                    SetAndMarkDirty(ref manufacturerName, (string)propertyValue, "ManufacturerName");
                    break;
                case "Notes":
                    oldValue = Notes;
                    SetAndMarkDirty(ref notes, (string)propertyValue, "Notes");
                    break;
                case "PriceCurrency":
                    oldValue = PriceCurrency;
                    // Goes through the property setter rather than the field, so the setter's own
                    // handling applies. The same holds for the other cases below that assign
                    // properties directly.
                    PriceCurrency = (string)propertyValue;
                    break;
                case "PriceValue":
                    oldValue = PriceValue;
                    PriceValue = (decimal)propertyValue;
                    break;
                case "BallastInfo":
                    oldValue = BallastInfo;
                    // An identical ModelInfo reference exits early, so resetting the same ballast
                    // skips all rebuilding.
                    if (oldValue == propertyValue as ModelInfo)
                    {
                        break;
                    }
                    // Ballast info is valid only for lighting properties types. Any other
                    // properties type throws InvalidLoadTypePropertyException.
                    if (CurrentLoadTypePropertiesType.IsLighting())
                    {
                        // The switch-leg mapping is captured before the ballast is replaced.
                        // CreateSwitchLegsAndGraphicalObjects can then compare the old and new
                        // layouts.
                        var switchLegFixtureAssignmentMapping = GetSwitchLegFixtureAssignmentMapping();
                        var newBallasInfo = propertyValue as ModelInfo;
                        ((LightingLoadTypeProperties)currentLoadTypeProperties).BallastInfo = newBallasInfo;

                        foreach (SwitchLeg switchLeg in GetAllFixtureAssignments().Select(fa => fa.BelridorParent).OfType<SwitchLeg>().Distinct().ToList())
                        {
                            CreateNewSwitchLegAndAssociateSwitchLegGroup(switchLeg);
                        }

                        CreateSwitchLegsAndGraphicalObjects(initialSmartLoadFixture, switchLegFixtureAssignmentMapping);

                        //Create light sensor fixture on modifying ballast info if the fixture is initially light 
                        //sensor and GraphicalDomainObject are created in AssignAutoAssociatedDevices
                        if (!initialSmartLoadFixture || !IsSmartLoadFixture)
                        {
                            break;
                        }

                        // The argument tells each drawing whether its switch leg is assigned on
                        // the fixture-controller type checked by
                        // IsAssignedOnPowPakFixtureController.
                        GetAllFixtureAssignments().ForEach(fa => fa.UpdateAssociatedGraphicalObject(((SwitchLeg)fa.BelridorParent).IsAssignedOnPowPakFixtureController));
                    }
                    else
                    {
                        throw new InvalidLoadTypePropertyException(loadType, "BallastInfo");
                    }
                    break;
                case "BallastInterface":
                    oldValue = BallastInterface;
                    if (oldValue == propertyValue as ModelInfo)
                    {
                        break;
                    }

                    // Read again just before the change. Nothing has altered the state since the
                    // start of the method, so the value is the same.
                    initialSmartLoadFixture = IsSmartLoadFixture;

                    // Captured ahead of the change so the rebuild at the end of this case can
                    // compare old and new layouts. The capture runs before the lighting check, so
                    // it also runs on the path that throws.
                    var switchLegAssignmentMapping = GetSwitchLegFixtureAssignmentMapping();
                    if (CurrentLoadTypePropertiesType.IsLighting())
                    {
                        ((LightingLoadTypeProperties)currentLoadTypeProperties).BallastInterface = propertyValue as ModelInfo;
                        // Covers the change from a smart-load fixture to a non-smart-load,
                        // white-tunable one. Switch legs that have a zone are grouped per zone,
                        // and DeleteExtraSWLs trims each group. The surviving legs and quantities
                        // go into the dictionary and are applied below.
                        if (initialSmartLoadFixture && !IsSmartLoadFixture && IsWhiteTunableFixture)//To handle light sensor to smart file conversion
                        {
                              Dictionary<SwitchLeg, int> switchLegsToFixtureQuantityMapping = new Dictionary<SwitchLeg, int>();
                            // HG-127129 - Switch legs will be more than one in case of multi–fixture quantity scenarios also for a light sensor fixture
                            foreach (var switchLegGroup in GetAllFixtureAssignments().Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().Where(swl=>swl.AssociatedZone!=null).GroupBy(swl=>swl.AssociatedZone))
                            {
                                    DeleteExtraSWLs(switchLegsToFixtureQuantityMapping, switchLegGroup);
                            }
                            // Every fixture assignment on a kept switch leg is given that leg's
                            // saved fixture count.
                            foreach (var switchLegToFixQty in switchLegsToFixtureQuantityMapping)
                            {
                                switchLegToFixQty.Key.GetFixtureAssignments().ToList().ForEach(fa => { fa.SetProperty("NumberOfFixtures", (uint)switchLegToFixQty.Value); });
                            }
                        }

                        foreach (SwitchLeg switchLeg in GetAllFixtureAssignments().Select(fa => fa.BelridorParent).OfType<SwitchLeg>().Distinct().ToList())
                        {
                            CreateNewSwitchLegAndAssociateSwitchLegGroup(switchLeg);
                        }

                        foreach (FixtureAssignment fixtureAssignment in GetAllFixtureAssignments())
                        {
                            fixtureAssignment.UpdateAssociatedGraphicalObject();
                        }
                    }
                    else
                    {
                        throw new InvalidLoadTypePropertyException(loadType, "BallastInterface");
                    }


                    // Runs only on the lighting path, because the other path has already thrown.
                    // It compares the switch-leg layout with the mapping saved before the change.
                    CreateSwitchLegsAndGraphicalObjects(initialSmartLoadFixture, switchLegAssignmentMapping);
                    break;
                case "BlankingPulse":
                    oldValue = this.BlankingPulse;
                    // Each typed helper receives the name of the property being set and returns
                    // the properties object the value is written to. The same pattern holds for
                    // the other helpers below.
                    LightingProperties("BlankingPulse").BlankingPulse = (BlankingPulse)propertyValue;
                    break;
                case "BlipTimeOffset":
                    oldValue = this.BlipTimeOffset;
                    // The value is converted to a byte and then cast to the enum. Input outside 0
                    // to 255 throws OverflowException before anything is written.
                    LightingProperties("BlipTimeOffset").BlipTimeOffset = (BlipTimeOffset)Convert.ToByte(propertyValue);
                    break;
                case "BlipWidth":
                    oldValue = this.BlipWidth;
                    LightingProperties("BlipWidth").BlipWidth = (BlipWidth)Convert.ToByte(propertyValue);
                    break;
                case "ContactClosureOutputType":
                    oldValue = this.ContactClosureOutputType;
                    this.ContactClosureOutputType = (ContactClosureOutputType)propertyValue;
                    break;
                case "DefaultPulseTime":
                    oldValue = DefaultPulseTime;
                    DefaultPulseTime = Convert.ToUInt32(propertyValue);
                    break;
                case "ElectronicBypassTime":
                    oldValue = ElectronicBypassTime;
                    ElectronicBypassTime = Convert.ToByte(propertyValue);
                    break;
                case "FrequencyFiltering":
                    oldValue = this.FrequencyFiltering;
                    LightingProperties("FrequencyFiltering").FrequencyFiltering = (FrequencyFiltering)propertyValue;
                    break;
                case "HardStart":
                    oldValue = HardStart;
                    // Hard start lives on the properties returned for fan loads, not on lighting
                    // properties.
                    FanProperties("HardStart").HardStart = (bool)propertyValue;
                    break;
                case "InterlockDelay":
                    oldValue = this.InterlockDelay;
                    HighVoltage3WireMotorProperties("InterlockDelay").InterlockDelay = (InterlockDelay)propertyValue;
                    break;
                case "JogTime":
                    oldValue = JogTime;
                    // Jog time is stored in one of two places. The motor-shade properties type
                    // keeps it on the high-voltage three-wire motor properties. Every other type
                    // goes through the shade properties helper.
                    if (CurrentLoadTypePropertiesType == LoadTypePropertiesType.MotorShade)
                    {
                        ((HighVoltage3WireMotorLoadTypeProperties)currentLoadTypeProperties).JogTime = Convert.ToByte(propertyValue);
                    }
                    else
                    {
                        QedShadeProperties("JogTime").JogTime = Convert.ToByte(propertyValue);
                    }
                    break;
                case "JogToLatchTime":
                    oldValue = this.JogToLatchTime;
                    HighVoltage3WireMotorProperties("JogToLatchTime").JogToLatchTime = (JogToLatchTime)propertyValue;
                    break;
                case "JogTypeDistance":
                    oldValue = JogTypeDistance;
                    // Written through the property setter after the byte conversion. Values
                    // outside 0 to 255 throw before the setter is reached.
                    this.JogTypeDistance = Convert.ToByte(propertyValue);
                    break;
                case "LampQuantity":
                    oldValue = LampQuantity;
                    ((LightingLoadTypeProperties)currentLoadTypeProperties).LampQuantity = Convert.ToUInt32(propertyValue);
                    break;
                case "LampWattage":
                    oldValue = LampWattage;
                    ((LightingLoadTypeProperties)currentLoadTypeProperties).LampWattage = Convert.ToUInt32(propertyValue);
                    break;
                case "LoadInterface":
                    oldValue = LoadInterface;
                    // The cast allows null, so the load interface can be cleared.
                    LoadInterface = (ModelInfo)propertyValue;
                    break;
                case "LoadInterfaceQuantity":
                    oldValue = LoadInterfaceQuantity;
                    LoadInterfaceQuantity = Convert.ToUInt32(propertyValue);
                    break;
                case "NormalState":
                    oldValue = NormalState;
                    NormalState = (ContactNormalState)propertyValue;
                    break;
                case "PhaseControl":
                    oldValue = this.PhaseControl;
                    // The licence check runs with the new phase control before it is stored, so
                    // licence state is updated before the field changes.
                    CheckForLicenseUpdate((PhaseControl)propertyValue);
                    SetAndMarkDirty(ref phaseControl, (PhaseControl)propertyValue, "PhaseControl");
                    break;
                case "Slushing":
                    oldValue = this.Slushing;
                    LightingProperties("Slushing").Slushing = (Slushing)propertyValue;
                    break;
                case "SoftStart":
                    oldValue = SoftStart;
                    LightingProperties("SoftStart").SoftStart = (bool)propertyValue;
                    break;
                case "SoftwarePll":
                    oldValue = this.SoftwarePll;
                    LightingProperties("SoftwarePll").SoftwarePll = (SoftwarePll)propertyValue;
                    break;
                case "TimeToOff":
                    oldValue = TimeToOff;
                    HighVoltage3WireMotorProperties("TimeToOff").TimeToOff = Convert.ToByte(propertyValue);
                    break;
                case "VoltageCompensationAlgorithm":
                    oldValue = VoltageCompensationAlgorithm;
                    LightingProperties("VoltageCompensationAlgorithm").VoltageCompensationAlgorithm = (bool)propertyValue;
                    break;
                case "DimmingRange":
                    oldValue = this.DimmingRange;
                    LightingProperties("DimmingRange").DimmingRange = (DimmingRangeType)propertyValue;
                    break;
                case "BallastFactor":
                    oldValue = BallastFactor;
                    // Converted to double and then narrowed to float, so the stored ballast factor
                    // may lose precision against the input.
                    LightingProperties("BallastFactor").BallastFactor = (float)Convert.ToDouble(propertyValue);
                    break;
                case "FixtureLampType":
                    oldValue = this.FixtureLampType;
                    ((LightingLoadTypeProperties)currentLoadTypeProperties).FixtureLampType = (LampType)propertyValue;
                    break;
                case "LowEnd":
                    oldValue = LowEnd;
                    // Invariant culture makes string input parse the same on every machine locale.
                    // UInt16 limits the value to 0 through 65535, and larger input throws
                    // OverflowException.
                    LightingProperties("LowEnd").LowEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                    break;
                case "HighEnd":
                    oldValue = HighEnd;
                    LightingProperties("HighEnd").HighEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                    break;
                case "PhysicalLowEnd":
                    oldValue = PhysicalLowEnd;
                    LightingProperties("PhysicalLowEnd").PhysicalLowEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                    break;
                case "PhysicalHighEnd":
                    oldValue = PhysicalHighEnd;
                    LightingProperties("PhysicalHighEnd").PhysicalHighEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                    break;
                case "AbsoluteMinimumLevel":
                    oldValue = AbsoluteMinimumLevel;
                    // Byte conversion limits this minimum level to 0 through 255.
                    LightingProperties("AbsoluteMinimumLevel").AbsoluteMinimumLevel = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);
                    break;
                case "Voltage":
                    oldValue = this.Voltage;
                    VoltageTypes voltageToSet = (VoltageTypes)propertyValue;
                    // Setting the current voltage again does nothing and returns the unchanged
                    // value.
                    if (Voltage == voltageToSet)
                        break;

                    // The field is written first, because the ballast update and everything after
                    // it read the new voltage.
                    voltage = voltageToSet;
                    if (CurrentLoadTypePropertiesType.IsLighting())
                    {
                        ((LightingLoadTypeProperties)currentLoadTypeProperties).UpdateBallast();
                    }
                    // The group reports the voltages of its member fixtures, so a change notice
                    // for that list is raised on it.
                    if (AssociatedFixtureGroup != null)
                    {
                        AssociatedFixtureGroup.RaisePropertyChangeAndMarkDirty("FixtureVoltages");
                    }

                    RaisePropertyChangeAndMarkDirty("Voltage");

                    // For the legacy load types this check selects, load-dependent properties are
                    // recomputed with no phase-control default. All other types rebuild the
                    // integrated controllers offered for the new voltage.
                    if (LoadType.IsLegacyKNET())
                    {
                        if (currentLoadTypeProperties is LightingLoadTypeProperties)
                        {
                            ((LightingLoadTypeProperties)currentLoadTypeProperties).UpdateLoadDependentProperties(null);
                        }
                    }
                    else
                    {
                        UpdateAvailableFixtureControllers();
                    }
                    break;
                case "EcoOffset":
                    oldValue = EcoOffset;
                    HeatingVentilationAirConditioningProperties("EcoOffset").EcoOffset = Convert.ToByte(propertyValue);
                    break;
                case "OperatingTemperatureOffset":
                    oldValue = OperatingTemperatureOffset;
                    // Signed byte conversion allows offsets from -128 to 127, and values outside
                    // that range throw.
                    HeatingVentilationAirConditioningProperties("OperatingTemperatureOffset").OperatingTemperatureOffset = Convert.ToSByte(propertyValue);
                    break;
                case "OperatingTemperatureAnticipator":
                    oldValue = OperatingTemperatureAnticipator;
                    HeatingVentilationAirConditioningProperties("OperatingTemperatureAnticipator").OperatingTemperatureAnticipator = Convert.ToSByte(propertyValue);
                    break;
                case "FilterChangeInterval":
                    oldValue = FilterChangeInterval;
                    // UInt16 conversion allows intervals from 0 to 65535.
                    HeatingVentilationAirConditioningProperties("FilterChangeInterval").FilterChangeInterval = Convert.ToUInt16(propertyValue);
                    break;
                case "MaintenanceInterval":
                    oldValue = MaintenanceInterval;
                    HeatingVentilationAirConditioningProperties("MaintenanceInterval").MaintenanceInterval = Convert.ToUInt16(propertyValue);
                    break;
                case "MinimumRunTime":
                    oldValue = MinimumRunTime;
                    HeatingVentilationAirConditioningProperties("MinimumRunTime").MinimumRunTime = Convert.ToByte(propertyValue);
                    break;
                case "MinimumOffTime":
                    oldValue = MinimumOffTime;
                    HeatingVentilationAirConditioningProperties("MinimumOffTime").MinimumOffTime = Convert.ToByte(propertyValue);
                    break;
                case "NumberHeatStages":
                    oldValue = NumberHeatStages;
                    HeatingVentilationAirConditioningProperties("NumberHeatStages").NumberHeatStages = Convert.ToByte(propertyValue);
                    break;
                case "NumberCoolStages":
                    oldValue = NumberCoolStages;
                    HeatingVentilationAirConditioningProperties("NumberCoolStages").NumberCoolStages = Convert.ToByte(propertyValue);
                    break;
                case "NumberFanStages":
                    oldValue = NumberFanStages;
                    HeatingVentilationAirConditioningProperties("NumberFanStages").NumberFanStages = Convert.ToByte(propertyValue);
                    break;
                case "SystemType":
                    oldValue = this.SystemType;
                    HeatingVentilationAirConditioningProperties("SystemType").SystemType = (SystemType)propertyValue;
                    break;
                case "FanType":
                    // Runs before the old value is read or the new value stored, so the associated
                    // zone's conditions are loaded while the old fan type is still in place. The
                    // operating-mode and fan-speed cases use the same order.
                    LoadAllConditionsOfAssociatedZone();
                    oldValue = this.FanType;
                    HeatingVentilationAirConditioningProperties("FanType").FanType = (FanType)propertyValue;
                    break;
                case "ChangeOverType":
                    oldValue = this.ChangeOverType;
                    HeatingVentilationAirConditioningProperties("ChangeOverType").ChangeOverType = (ChangeOverType)propertyValue;
                    break;
                case "SetPointHeatCoolDelta":
                    oldValue = SetPointHeatCoolDelta;
                    HeatingVentilationAirConditioningProperties("SetPointHeatCoolDelta").SetPointHeatCoolDelta = Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage1On":
                    oldValue = HeatDeltaStage1On;
                    HeatingVentilationAirConditioningProperties("HeatDeltaStage1On").HeatDeltaStage1On = Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage1Off":
                    oldValue = HeatDeltaStage1Off;
                    HeatingVentilationAirConditioningProperties("HeatDeltaStage1Off").HeatDeltaStage1Off = Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage2On":
                    oldValue = HeatDeltaStage2On;
                    HeatingVentilationAirConditioningProperties("HeatDeltaStage2On").HeatDeltaStage2On = Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage2Off":
                    oldValue = HeatDeltaStage2Off;
                    HeatingVentilationAirConditioningProperties("HeatDeltaStage2Off").HeatDeltaStage2Off = Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage3On":
                    oldValue = HeatDeltaStage3On;
                    HeatingVentilationAirConditioningProperties("HeatDeltaStage3On").HeatDeltaStage3On = Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage3Off":
                    oldValue = HeatDeltaStage3Off;
                    HeatingVentilationAirConditioningProperties("HeatDeltaStage3Off").HeatDeltaStage3Off = Convert.ToByte(propertyValue);
                    break;
                case "CoolDeltaStage1On":
                    oldValue = CoolDeltaStage1On;
                    HeatingVentilationAirConditioningProperties("CoolDeltaStage1On").CoolDeltaStage1On = Convert.ToByte(propertyValue);
                    break;
                case "CoolDeltaStage1Off":
                    oldValue = CoolDeltaStage1Off;
                    HeatingVentilationAirConditioningProperties("CoolDeltaStage1Off").CoolDeltaStage1Off = Convert.ToByte(propertyValue);
                    break;
                case "CoolDeltaStage2On":
                    oldValue = CoolDeltaStage2On;
                    HeatingVentilationAirConditioningProperties("CoolDeltaStage2On").CoolDeltaStage2On = Convert.ToByte(propertyValue);
                    break;
                case "CoolDeltaStage2Off":
                    oldValue = CoolDeltaStage2Off;
                    HeatingVentilationAirConditioningProperties("CoolDeltaStage2Off").CoolDeltaStage2Off = Convert.ToByte(propertyValue);
                    break;
                case "MinCoolSetpoint":
                    oldValue = MinCoolSetpoint;
                    // Setpoints are stored as double, so fractional degrees are kept here. The
                    // Celsius branch of the temperature-units case then adjusts them.
                    HeatingVentilationAirConditioningProperties("MinCoolSetpoint").MinCoolSetpoint = Convert.ToDouble(propertyValue);
                    break;
                case "MaxCoolSetpoint":
                    oldValue = MaxCoolSetpoint;
                    HeatingVentilationAirConditioningProperties("MaxCoolSetpoint").MaxCoolSetpoint = Convert.ToDouble(propertyValue);
                    break;
                case "MinHeatSetpoint":
                    oldValue = MinHeatSetpoint;
                    HeatingVentilationAirConditioningProperties("MinHeatSetpoint").MinHeatSetpoint = Convert.ToDouble(propertyValue);
                    break;
                case "MaxHeatSetpoint":
                    oldValue = MaxHeatSetpoint;
                    HeatingVentilationAirConditioningProperties("MaxHeatSetpoint").MaxHeatSetpoint = Convert.ToDouble(propertyValue);
                    break;
                case "TemperatureUnits":
                    oldValue = TemperatureUnits;
                    // Converted to a byte and then cast to the unit enum. On a switch to Celsius
                    // with an HVAC zone attached, that zone's setpoints are adjusted to whole
                    // numbers, so a value like 21.5 does not stay fractional.
                    TemperatureUnitType temperatureUnitType = (TemperatureUnitType)(Convert.ToByte(propertyValue));
                    HeatingVentilationAirConditioningProperties("TemperatureUnits").TemperatureUnits = temperatureUnitType;
                    if (temperatureUnitType == TemperatureUnitType.Celsius && AssociatedZone is HVACZone)
                    {
                        (AssociatedZone as HVACZone).AdjustSetpointsToIntegerValue();
                    }
                    break;
                case "FixtureDescription":
                    oldValue = FixtureDescription;
                    // When the value changes, the description is copied to every fixture in the
                    // associated group. A plain repeat leaves through the else-branch break
                    // without a notice.
                    if (oldValue != propertyValue)
                    {
                        string newDescription = (string)propertyValue;
                        fixtureDescription = newDescription;
                        if (AssociatedFixtureGroup != null)
                        {
                            AssociatedFixtureGroup.GetAssignedFixtures().ToList().ForEach(fixture => fixture.FixtureDescription = newDescription);
                        }
                    }
                    else
                    {
                        break;
                    }
                    RaisePropertyChangeAndMarkDirty("FixtureDescription");
                    break;
                case "AvailableOperatingModes":
                    LoadAllConditionsOfAssociatedZone();
                    oldValue = AvailableOperatingModes;
                    // The mode flags are converted through the 16 bits the load properties write and read.
                    HeatingVentilationAirConditioningProperties("AvailableOperatingModes").AvailableOperatingModes = (OperatingModes)(Convert.ToUInt16(propertyValue));
                    break;
                case "AvailableFanSpeeds":
                    LoadAllConditionsOfAssociatedZone();
                    oldValue = AvailableFanSpeeds;
                    HeatingVentilationAirConditioningProperties("AvailableFanSpeeds").AvailableFanSpeeds = (FanSpeeds)(Convert.ToUInt16(propertyValue));
                    break;
                case "AvailableMiscModes":
                    oldValue = AvailableMiscModes;
                    HeatingVentilationAirConditioningProperties("AvailableMiscModes").AvailableMiscModes = (MiscModes)(Convert.ToByte(propertyValue));
                    break;
                case "Name":
                    // The base class stores the name and returns the old one. The name-changed
                    // hook runs only when that old value differs from the new value object.
                    var previousName = base.SetPropertyInternalWithoutValidation(propertyName, propertyValue);
                    oldValue = previousName;
                    if (previousName == propertyValue)
                    {
                        break;
                    }

                    OnFixtureNameChanged();
                    break;
                case "LampLifeExpectancy":
                    oldValue = LampLifeExpectancy;
                    Convert.ToUInt32(propertyValue, I18NManager.InvariantCulture);
                    LightingProperties("LampLifeExpectancy").LampLifeExpectancy = Convert.ToUInt32(propertyValue, CultureInfo.InvariantCulture);
                    // Switch legs depend on the lamp life, so every one is updated after the new
                    // value is stored.
                    UpdateLifeExpectancyForAllSwitchlegs();
                    break;
                case "FixtureControllerModelInfo":
                    oldValue = FixtureControllerModelInfo;

                    // The group is taken from the association when present, or found in the
                    // project by this fixture's id.
                    var associatedFixtureGroup = AssociatedFixtureGroup ?? Project.FindFixtureGroupWithFixtureId(Id);
                    bool isDeviceAttachedToFloorplan = GetAllFixtureAssignments().Any(fa=> fa.IsDeviceAttachedToFloorplan());
                    // Leaves early for the same value. Otherwise the change goes ahead only for a
                    // user-defined fixture (one the project holds), and then only when it has no group, or the
                    // group has devices and not both a device sits on the floor plan and
                    // device-model changes are off.
                    if (oldValue == propertyValue || !(IsUserDefined && (associatedFixtureGroup == null || (associatedFixtureGroup.GetDevices()!=null && !(isDeviceAttachedToFloorplan && !_deviceModelChangeAllowed)))))
                    {
                        break;
                    }

                    // Going from no controller to one: the field is set first, because each
                    // fixture assignment then adds its device for that controller, assigns the
                    // load and redraws.
                    if (oldValue == null && propertyValue is ModelInfo)
                    {
                        fixtureControllerModelInfo = (ModelInfo)propertyValue;
                        foreach (var fixtureAssignment in GetAllFixtureAssignments())
                        {
                            fixtureAssignment.AutoAddDeviceAndAssignLoad();
							fixtureAssignment.UpdateAssociatedGraphicalObject(true);
                        }
                    }
                    else if (oldValue is ModelInfo && propertyValue == null)
                    {
                        // Going from a controller to none: the automatic devices are deleted while
                        // the old controller is still stored, then the field is cleared and every
                        // assigned drawing is redrawn.
                        var fixtureAssignments = GetAllFixtureAssignments();
                        fixtureAssignments.ForEach(fa => fa.DeleteAutoAssociatedDevice());
                        fixtureControllerModelInfo = null;
                        fixtureAssignments.ForEach(fa =>
                        {
                            fa.GetAssignedGraphicalObjects().ForEach(fm => fm.UpdateGraphicalData(true));
                        });
                    }
                    else
                    {
                        // Swapping one controller for another: only assignments whose automatic
                        // controller is an Enclosure are changed. The enclosure's first device
                        // takes the new model, with the link of its first owner link node, or null
                        // when it has none. The field is written after the loop.
                        foreach (FixtureAssignment fixtureAssignment in GetAllFixtureAssignments())
                        {
                            if (fixtureAssignment.AutoAssociatedController is Enclosure)
                            {
                                Enclosure enclosure = (Enclosure)fixtureAssignment.AutoAssociatedController;
                                LinkNode linkNode = enclosure.GetOwnerLinkNodes().FirstOrDefault();

                                enclosure.GetEnclosureDevices()[0].ChangeModelInfo((ModelInfo)propertyValue, linkNode?.LinkAssignedTo);
                                fixtureAssignment.UpdateAssociatedGraphicalObject(true);
                            }
                        }
                        fixtureControllerModelInfo = (ModelInfo)propertyValue;
                    }

                    // After the local change, the same controller is set on every fixture the
                    // group reports. The group is found as above.
                    var fixtureGroup = AssociatedFixtureGroup ?? Project.FindFixtureGroupWithFixtureId(Id);
                    if (fixtureGroup != null)
                    {
                        var fixtures = fixtureGroup.GetAssignedFixtures();
                        fixtures.ToList().ForEach(fixture => fixture.FixtureControllerModelInfo = (propertyValue as ModelInfo));
                    }

                    //If the fixtures is part of a fixture group. Update the fixture group information.

                    if (AssociatedFixtureGroup != null)
                    {
                        AssociatedFixtureGroup.RaiseFixtureGroupPropertyChange();
                    }
                    //Task 155792: 
                    //Natural Shows Programming need to be deleted/added When there is change in entity.
                    GetAllFixtureAssignments().ForEach(fixtureAssignment =>
                    {
                        // Natural-show programming and the switch leg's ELCD information depend on
                        // the controller, so both are refreshed for each fixture assignment. A
                        // parent that is not a switch leg skips the ELCD step.
                        fixtureAssignment.RefreshNaturalShowProgramming();
                        (fixtureAssignment.BelridorParent as SwitchLeg)?.UpdateELCDInfo(false); //HG-96055 - update ELCD info on change of fixture controller
                    });

                    RaisePropertyChangeAndMarkDirty("FixtureControllerModelInfo");
                    break;
                default:
                    // Any name not listed is handed to the base class, which also supplies the
                    // returned old value.
                    oldValue = base.SetPropertyInternalWithoutValidation(propertyName, propertyValue);
                    break;
            }


            // Check All Switchlegs and assign Shade Patches except on load type property change as it is updated during load type change itself.
            // Check if there is a change in IsSmartLoadFixture
            if (propertyName != "LoadType" && initialSmartLoadFixture != IsSmartLoadFixture)
            {
                // Reached only when a case other than LoadType flipped the smart-load state. The
                // load-type case already handles its own refresh. The group type is raised again
                // and every assignment redraws.
                if (AssociatedFixtureGroup != null)
                {
                    AssociatedFixtureGroup.RaisePropertyChangeAndMarkDirty("FixtureGroupType");
                }

                // The cast assumes every fixture assignment's parent is a SwitchLeg. The flag says
                // whether that leg is on the fixture-controller type checked by
                // IsAssignedOnPowPakFixtureController.
                GetAllFixtureAssignments().ForEach(fa => fa.UpdateAssociatedGraphicalObject(((SwitchLeg)fa.BelridorParent).IsAssignedOnPowPakFixtureController));
            }

            // Every case sets oldValue before it can break, so the caller always gets the
            // pre-change value, even when nothing changed.
            return oldValue;
        }
        #endregion
    }
}
