/*
 * Keeps a zone's derived state in step with what is assigned to it. When its loads change,
 * RecalculateControlType takes the control type from the first fixture's load type. On a real
 * change it resets the raise/lower configuration, reloads preset assignments, conditions and
 * timeclock links, and adds the zone to area scenes. It then re-syncs the load-shed, IHA and
 * security-mode preset assignments and corrects the zone layer. CompileProcessorsToTransferTo
 * collects processor ids from zonables and zone control UIs into ObjectToProcessorMap.
 * CalculateComponentNumber reserves or reuses a number on the master processor through
 * DeviceLookup, and WriteProperties persists that cached number with the zone's other fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Zone is a base class for all the zones in the system that can be assigned to the loads, switches, zoneControlUI, fixtures.
    /// </summary>
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, IGloballyUniquelyIdentifiable
    {
        /// <summary>
        /// Additional housekeeping that needs to be done to remove zone control
        /// ui's belonging to special devices.
        /// </summary>
        /// <param name="zoneControlUIToRemove"></param>
        private void UnassignZoneControlUIInternal(ZoneControlUI zoneControlUIToRemove)
        {
            // The given UI is always removed first; the device-type checks that follow only decide
            // whether other remotely assigned UIs are swept out with it.
            AssignedZoneControlUIs.RemoveItem(zoneControlUIToRemove);

            // The device type of the removed UI alone selects which group of remotely assigned
            // UIs, if any, goes too.
            var deviceType = GetControlStationDeviceType(zoneControlUIToRemove);
            // Stays null for any device type not matched below, so then only the single removal
            // above takes place.
            Predicate<ZoneControlUI> filter = null;

            // Special logic to remove all assigned zone control uis from that remote on the same link as maestro
            if (deviceType.CanAssignZoneOfDeviceOnRemoteMaestro())
            {
                // Removing a UI whose device can take zones from a remote maestro device also
                // removes every remotely assigned UI whose device type reports IsRemoteMaestro.
                filter = (zoneUI) => GetControlStationDeviceType(zoneUI).IsRemoteMaestro();
            }
            // Special logic to remove all assigned zone control uis from that remote on the same link as inustry darter
            else if (deviceType.CanAssignZoneOfDeviceOnRemoteDarter())
            {
                filter = (zoneUI) => GetControlStationDeviceType(zoneUI).IsRemoteDarter();
            }
            // Special logic for Grafik T switch & Diva 2 Button Switch to allow doing all configuration from Remote
            else if (deviceType.IsGrafikTDimmerAndSwitch())
            {
                // For this device type the sweep targets only UIs on TwoButtonDimmingOrSwitchThst
                // devices.
                filter = (zoneUI) => GetControlStationDeviceType(zoneUI) == ControlStationDeviceType.TwoButtonDimmingOrSwitchThst;
            }

            if (filter != null)
            {
                // ToList collects the matches first, so RemoveItem runs only after the query over
                // the remote UIs has finished enumerating.
                GetRemotelyAssignedZoneControlUIs()
                .Where(ZoneControlUI => filter(ZoneControlUI))
                .ToList()
                .ForEach(ZoneControlUI => AssignedZoneControlUIs.RemoveItem(ZoneControlUI));
            }
        }

        /// <summary>
        /// Derives the control type from the load type of the first fixture of the first assigned
        /// zonable, or Unknown when nothing is assigned. Only a real change runs the reset and
        /// resync work, apart from the Fan_3Speed case. The security-mode cleanup and layer
        /// correction run on every call.
        /// </summary>
        public void RecalculateControlType()
        {
            ControlType temp;
            if (GetAssignedZonables().Count == 0)
            {
                temp = ControlType.Unknown; //Must also match terms in ZoneConfiguration.Diff()
            }
            else
            {
                // Only the first zonable's first fixture is consulted, so every assigned zonable
                // is expected to have a fixture; First throws on an empty sequence.
                temp = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(GetAssignedZonables().First().GetAssociatedFixtures().First().LoadType);
            }

            if (temp != currentControlType)
            {
                // Set only when the zone moves from a type outside the area-scene control types
                // into one inside it; that is what later adds it to the area's scenes.
                bool isZoneSwitchedFromZoneType = false;
                ICollection<ControlType> zoneControlTypes = Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes();
                if (!zoneControlTypes.Contains(currentControlType) && zoneControlTypes.Contains(temp))
                {
                    // A move to StandardThermostat counts only for virtual zones; for any other
                    // object type the thermostat zone is not added to scenes.
                    if ((temp != ControlType.StandardThermostat) || (ObjectType == ObjectType.VirtualZone))
                        isZoneSwitchedFromZoneType = true;
                }

                currentControlType = temp;
                if (temp == ControlType.BinarySwitch)
                {
                    // A binary switch is initialised from user preferences only while it is still
                    // NotASwitch, so an existing switch configuration is kept when the type
                    // returns to BinarySwitch.
                    if (RaiseLowerConfiguration == RaiseLowerConfiguration.NotASwitch)
                    {
                        InitializeZoneWithUserPreferences();
                    }
                }
                else if (temp == ControlType.IrrigationScene || temp == ControlType.VariableIrrigationScene)
                {
                    // Irrigation zones need the raise/lower configuration as UnaffectedByRaiseLower for proper virtual LED control.
                    RaiseLowerConfiguration = RaiseLowerConfiguration.UnaffectedByRaiseLower;
                }
                else
                {
                    // Every control type other than BinarySwitch and the irrigation types is
                    // forced to NotASwitch, discarding any earlier raise/lower setting.
                    RaiseLowerConfiguration = RaiseLowerConfiguration.NotASwitch;
                }

                //Need to do this before raising property changed, otherwise will have issues where ReadOnlyCollection of AssociatePresetAssignments isn't correct;
                PresetAssignment.LoadAllPresetAssignments(this);
                // Conditions are reloaded after the preset assignments, so both reflect the new
                // control type before anyone hears about the change.
                LoadAllConditions();

                // Timeclock associations are also refetched for the new control type before the
                // property change is raised.
                FetchTimeclockAssignableObjectAssociationsForThisZone();

                // The cast assumes the zone sits under an Area. When the area has no scene
                // controller, scenes are left untouched even if the zone switched type.
                Area parentArea = (Area)this.GetAncestorObject(ObjectType.Area);
                if (isZoneSwitchedFromZoneType && parentArea.SceneController != null)
                {
                    parentArea.SceneController.AddZoneToScenes(this);
                }

                // Raised after the reloads. Load-shed and IHA syncing run after it and read
                // ControlType, so they act on the new value.
                RaisePropertyChangeAndMarkDirty("ControlType");
                AddRemovePresetAssignmentForLoadShed();
                AddRemoveIhaPresetAssignment();
            }
            else if (currentControlType == ControlType.Fan_3Speed && temp == ControlType.Fan_3Speed)
            {
                // A Fan_3Speed zone that stays Fan_3Speed still raises ControlType and marks
                // itself dirty; other unchanged types raise nothing.
                RaisePropertyChangeAndMarkDirty("ControlType");
            }

            // These two run even when the control type did not change, so each call also re-checks
            // security assignments and the layer.
            DeleteSecurityModePresetAssignmentForUnsupportedControlType();
            CorrectZoneLayer();
        }

        /// <summary>
        /// A zone with fixtures whose layer is invalid for the first fixture's load type gets the
        /// first ZoneLayerType, in enum declaration order, that is valid. First throws if no layer
        /// accepts that load type. Zones with no fixtures keep their layer.
        /// </summary>
        private void CorrectZoneLayer()
        {

            if (AssignedFixture.Any())
            {
                if (!ZoneLayer.IsValidForLoadType(AssignedFixture.First().LoadType))
                {
                    ZoneLayer = ((ZoneLayerType[])Enum.GetValues(typeof(ZoneLayerType))).First(zl => zl.IsValidForLoadType(AssignedFixture.First().LoadType));
                }
            }
        }

        /// <summary>
        /// Need to create preset assignments in present if the zone control type supports Load Shed, but the current zone is not programmed in Load Shedding
        /// or if the zone control type Does not support Load Shed, but the current zone was configured in one of the Loa shed scenes
        /// </summary>
        private void AddRemovePresetAssignmentForLoadShed()
        {
            // Load shedding is handled only for products other than QuantumResi/RadioRa3; for
            // those the method returns without changes.
            if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() == false)
            {
                DualActionProgrammingModel loadSheddingPreset = (DualActionProgrammingModel)(Project.Fetch().AllProcessorSystems[0].LoadShedding.ProgrammingModel);  // There will always be one ProcessorSystem for non-Quantum.
                // A supporting type must appear in the load-shed press preset with LevelToDefault.
                // A missing assignment is added, and an existing one with another command is
                // switched over.
                if (ControlType.DoesSupportLoadShed())
                {
                    if (IsCurrentZoneProgrammedInLoadShed(loadSheddingPreset) == false)
                        loadSheddingPreset.PressPreset.AddNewPresetAssignment(this, AssignmentCommandType.LevelToDefault);
                    else
                    {
                        // Finds the assignment that IsCurrentZoneProgrammedInLoadShed just
                        // detected; only the first match is corrected if there are several.
                        var assignment = loadSheddingPreset.PressPreset.GetChildPresetAssignments().First(pa => this.Equals(pa.AssignableObject));
                        if (assignment.AssignmentCommandType != AssignmentCommandType.LevelToDefault)
                            assignment.AssignmentCommandType = AssignmentCommandType.LevelToDefault;
                    }
                }
                else
                {
                    // A type without load-shed support has every assignment of this zone taken out
                    // of the load-shed press preset.
                    if (IsCurrentZoneProgrammedInLoadShed(loadSheddingPreset))
                    {
                        loadSheddingPreset.PressPreset.RemoveAllPresetAssignmentsOfAssignableObject(this);
                    }
                }
            }
        }

        /// <summary>
        ///  check whether the Zone is assigned for Load shed scene
        /// </summary>
        /// <param name="programmingModel"></param>
        /// <returns></returns>
        private bool IsCurrentZoneProgrammedInLoadShed(DualActionProgrammingModel programmingModel)
        {
            // True when any assignment in the press preset targets this zone; the cast expects
            // every assigned object there to be a Zone.
            return programmingModel.PressPreset.GetChildPresetAssignments().Any(pa => Equals((Zone)pa.AssignableObject));
        }

        /// <summary>
        /// Need to create IHA preset assignment for zones that control IHA devices.
        /// Need to delete IHA presets when zone does not controls IHA devices anymore.
        /// </summary>

        internal void AddRemoveIhaPresetAssignment()
        {
            // The IHA preset belongs to the first processor system for QuantumResi/RadioRa3, and
            // to the domain for other Quantum/MyRoom products. Either is created with the name
            // IHA$PRESET when absent. For any other product ihaPreset stays null and nothing
            // changes.
            Preset ihaPreset = null;
            if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                var processorSystem = Domain.GetChildProcessorSystems()[0];
                ihaPreset = processorSystem.ObservablePresets.FirstOrDefault(preset => preset.IsIHAPreset);
                if (ihaPreset == null)
                {
                    ihaPreset = processorSystem.AddNewPreset("IHA$PRESET");
                }
            }
            else if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                ihaPreset = Domain.GetChildPresets(PresetType.Regular).FirstOrDefault(preset => preset.IsIHAPreset);
                if (ihaPreset == null)
                {
                    ihaPreset = Domain.AddNewPreset("IHA$PRESET");
                }
            }

            if (ihaPreset != null)
            {
                // The zone's current assignment in the IHA preset, or null if it has none.
                var ihaPresetAssignment = ihaPreset.GetPresetAssignment(this);
                // Shade control types get a Blind_Stop assignment and BIQ gets BIQ_Scene, each
                // only when missing. An existing assignment keeps its command type. Any other
                // control type has its assignment deleted.
                switch (ControlType)
                {
                    case ControlType.StandardShade:
                    case ControlType.Tilt_Shade:
                    case ControlType.Cornice:
                        {
                            if (ihaPresetAssignment == null)
                            {
                                ihaPresetAssignment = ihaPreset.AddNewPresetAssignment(this, AssignmentCommandType.Blind_Stop);
                            }
                            break;
                        }
                    case ControlType.BIQ:
                        {
                            if (ihaPresetAssignment == null)
                            {
                                ihaPresetAssignment = ihaPreset.AddNewPresetAssignment(this, AssignmentCommandType.BIQ_Scene);
                            }
                            break;
                        }
                    default:
                        {
                            if (ihaPresetAssignment != null)
                            {
                                ihaPresetAssignment.Delete();
                            }
                            break;
                        }
                }

                // After the switch, a shade zone with switch legs whose shade type reports IHA as
                // unsupported loses the assignment, even one created just above.
                var shadeZone = this as ShadeZone;
                if (shadeZone != null && shadeZone.GetAssignedSwitchLegs().Any())
                {
                    //Need to handle any unsupported control for shade types
                    //Until product is ready to support IHA, define the shade types not supported here
                    ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)shadeZone.AssociatedShadeSwitchLeg.ShadeType);
                    if (shadeTypeInfo != null && !shadeTypeInfo.IsIHASupported)
                    {
                        if (ihaPresetAssignment != null)
                            ihaPresetAssignment.Delete();
                    }
                }
            }
        }


        /// <summary>
        /// Cross check the preset assignments associated with zone's associated preset assignment, with the ones in
        /// database and delete them if their control type (used as key) is not supported for the given zone type.
        /// </summary>
        private void DeleteSecurityModePresetAssignmentForUnsupportedControlType()
        {
            // Types without locking options, and emergency loads, lose their SecurityOn and flash
            // security-mode assignments. Otherwise they lose the remaining security-mode
            // assignments instead. Deletion is deferred until both cases have built the list.
            List<PresetAssignment> securityModePresetAssignments = new List<PresetAssignment>();

            //Clear 'secure' assignments (e.g. 'lock'. 'disable')
            if (!ControlType.DoesSupportLockingOptions() || this.LoadType == LoadType.Emergency)
            {
                securityModePresetAssignments.AddRange(
                    this.GetAllAssociatedPresetAssignments().Where(presetAssignment => presetAssignment.IsPresetAssignmentForSecurityMode()
                                                                                     && (presetAssignment.AssignmentCommandType == AssignmentCommandType.SecurityOn
                                                                                        || presetAssignment.AssignmentCommandType.IsFlashCommand())));
            }
            //Clear 'lock mode' assignments (e.g. 'hold')
            else
            {
                securityModePresetAssignments.AddRange
                (
                    this.GetAllAssociatedPresetAssignments().Where
                        ( presetAssignment => presetAssignment.IsPresetAssignmentForSecurityMode()
                                              && (presetAssignment.AssignmentCommandType != AssignmentCommandType.SecurityOn
                                              && !presetAssignment.AssignmentCommandType.IsFlashCommand())
                        )
                );

                // Only when nothing was collected, which means every security assignment is
                // SecurityOn or a flash command, are Switch and BinarySwitch zones normalised. For
                // example, a Switch zone with one SecurityOn and one flash assignment keeps
                // SecurityOn with reset parameters and has the flash one set to Off.
                if (securityModePresetAssignments.Count == 0)
                {
                    if (this.ControlType == ControlType.Switch || this.ControlType == ControlType.BinarySwitch )
                    {
                        foreach (var assignment in this.GetAllAssociatedPresetAssignments().Where(presetAssignment => presetAssignment.IsPresetAssignmentForSecurityMode()))
                        {
                            if (assignment.AssignmentCommandType == AssignmentCommandType.SecurityOn)
                            {
                                assignment.SetAssignmentCommandParameters(AssignmentCommandType.SecurityOn);
                            }
                            else if (this.ControlType == ControlType.Switch)
                            {
                                // Switch zones take Off, while BinarySwitch zones fall to the
                                // SceneOff branch below.
                                assignment.AssignmentCommandType = AssignmentCommandType.Off;
                            }
                            else
                            {
                                assignment.AssignmentCommandType = AssignmentCommandType.SceneOff;
                            }
                        }
                    }
                }

            }
            // Deletions run over the finished list rather than inside the queries, so the
            // associated-assignment sequences are not enumerated while items are being deleted.
            foreach (var securityModePresetAssignment in securityModePresetAssignments)
            {
                securityModePresetAssignment.Delete();
            }
        }

        /// <summary>
        /// Builds the set of processors this zone is sent to and registers it, with a master, in
        /// ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Holds ids in first-seen order without duplicates. The order matters because
            // GetMasterProcessorId picks index 0 by default. For example, zonable ids {3,5} and UI
            // ids {5,7} give [3,5,7], with master 3.
            Collection<uint> zoneProcessorToTransferToIds = new Collection<uint>();

            //Step 1: First go through the associated Zones and add the Loads and Switches
            List<IZonable> zonables = GetAssignedZonables().ToList();
            // Zonables are read before zone control UIs, so a zonable's processor always wins the
            // master position over a UI-only processor.
            foreach (IZonable iZonable in zonables)
            {
                foreach (uint prcToTransferToId in ((IDomainObject)iZonable).ProcessorsToTransferToIds)
                {
                    if (!zoneProcessorToTransferToIds.Contains(prcToTransferToId))
                    {
                        zoneProcessorToTransferToIds.Add(prcToTransferToId);
                    }
                }
            }

            //Next look at the associated ZoneControlUIs to see if they include any devices where the Zone should be transfered
            //Processors which are selective.  Add those processors.
            List<ZoneControlUI> assignedZoneControlUIs = GetAllAssignedZoneControlUIs().ToList();
            // UIs add only processors that the zonables did not already contribute.
            foreach (ZoneControlUI zcUI in assignedZoneControlUIs)
            {
                foreach (uint zcUIprcToTransferToId in zcUI.ProcessorsToTransferToIds)
                {
                    if (!zoneProcessorToTransferToIds.Contains(zcUIprcToTransferToId))
                    {
                        zoneProcessorToTransferToIds.Add(zcUIprcToTransferToId);
                    }
                }
            }

            if (zoneProcessorToTransferToIds.Count > 0)
            {
                ObjectToProcessorMap.Add(this, zoneProcessorToTransferToIds, GetMasterProcessorId(zoneProcessorToTransferToIds));
            }
            else
            {
                // With no processors the zone is still registered, by Id alone, without processor
                // ids or a master.
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// Using the zone configuration, determines how to decide which amongst the list of processors, will be selected as zone transfer's master processor ID.
        /// </summary>
        /// <param name="processorToTransferToIds"></param>
        /// <returns></returns>
        protected virtual uint GetMasterProcessorId(Collection<uint> processorToTransferToIds)
        {
            // Default picks the first collected id; overrides may choose differently. It is only
            // called with a non-empty collection, because the caller checks Count first.
            return processorToTransferToIds[0];
        }

        /// <summary>
        /// Override the GetAllAssociatedPresetAssignments mathod in assignableobjectbase to filter preset assignments.
        /// </summary>
        /// <returns></returns>
        public override List<PresetAssignment> GetAllAssociatedPresetAssignments()
        {
            // Keeps every assignment whose parent is not a Scene. Scene assignments stay only if
            // IsPresetProgrammedInAreaScene accepts them. The security-mode cleanup above works on
            // this filtered list.
            return base.GetAllAssociatedPresetAssignments().
                Where(presetAssignment => (presetAssignment.BelridorParent is Scene) == false || IsPresetProgrammedInAreaScene(presetAssignment)).ToList();
        }

        /// <summary>
        /// Implicitly called in several unit test, where the Preset Assigments will need to be returned unfiltered.
        /// In non-test code, GetAllPresetAssignments will be invoked.
        /// </summary>
        /// <returns></returns>
        public List<PresetAssignment> GetAllPresetAssignments()
        {
            // Returns the base list without the Scene filter applied by
            // GetAllAssociatedPresetAssignments.
            return base.GetAllAssociatedPresetAssignments();
        }

        /// <summary>
        /// Zone uses a special method to write properties so that templates, can read and copy properties from another zone
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written. Every other property is written only for zones not deleted, so
            // a deleted zone stores just its Id.
            writer.Write(DatabaseStrings.Ids.Id, this.Id);
            if (!this.IsDeleted)
            {
                // Template ids are refreshed from the parent before the template fields below are
                // written.
                SetTemplateIDBasedOnParent();

                writer.Write(DatabaseStrings.Ids.WhereUsedId, this.GetWhereUsedId());
                writer.Write(DatabaseStrings.Common.ObjectType, (ushort)this.ObjectType);

                // BelridorParent must be set here, since its Id and ObjectType are read directly.
                writer.Write(DatabaseStrings.Ids.ParentId, this.BelridorParent.Id);

                writer.Write(DatabaseStrings.Common.ParentType, (ushort)this.BelridorParent.ObjectType);
                ushort designRevision = 1;
                // Design revision is always stored as 1, whatever the zone's state.
                writer.Write(DatabaseStrings.Ids.DesignRevision, designRevision);
                writer.Write(DatabaseStrings.Ids.DatabaseRevision, this.DatabaseRevision);
                writer.Write(DatabaseStrings.Common.SortOrder, this.SortOrder);

                writer.Write(DatabaseStrings.Ids.TemplateID, this.TemplateID);
                writer.Write(DatabaseStrings.Ids.TemplateUsedID, this.TemplateUsedID);
                writer.Write(DatabaseStrings.Ids.TemplateReferenceID, this.TemplateReferenceID);
                writer.Write(DatabaseStrings.SpecialDatabaseDomainObject.TemplateInstanceNumber, this.TemplateInstanceNumber);

                // Both keys get the cached componentNumber last set by CalculateComponentNumber;
                // this method does not recalculate it.
                writer.Write(DatabaseStrings.Zone.ComponentNumber, componentNumber);
                writer.Write(DatabaseStrings.Zone.ComponentNumberInCommunicationsMaster, componentNumber);

                // Tests the cached device field rather than the CommunicationsMasterDevice getter,
                // so nothing is fetched here. Without a cached device, the id column is written as
                // null.
                if (this.communicationsMasterDevice != null)
                {
                    writer.Write(DatabaseStrings.Zone.CommunicationsMasterDeviceID, communicationsMasterDeviceId);
                }
                else
                {
                    writer.Write(DatabaseStrings.Zone.CommunicationsMasterDeviceID, (uint?)null);
                }

                writer.Write(DatabaseStrings.EntireIntegrationProtocol.IntegrationID, this.IntegrationId);
                writer.Write(DatabaseStrings.Ids.RaiseLowerConfiguration, (byte)this.RaiseLowerConfiguration);
                writer.Write(DatabaseStrings.Common.Name, this.Name);
                writer.Write(DatabaseStrings.Zone.ZoneNumber, this.ZoneNumber);

                writer.Write(DatabaseStrings.Zone.ControlType, (byte)this.ControlType);

                // The zone master is stored as the id of the zone master switch leg.
                writer.Write(DatabaseStrings.Zone.ZoneMasterId, GetIdOfZoneMasterSwitchLeg());

                writer.Write(DatabaseStrings.EntireIntegrationProtocol.BACNetId, this.BACNetId);

                // AddressOnLink is optional, and a missing value is written as a null byte.
                if (AddressOnLink != null)
                {
                    writer.Write(DatabaseStrings.SpecialDatabaseDomainObject.AddressOnLink, (byte)AddressOnLink);
                }
                else
                {
                    writer.Write(DatabaseStrings.SpecialDatabaseDomainObject.AddressOnLink, (byte?)null);
                }

                writer.Write(DatabaseStrings.ZoneType, (byte)GetZoneType());

                // ZoneColorInfo = 0 should be saved if there is no zone color assigned
                writer.Write(DatabaseStrings.ZoneDescription, zoneDescription);
                writer.Write(DatabaseStrings.Zone.ZoneColorInfo, this.ZoneColor == null ? 0 : this.ZoneColor.Id);
                writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
                writer.Write(DatabaseStrings.Zone.ZoneConfiguration, (byte)zoneConfiguration);
                writer.Write(DatabaseStrings.Zone.ZoneLayer, (byte)ZoneLayer);

                writer.Write(DatabaseStrings.GuidString, guid);
                writer.Write(DatabaseStrings.Common.Xid, Xid);

                //special zone properties
                WriteZoneSpecificProperties(writer);
                // Zones other than HVACZone write the HVAC and phantom-HVAC properties as nulls
                // through those classes' static helpers.
                if (!(this is HVACZone))
                {
                    HVACZone.WriteHVACNullProperties(writer);
                    PhantomHVACZone.WriteNullProperties(writer);
                }
            }
        }

        /// <summary>
        /// Hook called from WriteProperties after the common fields; the base version stores only a
        /// null shade-group id.
        /// </summary>
        protected virtual void WriteZoneSpecificProperties(IWriter writer)
        {
            writer.Write(DatabaseStrings.Zone.ShadeGroupAssignedToId, (uint?)null);
        }

        /// <summary>
        /// Gets the control type of a Zone.
        /// </summary>
        public ControlType AssignmentControlType
        {
            get
            {
                return this.ControlType;
            }
        }


        /// <summary>
        /// Gets the device where CommunicationsMasterDevice is to be transferred.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            // When MasterProcessorId is null the cached device is returned as is, which may be
            // null.
            get
            {
                // if it's different from the current value in the cache, fetch the new device
                // This will ensure the trasnfer to master device is always correct.
                // This is necessary because device can be deleted but it might be in the cache still.
                uint? masterId = MasterProcessorId;
                if (masterId != null)
                {
                    if (communicationsMasterDeviceId != masterId)
                    {
                        communicationsMasterDevice = Processor.FetchProcessor(masterId.Value);
                        communicationsMasterDeviceId = masterId.Value;
                    }
                }

                return communicationsMasterDevice;
            }
        }

        /// <summary>
        /// Get's the component number on the selected transfer to device.  
        /// </summary>
        /// <returns></returns>
        public ushort CalculateComponentNumber()
        {
            // Looks up this zone's number on the master processor in DeviceLookup. On a miss it
            // takes the processor's next number and records it, with the processor system id when
            // there is one. Later calls then get the same number back.
            ushort? componentNumber = null;
            // The cast expects the master device to be a Processor.
            Processor transferToDevice = (Processor)this.CommunicationsMasterDevice;
            if (transferToDevice != null)
            {
                componentNumber = DeviceLookup.GetComponentNumber(this.Id, transferToDevice.Id);
                if (componentNumber == null)
                {
                    componentNumber = DeviceLookup.GetNextComponentNumber(transferToDevice.Id);
                    if (transferToDevice.ProcessorSystemAssignedTo != null) //Happens in unit tests
                    {
                        DeviceLookup.Add(this.Id, this.ObjectType, transferToDevice.Id, componentNumber.Value, transferToDevice.ProcessorSystemAssignedTo.Id);
                    }
                    else
                    {
                        DeviceLookup.Add(this.Id, this.ObjectType, transferToDevice.Id, componentNumber.Value);
                    }
                }
            }

            if (componentNumber == null)
            {
                componentNumber = 0xFFF; // If no processors the zone isn't assign to return don't care for now compiler will remove it
            }

            // The result is cached in the field that WriteProperties saves under both
            // component-number keys.
            this.componentNumber = componentNumber.Value;
            return this.componentNumber;
        }

        /// <summary>
        /// Gets the component number on the selected transfer to device.
        /// </summary>
        /// <returns></returns>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            // Deleted zones report 0 without touching DeviceLookup or the cached component number.
            if (IsDeleted)
            {
                return 0;
            }

            return CalculateComponentNumber();
        }


        /// <summary>
        /// Fetches only touchscreen zone user interface for this zone.
        /// </summary>
        void FetchTouchscreenZoneUserInterfaceForThisZone()
        {
            // Rebuilds the touchscreen UI list with events suppressed. It records the zone's dirty
            // flag and marks the zone clean again if it was clean before, so loading does not
            // register as an edit.
            bool wasDirty = false;

            bool suppressEventOldValue = base.SuppressEvent;
            base.SuppressEvent = true;

            wasDirty = this.IsDirty;

            // A fresh list replaces any earlier one, so a refetch drops items that were not yet
            // saved.
            this.associatedTouchscreenZoneUserInterfaces = new AssociationList<TouchscreenZoneUserInterface, Zone>(this, "TouchscreenZoneUserInterfaces");

            // New zones have no stored rows, so they keep the empty list.
            if (!this.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TscrZoneUisAssignedToZone"))
                {
                    provider.Add("@InpZoneObjectId", this.Id);

                    IBelridorDataReader dr = provider.ExecuteReader();

                    while (dr.Read())
                    {
                        // Cached instances are reused. Each keeps a dirty flag only if it was
                        // dirty before LoadItem, and each is marked old because it came from the
                        // database.
                        TouchscreenZoneUserInterface newTouchscreenZoneUserInterface = TouchscreenZoneUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(dr);
                        bool assigedTouchscreenZoneUserInterfaceIsDirty = newTouchscreenZoneUserInterface.IsDirty;
                        this.associatedTouchscreenZoneUserInterfaces.LoadItem(newTouchscreenZoneUserInterface);
                        if (!assigedTouchscreenZoneUserInterfaceIsDirty)
                        {
                            newTouchscreenZoneUserInterface.MarkClean();
                        }
                        newTouchscreenZoneUserInterface.MarkOld();
                    }
                }
            }
            if (!wasDirty)
            {
                MarkClean();
            }

            // The previous SuppressEvent value is restored rather than cleared, so nested
            // suppression is kept.
            SuppressEvent = suppressEventOldValue;
        }

        void FetchHvacZoneAreaAssociationForThisZone()
        {
            // Follows the same load pattern as the touchscreen fetch, for HVAC zone-area
            // associations read by zone id.
            bool wasDirty = false;

            bool suppressEventOldValue = base.SuppressEvent;
            base.SuppressEvent = true;

            wasDirty = this.IsDirty;

            this.associatedHvacZoneAreaAssociation = new AssociationList<HvacZoneAreaAssociation, Zone>(this, "HvacZoneAreaAssociation");

            if (!this.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_HvacZoneAreaAssociations"))
                {
                    provider.Add("@ZoneId", this.Id);

                    IBelridorDataReader dr = provider.ExecuteReader();

                    while (dr.Read())
                    {
                        HvacZoneAreaAssociation newHvacZoneAreaAssociation = HvacZoneAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dr);
                        bool assignedHvacZoneAreaAssociationIsDirty = newHvacZoneAreaAssociation.IsDirty;
                        this.associatedHvacZoneAreaAssociation.LoadItem(newHvacZoneAreaAssociation);
                        if (!assignedHvacZoneAreaAssociationIsDirty)
                        {
                            newHvacZoneAreaAssociation.MarkClean();
                        }
                        newHvacZoneAreaAssociation.MarkOld();
                    }
                }
            }
            if (!wasDirty)
            {
                MarkClean();
            }

            SuppressEvent = suppressEventOldValue;
        }

        /// <summary>
        /// Loaded only on first access while the field is null; later reads return the same list
        /// without going back to the database.
        /// </summary>
        AssociationList<TouchscreenZoneUserInterface, Zone> AssociatedTouchscreenZoneUserInterfaces
        {
            get
            {
                if (associatedTouchscreenZoneUserInterfaces == null)
                {
                    FetchTouchscreenZoneUserInterfaceForThisZone();
                }
                return associatedTouchscreenZoneUserInterfaces;
            }
        }

        AssociationList<HvacZoneAreaAssociation, Zone> AssociatedHvacZoneAreaAssociation
        {
            get
            {
                if (associatedHvacZoneAreaAssociation == null)
                {
                    FetchHvacZoneAreaAssociationForThisZone();
                }
                return associatedHvacZoneAreaAssociation;
            }
        }

        /// <summary>
        /// Assignment goes through AssignItemCommand rather than the list directly.
        /// </summary>
        internal void AssignTouchscreenZoneUserInterface(TouchscreenZoneUserInterface touchscreenZoneUserInterface)
        {
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, touchscreenZoneUserInterface);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// Unassigns through a command, then deletes the touchscreen UI object itself as well.
        /// </summary>
        public void UnassignTouchscreenZoneUserInterface(TouchscreenZoneUserInterface touchscreenZoneUserInterface)
        {
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, touchscreenZoneUserInterface);
            unassignItemCommand.Execute();
            touchscreenZoneUserInterface.Delete();
        }


        public ReadOnlyCollection<TouchscreenZoneUserInterface> GetAssignedTouchscreenZoneUserInterface()
        {
            return AssociatedTouchscreenZoneUserInterfaces.GetContents();
        }

        public ReadOnlyCollection<HvacZoneAreaAssociation> GetAssignedHvacZoneAreaAssociations()
        {
            return AssociatedHvacZoneAreaAssociation.GetContents();
        }

        public BelridorObservableReadOnlyCollection<HvacZoneAreaAssociation> ObservableHvacZoneAreaAssociations
        {
            get
            {
                return AssociatedHvacZoneAreaAssociation.GetObservableContents();
            }
        }
 
        /// <summary>
        /// Each assigned switch leg updates its own load interface; the zone keeps no result.
        /// </summary>
        public void UpdateLoadInterface()
        {
            foreach (SwitchLeg switchLeg in GetAssignedSwitchLegs())
            {
                switchLeg.UpdateLoadInterface();
            }
        }

        /// <summary>
        /// Defaults to verifying wattage.
        /// </summary>
        Dictionary<SwitchLeg, ReadOnlyCollection<BallastInterfaceResult>> GetAllBallastInterfaceResults()
        {
            return GetAllBallastInterfaceResults(true);
        }

        Dictionary<SwitchLeg, ReadOnlyCollection<BallastInterfaceResult>> GetAllBallastInterfaceResults(bool verifyWattage)
        {
            // Keyed by assigned switch leg. Add throws if the same leg is returned twice, and a
            // leg with no results maps to an empty collection.
            Dictionary<SwitchLeg, ReadOnlyCollection<BallastInterfaceResult>> retval = new Dictionary<SwitchLeg, ReadOnlyCollection<BallastInterfaceResult>>();
            foreach (SwitchLeg switchLeg in this.GetAssignedSwitchLegs())
            {
                retval.Add(switchLeg, switchLeg.GetBallastInterfaceResults(verifyWattage));
            }

            return retval;
        }


        /// <summary>
        ///   <para>Gets the ballast interface results.</para>
        /// </summary>
        /// 
        /// <param name="existingZone">
        ///   <para>The existing zone.</para>
        /// </param>
        /// <param name="deviceEcoLink">
        ///   <para>The device eco link.</para>
        /// </param>
        /// 
        /// <returns>
        ///   <para>The ballast interface results.</para>
        /// </returns>
        /// 
        internal ReadOnlyCollection<BallastInterfaceResult> GetBallastInterfaceResults(Zone existingZone, Link deviceEcoLink, bool verifyWattage)
        {
            // Suggests one interface result per load interface model across all switch legs, then
            // drops any that the eco link cannot take.
            Dictionary<SwitchLeg, ReadOnlyCollection<BallastInterfaceResult>> allInterfaceResults = this.GetAllBallastInterfaceResults(verifyWattage);
            List<BallastInterfaceResult> bestInterfaceResults = new List<BallastInterfaceResult>();

            // True when no leg has an empty result list, so a single leg without candidates leaves
            // the suggestions empty. With no switch legs it is true but adds nothing.
            bool allSwitchLegsAreIntegrated = allInterfaceResults.Values.FirstOrDefault(switchLegResults => switchLegResults.Count == 0) == null;

            if (allSwitchLegsAreIntegrated)
            {
                foreach (ReadOnlyCollection<BallastInterfaceResult> switchLegResults in allInterfaceResults.Values)
                {
                    foreach (BallastInterfaceResult ballastInterfaceResult in switchLegResults)
                    {
                        // Each interface model is considered once: later results for a model
                        // already chosen are skipped, even when they come from other switch legs.
                        BallastInterfaceResult bestInterfaceResult = bestInterfaceResults.SingleOrDefault(result => result.LoadInterfaceModelInfo == ballastInterfaceResult.LoadInterfaceModelInfo);
                        if (bestInterfaceResult == null)
                        {
                            int candidateQuantity = 0;
                            // IsBallastInterfaceCandidateSolution decides eligibility and fills
                            // the quantity, which the new result carries in place of the original.
                            bool isCandidate = this.IsBallastInterfaceCandidateSolution(ballastInterfaceResult, ref candidateQuantity, verifyWattage);
                            if (isCandidate)
                            {
                                BallastInterfaceResult candidateBallastInterfaceSolutionItem = new BallastInterfaceResult(ballastInterfaceResult.LoadInterfaceModelInfo,
                                                                                                                          candidateQuantity,
                                                                                                                          ballastInterfaceResult.IsFixtureMount
                                                                                                                          );
                                //Prevent same item from being added twice.
                                if (bestInterfaceResults.Where(bir => bir.LoadInterfaceModelInfo == candidateBallastInterfaceSolutionItem.LoadInterfaceModelInfo).Count() == 0)
                                {
                                    bestInterfaceResults.Add(candidateBallastInterfaceSolutionItem);
                                }
                            }
                        }
                    }
                }
            }

            // Capacity comes from the link's maximum node count, and slots in use are counted with
            // existingZone passed through. Both go to CanBeAddedToEcoLink with the zone's
            // switch-leg count.
            var totalSlots = Convert.ToInt32(deviceEcoLink.GetMaximumNumberOfLinkNodes());
            var slotsInUse = this.GetActualEcoLinkSlotsInUse(deviceEcoLink, existingZone);
            var totalSwitchLegs = this.GetAssignedSwitchLegs().Count();

            // The rejects are collected into a list first, then removed, so bestInterfaceResults
            // is not changed while being filtered.
            var resultsToRemove = bestInterfaceResults.Where(x => !x.CanBeAddedToEcoLink(totalSlots, slotsInUse, totalSwitchLegs)).ToList();
            foreach (var resultToRemove in resultsToRemove)
            {
                bestInterfaceResults.Remove(resultToRemove);
            }

            return bestInterfaceResults != null ? bestInterfaceResults.AsReadOnly() : null;
        }
    }
}
