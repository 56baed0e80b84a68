/*
 * Merges the control stations of one source area into the matching target area and records every
 * source-to-target ID it pairs or creates. Resolve walks the source stations and pairs each one
 * with a target station through GetMatchingTargetControlStation. It then adds whatever devices are
 * missing, either on the matched station or on a new one built by AddControlStationInArea. Each
 * paired device goes through AddControlStationDeviceToCache, which maps its sensors, link node and
 * fixture assignments and copies its settings. HandleReceptacleDevices then reconciles receptacle
 * loads, and on project versions 3.0 to 3.3 it may reuse, merge or delete existing target loads.
 * All lookups and mappings go through one shared AsBuiltCache.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.DomainObjects;

[BelridorLogging]
internal class ControlStationResolver : IResolver
{
    /// <summary>
    /// Target-side provider, used to list control stations and to fetch areas, device templates and
    /// graphical sheets by target ID.
    /// </summary>
    private IQuantumDomainObjectProvider targetProvider;

    /// <summary>
    /// Source-side provider, which supplies the control station DTOs of the incoming design.
    /// </summary>
    private ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;

    /// <summary>
    /// ID map between source and target objects, taken from the cache manager for the source
    /// provider's Guid. Every pairing this class makes is written here, and later matching reads
    /// from it.
    /// </summary>
    private AsBuiltCache cache;

    /// <summary>
    /// Both providers are cast to their specific interfaces, so passing a provider of another kind
    /// throws InvalidCastException here rather than later.
    /// </summary>
    public ControlStationResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
    {
        this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
        this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
        cache = AsBuiltCacheManager.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
    }

    private static ILogger<ControlStationResolver> Log => BelridorLogging<ControlStationResolver>.Log;

    /// <summary>
    /// Reconciles every control station of one source area. The source area must already be mapped
    /// to a target area in the cache, because its target ID is read first.
    /// </summary>
    public void Resolve(uint sourceAreaID)
    {
        uint targetID = cache.GetTargetID(ObjectType.Area, sourceAreaID);

        // Get list of Control Stations in Target Area.
        List<ControlStation> targetControlStations = targetProvider.GetAllControlStationsInArea(targetID);
        // Collects the IDs of receptacle switchlegs set up for newly added receptacle devices
        // during this call. It is shared across all stations in the area so that two new devices
        // never take over the same load.
        List<uint> newReceptacleSwitchlegs = [];

        Area targetArea = (Area)targetProvider.FetchDomainObject(ObjectType.Area, targetID);

        // For each Control Station in the source area try to find a Match.
        foreach (ControlStationDTO sourceControlStation in ldPlusDomainObjectProvider.GetControlStations(sourceAreaID))
        {
            // Besides returning the match, this call also records the station pair in the cache.
            ControlStation? targetControlStation = GetMatchingTargetControlStation(sourceControlStation, targetControlStations);

            // If a matching Target ControlStation is not found, we will add the ControlStation in target area from source area.
            if (targetControlStation == null)
            {
                // With no match, the first device that is kept creates the new station from its
                // own template. Every later device is added to that station.
                foreach (ControlStationDeviceDTO sourceControlStationDevice in sourceControlStation.ControlStationDevices)
                {
                    try
                    {
                        // Devices that fail the preserve rule are skipped, but the station mapping
                        // below is still recorded if a station already exists.
                        if (ShouldPreserveControlStationDevice(targetArea, sourceControlStationDevice))
                        {
                            // Source templates must already be mapped. An unmapped template gives
                            // 0, and that device is skipped.
                            uint targetTemplateId = cache.GetTargetID(ObjectType.DeviceTemplate, sourceControlStationDevice.AssociatedTemplateId.Value);
                            if (targetTemplateId != 0)
                            {
                                ControlStationDevice? targetControlStationDevice = null;
                                DeviceTemplateReadOnly? targetDeviceTemplate = (DeviceTemplateReadOnly)targetProvider.FetchDomainObject(ObjectType.DeviceTemplate, targetTemplateId);
                                // This is still null for the first device that is kept, which
                                // causes a new station to be built. Afterwards it refers to that
                                // new station.
                                if (targetControlStation == null)
                                {
                                    targetControlStation = AddControlStationInArea(targetArea, targetDeviceTemplate, sourceControlStation);
                                    // A station created from a template holds exactly the one
                                    // device built from it, so First() returns the target device
                                    // that matches this source device.
                                    targetControlStationDevice = targetControlStation.GetControlStationDevices().First();
                                }
                                else
                                {
                                    targetControlStationDevice = targetControlStation.AddNewControlStationDevice(targetDeviceTemplate);
                                }

                                // Passing true marks the device as new, so emergency-controller
                                // settings are always copied to it.
                                AddControlStationDeviceToCache(sourceControlStationDevice, targetControlStationDevice!, true);

                                HandleReceptacleDevices(sourceControlStationDevice, targetControlStationDevice, newReceptacleSwitchlegs, true);
                            }
                        }

                        // This runs for every device, so the station is mapped once the first
                        // device creates it, even if later devices are skipped.
                        if (targetControlStation != null)
                        {
                            cache.Add(targetControlStation.ObjectType, sourceControlStation.Id, targetControlStation.Id);
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        // A station that reaches its maximum device count only drops the extra
                        // device, and the loop goes on with the rest. Any other rule violation
                        // ends the whole resolve.
                        if (ex.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.ControlStationDeviceMaxLimitBusinessRuleException)
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                // Working copy of the matched station's devices. Removing each device once it is
                // paired means two identical source devices pair with two different target devices
                // and never the same one twice.
                List<ControlStationDevice> targetControlStationDevices = [.. targetControlStation.GetControlStationDevices()];
                foreach (ControlStationDeviceDTO sourceControlStationDevice in sourceControlStation.ControlStationDevices)
                {
                    // The predicate also writes the cache. Because FirstOrDefault stops at the
                    // first true result, only the device actually paired is recorded.
                    ControlStationDevice? targetControlStationDevice = targetControlStationDevices.FirstOrDefault(csd => CompareControlStationDevices(sourceControlStationDevice, csd));

                    // Remove the device from the list so that it is not compared with again.
                    targetControlStationDevices.Remove(targetControlStationDevice);

                    // Tells HandleReceptacleDevices whether the device was created here. Existing
                    // devices skip the rename and claim step used for new receptacle loads.
                    bool isNewDeviceAdded = false;

                    // If current device does not exist in target area but exists in the device template for that area then add that device.
                    if (targetControlStationDevice == null && ShouldPreserveControlStationDevice(targetArea, sourceControlStationDevice))
                    {
                        uint targetTemplateId = cache.GetTargetID(ObjectType.DeviceTemplate, sourceControlStationDevice.AssociatedTemplateId.Value);
                        DeviceTemplateReadOnly? targetDeviceTemplate = (DeviceTemplateReadOnly)targetProvider.FetchDomainObject(ObjectType.DeviceTemplate, targetTemplateId);
                        try
                        {
                            targetControlStationDevice = targetControlStation.AddNewControlStationDevice(targetDeviceTemplate);
                            AddControlStationDeviceToCache(sourceControlStationDevice, targetControlStationDevice, true);
                        }
                        catch (PreValidationException ex)
                        {
                            // When these rules stop the device from joining the matched station,
                            // it is placed on its own new station in the same area. Other rule
                            // violations are caught and the device is left out.
                            if (ex.BusinessRulesErrorCodeEnum is BusinessRulesErrorCodeEnum.AddingDeviceInLoadSensingGroupNotPermittedBusinessRuleException
                                or BusinessRulesErrorCodeEnum.NonDuplicatableDeviceBusinessRuleException
                                or BusinessRulesErrorCodeEnum.InsufficientLinkConnectionsBusinessRuleException
                                or BusinessRulesErrorCodeEnum.CannotAddMoreThanOneSeeTouchFlexSystemInterfaceInSameRoomOrAreaException)
                            {
                                targetControlStationDevice = AddControlStationInArea(targetArea, targetDeviceTemplate, sourceControlStation).GetControlStationDevices().First();
                                AddControlStationDeviceToCache(sourceControlStationDevice, targetControlStationDevice, true);
                            }
                        }

                        isNewDeviceAdded = true;
                    }

                    // Called for every source device, including unmatched ones. A null target
                    // device is ignored inside the method.
                    HandleReceptacleDevices(sourceControlStationDevice, targetControlStationDevice, newReceptacleSwitchlegs, isNewDeviceAdded);
                }
            }

            // Remove the Control Station from the list so that it is not compared with again.
            targetControlStations.Remove(targetControlStation);
        }
    }

    /// <summary>
    /// Decides whether a source device missing from the target should be recreated there.
    /// Non-receptacle devices are kept only when stand-alone and not auto-added with a load.
    /// Receptacle devices are kept when their switchleg is stand-alone. On project versions 3.0 to
    /// 3.3 they are also kept when an equivalent target receptacle load still has at least one
    /// fixture assignment not yet mapped from the source.
    /// </summary>
    private bool ShouldPreserveControlStationDevice(Area targetArea, ControlStationDeviceDTO sourceControlStationDevice)
    {
        if (sourceControlStationDevice.IsReceptacleLoadDevice)
        {
            bool shouldPreserveReceptacleLoadDevice = false;
            if (((ReceptacleControlStationDeviceDTO)sourceControlStationDevice).ConnectedReceptacleSwitchLeg.IsStandAlone)
            {
                shouldPreserveReceptacleLoadDevice = true;
            }
            else if (IsReceptacleWithLoadNotSupportedInQuantum())
            {
                SwitchLeg? receptacleLoadOfQ = GetMatchingSwitchLeg(((ReceptacleControlStationDeviceDTO)sourceControlStationDevice).ConnectedReceptacleSwitchLeg, GetAllReceptacleLoadsInArea(targetArea));
                // A target load whose fixture assignments are all already mapped counts as used
                // up, so its device is not recreated.
                shouldPreserveReceptacleLoadDevice = receptacleLoadOfQ != null && receptacleLoadOfQ.GetFixtureAssignments().Any(fa => !cache.GetAllTargetIds(ObjectType.FixtureAssignment).Contains(fa.Id));
            }

            return shouldPreserveReceptacleLoadDevice;
        }
        else
        {
            return sourceControlStationDevice.IsStandAlone && !sourceControlStationDevice.IsAutoAddedWithLoad;
        }
    }

    // Condition 1: When source control station is receptacle and receptacle notification receives at target with load while not supported in target.
    //      Condition 1.1 When there is no receptacle in the devices of target area matching to source receptacle is different. Create new Control Station and add ReceptacleDevice.
    // Condition 2: when source is receptacle while receptacle notification receives; check if the target contains load. Then check if the corresponding device is receptacle then start adding the receptacle device.
    private void HandleReceptacleDevices(ControlStationDeviceDTO sourceControlStationDevice, ControlStationDevice? targetControlStationDevice, IList<uint> newReceptacleSwitchlegs, bool isNew)
    {
        // If this is a third party receptacle, add the particular downstream device to the CS if it does not already exist.
        if (sourceControlStationDevice is ReceptacleControlStationDeviceDTO csd && targetControlStationDevice != null)
        {
            ReceptacleControlStationDevice targetReceptacleControlStationDevice = (ReceptacleControlStationDevice)targetControlStationDevice;
            Area? targetArea = targetControlStationDevice.GetAncestorObject(ObjectType.Area) as Area;

            // Check if we need to use the same receptacle as Q.
            FixtureAssignment? correspondingReceptacleLoadFixtureAssignment = this.GetMatchingFixtureAssignment(
                csd,
                this.GetAllReceptacleLoadsInArea((Area)targetReceptacleControlStationDevice.GetAncestorObject(ObjectType.Area))
                .Where(r => r != targetReceptacleControlStationDevice.AssociatedSwitchLeg && !this.AreAllFixtureAssignmentsOfSWLExistInCache(r)));

            // for Condition 1. create new target device.
            if (isNew && (correspondingReceptacleLoadFixtureAssignment == null || newReceptacleSwitchlegs.Contains(correspondingReceptacleLoadFixtureAssignment.BelridorParent.Id)))
            {
                SwitchLeg targetReceptacleSw = targetReceptacleControlStationDevice.AssociatedSwitchLeg;

                // Rename the current receptacle to match the incoming name for its zone and load name.
                Zone? sourceZoneOfQReceptacle = targetArea.GetNonShadeNonHVACZones().FirstOrDefault(zone => cache.GetSourceID(zone) == csd.ConnectedReceptacleSwitchLeg.AssociatedZone.Id);
                if (sourceZoneOfQReceptacle != null)
                {
                    SwitchLeg? receptacleSWLGFromQZoneOfLD = sourceZoneOfQReceptacle.GetAssignedZonables().OfType<SwitchLeg>().FirstOrDefault(swlg => cache.GetSourceID(swlg) == csd.ConnectedReceptacleSwitchLeg.Id);
                    if (receptacleSWLGFromQZoneOfLD != null)
                    {
                        // Condition 1.2 When Receptacle Switchleg exist in Area but in different zone than the incoming receptacle. Merge target load to source load.
                        if (targetReceptacleControlStationDevice.ModelInfo.ReceptacleInfo.IsReceptacleController)
                        {
                            targetReceptacleSw.MergeLoad(receptacleSWLGFromQZoneOfLD);
                            targetReceptacleSw.Name = receptacleSWLGFromQZoneOfLD.Name;
                        }
                        else
                        {
                            receptacleSWLGFromQZoneOfLD.MergeLoad(targetReceptacleSw);
                            targetReceptacleSw = receptacleSWLGFromQZoneOfLD;
                        }
                    }
                    else
                    {
                        sourceZoneOfQReceptacle.AssignZonable(targetReceptacleSw);
                        // Without a mapped switchleg, the new load moves into the mapped zone and
                        // gets the source name, made unique among the area's switchlegs.
                        targetReceptacleSw.Name = UniqueNameUtility.GetUniqueName<SwitchLeg>(targetReceptacleSw, targetArea.GetSwitchLegs(), targetArea.GetSwitchLegs(), csd.ConnectedReceptacleSwitchLeg.Name);
                    }
                }
                else
                {
                    string targetReceptacleswitchlegzonename = csd.ConnectedReceptacleSwitchLeg.AssociatedZone.Name;
                    // The zone is renamed only when no zone in the area already uses the source
                    // zone name, so zone names stay unique.
                    if (targetArea.GetZones().All(zone => zone.Name != targetReceptacleswitchlegzonename))
                    {
                        targetReceptacleSw.AssociatedZone.Name = targetReceptacleswitchlegzonename;
                    }

                    targetReceptacleSw.Name = UniqueNameUtility.GetUniqueName<SwitchLeg>(targetReceptacleSw, targetArea.GetSwitchLegs(), targetArea.GetSwitchLegs(), csd.ConnectedReceptacleSwitchLeg.Name);
                }

                // Claiming the switchleg here makes later new devices in this call skip it as a
                // corresponding load.
                if (!newReceptacleSwitchlegs.Contains(targetReceptacleSw.Id))
                {
                    newReceptacleSwitchlegs.Add(targetReceptacleSw.Id);
                }
            }
            else if (this.IsReceptacleWithLoadNotSupportedInQuantum() && correspondingReceptacleLoadFixtureAssignment != null)
            {
                SwitchLeg receptacleLoadOfQ = (SwitchLeg)correspondingReceptacleLoadFixtureAssignment.BelridorParent;
                ReceptacleControlStationDevice? csdOfQ = correspondingReceptacleLoadFixtureAssignment.GetAssociatedReceptacleDevices().FirstOrDefault(rec => rec.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle());
                if (csdOfQ != null && csdOfQ != targetReceptacleControlStationDevice)
                {
                    // Merging is done only when this device is a receptacle controller and the old
                    // load has no zonable controller. The old fixture assignment is then deleted
                    // because its load now lives on this device's switchleg.
                    if (targetReceptacleControlStationDevice.ModelInfo.ReceptacleInfo.IsReceptacleController == true && receptacleLoadOfQ.ZonableControllerAssignedTo == null)
                    {
                        // Condition 2: for particular code split where the target has load that does not exist in q, while the corresponding device is receptacle then
                        // If QReceptacle is a receptacle controller, move the old load to the new load.
                        targetReceptacleControlStationDevice.AssociatedSwitchLeg.MergeLoadInternal(receptacleLoadOfQ);
                        correspondingReceptacleLoadFixtureAssignment.Delete();
                        correspondingReceptacleLoadFixtureAssignment = targetReceptacleControlStationDevice.AssociatedFixtureAssignment;
                    }
                    else if (targetReceptacleControlStationDevice.AssociatedSwitchLeg.ZonableControllerAssignedTo == null)
                    {
                        // Otherwise, assign the Q FA with the Q Receptacle.
                        // Assign the Receptacle Device to the load.
                        correspondingReceptacleLoadFixtureAssignment.AssignReceptacleDevice(targetReceptacleControlStationDevice);
                        // The reference note on the device's graphic is refreshed after it takes
                        // the load.
                        if (targetReceptacleControlStationDevice.DefaultAssignedGraphicalObject != null)
                        {
                            targetReceptacleControlStationDevice.DefaultAssignedGraphicalObject.AddOrRemoveReferenceNote();
                        }

                        // Delete the old device.
                        ControlStation csOfQ = (ControlStation)csdOfQ.BelridorParent;
                        csdOfQ.Delete();
                        // The old device's station is deleted too once it has no devices left, so
                        // no empty station stays in the area.
                        if (csOfQ.GetControlStationDevices().Count == 0)
                        {
                            csOfQ.Delete();
                        }
                    }
                }
            }

            // Maps the source receptacle fixture assignment, its switchleg and its zone to the
            // target device's current assignment. The source assignment with
            // ReceptacleFixtureAssignmentID must exist, or First throws.
            this.AddReceptacleLoadsInCache(
                        csd.ConnectedReceptacleSwitchLeg.FixtureAssignmentsDTOs!.First(fa => fa.Id == csd.ReceptacleFixtureAssignmentID),
                        targetReceptacleControlStationDevice.AssociatedFixtureAssignment);

            // Copy the properties of the switchleg & device to the associate switchleg of receptacle.
            this.CopyProperties(csd.ConnectedReceptacleSwitchLeg, targetReceptacleControlStationDevice);
        }
    }

    /// <summary>
    /// Only the voltage carries over from the source switchleg, and it is written to the fixture of
    /// the device's associated assignment.
    /// </summary>
    private void CopyProperties(SwitchLegDTO switchLegDTO, ReceptacleControlStationDevice targetControlStationDevice)
    {
        targetControlStationDevice.AssociatedFixtureAssignment.AssignedFixture.Voltage = switchLegDTO.Voltage;
    }

    /// <summary>
    /// The source parent ID maps to the target assignment's parent, and the source zone to that
    /// parent's zone. AssociatedZoneId must be set, because the forced cast throws on null.
    /// </summary>
    private void AddReceptacleLoadsInCache(FixtureAssignmentDTO fixtureAssignment, FixtureAssignment quantumFA)
    {
        this.cache.Add(quantumFA.ObjectType, fixtureAssignment.Id, quantumFA.Id);
        this.cache.Add(quantumFA.BelridorParent.ObjectType, fixtureAssignment.BelridorParentId, quantumFA.BelridorParent.Id);
        this.cache.Add(ObjectType.Zone, (uint)fixtureAssignment.AssociatedZoneId!, ((SwitchLeg)quantumFA.BelridorParent).AssociatedZone.Id);
    }

    // Get all receptacle loads of Quantum.
    private List<SwitchLeg> GetAllReceptacleLoadsInArea(Area? area)
    {
        List<SwitchLeg> switchLegsOfQ = [];
        if (area != null)
        {
            switchLegsOfQ.AddRange(area.GetAllSwitchLegs().Where(swl => swl.LoadType == LoadType.Receptacle).ToList());
        }

        return switchLegsOfQ;
    }

    /// <summary>
    /// Chooses which target fixture assignment stands for the source receptacle point. It first
    /// tries the assignment at the source point's SortOrder index, but only if that one is not
    /// mapped yet. Otherwise it takes the first unmapped one. Example: SortOrder 2 on a target
    /// switchleg with four assignments gives index 2 when it is free, or else the first free one.
    /// No switchleg match, or no free assignment, gives null.
    /// </summary>
    private FixtureAssignment? GetMatchingFixtureAssignment(ReceptacleControlStationDeviceDTO? receptacleControlStationDeviceDTO, IEnumerable<SwitchLeg> receptaclesOfQ)
    {
        SwitchLeg? switchLegOfQ = this.GetMatchingSwitchLeg(receptacleControlStationDeviceDTO!.ConnectedReceptacleSwitchLeg, receptaclesOfQ);

        if (switchLegOfQ != null)
        {
            // This is lazy, so the cache is read again each time it is enumerated.
            IEnumerable<FixtureAssignment> receptacleLoadsOfQ = switchLegOfQ.GetFixtureAssignments().Where(fa => !this.cache.GetAllTargetIds(ObjectType.FixtureAssignment).Contains(fa.Id));

            // Try getting the point on the load by the index.
            FixtureAssignment? pointOnEquivalentReceptacle = switchLegOfQ.GetFixtureAssignments().ElementAtOrDefault(receptacleControlStationDeviceDTO.ConnectedReceptacleSwitchLeg.FixtureAssignmentsDTOs!.First(fa => fa.Id == receptacleControlStationDeviceDTO.ReceptacleFixtureAssignmentID).SortOrder);
            if (pointOnEquivalentReceptacle != null && receptacleLoadsOfQ.Contains(pointOnEquivalentReceptacle))
            {
                return pointOnEquivalentReceptacle;
            }

            return receptacleLoadsOfQ.FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// A switchleg already mapped in the cache is fetched directly, and the candidate list is
    /// ignored. Only unmapped ones are matched by name or graphics.
    /// </summary>
    private SwitchLeg? GetMatchingSwitchLeg(SwitchLegDTO switchLegDTO, IEnumerable<SwitchLeg> receptaclesOfQ)
    {
        return this.cache.GetTargetID(switchLegDTO.ObjectType, switchLegDTO.Id) > 0 ?
                SwitchLeg.Fetch(this.cache.GetTargetID(switchLegDTO.ObjectType, switchLegDTO.Id)) :
                this.MatchSwitchLeg(receptaclesOfQ, switchLegDTO);
    }

    /// <summary>
    /// Matches by exact name first. Failing that, it checks whether any source graphic's drawing
    /// data equals the drawing data of a target graphic. The break leaves only the inner loop, so
    /// when several target switchlegs match by graphics, the last one examined is kept. A match of
    /// either kind is discarded unless the voltages are equal.
    /// </summary>
    private SwitchLeg? MatchSwitchLeg(IEnumerable<SwitchLeg> targetSwitchLegs, SwitchLegDTO sourceSwitchLeg)
    {
        SwitchLeg? targetSwitchLeg = targetSwitchLegs.FirstOrDefault(swl => swl.Name == sourceSwitchLeg.Name);
        if (targetSwitchLeg == null)
        {
            foreach (SwitchLeg targetSwl in targetSwitchLegs)
            {
                // Every assigned graphic of a target switchleg is assumed to carry single-point
                // drawing data, and the cast throws otherwise.
                IEnumerable<SinglePointData> targetAssignedGraphicalObjectsDrawingData = targetSwl.GetAssignedGraphicalObjects().Select(gdo => (SinglePointData)gdo.GetDrawingData());
                foreach (GraphicalDomainObjectBaseDTO gdo in sourceSwitchLeg.GraphicalObjects)
                {
                    if (targetAssignedGraphicalObjectsDrawingData.Any(d => d.IsValueEqualTo(gdo.DrawingData)))
                    {
                        targetSwitchLeg = targetSwl;
                        break;
                    }
                }
            }
        }

        if (targetSwitchLeg != null)
        {
            targetSwitchLeg = targetSwitchLeg.Voltage == sourceSwitchLeg.Voltage ? targetSwitchLeg : null;
        }

        return targetSwitchLeg;
    }

    /// <summary>
    /// Creates a target station from one device template. When the target area has a graphic and
    /// the source sheet maps to a target sheet containing the source point, the station is drawn on
    /// that sheet at the source location. Otherwise it is added to the area without a graphic
    /// position from the sheet.
    /// </summary>
    private ControlStation AddControlStationInArea(Area targetArea, DeviceTemplateReadOnly targetControlStationDeviceTemplate, ControlStationDTO sourceControlStation)
    {
        ControlStation targetControlStation = null;
        if (targetArea.DefaultAssignedGraphicalObject != null)
        {
            uint targetSheetId = sourceControlStation.GraphicalControlStation != null ? cache.GetTargetID(ObjectType.GraphicalSheet, sourceControlStation.GraphicalControlStation.GraphicalSheet.Id) : 0;
            GraphicalSheet? correspondingQGraphicalSheet = targetSheetId != 0 ? (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, targetSheetId) : null;
            if (correspondingQGraphicalSheet != null && CanAddDeviceInTargetGraphicalArea(targetArea, sourceControlStation.GraphicalControlStation, correspondingQGraphicalSheet))
            {
                // Gets a free name in the area based on the source name, so the new station never
                // duplicates an existing one.
                string uniqueName = targetArea.GetNextAvailableNameInList(sourceControlStation.ObjectType, sourceControlStation.Name);
                targetControlStation = ((GraphicalControlStation)correspondingQGraphicalSheet.AddNewGraphicalControlStation(uniqueName, targetControlStationDeviceTemplate, sourceControlStation.GraphicalControlStation.DrawingData, targetArea)).AssociatedDomainObject;
                // Shape data is not copied here because the station was already created at the
                // source drawing data.
                CopyProperties(sourceControlStation, targetControlStation, false);
            }
            else
            {
                // The area is graphical but the point is off it or the sheet is unmapped. Shape
                // data is then not copied either, so the station keeps the placement the area
                // gives it.
                targetControlStation = AddDeviceInMainArea(targetArea, sourceControlStation, targetControlStationDeviceTemplate, false);
            }
        }
        else
        {
            targetControlStation = AddDeviceInMainArea(targetArea, sourceControlStation, targetControlStationDeviceTemplate);
        }

        return targetControlStation;
    }

    /// <summary>
    /// Adds the station to the area from the template under a unique name, then copies settings.
    /// copyShapeData only has an effect when both the source and the new station have graphics.
    /// </summary>
    private ControlStation AddDeviceInMainArea(Area targetArea, ControlStationDTO sourceDevice, DeviceTemplateReadOnly targetDeviceTemplate, bool copyShapeData = true)
    {
        string uniqueName = targetArea.GetNextAvailableNameInList(sourceDevice.ObjectType, sourceDevice.Name);
        ControlStation tergetControlStation = targetArea.AddNewControlStationFromTemplate(uniqueName, targetDeviceTemplate);
        CopyProperties(sourceDevice, tergetControlStation, copyShapeData);
        return tergetControlStation;
    }

    // This method determines whether a Control Station can be added in graphical area
    private bool CanAddDeviceInTargetGraphicalArea(Area targetArea, GraphicalControlStationDTO graphicalControlStationDTO, GraphicalSheet correspondingQGraphicalSheet)
    {
        return DomainObjectUtilities.IsPointWithinTargetArea(targetArea, graphicalControlStationDTO.DrawingData, correspondingQGraphicalSheet);
    }

    // Get list of Control Stations in Target Area.
    // Filter Target Control Station whose Devices contain at least one control station device with same ModelInfoId.
    // If there is any Control Station left, which contains control station devices with the same name as that of the current control station.
    private ControlStation? GetMatchingTargetControlStation(ControlStationDTO sourceControlStation, List<ControlStation> targetControlStations)
    {
        ControlStation? matchingControlStation = null;
        // Only target stations that have at least one device sharing a model ID with some source
        // device are candidates.
        IEnumerable<ControlStation> filteredTargetControlStations = targetControlStations.Where(cs => cs.GetControlStationDevices().Any(csd => sourceControlStation.ControlStationDevices.Select(CSD => CSD.ModelInfoId).Contains(csd.ModelInfo.Id)));

        if (filteredTargetControlStations.Any())
        {
            // On versions 3.0 to 3.3, a third-party receptacle station is matched through its load
            // instead of its name. The first source receptacle point is tied to a free target
            // receptacle fixture assignment, and the station of a candidate device driving that
            // assignment is returned.
            if (sourceControlStation.IsThirdPartyReceptacle && this.IsReceptacleWithLoadNotSupportedInQuantum())
            {
                // Get device of all the Receptacle Controllers of target zones/areas.
                IEnumerable<ReceptacleControlStationDevice> receptacleControlStationDeviceTargets = filteredTargetControlStations.SelectMany(cs => cs.GetControlStationDevices()).OfType<ReceptacleControlStationDevice>();

                // Remove the third party loads.
                // Remove the possibility of checking for the incompatibale load exchange.
                // Reason as all the model data for the CS models that support the receptacles is present in default hence no need.
                IEnumerable<ReceptacleControlStationDeviceDTO> receptacleControlStationDevicesDTOToCheck = sourceControlStation.ControlStationDevices.OfType<ReceptacleControlStationDeviceDTO>();
                FixtureAssignment? receptacleLoadOfQ = this.GetMatchingFixtureAssignment(
                    receptacleControlStationDevicesDTOToCheck.FirstOrDefault(),
                    receptacleControlStationDeviceTargets.Select(csd => (SwitchLeg)csd.AssociatedFixtureAssignment.BelridorParent).Distinct().Where(r => !this.AreAllFixtureAssignmentsOfSWLExistInCache(r)));

                if (receptacleLoadOfQ != null)
                {
                    ReceptacleControlStationDevice? matchingReceptacleControlStationDevice = receptacleControlStationDeviceTargets.Intersect(receptacleLoadOfQ.GetAssociatedReceptacleDevices()).FirstOrDefault();
                    matchingControlStation = matchingReceptacleControlStationDevice?.BelridorParent as ControlStation;
                }
            }
            else
            {
                // If there is any Control Station left, which contains control station devices with the same name as that of the current control station.
                matchingControlStation = AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt(sourceControlStation.Name, filteredTargetControlStations);
                if (matchingControlStation == null)
                {
                    // Old Logic, might be used in Future for 3.x to 3.x.
                    matchingControlStation = filteredTargetControlStations.FirstOrDefault(targetCS =>
                    {
                        bool result = false;
                        if (targetCS.DefaultAssignedGraphicalObject != null && sourceControlStation.GraphicalControlStation != null)
                        {
                            GraphicalControlStation targetGraphicalControlStation = (GraphicalControlStation)targetCS.DefaultAssignedGraphicalObject;
                            if (targetGraphicalControlStation.DrawingData.IsValueEqualTo(sourceControlStation.GraphicalControlStation.DrawingData))
                            {
                                result = true;
                            }
                        }

                        return result;
                    });
                }
            }
        }

        if (matchingControlStation != null)
        {
            // The pair is recorded here, so Resolve does not have to record stations that were
            // matched.
            cache.Add(matchingControlStation.ObjectType, sourceControlStation.Id, matchingControlStation.Id);
        }

        return matchingControlStation;
    }

    // QMode<3.4 and LDP>3.3.
    private bool IsReceptacleWithLoadNotSupportedInQuantum()
    {
        return AsBuiltUtility.IsQuantumVersionLessThan3_4();
    }

    /// <summary>
    /// Copies station-level settings after creation. The shape copy also maps the source graphic to
    /// the target graphic. The fan-coil controller is copied using the first device on each side,
    /// so the source station must have at least one device.
    /// </summary>
    private void CopyProperties(ControlStationDTO sourceControlStation, ControlStation targetControlStation, bool shouldCopyShapeData)
    {
        Area targetArea = (Area)targetControlStation.GetAncestorObject(ObjectType.Area);

        if (shouldCopyShapeData)
        {
            if (sourceControlStation.GraphicalControlStation != null && targetControlStation.DefaultAssignedGraphicalObject != null)
            {
                GraphicalControlStation targetGraphicalCS = (GraphicalControlStation)targetControlStation.DefaultAssignedGraphicalObject;
                targetGraphicalCS.DrawingData = sourceControlStation.GraphicalControlStation.DrawingData;
                this.cache.Add(sourceControlStation.GraphicalControlStation.ObjectType, sourceControlStation.GraphicalControlStation.Id, targetGraphicalCS.Id);
            }
        }

        if (sourceControlStation.ControlStationDevices[0].IsMyRoomPalladiomThermostat)
        {
            targetControlStation.GetControlStationDevices()[0].SelectedFanCoilUnitController = ModelInfoController.GetController().GetModelInfo(sourceControlStation.ControlStationDevices[0].SelectedFanCoilUnitControllerId);
        }
    }

    /// <summary>
    /// Devices pair when their names match by the as-built naming rule and their model IDs are
    /// equal. A pair is recorded as an existing device, which affects how CopyDeviceProperties
    /// treats emergency settings.
    /// </summary>
    private bool CompareControlStationDevices(ControlStationDeviceDTO sourceControlStationDevice, ControlStationDevice targetControlStationDevice)
    {
        bool result = AsBuiltUtility.MatchObjectNameForAsBuilt(targetControlStationDevice.Name, sourceControlStationDevice.Name) && sourceControlStationDevice.ModelInfoId == targetControlStationDevice.ModelInfo.Id;

        if (result)
        {
            AddControlStationDeviceToCache(sourceControlStationDevice, targetControlStationDevice, false);
        }

        return result;
    }

    /// <summary>
    /// Maps the device and its related objects, then copies its settings. Sensors and device
    /// switchleg fixture assignments are paired by position. Example: source sensor 1 maps to
    /// target sensor 1. The target must have at least as many of each as the source, or indexing
    /// throws.
    /// </summary>
    private void AddControlStationDeviceToCache(ControlStationDeviceDTO sourceControlStationDevice, ControlStationDevice targetControlStationDevice, bool isNewTargetControlStationDevice)
    {
        this.cache.Add(targetControlStationDevice.ObjectType, sourceControlStationDevice.Id, targetControlStationDevice.Id);
        if (sourceControlStationDevice.LinkNodeToCommunicationsMasterDeviceId.HasValue)
        {
            this.cache.Add(ObjectType.CommunicationsMasterDevice, sourceControlStationDevice.LinkNodeToCommunicationsMasterDeviceId.Value, targetControlStationDevice.LinkNodeToCommunicationsMasterDevice.Id);
        }

        for (int i = 0; i < sourceControlStationDevice.Sensors.Count; i++)
        {
            this.cache.Add(sourceControlStationDevice.Sensors[i].ObjectType, sourceControlStationDevice.Sensors[i].Id, targetControlStationDevice.GetSensors()[i].Id);
        }

        if (sourceControlStationDevice.DeviceSwitchLegFixtureAssignmentIds != null && sourceControlStationDevice.DeviceSwitchLegFixtureAssignmentIds.Any())
        {
            // The target device is assumed to be a load control station device whenever the source
            // lists switchleg fixture assignments. All of its switchlegs' assignments are
            // flattened into one list for the positional pairing.
            List<FixtureAssignment> targetFixtureAssignments = ((LoadControlStationDevice)targetControlStationDevice).GetDeviceSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).ToList();
            for (int i = 0; i < sourceControlStationDevice.DeviceSwitchLegFixtureAssignmentIds.Count; i++)
            {
                this.cache.Add(ObjectType.FixtureAssignment, sourceControlStationDevice.DeviceSwitchLegFixtureAssignmentIds[i], targetFixtureAssignments[i].Id);
            }
        }

        this.CopyDeviceProperties(sourceControlStationDevice, targetControlStationDevice, isNewTargetControlStationDevice);
    }

    /// <summary>
    /// Notes, comments and the auto flag are always copied. Emergency-controller settings are
    /// copied only for new devices, or on versions before 3.4 when an existing target device is an
    /// emergency controller but the source is not and has non-smart emergency loads.
    /// </summary>
    private void CopyDeviceProperties(ControlStationDeviceDTO sourceControlStationDevice, ControlStationDevice targetControlStationDevice, bool isTargetNewControlStationDevice)
    {
        // Transfer device properties

        // ControlStationDevice related properties that need copy after the device is added.
        targetControlStationDevice.IsAuto = sourceControlStationDevice.IsAuto;
        targetControlStationDevice.Notes = sourceControlStationDevice.Notes;
        targetControlStationDevice.Comments = sourceControlStationDevice.Comments;

        bool isSourceEmergencyController = sourceControlStationDevice.IsEmergencyController;
        bool isTargetEmergencyController = targetControlStationDevice.IsEmergencyController;

        if (isTargetNewControlStationDevice || (AsBuiltUtility.IsQuantumVersionLessThan3_4() && !isSourceEmergencyController && isTargetEmergencyController && sourceControlStationDevice.IsAnyNonSmartEmergencyLoadAssigned))
        {
            // If the device will not be an emergency controller, its two-button fire-alarm gesture
            // switches are marked as fire alarm interfaces before the flag changes.
            if (!isSourceEmergencyController)
            {
                targetControlStationDevice.GetConnectedObjects().Where(connectedDevice => connectedDevice is Sensor).ForEach(sensor =>
                {
                    if (((Sensor)sensor).SensorInfo.SensorTypes == SensorTypes.SwitchTwoButtonForFireAlarmGestures)
                    {
                        ((Sensor)sensor).IsFireAlarmInterface = true;
                    }
                });
            }

            // A rule rejecting the emergency flag is logged, and the device keeps its current
            // value.
            try
            {
                targetControlStationDevice.IsEmergencyController = isSourceEmergencyController;
            }
            catch (PreValidationException ex)
            {
                Log.LogInformation("Error occured on setting IsEmergencyController property of Control Station device: {ControlStationDeviceId}", targetControlStationDevice.Id);
                Log.LogWarning(ex);
            }
        }

        //// haptiq button kit model needs to be updated after the control station is added.
        if (!string.IsNullOrEmpty(sourceControlStationDevice.CustomButtonKitModelNumber))
        {
            targetControlStationDevice.CustomButtonKitModelNumber = sourceControlStationDevice.CustomButtonKitModelNumber;
        }
    }

    // Get a bool if all the fixture assingments are present in the cache for that specific switchleg.
    private bool AreAllFixtureAssignmentsOfSWLExistInCache(SwitchLeg swl)
    {
        bool result = true;
        foreach (FixtureAssignment fa in swl.ObservableFixtureAssignments)
        {
            result = this.cache.GetAllTargetIds(ObjectType.FixtureAssignment).Contains(fa.Id);
            if (!result)
            {
                break;
            }
        }

        return result;
    }
}
