/*
 * Manages one preset assignment, which pairs an assignable object with a command type and its
 * parameters inside a preset. An instance is taken from the shared cache or built from a database
 * row. Building it resolves the assignable object from its stored object type, then wires events
 * and joins the object's association list. Static helpers find assignments through stored
 * procedures and re-attach their default handlers. When a fixture's fan speeds or operating modes
 * change, parameters the fixture no longer supports are reset. Deletion unlinks the assignment
 * from its object, clears the preset's curated template and, depending on product type, removes
 * time-clock associations and area tracking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Globalization;
using Microsoft.Extensions.Logging;
// The application ids this piece compares with CurrentApplicationId under another name.
using BelridorProductType = Belridor.Gulliver.Infrastructure.Configuration.GulliverApplicationId;

namespace Belridor.Gulliver.DomainObjects;

public partial class PresetAssignment : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
{
    /// <summary>
    /// Event Handler for Property Changes of fixture
    /// </summary>
    /// <param name="sender"> Fixture which property changed </param>
    /// <param name="e"> The Property Changed </param>
    private void AssignablePHVACZoneFixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only three property names are handled; any other change on the fixture is ignored.
        switch (e.PropertyName)
        {
            case "AvailableFanSpeeds":
                {
                    // Fan speed validation runs only when this assignment's command type is one of
                    // the two fan-speed command types; for every other command type the change is
                    // ignored.
                    if (AssignmentCommandType == AssignmentCommandType.SetFanSpeedLevel || AssignmentCommandType == AssignmentCommandType.ActivateBACnetObjectAndSetFanSpeedLevel)
                    {
                        UpdateFanSpeedParameter(sender);
                    }
                    break;
                }
            case "AvailableOperatingModes":
                {
                    // Operating mode validation is gated by the same two fan-speed command types
                    // as the fan speed case above.
                    if (AssignmentCommandType == AssignmentCommandType.SetFanSpeedLevel || AssignmentCommandType == AssignmentCommandType.ActivateBACnetObjectAndSetFanSpeedLevel)
                    {
                        UpdateOperatingModeParameter(sender);
                    }
                    break;
                }
            // Once the fixture is deleted, the handler unsubscribes itself so the deleted fixture
            // stops driving this assignment; the sender is cast to Fixture for this.
            case "IsDeleted":
                {
                    ((Fixture)sender).PropertyChanged -= new PropertyChangedEventHandler(AssignablePHVACZoneFixture_PropertyChanged);
                    break;
                }
        }
    }
    /// <summary>
    /// Works in two independent steps: first the stored operating mode, then the set-points. The
    /// second step runs even when the assignment has no operating mode parameter.
    /// </summary>
    private void UpdateOperatingModeParameter(object sender)
    {
        // PCLe-6243
        // we do not change the value that the object is assigned to, but we reset
        // the operating mode associated with this assignment
        // if the operating mode removal applies to an object in use of this association
        AssignmentCommandParameter operatingModeToValidate = GetAssignmentCommandParameter(AssignmentCommandParameterType.OperatingMode);
        // The sender is the fixture whose abilities changed; both flag tests below read its
        // current AvailableOperatingModes.
        Fixture fixtureAssignedToZone = sender as Fixture;
        if (operatingModeToValidate != null)
        {
            // The stored value is a device-level HvacOperatingMode number. It is mapped to the
            // zone-level OperatingModes flag so it can be tested against the fixture's flag set.
            OperatingModes ZoneOperatingMode = HvacEnumExtensionMethods.GetHvacZoneOperatingModeCorrespondingToDeviceOperatingMode((HvacOperatingMode)(operatingModeToValidate.ParameterValue));
            // check if the device is still supporting this operating mode and reset if it does not
            if ((fixtureAssignedToZone.AvailableOperatingModes & ZoneOperatingMode) != ZoneOperatingMode)
            {
                // The test passes only if every bit of the mapped mode is in the fixture's mask.
                // If the mask lacks a bit, the AND drops it, the result differs from the mode, and
                // the parameter becomes NotAssigned.
                SetAssignmentCommandParameter(AssignmentCommandParameterType.OperatingMode, (int)HvacOperatingMode.NotAssigned);
            }
        }
        // A fixture without the Occupied flag offers no usable zone operating mode, so the
        // set-points below are cleared whatever the first step decided.
        if ((fixtureAssignedToZone.AvailableOperatingModes & OperatingModes.Occupied) == 0)
        {
            // no operating modes for this zone are effectively supported on the selected fixture
            // we set all the set-points as unaffected.
            foreach (AssignmentCommandParameter setPointParameterToValidate in ObservableAssignmentCommandParameters.Where(p => p.ParameterType == AssignmentCommandParameterType.OccupiedHeatingSetPoint || p.ParameterType == AssignmentCommandParameterType.UnoccupiedHeatingSetPoint || p.ParameterType == AssignmentCommandParameterType.UnoccupiedCoolingSetPoint).ToList())
            {
                // The matching parameters are copied with ToList first, so the loop does not
                // enumerate the live collection while values are set. Only the three listed
                // set-point types are written as 0; other parameters keep their values.
                SetAssignmentCommandParameter(setPointParameterToValidate.ParameterType, 0);
            }
        }
    }

    /// <summary>
    /// Mirrors the operating mode check for fan speed. When the assignment has no fan speed
    /// parameter, nothing happens.
    /// </summary>
    private void UpdateFanSpeedParameter(object sender)
    {
        AssignmentCommandParameter fanSpeedToValidate = GetAssignmentCommandParameter(AssignmentCommandParameterType.FanSpeed);
        if (fanSpeedToValidate != null)
        {
            // The stored device-level HvacFanSpeed is mapped to the zone-level FanSpeeds flag so
            // it can be compared with the fixture's AvailableFanSpeeds mask.
            FanSpeeds ZoneFanSpeed = HvacEnumExtensionMethods.GetHvacZoneFanSpeedCorrespondingToDeviceFanSpeed((HvacFanSpeed)(fanSpeedToValidate.ParameterValue));
            Fixture fixtureAssignedToZone = sender as Fixture;
            // If any bit of the mapped speed is absent from the fixture's mask, the AND result
            // differs from the speed and the parameter is reset to NotAssigned.
            if ((fixtureAssignedToZone.AvailableFanSpeeds & ZoneFanSpeed) != ZoneFanSpeed)
            {
                SetAssignmentCommandParameter(AssignmentCommandParameterType.FanSpeed, (int)HvacFanSpeed.NotAssigned);
            }
        }
    }

    /// <summary>
    /// Empty override: this hook deletes no child objects for an assignment.
    /// </summary>
    protected override void DeleteDescendants()
    {
    }

    /// <summary> This member overrides <see cref="DomainObjectBase.DeleteInternal" />. </summary>
    protected override void DeleteInternal()
    {
        // bypass checks if we are deleting all
        if ((ParentList == null) || !((PresetAssignmentList)(ParentList)).IsDeletingAll)
        {
            // Time-clock verification cleanup is skipped during a bulk delete and runs otherwise,
            // including when there is no parent list. Any parent list is cast to
            // PresetAssignmentList.
            VerifyAndUnassignTimeClockVerificationSettings();
        }

        if (assignableObject != null)
        {
            // Removes this assignment from the assignable object's own association list, so the
            // object no longer holds a deleted assignment.
            assignableObject.RemovePresetAssignmentToAssociationList(this);
        }

        // bypass checks if we are deleting all since we don't want to unassign all the Preset's curated content
        if ((ParentList == null) || !((PresetAssignmentList)(ParentList)).IsDeletingAll)
        {
            // Deleting a single assignment clears the parent preset's curated template link; a
            // bulk delete leaves the link in place.
            Preset preset = BelridorParent as Preset;
            if (preset != null && preset.CuratedContentTemplateId != null)
            {
                preset.ClearCuratedContentTemplate();
            }
        }

        // The log call reads BelridorParent.Id and ObjectType, so the assignment must still have a
        // parent at this point.
        ProgrammingCorruptionsHelper.Log.LogDebug("Tracking programming changes \r\n Preset Assignment deleted \r\n Preset Assignment ID : {PresetAssignmentId}\r\nParentID : {ParentId}, Parent Type : {ParentType}, \r\n", this.Id, BelridorParent.Id, BelridorParent.ObjectType);

        // Base deletion runs before handler removal and the time-clock steps below, and those
        // steps still read BelridorParent and ancestors afterwards.
        base.DeleteInternal();
        
		// Detaches the handlers that AddHandlers attached during load.
		RemoveHandlers();
		// In the time clock application, the time clock's association for this object and command
		// group is deleted only when no other preset assignment in that time clock still uses the
		// same pair.
		if ((GulliverConfiguration.Instance.CurrentApplicationId == BelridorProductType.TimeClock))
        {
            Preset presetThatContainsPresetAssignmentForTimeClock = this.BelridorParent as Preset;
            if (presetThatContainsPresetAssignmentForTimeClock != null && presetThatContainsPresetAssignmentForTimeClock.IsTimeClockPreset)
            {
                // We need to Clean up the data as presetAssignment in use Deleted.
                // PCL-6451 Check for other presets in Time Clock using same presetAssignment, using same Assignment Command Group before deleting association.
                TimeClockEvent cldTimeclockEvent = ((TimeClockEvent)this.GetAncestorObject(ObjectType.TimeClockEvent));
                // The time clock is taken as the parent of the ancestor time clock event.
                TimeClock timeclockObjectForPresetAssignment = cldTimeclockEvent.BelridorParent as TimeClock;
                if (!timeclockObjectForPresetAssignment.ContainsPresetAssignment(this.assignableObject,this.AssignmentCommandGroup))
                {
                    // The match uses both the assignable object and the command group, so
                    // associations for the same object under another group survive.
                    TimeclockAssignableObjectAssociation association = timeclockObjectForPresetAssignment.ObservableChildTimeclockAssignableObjectAssociations.FirstOrDefault(association => association.AssignableObjectAssignedTo == this.AssignableObject && association.AssignmentCommandGroup == this.AssignmentCommandGroup);
                    if (association != null)
                    {
                        association.Delete();
                    }
                }
            }
        }
        // For product types that wrap area time clock events, the event also tracks area-based
        // objects. This object is therefore removed from that tracking, and its area event
        // subscriptions are dropped.
        if(GulliverConfiguration.Instance.ProductType.IsOfTypeIAreaTimeClockEventWrapper())
        {
			Preset presetThatContainsPresetAssignmentForTimeClock = this.BelridorParent as Preset;
            if (presetThatContainsPresetAssignmentForTimeClock != null && presetThatContainsPresetAssignmentForTimeClock.IsTimeClockPreset)
            {
				//PCL-9738
                //If we are deleting the preset assignment we have to update its refernece in AreaTimeClockEvent
                TimeClockEvent cldTimeclockEvent = ((TimeClockEvent)this.GetAncestorObject(ObjectType.TimeClockEvent));
                // Only area-based assignable objects are tracked on the event; other objects need
                // no removal.
                if(this.assignableObject is IAreaBasedAssignableObject)
                {
                    ((IAreaBasedProgrammingTracker)cldTimeclockEvent).RemoveAssignableObject((IAreaBasedAssignableObject)this.assignableObject);
                    this.UnRegisterAreaAssociatedAndAreaUnAssociatedEvents();
                }
            }
        }
    }

    /// <summary>
    /// Delegates using the assignment's current command type; the overload below accepts any
    /// command type.
    /// </summary>
    private void VerifyAndUnassignTimeClockVerificationSettings()
    {
        VerifyAndUnassignTimeClockVerificationSettings(this.AssignmentCommandType);
    }

    private void VerifyAndUnassignTimeClockVerificationSettings(AssignmentCommandType assignmentCommandType)
    {
        // PCL-5026 group settings were removed from last zone remaining associated with time clock
        if (this.AssignableObject is Area)
        {
            // Only an Area with a LightLevel command leads to the time clock check, and the time
            // clock decides what to unassign.
            if (assignmentCommandType == AssignmentCommandType.LightLevel)
            {
                TimeClock timeclock = this.GetAncestorObject(ObjectType.TimeClock) as TimeClock;
                // The null-conditional call makes this a no-op for assignments with no time clock
                // ancestor.
                timeclock?.VerifyAndUnassignTimeClockVerificationSettings(this);
            }
        }
    }

    /// <summary>
    /// Returns true only when all of these hold: an ancestor control station device is GrafikT, the
    /// assigned object is a Zone, the grandparent programming model uses RemoteZone LED logic, and
    /// one of the device's zone control UIs is assigned to that same zone. Any other case returns
    /// false.
    /// </summary>
    private bool IsTransferValidForGrafikTRemoteZoneAssignment()
    {
        bool isTransferValid = false;
        ControlStationDevice controlStationDevice = this.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
        if (controlStationDevice != null && controlStationDevice.IsGrafikT && this.AssignableObject is Zone)
        {
            // The grandparent is expected to be the programming model; any other grandparent type
            // leaves the result false.
            ProgrammingModel programmingModel = this.BelridorParent.BelridorParent as ProgrammingModel;
            if (programmingModel != null && programmingModel.LedLogic == LedLogicType.RemoteZone)
            {
                isTransferValid = controlStationDevice.ObservableZoneControlUIs.Any(zcui => zcui.AssignedZone == (Zone)this.AssignableObject);
            }
        }
        return isTransferValid;
    }

    /// <summary>
    /// Setting the property value for the given propertyName
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="propertyValue"></param>
    /// <returns></returns>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Business rules see the proposed value before any field is written.
        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

        object oldValue;

        switch (propertyName)
        {
            case "AssignableObject":
                // The assignable object is replaced without a change notification or dirty
                // marking, unlike the other two cases.
                oldValue = this.assignableObject;

                this.assignableObject = (IAssignableObject)(propertyValue);
                break;
            case "AssignmentCommandType":
                oldValue = this.AssignmentCommandType;

                this.assignmentCommandType = (AssignmentCommandType)propertyValue;

                // Parameters are updated and the change is announced only when the type actually
                // changes; setting the same type again does nothing more.
                if ((AssignmentCommandType)oldValue != this.assignmentCommandType)
                {
                    // SetAssignmentCommandParameters receives the previous type and runs before
                    // the change notification, so subscribers are notified after it completes.
                    SetAssignmentCommandParameters((AssignmentCommandType)oldValue);
                    RaisePropertyChangeAndMarkDirty("AssignmentCommandType");
                }
                break;
            case "SmartProgrammingDefaultGUID":
                oldValue = SmartProgrammingDefaultGUID;
                // Unlike the command type, the GUID is always marked dirty, even when the value is
                // unchanged.
                smartProgrammingDefaultGUID = (Guid)propertyValue;
                RaisePropertyChangeAndMarkDirty(propertyName);
                break;
            default:
                // Other property names go to the base class, and its return value becomes the old
                // value.
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        // Callers receive the property's previous value.
        return oldValue;
    }

    /// <summary>
    /// Each Create overload rejects a null assignable object and names the new assignment after the
    /// object's Name.
    /// </summary>
    internal static PresetAssignment Create(ProjectDomainObjectBase belridorParent, IAssignableObject assignableObject)
    {
        if (assignableObject == null)
            throw new BelridorInvalidArgumentException(I18NStringKey.BELRIDOR_INVALIDNULLARGUMENTEXCEPTION_ERROR_MESSAGE, new[] { typeof(PresetAssignment).ToString() });
        return new PresetAssignment(assignableObject.Name, belridorParent, assignableObject);
    }

    internal static PresetAssignment Create(ProjectDomainObjectBase belridorParent, IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
    {
        if (assignableObject == null)
            throw new BelridorInvalidArgumentException(I18NStringKey.BELRIDOR_INVALIDNULLARGUMENTEXCEPTION_ERROR_MESSAGE, new[] { typeof(PresetAssignment).ToString() });
        // NotAssigned is rejected when a command type is given explicitly; the other overloads
        // take no command type.
        if (assignmentCommandType == AssignmentCommandType.NotAssigned)    // PCL-5253
            throw new BelridorInvalidArgumentException(I18NStringKey.BELRIDOR_PRESETASSIGNMENT_CREATIONWITHOUTASSIGNMENTCOMMANDTYPE_ERROR);

        return new PresetAssignment(assignableObject.Name, belridorParent, assignableObject, assignmentCommandType);
    }

    internal static PresetAssignment Create(ProjectDomainObjectBase belridorParent, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
    {
        if (assignableObject == null)
            throw new BelridorInvalidArgumentException(I18NStringKey.BELRIDOR_INVALIDNULLARGUMENTEXCEPTION_ERROR_MESSAGE, new[] { typeof(PresetAssignment).ToString() });
        return new PresetAssignment(assignableObject.Name, belridorParent, assignableObject, assignmentCommandGroup);
    }

 
    /// <summary>
    /// The work is done by FetchInternal, which checks the delete manager and the cache before it
    /// uses the reader row.
    /// </summary>
    internal static PresetAssignment CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        return PresetAssignment.FetchInternal(GetPresetAssignmentIdFromReader(reader),reader);
    }

    public static uint GetPresetAssignmentIdFromReader(IBelridorDataReader reader)
    {
        // The column is read as a nullable value and unwrapped, so a null ID makes .Value throw.
        return reader.GetUInt32("PresetAssignmentID").Value;
    }

    private static PresetAssignment FetchInternal(uint id, IBelridorDataReader reader)
    {
        // An assignment that is pending deletion is returned as null instead of being reloaded, so
        // callers must handle null.
        if (DeleteManager.IsContained(ObjectType.PresetAssignment, id))
        {
            return null;
        }

        // A cached instance wins and the reader row is ignored. Otherwise a new instance loads
        // from the given reader, or queries the database by ID when no reader is given.
        PresetAssignment presetAssignment = Cache.GetCache().Get(ObjectType.PresetAssignment, id) as PresetAssignment;
        if (null == presetAssignment)
        {
            presetAssignment = new PresetAssignment();
            if (null == reader)
            {
                presetAssignment.DBFetch(id);
            }
            else
            {
                presetAssignment.InitializeFromDatabase(reader);
            }
        }

        return ValidateAndReturn(presetAssignment);
    }


    /// <summary>
    /// Public lookup by ID that never passes a reader, so each uncached assignment costs one
    /// sel_PresetAssignment query.
    /// </summary>
    public static PresetAssignment Fetch(uint id)
    {
        return PresetAssignment.FetchInternal(id, null);
    }

    internal static void LoadAllPresetAssignments(IAssignableObject assignableObject)
    {
        DomainObjectBase assignableDomainObject = assignableObject as DomainObjectBase;
        // Skipped for a new object, which has nothing stored, and once the cache reports all
        // preset assignments loaded. Each returned ID is fetched individually, and loading adds it
        // to the cache.
        if (!assignableDomainObject.IsNew && !Cache.GetCache().AreAllObjectsLoaded(ObjectType.PresetAssignment))
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PresetAssignmentsForObject"))
            {
                provider.Add("@InpAssignableObjectID", assignableDomainObject.Id);
                provider.Add("@InpAssignableObjectType", (ushort)assignableDomainObject.ObjectType);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    Fetch(reader.GetNotNullUInt32("PresetAssignmentID"));
                }
            }
        }
    }

    protected void DBFetch(uint id)
    {
        using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PresetAssignment"))
        {
            provider.Add("@InpPresetAssignmentID", id);
            IBelridorDataReader reader = provider.ExecuteReader();
            // If no row matches, the instance is not initialized.
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Events stay suppressed while the fields load from the row and are re-enabled just before
        // the object joins its assignable object's association list.
        this.SuppressEvent = true;
        this.id = PresetAssignment.GetPresetAssignmentIdFromReader(reader);
        uint assignableObjectID = reader.GetNotNullUInt32("WhereUsedId");
        templateID = reader.GetUInt32("TemplateID");
        templateUsedID = reader.GetUInt32("TemplateUsedID");
        templateReferenceID = reader.GetUInt32("TemplateReferenceID");
        templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
        // SetWhereUsed and SetParent receive raw IDs; the parent's type comes from the ParentType
        // column.
        SetWhereUsed(assignableObjectID);
        this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
        this.sortOrder = reader.GetNotNullInt32("SortOrder");
        this.needsTransfer = reader.GetBool("NeedsTransfer");
        ObjectType parentType = (ObjectType)reader.GetByte("ParentType");
        SetParent(parentType, reader.GetUInt32("ParentID"));
        // The parameter text is stored as read; this method does not parse it.
        this.assignmentCommandParameterData = reader.GetString("AssignmentCommandParameter");
        MarkOld();

        // The instance is cached before its assignable object is resolved. A nested fetch that
        // leads back to this ID therefore finds it in the cache instead of loading it again.
        Cache.GetCache().Add(this);

        // The stored object type chooses which class fetches the assignable object. Several zone,
        // leg and control station subtypes share one fetch method, and an unlisted type throws
        // NotImplementedException with a localized message.
        ObjectType assignableObjectType = (ObjectType)reader.GetUInt16("AssignableObjectType").Value;

        switch (assignableObjectType)
        {
            case ObjectType.Area:
                this.assignableObject = Area.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.Zone:
            case ObjectType.ShadeZone:
            case ObjectType.SoftSheerZone:
            case ObjectType.VenetianBlindZone:
            case ObjectType.HVACZone:
            case ObjectType.PhantomHVACZone:
            case ObjectType.DeviceZone:
            case ObjectType.ChromaZone:
            case ObjectType.MOTIONSENSORPRESENCEZONE:
            case ObjectType.MOTIONSENSORVACANCYZONE:
            case ObjectType.RETROFITSENSORWALLSTATIONZONE:
            case ObjectType.MOTIONSENSORPASSTHROUGHZONE:
            case ObjectType.Fixture:
            case ObjectType.OCCUPANCYGROUPZONE:
            case ObjectType.TIMECLOCKZONE:
            case ObjectType.BACNETZONE:
                this.assignableObject = Zone.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.SwitchLeg:
            case ObjectType.DIMMINGLEG:
            case ObjectType.EMERGENCYSWITCHLEG:
            case ObjectType.DALIEMERGENCYTESTGROUPCONTROLPONINTLEG:
                this.assignableObject = SwitchLeg.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.PartitionWall:
                this.assignableObject = PartitionWall.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.TimeClock:
                this.assignableObject = TimeClock.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.ShadeGroup:
                this.assignableObject = ShadeGroup.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.ControlStationDevice:
            case ObjectType.ACCESSORYDIMMERCONTROLSTATION:
            case ObjectType.ADVANCED_ACCESSORY_DIMMER_CONTROL_TRANSMITTER:
            case ObjectType.RETROFIT_CONTROL_STATION:
            case ObjectType.MAX_DMX_CONTROL_STATION:
                this.assignableObject = ControlStationDevice.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.OccupancyGroup:
                this.assignableObject = OccupancyGroup.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.EnclosureDevice:
                this.assignableObject = EnclosureDevice.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.LIGHTINGSEQUENCE:
            case ObjectType.Sequence:
                this.assignableObject = Sequence.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.HyperionInfo:
                this.assignableObject = HyperionInfo.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.DaliEmergencyTestGroup:
                this.assignableObject = DaliEmergencyTestGroup.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.DaylightingGroup:
                this.assignableObject = DaylightingGroup.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.Variable:
                this.assignableObject = Variable.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.ThirdPartyDevice:
                this.assignableObject = ThirdPartyDevice.FetchThirdPartyDevice(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.Door:
                this.assignableObject = Door.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.DeviceSensorAssociation:
                this.assignableObject = DeviceSensorAssociation.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.SmartLamp:
                this.assignableObject = SmartLamp.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.LinearSmartLamp:
                this.assignableObject = LinearSmartLamp.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.Emitter:
                this.assignableObject = Emitter.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.RentableSpace:
                this.assignableObject = RentableSpace.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            case ObjectType.NaturalLightOptimizer:
                // This case assigns through the AssignableObject property rather than the field.
                this.AssignableObject = NaturalLightOptimizer.Fetch(reader.GetUInt32("AssignableObjectID").Value);
                break;
            default:
                throw new NotImplementedException(stringManager.GetExceptionString(I18NStringKey.BELRIDOR_OBJECT_NOT_IMPLEMENTED, new string[] { assignableObjectType.ToString() }));
        }

        // Area event registration and handler wiring depend on the assignable object, so they
        // follow its resolution.
        RegisterAreaAssociatedAndAreaUnAssociatedEvents();

        AddHandlers();

        this.assignmentCommandType = (AssignmentCommandType)reader.GetByte("AssignmentCommandType");
        this.assignmentCommandGroup = (AssignmentCommandGroup)reader.GetByte("AssignmentCommandGroup");
        this.isdimmerLocalLoad = reader.GetBool("IsDimmerLocalLoad");
        this.smartProgrammingDefaultGUID = reader.GetNullableGuid("SmartProgrammingDefaultGUID",true).Value; //PCL-6638
        // The object is marked old a second time, after the remaining fields are set.
        MarkOld();
        this.xid = reader.GetString("Xid");
        // A row without an Xid gets one generated during load.
        if (this.xid == null)
        {
            this.generateXID(true);
        }
        SuppressEvent = false;
        // Joining the assignable object's association list happens last, after events are
        // re-enabled.
        this.AssignableObject.AddPresetAssignmentToAssociationList(this);
    }

    /// <summary>
    /// Returns true only for button 0 of a HybridKeypad whose first zone control UI is assigned to
    /// this assignment's object.
    /// </summary>
    internal bool IsHybridKeypadLocalLoad()
    {
        bool isHybridKeypadLocalLoad = false;
        // With no keypad button ancestor, the keypad stays null and the result stays false.
        KeypadButton keypadButton = (KeypadButton) this.GetAncestorObject(ObjectType.Button);
        ControlStationDevice hybridKeypad = null;
        if(keypadButton != null)
        {
            hybridKeypad = keypadButton.BelridorParent as ControlStationDevice;
        }
        if(hybridKeypad != null && hybridKeypad.DeviceClassType == DeviceClassType.HybridKeypad && keypadButton.ButtonNumber == 0 && 
            hybridKeypad.ChildZoneControlUIs.Count > 0 && this.AssignableObject == hybridKeypad.ObservableZoneControlUIs[0].AssignedZone)
        {
            isHybridKeypadLocalLoad = true;
        }
        return isHybridKeypadLocalLoad;
    }
    /// <summary>
    /// Hooks property change of parameters to various assignments
    /// </summary>
    /// <param name="domainObjectBase"></param>
    /// <param name="assignmentCommandType"></param>
    /// <param name="parameterType"></param>
    /// <param name="parameterValue"></param>
    internal static void HookPropertyChangeOfParameters(DomainObjectBase domainObjectBase, AssignmentCommandType assignmentCommandType, AssignmentCommandParameterType parameterType, int parameterValue)
    {
        // New objects have nothing stored, so no query runs. The query filters by command type,
        // parameter type and integer parameter value.
        if (domainObjectBase.IsNew == false)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoredProcedures.SEL_PRESET_ASSIGNMENTIDS))
            {
                provider.Add(StoredProcedureParameters.AssignmentCommandTypeStr, (byte)assignmentCommandType);
                provider.Add(StoredProcedureParameters.AssignmentCommandParameterTypeStr, (int)parameterType);
                provider.Add(StoredProcedureParameters.IntParameterValueStr, parameterValue);
                HookPropertyChangeOfParameters(provider);
            }
        }
    }

    /// <summary>
    /// Hooks property change of parameters of assignable object to various assignments
    /// </summary>
    /// <param name="assignableObject"></param>
    /// <param name="assignmentCommandType"></param>
    /// <param name="parameterType"></param>
    /// <param name="parameterValue"></param>
    internal static void HookPropertyChangeOfParametersOfAssignableObject(DomainObjectBase assignableObject, AssignmentCommandType assignmentCommandType, AssignmentCommandParameterType parameterType, int parameterValue)
    {
        // Same as the method above but also filters by the assignable object's ID; a null or new
        // object is skipped.
        if (assignableObject != null && assignableObject.IsNew == false)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoredProcedures.SEL_PRESET_ASSIGNMENTS))
            {
                provider.Add(StoredProcedureParameters.AssignableObjectIdStr, assignableObject.Id);
                provider.Add(StoredProcedureParameters.AssignmentCommandTypeStr, (byte)assignmentCommandType);
                provider.Add(StoredProcedureParameters.AssignmentCommandParameterTypeStr, (int)parameterType);
                provider.Add(StoredProcedureParameters.IntParameterValueStr, parameterValue);
                HookPropertyChangeOfParameters(provider);
            }
        }
    }

    /// <summary>
    /// Hooks property change of parameters to various assignments
    /// </summary>
    /// <param name="provider"></param>
    private static void HookPropertyChangeOfParameters(IDBProvider provider)
    {
        // Default handlers are set only after the reader is closed. Assignments pending deletion
        // come back null from Fetch and are skipped.
        var presetAssignments = new List<PresetAssignment>();
        using (IBelridorDataReader reader = provider.ExecuteReader())
        {
            while (reader.Read())
            {
                var presetAssignment = PresetAssignment.Fetch(reader.GetUInt32("PresetAssignmentID").Value);
                if (presetAssignment != null)
                {
                    presetAssignments.Add(presetAssignment);
                }
            }
        }

        foreach (var presetAssignment in presetAssignments)
        {
            presetAssignment.SetDefaultHandlers();
        }
    }

    /// <summary>
    /// Writes the value only when this assignment already has a parameter of the same type and
    /// otherwise does nothing, unlike the overload below, which throws.
    /// </summary>
    public void UpdateParameter(AssignmentCommandParameter parameterToSet)
    {
        foreach (AssignmentCommandParameter assignmentCommandParameter in ChildAssignmentCommandParameterList.GetReadOnlyAssignmentCommandParameters())
        {
            if (assignmentCommandParameter.ParameterType == parameterToSet.ParameterType)
            {
                this.SetAssignmentCommandParameter(parameterToSet.ParameterType, parameterToSet.ParameterValue);
                break;
            }
        }
    }

    /// <summary>
    /// A successful write also raises a change for UsingSmartProgrammingDefault and clears any
    /// curated template link on the parent preset.
    /// </summary>
    public void UpdateParameter(AssignmentCommandParameterType parameterTypeToSet, int parameterValueToSet)
    {
        if (this.GetAssignmentCommandParameter(parameterTypeToSet) != null)
        {
            this.SetAssignmentCommandParameter(parameterTypeToSet, parameterValueToSet);
            OnPropertyChanged(nameof(this.UsingSmartProgrammingDefault));
            Preset preset = this.BelridorParent as Preset;
            if (preset != null && preset.CuratedContentTemplateId != null)
            {
                preset.ClearCuratedContentTemplate();
            }
        }
        else
        {
            // A missing parameter type is reported using its invariant-culture name.
            throw new BelridorException(I18NStringKey.BELRIDOR_DESIGNER_PROGRAMMING_ASSIGNMENTCOMMANDPARAMETER_INVALID_ERROR, new string[] { BelridorEnum.GetValueString(parameterTypeToSet, CultureInfo.InvariantCulture) });
        }
    }
}
