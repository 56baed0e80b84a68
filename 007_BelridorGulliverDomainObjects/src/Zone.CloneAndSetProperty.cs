/*
 * Rebuilds a lighting zone's links on paste, cleans up its links on delete, applies named property
 * changes and keeps its lists of zonables, control UIs and other linked objects. During paste,
 * CloneAssociations reads the clipboard cache, which maps each copied object to its counterpart,
 * and recreates this zone's zonable and control-UI assignments on the counterpart zone.
 * SetPropertyInternal runs business-rule pre-validation first, then changes the field or forwards
 * the value to the assigned switch legs, and returns the old value. AssignItemInternal,
 * LoadItemInternal and UnassignItemInternal route each child by its ObjectType into the matching
 * list. Only AssignItemInternal first clears conflicting control UIs and link assignments, and
 * LoadItemInternal fills lists without those side effects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using keys = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents the Zone object in a DB.
    /// </summary>
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, Belridor.Gulliver.Infrastructure.Utilities.IGloballyUniquelyIdentifiable
    {
        #region "internal/public methods"

        /// <summary>
        /// Clones the associations.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Paste options are keyed by option type, and a missing key is treated below the same
            // as a selected option.
            IDictionary<object, object> Options = ClipboardContext.Instance.Options; //paste options
            // Nothing is done for a zone that has no counterpart in the clipboard cache.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                // The counterpart zone is the one whose assignments are rebuilt; this zone only
                // supplies the pattern to copy.
                Zone oldZone = (Zone)ClipboardContext.Instance.Cache[this];
                // For a zone-type paste, the zonables and switch-leg groups rebuild their own
                // links first, so their counterparts exist and are linked before the zone uses
                // them.
                if (IsCurrentPasteTypeZone)
                {
                    GetAssignedZonables().OfType<DomainObjectBase>().ForEach(z => z.CloneAssociations());
                    GetAssignedSwitchLegGroups().ToList().ForEach(swlg => swlg.CloneAssociations());
                }
                // GetAssignedZonables() is called again on each pass, so the loop walks the
                // current list by index.
                for (int i = 0; i < GetAssignedZonables().Count; i++)
                {
                    if (ClipboardContext.Instance.Cache.ContainsKey(GetAssignedZonables()[i]))
                    {
                        IZonable zonable = (IZonable)ClipboardContext.Instance.Cache[GetAssignedZonables()[i]];
                        // A counterpart zonable is assigned only when the counterpart zone does
                        // not already hold it and it belongs to no other zone, so it never ends up
                        // in two zones.
                        if (!oldZone.GetAssignedZonables().Contains(zonable) && zonable.AssociatedZone == null)
                        {
                            oldZone.AssignZonable(zonable);
                        }
                    }
                }
                //Paste Outputs
                //BUG 19427 : Even though deviceoption.OutputsDevice is false, it was activating / pasting the ControlStation, including associated Zone when copying the Load Zone.
                //ControlsUI are always pasted for Stairwell Load Zone even if Options are not selected as its a special zone.
                //Also if it is a LoadZone with auto-added Daliodimmers, RemoteController on the DimmerSwitchDevice should also be auto-pasted.
                if ((!Options.ContainsKey(PasteSpecialDeviceOptionType.Outputs)
                        || ((PasteSpecialOption)Options[PasteSpecialDeviceOptionType.Outputs]).IsOptionSelected)
                        && (!Options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned)
                        || ((PasteSpecialOption)Options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected)
                        || (oldZone.IsStairwellLoadZone || oldZone.DoesLoadZoneHaveAutoAddedDevice))
                {
                    // The if above reads as (outputs selected and input/output assigned selected)
                    // or stairwell zone or zone with an auto-added device. For example, if Outputs
                    // is present but not selected, controls are still pasted for a stairwell load
                    // zone.
                    try
                    {
                        // Only control UIs that have a counterpart in the cache are handled; the
                        // others are skipped.
                        for (int k = 0; k < GetAllAssignedZoneControlUIs().Count; k++)
                        {
                            if (ClipboardContext.Instance.Cache.ContainsKey(GetAllAssignedZoneControlUIs()[k]))
                            {
                                ZoneControlUI zoneControlUI = GetAllAssignedZoneControlUIs()[k];
                                ZoneControlUI oldZoneControlUI = (ZoneControlUI)ClipboardContext.Instance.Cache[zoneControlUI];
                                //Return here to prevent a previously pasted ZoneControlUI from being re-assigned.
                                if (oldZone.GetAllAssignedZoneControlUIs().Contains(oldZoneControlUI))
                                {
                                    // This return leaves all of CloneAssociations, so the later
                                    // control UIs, the auto-added device step and the HVAC rename
                                    // do not run for this zone.
                                    return; 
                                }
                                
                                ControlStationDevice currentDevice = zoneControlUI.BelridorParent as ControlStationDevice;
                                ControlStationDevice oldDevice = oldZoneControlUI.BelridorParent as ControlStationDevice;
                                // When the first switch leg of this zone is on a link and has a
                                // ballast interface, that interface is copied to the counterpart
                                // zone before any control UI is assigned to it.
                                if (GetAssignedSwitchLegs().First().IsAssignedToLink && GetAssignedSwitchLegs().First().BallastInterface != null)
                                {
                                    oldZone.SetBallastInterface(GetAssignedSwitchLegs().First().BallastInterface);
                                }
                                // Control UIs on remote dimmers or switches are handled
                                // separately, and only when no device paste is in progress.
                                if (oldDevice != null && ControlStationDeviceTypeExtensionMethods.IsRemoteDimmerOrSwitch(oldDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType))
                                {
                                    if (!PasteTypesExtensionMethods.IsInProgress(PasteTypes.Device))
                                    {
                                        // A remote-zone UI is assigned only when the counterpart
                                        // zone already has at least one non-remote control UI; a
                                        // non-remote UI is always assigned.
                                        if (!oldZoneControlUI.IsRemoteZone || oldZone.AssignedZoneControlUIs.Any(p => !p.IsRemoteZone))
                                        {
                                            oldZone.AssignZoneControlUI(oldZoneControlUI);
                                        }
                                    }
                                }
                                else
                                {
                                    // All other control UIs are assigned directly. One known
                                    // pre-validation failure on stand-alone products is caught
                                    // below and the assignment is tried again.
                                    try
                                    {
                                        oldZone.AssignZoneControlUI(oldZoneControlUI);
                                    }
                                    catch (PreValidationException ex) when (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.UPDATING_HOTEL_CUSTOM_RANGE_FAILED && GulliverConfiguration.Instance.ProductType.IsStandAloneProduct() && oldZone.AssignedFixture != null)
                                    {
                                        //Bug : 43340 - As on stand-alone, one selectable phase is possible. 
                                        //So in case of region specific load types which requires a specific phase setting, user should be allowed to select a default phase setting

                                        Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = null;
                                        // The model info is taken from the nearest control-station
                                        // device ancestor, or else from an enclosure device
                                        // ancestor. If neither exists it stays null.
                                        ControlStationDevice currentControlStationDevice = oldZoneControlUI.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                                        if (currentControlStationDevice != null)
                                        {
                                            modelInfo = currentControlStationDevice.ModelInfo;
                                        }
                                        else
                                        {
                                            EnclosureDevice currentEnclosureDevice = oldZoneControlUI.GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDevice;
                                            if (currentEnclosureDevice != null)
                                            {
                                                modelInfo = currentEnclosureDevice.ModelInfo;
                                            }
                                        }

                                        // The default phase is worked out from the device model,
                                        // the zone's load type and the first fixture's current
                                        // phase. It is then written to every assigned fixture so
                                        // that the second assignment can pass validation.
                                        PhaseControl? defaultPhase = PhaseControlHelper.GetDefaultPhaseControlForDeviceAndLoadType(modelInfo, oldZone.LoadType, oldZone.AssignedFixture.First().PhaseControl, true);
                                        foreach (Fixture fixture in oldZone.AssignedFixture)
                                        {
                                            fixture.PhaseControl = defaultPhase.Value;
                                        }
                                        // The assignment is tried once more after the phase
                                        // change. If it fails again, the exception is not caught
                                        // here.
                                        oldZone.AssignZoneControlUI(oldZoneControlUI);
                                    }
                                }
                                // On a zone-type paste, a stairwell fixture device that owns the
                                // control UI rebuilds its own links as well.
                                if (IsCurrentPasteTypeZone)
                                {
                                    if (currentDevice.IsStairwellFixtureDevice)
                                    {
                                        currentDevice.CloneAssociations();//Bug 21290:Paste Special - Zone and Devices is not activating Paintscreen on Paste.
                                    }
                                }
                            }
                        }

                        #region Bug 24763:Unable to auto-paste remote Daliodimmer associated with the Loadzone while pasting Output on Dimmerswitchdevice
                        //If this is LoadZone associated with a DimmerSwitchDevice which has Dali ballast as Load,
                        //auto-added remote devices has to be pasted on this Loadzone.
                        if (oldZone.DoesLoadZoneHaveAutoAddedDevice)
                        {
                            // Only cached switch legs that have an integrated controller are
                            // handled, since these carry an auto-associated controller whose
                            // counterpart must be linked.
                            foreach (SwitchLeg switchLeg in GetAssignedSwitchLegs().Where(switchLeg => ClipboardContext.Instance.Cache.Keys.Contains(switchLeg) && switchLeg.HasIntegratedController))
                            {
                                // A counterpart enclosure is linked only for non-stairwell zones;
                                // the delete delegate below is registered in both cases.
                                SwitchLeg oldSwitchLeg = (SwitchLeg)ClipboardContext.Instance.Cache[switchLeg];
                                if (!oldZone.IsStairwellLoadZone)
                                {
                                    // The auto-associated controller of the switch leg's first
                                    // fixture assignment is looked up in the cache, so its
                                    // counterpart enclosure is the one that receives the
                                    // counterpart switch leg.
                                    Enclosure associatedEnclosure = (Enclosure)ClipboardContext.Instance.Cache[switchLeg.ObservableFixtureAssignments[0].AutoAssociatedController];
                                    // The counterpart leg is skipped if the enclosure's first
                                    // device already holds it, so a second pass never assigns it
                                    // twice.
                                    if (!associatedEnclosure.ObservableEnclosureDevices[0].GetAssignedSwitchLegs().Contains(oldSwitchLeg))
                                    {
                                        // Order of preference: a smart-load leg goes onto the
                                        // first digital link, else it goes to the first emitter
                                        // controller, else to the first switch-leg controller of
                                        // the device.
                                        Link digitalLink = associatedEnclosure.ObservableEnclosureDevices[0].GetDigitalLinks().FirstOrDefault();
                                        if (digitalLink != null && oldSwitchLeg.IsSmartLoad)
                                        {
                                            oldSwitchLeg.AssignToLinkInternal(digitalLink, null);
                                        }
                                        else if (associatedEnclosure.ObservableEnclosureDevices[0].ObservableEmitterControllers.Any())
                                        {
                                            associatedEnclosure.ObservableEnclosureDevices[0].ObservableEmitterControllers[0].AssignZonable(oldSwitchLeg);
                                        }
                                        else
                                        {
                                            associatedEnclosure.ObservableEnclosureDevices[0].ChildSwitchLegControllers[0].AssignSwitchLeg(oldSwitchLeg);
                                        }
                                    }
                                }
                                //Re-adding Switchleg DC for which DC was earlier removed with Loadtype change. 
                                //No need to handle for Dimming modules as this case does not apply to dimming Modules.
                                oldSwitchLeg.RegisterDeleteDelegateForAutoAssociatedDevice();
                            }
                        }
                        #endregion
                    }
                    catch (PreValidationException ex)   //DE3375 fix, exposing main remote devices and groups in sync with switch leg refactoring for bug 22370 
                    {
                        // On a failed paste, when no control UI reached the counterpart zone even
                        // though this zone had some, any ballast interface copied earlier is
                        // cleared from it.
                        if (oldZone.GetAssignedZoneControlUIs().Count == 0 && GetAllAssignedZoneControlUIs().Count > 0)
                        {
                            if (oldZone.GetAssignedSwitchLegs().Any(swl => swl.BallastInterface != null))
                            {
                                oldZone.SetBallastInterface(null);
                            }
                        }
                        //exposing main remote devices and groups in sync with switch leg refactoring for bug 22370 ends here
                        ProjectDomainObjectBase graphicalObject = oldZone.GetAssignedSwitchLegs().Select(swl => swl.GetDefaultGraphicalObject()).FirstOrDefault();
                        if (graphicalObject == null)
                        {
                            graphicalObject = oldZone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssignedGraphicalObjects()).FirstOrDefault();
                        }
                        HandleCopyPasteException(ex, graphicalObject);
                    }
                }
                // HVAC macro zones get a new name that is unique within the parent area, built
                // from the area's name, because a pasted copy would otherwise repeat the source
                // name.
                if (oldZone.LoadType == LoadType.HvacOccupiedMacro || oldZone.LoadType == LoadType.HvacOverrideMacro)
                {
                        oldZone.Name = HVACZone.GetUniqueNameForHVACZone((oldZone.BelridorParent as Area).Name);
                }
            }
        }

        /// <summary>
        /// Determines whether the copypast DomainObject is Clone
        /// </summary>
        /// <param name="cloneDomainObject">The cloned DomainObject to test.</param>
        /// <returns>
        /// 	<c>true</c> if the object is a clone; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Two zones count as clones here when their RaiseLowerConfiguration values match; no
            // other field is compared.
            Zone clonedZone = (Zone)cloneDomainObject;
            if (RaiseLowerConfiguration != clonedZone.RaiseLowerConfiguration)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the underlying DomainObject for this ProjectDomainObject on the BelridorDatabase
        /// </summary>        
        protected override void DeleteInternal()
        {
            // A stairwell load zone is removed together with its zonables. Other zones first
            // remove their timeclock, touchscreen and HVAC area links.
            if (IsStairwellLoadZone)
            {
                #region Task 22230 - Wrong behaviour during deletion after first delete
                DeleteZoneAndAssociatedZonablesInternal();
                #endregion
            }
            else
            {
                // Each list is copied before the loop, so the loop does not walk the live
                // association list while Delete changes it.
                List<TimeclockAssignableObjectAssociation> assignableObject = new List<TimeclockAssignableObjectAssociation>();
                assignableObject.AddRange(TimeclockAssignableObjectAssociations.GetContents());
                foreach (var item in assignableObject)
                {
                    item.Delete();
                }
                List<TouchscreenZoneUserInterface> zoneUi = new List<TouchscreenZoneUserInterface>();
                zoneUi.AddRange(AssociatedTouchscreenZoneUserInterfaces.GetContents());
                foreach (var item in zoneUi)
                {
                    item.Delete();
                }
                DeleteAllHvacZoneAreaAssociation();
            }
            // The zone ID is logged before the base delete runs.
            ProgrammingCorruptionsHelper.Log.LogDebug("Zone has been deleted \r\n Zone ID: {ZoneId} \r\n", Id);
            // The base delete runs only after the zone's links have been removed. The OCS
            // programming model is updated last, once the zone is gone.
            base.DeleteInternal();
            DomainObjectUtilities.UpdateOCSProgrammingModelWhenNoCompatibleObjectExist();
        }

        /// <summary>
        /// Deletes every HVAC zone-area link of this zone. It is used by DeleteInternal and can be
        /// called on its own.
        /// </summary>
        internal void DeleteAllHvacZoneAreaAssociation()
        {
            //Copying contents of associtnlist, As for each association we are delting again HvacZoneAreaAssociation association
            List<HvacZoneAreaAssociation> hvacZoneUiAssociations = new List<HvacZoneAreaAssociation>();
            hvacZoneUiAssociations.AddRange(AssociatedHvacZoneAreaAssociation.GetContents());
            foreach (var zoneUi in hvacZoneUiAssociations)
            {
                zoneUi.Delete();
            }
        }

        /// <summary>
        /// Sets the specified property on the instance
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>The value of the property loaded from the BelridorDatabase</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before any case below, so a rejected value is checked before any
            // field or switch leg changes.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue); // Bug 42134
            
            // Every case stores the old value before it changes anything, and that value is what
            // the method returns.
            object oldValue;
            switch (propertyName)
            {
                case "AddressOnLink":
                    oldValue = this.AddressOnLink;
                    this.SetAddressOnLink((uint?)propertyValue);
                    break;

                case "ZoneNumber":
                    oldValue = ZoneNumber;
                    // Conversion uses the invariant culture. A change is raised only when the
                    // number actually differs.
                    uint zoneNumber = Convert.ToUInt32(propertyValue, CultureInfo.InvariantCulture);
                    if (this.zoneNumber != zoneNumber)
                    {
                        this.zoneNumber = zoneNumber;
                        RaisePropertyChangeAndMarkDirty("ZoneNumber");
                    }
                    break;

                case "RaiseLowerConfiguration":
                    oldValue = this.RaiseLowerConfiguration;
                    this.RaiseLowerConfiguration = (RaiseLowerConfiguration)propertyValue;
                    break;

                case "HighEnd":
                    // The reported old high end is the lowest high end among the switch legs, and
                    // the new value is written to every assigned switch leg. For example, legs at
                    // 90 and 100 report 90, and both become the new value.
                    oldValue = this.HighEndsofSwitchLegs.Min();
                    foreach (SwitchLeg switchLeg in GetAssignedSwitchLegs())
                    {
                        switchLeg.HighEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                    }
                    RaisePropertyChangeAndMarkDirty("HighEnd");
                    break;

                case "LowEnd":
                    // The reported old low end is the highest low end among the switch legs, the
                    // reverse of the high-end case. The new value is then written to every leg.
                    oldValue = this.LowEndsofSwitchLegs.Max();
                    foreach (SwitchLeg switchLeg in GetAssignedSwitchLegs())
                    {
                        switchLeg.LowEnd = Convert.ToUInt16(propertyValue, CultureInfo.InvariantCulture);
                    }
                    RaisePropertyChangeAndMarkDirty("LowEnd");
                    break;

                case "TotalFixtureQuantity":
                    oldValue = this.TotalFixtureQuantity;
                    // SetTotalFixtureQuantity receives both old and new counts, and the change is
                    // raised even when they are equal.
                    SetTotalFixtureQuantity((uint)oldValue, (uint)propertyValue);
                    RaisePropertyChangeAndMarkDirty("TotalFixtureQuantity");
                    break;

                case "LoadType":
                    oldValue = this.LoadType;
                    UpdateLoadType((LoadType)propertyValue);
                    break;

                case "AssignedFixture":
                    // The old value is the first assigned fixture. The new fixture is applied
                    // across all current zonables.
                    oldValue = AssignedFixture[0];
                    UpdateAssignedFixtureInternal(propertyValue as Fixture, GetAssignedZonables());
                    break;

                case "ZoneDescription":
                    oldValue = this.ZoneDescription;
                    if (Convert.ToString(propertyValue) != this.zoneDescription)
                    {
                        this.zoneDescription = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ZoneDescription");
                    }
                    break;

                case "ZoneConfiguration":
                    oldValue = this.ZoneConfiguration;
                    // The stored configuration and the new value are compared as bytes, and the
                    // field is written only when they differ.
                    if ((byte)this.zoneConfiguration != Convert.ToByte(propertyValue))
                    {
                        this.zoneConfiguration = (ZoneConfigurations)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ZoneConfiguration");
                    }
                    break;

                case "ZoneLayer":
                    oldValue = this.ZoneLayer;
                    ZoneLayerType newZoneLayer = (ZoneLayerType)propertyValue;
                    if (this.zoneLayer != newZoneLayer)
                    {
                        zoneLayer = newZoneLayer;
                        RaisePropertyChangeAndMarkDirty("ZoneLayer");
                    }
                    break;

                case "Name":
                    // The base class sets the name and returns the old one. The parent area is
                    // then told about the change so it can act on the new zone name.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    var area = BelridorParent as Area;
                    if (area != null)
                    {
                        area.ZoneNameModified(this);
                    }

                    // Graphical objects of all assigned switch legs are refreshed so that drawings
                    // show the new name.
                    if (oldValue != propertyValue)
                    {
                        foreach (var obj in GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssignedGraphicalObjects()))
                        {
                            obj.UpdateGraphicalData(true);
                        }
                    }
                    break;

                case ObjectActivationStatePropertyName:
                    oldValue = this.ObjectActivationState;
                    ObjectActivationState newObjectActivationState = (ObjectActivationState)propertyValue;
                    if (this.ObjectActivationState != newObjectActivationState)
                    {
                        objectActivationState = newObjectActivationState;
                        RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
                    }
                    break;

                // Any property not listed above is handled by the base class, which also supplies
                // the old value.
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        #endregion

        #region Association Methods

        /// <summary>
        /// Routes a newly assigned child into the right list. Any control UI first goes through
        /// UnassignZoneAndZoneControlUI, so conflicting existing UIs and link assignments are
        /// dropped before it is added.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            ZoneControlUI currentZoneControlUI = child as ZoneControlUI;
            if (currentZoneControlUI != null)
            {
                UnassignZoneAndZoneControlUI(currentZoneControlUI);
            }
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.ElvSlLegsZonable:
                case ObjectType.ElvErrorLegsZonable:
                case ObjectType.StairwellFixtureDevice:
                    Zonables.AddItem((IZonable)child);
                    // Adding a load changes the zone's control type, so the type is recalculated
                    // after each load added here.
                    RecalculateControlType();
                    SwitchLeg switchLeg = child as SwitchLeg;
                    // When switch legs of this zone are to be assigned on a link, the ballast
                    // interface of all the zone's switch legs is reset through the new leg.
                    if (ShouldSwitchLegsBeAssignedOnLink())
                    {
                        switchLeg.ResetBallastInterfaceOfAllAssignedSwitchLegsOfZone();
                    }
                    //International Changes
                    //2105452 -  Bug in Paste special operation when Load zone type is assigned to switchleg of RR-OMNIA-DV-WH/RA3-OCR2B-D
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && switchLeg.ObservableFixtureAssignments[0].AssignedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.HeatingVentilationAirConditioning && !ClipboardContext.Instance.IsPasteInProgress)
                    {
                        // On Quantum Resi or RadioRa3 products, HVAC fixture values are applied
                        // when a leg with an HVAC load is assigned, but never during a paste.
                        switchLeg.ObservableFixtureAssignments[0].AssignedFixture.SetFixtureValuesForHvacLoads();
                    }
                    break;
                // Water pump off is treated as a load and recalculates the control type. Water
                // pump on below does not.
                case ObjectType.WaterPumpOff:
                    Zonables.AddItem((IZonable)child);
                    RecalculateControlType();
                    return;
                case ObjectType.WaterPumpOn:
                    Zonables.AddItem((IZonable)child);
                    return;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)child);
                    return;
                case ObjectType.ZoneControlUI:
                    AssignedZoneControlUIs.AddItem(currentZoneControlUI);
                    // Only ZoneControlUI children raise the change for
                    // IsZoneControlledByGrafikEye; the other control-UI types below are added
                    // without it.
                    OnPropertyChanged("IsZoneControlledByGrafikEye");
                    return;
                case ObjectType.EnergyManagerGridResponseUi:
                case ObjectType.OccupancyInputGroupControlUI:
                case ObjectType.InputControlUI:
                    AssignedZoneControlUIs.AddItem(currentZoneControlUI);
                    return;
                case ObjectType.TouchscreenZoneUserInterface:
                    AssociatedTouchscreenZoneUserInterfaces.AddItem((TouchscreenZoneUserInterface)child);
                    return;
                case ObjectType.HvacZoneAreaAssociation:
                    AssociatedHvacZoneAreaAssociation.AddItem((HvacZoneAreaAssociation)child);
                    return;
                default:
                    // Any child type not listed above cannot be assigned to a zone and throws.
                    throw new BelridorInvalidArgumentException(keys.INVALID_CHILD_ASSIGNMENT, new object[] { typeof(Zone).ToString() });
            }
        }

        /// <summary>
        /// Clears the way before a control UI is assigned. Existing UIs that conflict are dropped
        /// first, and a non-remote UI then takes the zone off its link.
        /// </summary>
        private void UnassignZoneAndZoneControlUI(ZoneControlUI childZoneControlUI)
        {
            if (DoExistingZoneControlUIsHaveToBeUnassigned(childZoneControlUI))
            {
                UnassignExistingZoneControlUIs(childZoneControlUI);
            }
            if (!childZoneControlUI.IsRemoteZone)
            {
                if (AddressOnLink.HasValue)
                {
                    // A zone with its own address on a link is removed from the link as a whole.
                    // Otherwise each switch leg on a link is unassigned, with the list copied
                    // first.
                    UnAssignZoneFromLink();
                }
                else
                {
                    GetAssignedSwitchLegs().Where(swl => swl.IsAssignedToLink).ToList().ForEach(swl => swl.UnassignFromLink());
                }
            }
        }

        /// <summary>
        /// With no new UI, the master-keypad rule in the overload below applies to any existing
        /// master-keypad UI.
        /// </summary>
        private void UnassignExistingZoneControlUIs()
        {
            this.UnassignExistingZoneControlUIs(null);
        }

        private void UnassignExistingZoneControlUIs(ZoneControlUI childZoneControlUI)
        {
            // The index moves on only when an item is kept. A removal shifts the next item into
            // slot i, so the same index is read again.
            for (int i = 0; i < this.ObservableAssignedZoneControlUIs.Count;)
            {
                var existingControlUI = this.ObservableAssignedZoneControlUIs[i];
                // Non-remote UIs are always removed.
                if (!existingControlUI.IsRemoteZone)
                {
                    this.AssignedZoneControlUIs.RemoveItem(existingControlUI);
                    continue;
                }
                ControlStationDevice currentDevice = existingControlUI.BelridorParent as ControlStationDevice;
                ControlStationDevice childZoneControlUIDevice = childZoneControlUI?.BelridorParent as ControlStationDevice;
                if (currentDevice != null && currentDevice.ModelInfo.ControlStationDeviceInfo != null)
                {
                    DeviceType currentDeviceType = currentDevice.ModelInfo.ControlStationDeviceInfo.DeviceType;
                    // A remote UI is removed when both it and the new UI sit on master keypads,
                    // when there is no new UI and it sits on a master keypad, or when it sits on a
                    // remote dimmer or switch.
                    if ((childZoneControlUIDevice != null && childZoneControlUIDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.MasterKeypad && currentDeviceType == DeviceType.MasterKeypad) || (childZoneControlUIDevice == null && currentDeviceType == DeviceType.MasterKeypad) || currentDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch())
                    {
                        this.AssignedZoneControlUIs.RemoveItem(existingControlUI);
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                {
                    i++;
                }
            }
        }
        /// <summary>
        /// Returns true only when the new UI is not on a remote or cross-device controller, the
        /// zone already has UIs, and the new UI is not one of them. It also needs that the new UI,
        /// or any existing UI, is not allowed multi-assignment; a value other than true counts as
        /// not allowed.
        /// </summary>
        private bool DoExistingZoneControlUIsHaveToBeUnassigned(ZoneControlUI childZoneControlUI)
        {
            if (!IsZoneControlUIOfRemoteDevice(childZoneControlUI) && this.ObservableAssignedZoneControlUIs.Count > 0 && !this.ObservableAssignedZoneControlUIs.Contains(childZoneControlUI))
            {
                if (childZoneControlUI.ZoneControlUIInfo.CanZoneBeMultiAssigned != true)
                {
                    return true;
                }
                else
                {
                    foreach (var zoneControlUI in this.ObservableAssignedZoneControlUIs)
                    {
                        if (zoneControlUI.ZoneControlUIInfo.CanZoneBeMultiAssigned != true)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True when the UI's parent is a control-station device with device info whose type is a
        /// remote dimmer or switch, or can control zones assigned on other devices.
        /// </summary>
        private bool IsZoneControlUIOfRemoteDevice(ZoneControlUI childZoneControlUI)
        {
            ControlStationDevice childDevice = childZoneControlUI.BelridorParent as ControlStationDevice;
            return childDevice != null && childDevice.ModelInfo.ControlStationDeviceInfo != null && (childDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDimmerOrSwitch() || childDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.CanControlZonesAssignedOnOtherDevices());
        }

        /// <summary>
        /// Fills the same lists as AssignItemInternal when an existing zone is loaded. It does not
        /// unassign, recalculate or raise changes, so stored links come back as they were.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.ElvSlLegsZonable:
                case ObjectType.ElvErrorLegsZonable:
                case ObjectType.StairwellFixtureDevice:
                case ObjectType.WaterPumpOff:
                case ObjectType.WaterPumpOn:
                    IZonable zone = (IZonable)child;
                    Zonables.LoadItem(zone);
                    return;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                    return;
                case ObjectType.ZoneControlUI:
                case ObjectType.EnergyManagerGridResponseUi:
                case ObjectType.OccupancyInputGroupControlUI:
                case ObjectType.InputControlUI:
                    AssignedZoneControlUIs.LoadItem((ZoneControlUI)child);
                    return;
                case ObjectType.TouchscreenZoneUserInterface:
                    AssociatedTouchscreenZoneUserInterfaces.LoadItem((TouchscreenZoneUserInterface)child);
                    return;
                case ObjectType.HvacZoneAreaAssociation:
                    AssociatedHvacZoneAreaAssociation.LoadItem((HvacZoneAreaAssociation)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(keys.INVALID_CHILD_ASSIGNMENT, new object[] { typeof(Zone).ToString() });
            }
        }

        /// <summary>
        /// Unassigning a load recalculates the control type. A ZoneControlUI goes through
        /// UnassignZoneControlUIInternal, while the other control-UI types are just removed from
        /// the list.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.ElvSlLegsZonable:
                case ObjectType.ElvErrorLegsZonable:
                case ObjectType.StairwellFixtureDevice:
                case ObjectType.WaterPumpOff:
                case ObjectType.WaterPumpOn:
                    IZonable zone = (IZonable)child;
                    Zonables.RemoveItem(zone);
                    RecalculateControlType();
                    return;
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)child);
                    return;
                case ObjectType.ZoneControlUI:
                    UnassignZoneControlUIInternal((ZoneControlUI)child);
                    OnPropertyChanged("IsZoneControlledByGrafikEye");
                    return;
                case ObjectType.EnergyManagerGridResponseUi:
                case ObjectType.OccupancyInputGroupControlUI:
                case ObjectType.InputControlUI:
                    AssignedZoneControlUIs.RemoveItem((ZoneControlUI)child);
                    return;
                case ObjectType.TouchscreenZoneUserInterface:
                    AssociatedTouchscreenZoneUserInterfaces.RemoveItem((TouchscreenZoneUserInterface)child);
                    return;
                case ObjectType.HvacZoneAreaAssociation:
                    AssociatedHvacZoneAreaAssociation.RemoveItem((HvacZoneAreaAssociation)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(keys.INVALID_CHILD_ASSIGNMENT, new object[] { typeof(Zone).ToString() });
            }
        }

        /// <summary>
        /// When the zonables list is cleared, the control type is recalculated and the zone is
        /// deleted, so a zone with no loads left is removed.
        /// </summary>
        private void OnZonablesListClear(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject objectAffected)
        {
            RecalculateControlType();
            Delete();
        }

        /// <summary>
        /// This method will return the ControlStationDeviceType.
        /// </summary>
        /// <returns>ControlStationDeviceType.</returns>
        internal static ControlStationDeviceType GetControlStationDeviceType(ZoneControlUI controllerUI)
        {
            // NotApplicable is returned when the UI's parent is not a DomainDeviceBase or its
            // model has no control-station device info.
            ControlStationDeviceType controlStationDeviceType = ControlStationDeviceType.NotApplicable;
            var parent = controllerUI.BelridorParent as DomainDeviceBase;
            if (parent != null && parent.ModelInfo.ControlStationDeviceInfo != null)
            {
                controlStationDeviceType = parent.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
            }
            return controlStationDeviceType;
        }
        #endregion
    }
}
