/*
 * Builds the copy of an area when it is pasted under another area. CloneInternal first gets its
 * target from CloneParentArea, which reuses the parent, adds a new floor or adds a new child area,
 * and records the source-to-target pair in the clipboard cache. It then pastes devices, presets,
 * loads, shades, line items, child areas, partition walls, sequences, scenes, sensor settings and
 * template or occupancy links. Most sections are gated by the paste options held in
 * ClipboardContext. Limit-type validation errors are kept in the clipboard's exception map so the
 * paste can go on, while other errors propagate. Template identity is settled last, and then the
 * parent refreshes its template and normal child lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An area is the highest level physical division of a project. 
    /// Areas can be subdivided into smaller areas.  The lowest level areas, or leaf areas, can have
    /// loads controlled within them.
    /// </summary>
    public partial class Area : AssignableObjectBase, ISelfRecursive,
        IAssociationObject<Area, OccupancyGroup>,
        IAssociationObject<Area, DaylightingGroup>,
        IAssociationObject<Area, Processor>,
        IAssociationObject<Area, NaturalLightOptimizer>,
        IAssociationObject<Area, AreaTemplate>, IComponent,
        IAssociationObject<Area, GraphicalSheet>,
        ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject,
        ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable,
        IBelridorCloudSyncable,
        IMyProjectSyncable,
        IInstanceDataProvider<AreaInstanceData>
    {
        /// <summary>
        /// Copies (clones) the current <see cref="Area"/> and pastes the cloned object into
        /// the Area provided.
        /// </summary>
        /// <param name="parent">The Area where the cloned object will be pasted.</param>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Stays null, and null is returned, when the parent is null or not an Area; nothing is
            // pasted in that case.
            Area newArea = null;
            if (parent != null && parent is Area)
            {
                Area parentArea = (Area)parent;

                // The options dictionary is shared clipboard state. A section runs when its key is
                // absent or its option is selected, so an empty dictionary pastes everything.
                IDictionary<object, object> pasteOptions = ClipboardContext.Instance.Options;

                // Must run first: every later PasteIn targets newArea, and the cache entry made
                // inside CloneParentArea maps this area to its copy.
                newArea = CloneParentArea(parentArea, pasteOptions);

                if (!pasteOptions.ContainsKey(PasteSpecialAreaOptionType.DevicesAndEquipments) ||
                    ((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.DevicesAndEquipments]).IsOptionSelected)
                {
                    #region Clone Child Enclosures, Presets, Sequences, and Controlstations
                    // Replace mode applies when more than one option is present and devices are
                    // not set to append. The target's existing stations, sensors and most
                    // enclosures are then removed before the source's are pasted. Calculated
                    // ballast interfaces, shade groups and monitoring devices are kept.
                    if (pasteOptions.Count > 1 && pasteOptions.ContainsKey(PasteSpecialAreaOptionType.DevicesAndEquipments) &&
                        !((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.DevicesAndEquipments]).IsPasteModeAppend)
                    {
                        newArea.ChildControlStations.DeleteAll();
                        newArea.ChildSensors.DeleteAll();
                        // Runs backwards because Delete removes the enclosure from
                        // ChildEnclosures, and going forwards would skip the item after each
                        // deleted one. With three enclosures, indexes 2, 1 and 0 are visited in
                        // that order.
                        for (int counter = newArea.ChildEnclosures.Count - 1; counter >= 0; counter--)
                        {
                            if (newArea.ChildEnclosures[counter].ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.CalculatedBallastInterface &&
                                !newArea.ChildEnclosures[counter].ModelInfo.EnclosureInfo.EnclosureType.IsShadeGroup() &&
                                newArea.ChildEnclosures[counter].ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.MonitoringDevice)
                            {
                                newArea.ChildEnclosures[counter].Delete(false);
                            }
                        }
                    }

                    // HVAC zones are copied here only for product types without automatic HVAC
                    // controller assignment.
                    if (!GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported())
                    {
                        CloneHvacZone(newArea);
                    }

                    // The source's enclosure count is read once, so enclosures added to this
                    // collection while pasting are not visited.
                    int enclosureCount = ChildEnclosures.Count;
                    for (int counter = 0; counter < enclosureCount; counter++)
                    {
                        // Express CBI Version 1.0 is not being supported. Not copying it.
                        if (ChildEnclosures[counter].ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CalculatedBallastInterface && ChildEnclosures[counter].IsCalculatedBallastInterface)
                        {
                            continue;
                        }

                        // Shade groups are not pasted as enclosures here; the shade section below
                        // pastes ChildShadeGroups.
                        if (ChildEnclosures[counter].ModelInfo.EnclosureInfo.EnclosureType.IsShadeGroup())
                        {
                            continue;
                        }

                        // Monitoring devices are skipped unless IsFakeBacNetHvacController is true
                        // for their model.
                        if (!ChildEnclosures[counter].ModelInfo.IsFakeBacNetHvacController() && ChildEnclosures[counter].ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.MonitoringDevice)
                        {
                            continue;
                        }

                        if (ChildEnclosures[counter].ModelInfo.IsDMXOutputDevice())
                        {
                            continue;
                        }

                        // Further exclusions follow: DMX output devices, enclosures rejected by
                        // CanCloneEnclosureDevice, HVAC controllers, and enclosures added
                        // automatically together with a load.
                        if (!CanCloneEnclosureDevice(ChildEnclosures[counter]))
                        {
                            continue;
                        }
                        if (ChildEnclosures[counter].ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HVACController)
                        {
                            continue;
                        }


                        if (ChildEnclosures[counter].IsAutoAddedWithLoad)
                        {
                            continue;
                        }

                        // PasteIn may throw PreValidationException. The four limit codes below are
                        // recorded and the loop moves on to the next enclosure, while any other
                        // code aborts the whole paste.
                        try
                        {
                            ChildEnclosures[counter].PasteIn(newArea);
                        }
                        catch (PreValidationException ex)
                        {
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CopyPasteMaxLimitErrorCode || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.PasteProcessorLimitExceededErrorCode ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MultiProcessorWithAccessPointErrorCode || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MultiSuitePasteLimitExceededErrorCode)
                            {
                                // Only the first exception per code is kept, so many enclosures
                                // hitting the same limit produce one entry.
                                if (!ClipboardContext.Instance.CopyPasteExceptions.ContainsKey(ex.BusinessRulesErrorCodeEnum))
                                {
                                    ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex);
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    // A station is pasted only when it has at least one device, its first device
                    // is neither a ballast surface dimmer nor a QspSystem object, and none of its
                    // devices is a receptacle load device. ToList takes a snapshot before any
                    // pasting starts.
                    foreach (ControlStation childStation in ChildControlStations.Where(cs => cs.ObservableControlStationDevices.Count > 0 &&
                                                                                       cs.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.BallastSurfaceDimmer &&
                                                                                       cs.ObservableControlStationDevices[0].ObjectType != ObjectType.QspSystem && !cs.ObservableControlStationDevices.Any(csd => csd.ModelInfo.IsReceptacleLoadDevice)).ToList())
                    {
                        try
                        {
                            childStation.PasteIn(newArea);
                        }
                        catch (PreValidationException ex)
                        {
                            // Only the FX station code is tolerated here; it is recorded once, and
                            // every other code is rethrown.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CopyPasteFXStationErrorCode)
                            {
                                if (!ClipboardContext.Instance.CopyPasteExceptions.ContainsKey(ex.BusinessRulesErrorCodeEnum))
                                {
                                    ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex);
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    // The count is taken once. Supply-air temperature sensors are not pasted, and
                    // validation errors are passed to HandleCopyPasteException.
                    int sensorCount = ChildSensors.Count;
                    for (int counter = 0; counter < sensorCount; counter++)
                    {
                        try
                        {
                            if (ChildSensors[counter].IsSupplyAirTemperatureSensor == false)
                            {
                                ChildSensors[counter].PasteIn(newArea);
                            }
                        }
                        catch (PreValidationException ex)
                        {
                            HandleCopyPasteException(ex);
                        }
                    }
                    #endregion
                }

                // Presets are pasted regardless of the paste options, after the device section and
                // before the load section.
                ChildPresets.PasteAllIn(newArea);

                if (!pasteOptions.ContainsKey(PasteSpecialAreaOptionType.LoadSchedule) ||
                    ((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected)
                {
                    #region Clone Child Zones, SwitchLegs, SwitchlegGroups, Emitters and SmartLamps

                    // Replace mode for loads removes only the target's zones and switch legs that
                    // are neither shade control types nor Reserved, so shade and reserved entries
                    // survive. Each list is materialized first and then deleted from the end.
                    if (pasteOptions.Count > 1 && pasteOptions.ContainsKey(PasteSpecialAreaOptionType.LoadSchedule) &&
                        !((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.LoadSchedule]).IsPasteModeAppend)
                    {
                        List<Zone> zones = newArea.ChildZones.Where(zone => !zone.ControlType.IsShadeControlType() && zone.ControlType != ControlType.Reserved).ToList();
                        for (int counter = zones.Count - 1; counter >= 0; counter--)
                        {
                            zones[counter].Delete(false);
                        }
                        List<SwitchLeg> switchLegs = newArea.ChildSwitchLegs.Where(switchLeg => !switchLeg.ControlType.IsShadeControlType() && switchLeg.ControlType != ControlType.Reserved).ToList();
                        for (int counter = switchLegs.Count - 1; counter >= 0; counter--)
                        {
                            switchLegs[counter].Delete(false);
                        }
                    }

                    // A zone is pasted only if it has a default zone control type and is neither a
                    // PhantomHVACZone nor a stairwell load zone. It must also have no auto-added
                    // device, and none of its assigned switch legs may have a receptacle device.
                    foreach (Zone childZone in ChildZones.Where(zone => zone.ControlType.IsDefaultZoneControlType() && !(zone is PhantomHVACZone) && !zone.IsStairwellLoadZone
                                                                && !zone.DoesLoadZoneHaveAutoAddedDevice && !zone.GetAssignedSwitchLegs().Any(swl => swl.GetAllAssociatedReceptacleDevices().Any())).ToList())
                    {
                        try
                        {
                            childZone.PasteIn(newArea);
                        }
                        catch (PreValidationException ex)
                        {
                            HandleCopyPasteException(ex);
                        }
                    }

                    // The same filter applies to switch legs, except that legs with an integrated
                    // controller are skipped instead of those with auto-added devices.
                    foreach (SwitchLeg childSwitchLeg in ChildSwitchLegs.Where(switchLeg => switchLeg.ControlType.IsDefaultZoneControlType()
                                                                       && !(switchLeg.AssociatedZone is PhantomHVACZone) && !switchLeg.HasIntegratedController
                                                                       && !switchLeg.GetAllAssociatedReceptacleDevices().Any()).ToList())
                    {
                        try
                        {
                            childSwitchLeg.PasteIn(newArea);
                        }
                        catch (PreValidationException ex)
                        {
                            HandleCopyPasteException(ex);
                        }
                    }

                    // Switch-leg groups and smart lamps are pasted after the zones and switch legs
                    // they sit alongside.
                    ChildSwitchLegGroups.PasteAllIn(newArea);
                    ChildSmartLamps.PasteAllIn(newArea);

                    // The emitters that are part of a Processor of type ILC (Plugin processor) need not be cloned, as they would be also cloned along with the ILC processor.
                    ChildEmitters.Where(e => !e.HasIntegratedController).ToList().ForEach(e => e.PasteIn(newArea));
                    #endregion
                }

                // Shade section: in replace mode all of the target's shade groups are deleted,
                // whereas the load section kept shade types.
                if (!pasteOptions.ContainsKey(PasteSpecialAreaOptionType.ShadesSchedule) ||
                    ((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.ShadesSchedule]).IsOptionSelected)
                {
                    #region Clone Child shade Groups

                    if (pasteOptions.Count > 1 && pasteOptions.ContainsKey(PasteSpecialAreaOptionType.ShadesSchedule) &&
                        !((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.ShadesSchedule]).IsPasteModeAppend)
                    {
                        newArea.ChildShadeGroups.DeleteAll();
                    }

                    ChildShadeGroups.PasteAllIn(newArea);

                    #endregion Clone Child shade Groups
                }

                if (!pasteOptions.ContainsKey(PasteSpecialAreaOptionType.LineItems) ||
                    ((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.LineItems]).IsOptionSelected)
                {
                    // Each line item is pasted only when CanCopyLineItem accepts it. The list is
                    // copied first, so ChildLineItems is not enumerated while pasting.
                    foreach (var lineItem in ChildLineItems.ToList())
                    {
                        var isValid = CanCopyLineItem(lineItem);
                        if (isValid)
                        {
                            lineItem.PasteIn(newArea);
                        }
                    }
                }

                // Integrated controllers and their loads are handled regardless of the options.
                // CopySingleChildPropertyInternal then copies MultiplierCount for areas without a
                // TemplateID.
                CloneIntegratedControllerAndLoad(newArea);
                CopySingleChildPropertyInternal(newArea);

                // Instance areas are left out. OrderByDescending on a boolean puts child areas
                // holding a processor enclosure first and, being stable, keeps the original order
                // within each group. For children A (no processor), B (processor) and C (no
                // processor), the paste order is B, A, C.
                foreach (Area childArea in ChildAreas.Where(a => !a.IsInstanceArea).ToList()
                                            .OrderByDescending(area => area.ChildEnclosures.Any(enclosure => enclosure.IsProcessor)).ToList())
                {
                    childArea.PasteIn(newArea);
                }

                // Partition walls and sequences are always pasted, after the child areas.
                ChildPartitionWalls.PasteAllIn(newArea);
                ChildSequences.PasteAllIn(newArea);

                // Scenes are merged by number. This is skipped when pasting into itself or when
                // the source has no scene controller. For example, source scenes 1, 2 and 3 with
                // target scenes 1 and 4 give scene 1 renamed and updated, 2 and 3 pasted, and 4
                // deleted.
                if (!newArea.Equals(this) && this.SceneController != null)
                {
                    List<Scene> parentScenes = newArea.SceneController.GetChildScenes().Where(p => p.IsAreaScene).ToList();
                    List<Scene> childScenes = this.SceneController.GetChildScenes().Where(p => p.IsAreaScene).ToList();

                    foreach (var scene in childScenes)
                    {
                        Scene existing = parentScenes.Where(p => p.Number == scene.Number).FirstOrDefault();
                        if (existing != null)
                        {
                            existing.Name = scene.Name;
                            scene.CopySingleChildProperty(existing);
                        }
                        else
                        {
                            scene.PasteIn(newArea.SceneController);
                        }
                    }

                    // parentScenes was captured before pasting, so only scenes already in the
                    // target can be deleted here, never the ones just pasted.
                    foreach (var scene in parentScenes)
                    {
                        if (childScenes.Where(p => p.Number == scene.Number).FirstOrDefault() == null)
                        {
                            scene.Delete();
                        }
                    }
                }

                // Sensor settings are copied only when the target has none, so a merged target
                // keeps its own.
                if (SensorSettings != null &&
                    newArea.SensorSettings == null)
                {
                    SensorSettings.PasteIn(newArea);
                }

                // Template and occupancy links are carried over for an area-and-devices paste,
                // when CreateNewArea is absent, or when it is selected. They are skipped only when
                // pasting into an existing area was chosen without that paste type.
                if (pasteOptions.ContainsKey(PasteTypes.AreaAndDevices) ||
                    !pasteOptions.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea) ||
                    ((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.CreateNewArea]).IsOptionSelected)
                {
                    // A template owned by this area is pasted as a copy. Otherwise the target is
                    // moved from any template it had to the source's associated template, unless
                    // it is already among that template's assigned areas.
                    if (ChildAreaTemplate != null)
                    {
                        ChildAreaTemplate.PasteIn(newArea);
                    }
                    else if (AssociatedAreaTemplate != null && !AssociatedAreaTemplate.ObservableAssignedAreas.Contains(newArea))
                    {
                        if (newArea.AssociatedAreaTemplate != null)
                        {
                            newArea.AssociatedAreaTemplate.UnassignArea(newArea);
                        }

                        AssociatedAreaTemplate.AssignArea(newArea);
                    }
                    // The occupancy group is pasted and the area's occupancy control type is
                    // copied with it.
                    if (OccupancyGroupAssignedTo != null)
                    {
                        OccupancyGroupAssignedTo.PasteIn(newArea);
                        newArea.AreaOccupancyControlType = AreaOccupancyControlType;
                    }
                }

                // A sheet pasted into a new area gets a copy of its default graphical object; this
                // is skipped when newArea is the parent itself.
                if (IsSheet() && !ReferenceEquals(newArea, parentArea))
                {
                    var defaultParentFloor = newArea.DefaultParentFloor;
                    GraphicalSheet sheet = (GraphicalSheet)DefaultAssignedGraphicalObject.PasteIn(newArea);
                }

                // Template fields are settled after all children exist, because multi-suite
                // instances write the instance number into every descendant area.
                CloneTemplateDetails(newArea);

                // Refreshes the parent's template and normal child lists once, after the new area
                // is complete.
                parentArea.UpdateAllImmediateChildTemplateAndNormalAreas();
            }
            return newArea;
        }


        /// <summary>
        /// Chooses or creates the paste target, and in every branch caches the source-to-target
        /// pair before returning.
        /// </summary>
        private Area CloneParentArea(Area parentArea, IDictionary<object, object> pasteOptions)
        {
            Area newArea;

            Project project = Project.Fetch();

            // Merge case: both areas are leaves and the user chose not to create a new area, so
            // the contents go straight into the parent and no area is added.
            if (this.IsLeaf && parentArea.IsLeaf && pasteOptions.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea) &&
                !((PasteSpecialOption)pasteOptions[PasteSpecialAreaOptionType.CreateNewArea]).IsOptionSelected)
            {
                newArea = parentArea;

                ClipboardContext.Instance.Cache.Add(this, newArea);
            }
            else if (this.IsSheet() && pasteOptions.ContainsKey(PasteTypes.Floor))
            {
                // Floor paste of a sheet: with canvas advance features a new floor is added under
                // the parent and the name is made unique within it; otherwise the root area is
                // used.
                Area floor;

                string newName;
                if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
                {
                    floor = parentArea.AddNewFloorInternal();
                    newName = floor.GetNextAvailableNameInList(ObjectType.Area, GetDuplicateSheetName(floor));
                }
                else
                {
                    floor = project.GetRootArea();
                    newName = GetDuplicateSheetName(floor);
                }
                // Calculate index where new floor should be placed, to be the same order as on canvas, not as in 1.0.
                int floorIndex = floor.ObservableAreas.IndexOf(this) + 1;

                // IndexOf gives the source's position among the floor's areas, so the copy lands
                // right after it. If the source is not there, IndexOf returns -1 and the copy goes
                // first, at index 0.
                newArea = floor.AddNewArea(floorIndex, newName);

                // Under auto-assignment the new area gets a new graphical sheet of its own.
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    GraphicalSheet graphicalFloorplan = project.AddNewGraphicalSheetInternal();
                    newArea.AssignGraphicalObject(graphicalFloorplan);
                }

                ClipboardContext.Instance.Cache.Add(this, newArea);
            }
            else
            {
                // Default case: a new child area named from this area's name, adjusted by
                // GetNextAvailableNameInList against the parent's areas. The cache entry is made
                // before any graphical sheet is assigned.
                newArea = parentArea.AddNewArea(parentArea.GetNextAvailableNameInList(ObjectType.Area, this.Name));
                ClipboardContext.Instance.Cache.Add(this, newArea);
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported() && this.IsSheet())
                {
                    GraphicalSheet graphicalFloorplan = project.AddNewGraphicalSheetInternal();
                    newArea.AssignGraphicalObject(graphicalFloorplan);
                }
            }
            return newArea;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // Only areas without a TemplateID pass their MultiplierCount on here; a template area
            // copies it in CloneTemplateDetails instead.
            if (TemplateID == null)
            {
                ((Area)target).MultiplierCount = MultiplierCount;
            }
        }

        /// <summary>
        /// Copies the template details of the cloned area
        /// </summary>
        /// <param name="newArea"> Reference of cloned area</param>
        private void CloneTemplateDetails(Area newArea)
        {
            // There are three cases. A template source (Id equals TemplateID) copies only
            // MultiplierCount. An instance source (TemplateUsedID set) copies the template links
            // and gets an instance number. Anything else has all template fields cleared, so the
            // copy is not tied to a template.
            if (TemplateID != null && Id == TemplateID)
            {
                newArea.MultiplierCount = MultiplierCount;
            }
            else if (TemplateUsedID != null)                // IsInstanceArea
            {
                newArea.TemplateID = TemplateID;
                newArea.TemplateUsedID = TemplateUsedID;
                newArea.TemplateReferenceID = TemplateReferenceID;
                Area templateArea = Fetch((uint)TemplateUsedID);
                if (templateArea != null)
                {
                    // Equal used and reference IDs mark the top of an instance, which updates the
                    // template's instance count and takes a fresh number. A nested area takes its
                    // parent's number instead, so all areas of one instance share it.
                    if (newArea.TemplateUsedID == newArea.TemplateReferenceID)
                    {
                        UpdateTemplateAssignedInstanceCount(templateArea);
                        newArea.TemplateInstanceNumber = GetInstanceNumber(templateArea);
                        // A multi-suite room template instance pushes its new number down to every
                        // descendant area.
                        if (newArea.IsMultiSuiteRoomTemplate)
                        {
                            foreach (Area childArea in newArea.GetAllChildAreas(false))
                            {
                                childArea.TemplateInstanceNumber = newArea.TemplateInstanceNumber;
                            }
                        }
                    }
                    else
                    {
                        newArea.TemplateInstanceNumber = newArea.BelridorParent.TemplateInstanceNumber;
                    }
                }
            }
            else
            {
                newArea.TemplateID = null;
                newArea.TemplateUsedID = null;
                newArea.TemplateReferenceID = null;
                newArea.TemplateInstanceNumber = null;
            }
        }

        /// <summary>
        /// Gets the template area name which corresponds to the given instance room.
        /// </summary>
        /// <returns>Returns the template area name.</returns>
        public string GetTemplateAreaName()
        {
            // Areas without a template reference yield an empty name.
            if (TemplateReferenceID == null)
            {
                return string.Empty;
            }
            return Belridor.Gulliver.DomainObjects.Area.Fetch((uint)TemplateReferenceID).Name;
        }

        /// <summary>
        /// Clones the Link connections at room hierarchy other than Link assigned system
        /// </summary>
        /// <param name="newArea">The NewArea to which the "link connections" needs to be cloned/moved</param>
        private void CloneLinkConnections(Area newArea)
        {
            // Links from every device under this area are collected once each and handed to the
            // project's first domain to clone.
            List<Link> links = this.GetAllDevices().SelectMany(device => device.GetLinksAssignedTo()).Distinct().OfType<Link>().ToList();
            Belridor.Gulliver.DomainObjects.Project.Fetch().GetDomains()[0].CloneLinkConnections(links);
        }

        /// <summary>
        /// Gets the duplicate sheet name.
        /// </summary>
        /// <param name="parentArea">The parent area.</param>
        internal string GetDuplicateSheetName(Area parentArea)
        {
            // The localized cloned-floor prefix joined to the source name is the starting
            // candidate.
            var clonedItem = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ClonedFloor, null) + this.Name;

            string sheetName;
            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                // With canvas advance features the name is first made unique among the parent's
                // areas and then among the project's graphical floor plans, so it clashes with
                // neither. Otherwise only floor plans are checked.
                sheetName = Belridor.Gulliver.DomainObjects.UniqueNameUtility.GetUniqueName(this, parentArea.ObservableAreas, parentArea.ObservableAreas, clonedItem);
                sheetName = Belridor.Gulliver.DomainObjects.UniqueNameUtility.GetUniqueName(this.DefaultAssignedGraphicalObject as GraphicalSheet, Project.Fetch().ObservableGraphicalFloorPlans, Project.Fetch().ObservableGraphicalFloorPlans, sheetName);
            }
            else
            {
                sheetName = Belridor.Gulliver.DomainObjects.UniqueNameUtility.GetUniqueName(this.DefaultAssignedGraphicalObject as GraphicalSheet, Project.Fetch().ObservableGraphicalFloorPlans, Project.Fetch().ObservableGraphicalFloorPlans, clonedItem);
            }

            return sheetName;
        }

        private bool CanCloneEnclosureDevice(Enclosure enclosure)
        {
            // Returns false when the first entry of FamilyCategoryInfoList passes
            // IsVingCardRoomControl, which needs the list to have at least one entry. It also
            // returns false for VAV enclosures that are not 230-volt thermostats when HVAC
            // controller auto-assignment is supported.
            bool canClone = true;
            if (enclosure.ModelInfo.FamilyCategoryInfoList[0].IsVingCardRoomControl())
            {
                canClone = false;
            }
            else if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported() && enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.VAV && !enclosure.ModelInfo.IsTwoThirtyVoltsThermostat)
            {
                canClone = false;
            }

            return canClone;
        }

        /// <summary>
        /// Updates the daylighting design type.
        /// </summary>
        /// <param name="daylightable">The daylightable.</param>
        internal void UpdateDaylightingDesignType(IDaylightable daylightable)
        {
            // When the given item has no daylighting, the area's switch legs, emitters and
            // smart-lamp emitters are searched for one that still has a daylighting design type.
            if (daylightable.DaylightingDesignType == Belridor.Gulliver.DomainObjects.DaylightingDesignType.NoDaylighting)
            {
                daylightable = (from IDaylightable zn in this.GetSwitchLegs().OfType<IDaylightable>().Union(this.GetEmitters().OfType<IDaylightable>()).Union(this.GetSmartLamps().OfType<SmartLamp>().Select(s => s.Emitter).OfType<IDaylightable>())
                                where zn.DaylightingDesignType != Belridor.Gulliver.DomainObjects.DaylightingDesignType.NoDaylighting
                                select zn).FirstOrDefault();
                // If none has one, the whole area is set to NoDaylighting.
                if (daylightable == null)
                {
                    this.UpdateDaylightingDesignType(Belridor.Gulliver.DomainObjects.DaylightingDesignType.NoDaylighting);
                    return;
                }
            }
            else
            {
                // Otherwise the given item's design type is applied to the area.
                this.UpdateDaylightingDesignType(daylightable.DaylightingDesignType);
            }
        }

    }
}
