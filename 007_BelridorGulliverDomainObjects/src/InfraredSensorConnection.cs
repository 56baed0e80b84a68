/*
 * Models one infrared sensor input on a device and the three presets it drives: one for lighting
 * and two for shade groups. Each preset sits in a container that is created on first use, and
 * three control-type fields decide whether that preset stays empty or is filled with default
 * assignments built from the area of the first assigned sensor. A control-type setter always
 * clears its preset's assignments and then rebuilds them, and SetPropertyInternal and the clone
 * copy both go through those setters; loading and InitializeInfraredSensorConnection set the
 * fields directly instead. Cloning reuses a matching connection on the target parent and records
 * preset pairs in the clipboard cache so CloneAssociations can finish the copy. Writing emits
 * preset IDs, processor IDs and control types as bytes.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Infrared Sensor Connection object that holds the information of the  IR sensors that are being assigned to devices
    /// </summary>
    public class InfraredSensorConnection : SensorConnection
    {
        /// <summary>
        /// Registers the business rules that check a ReconnectSensorCommand against this type. A
        /// static constructor runs once, before the first instance is created or any static member
        /// is used, so every rule is in place before the first call to Create.
        /// </summary>
        static InfraredSensorConnection()
        {
            IRSensorsOnDbiCanOnlyControlLightsOnSameLoop.Create();
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand), 
                typeof(InfraredSensorConnection), I18NStringKey.InformationCaption_BR20);
            CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand), 
                typeof(InfraredSensorConnection), I18NStringKey.InformationCaption_BR20);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand), typeof(InfraredSensorConnection),
                I18NStringKey.WarningCaption_ViewColorSettingButtonPXsomeColorsNotAuthenticom);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand),
                typeof(InfraredSensorConnection), I18NStringKey.Warning_AssignDefaultColorSetWarningCaption);
            MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand), 
                typeof(InfraredSensorConnection), I18NStringKey.InformationCaption_BR20);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand), 
                typeof(InfraredSensorConnection), I18NStringKey.Warning_ViewSettingWarningCaption);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(InfraredSensorConnection), 
                typeof(ReconnectSensorCommand), I18NStringKey.InformationCaption_BR20);
            MaxPicoIRWallControlsOnLink.Create(typeof(InfraredSensorConnection), 
                typeof(ReconnectSensorCommand), I18NStringKey.ErrorMsg_CreateRoom);
            PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand), typeof(InfraredSensorConnection),
                I18NStringKey.WarningColumnHeading_TCLConfigDlg);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand), typeof(InfraredSensorConnection),
                I18NStringKey.ErrorMsg_UpdatingLEDDriver);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(InfraredSensorConnection), 
                typeof(ReconnectSensorCommand), I18NStringKey.Processor_Inspector_TextBox_MaxPhotocell_ToolTip);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand), typeof(InfraredSensorConnection),
                I18NStringKey.InformationCaption_BR20);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(InfraredSensorConnection), 
                typeof(ReconnectSensorCommand), I18NStringKey.Failure_ProcessorNotUpdated_Content);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand),
                typeof(InfraredSensorConnection), I18NStringKey.InformationCaption_BR20);
        }
        /// <summary>
        /// Lighting control type determines the areas and zones the control will affect.
        /// Area type determines the area. Zone type determines the zones the ir sensor affects.
        /// </summary>
        private InfraredSensorConnectionLightingControlType lightingControlType = InfraredSensorConnectionLightingControlType.SameAreaAsSensor;
        /// <summary>
        /// Shade group one control type determines the areas and shade groups the control will affect.
        /// Area type detemines the area. Shade group type determines the shade group the ir sensor affects.
        /// </summary>
        private InfraredSensorConnectionShadeGroupControlType shadegroupOneControlType = InfraredSensorConnectionShadeGroupControlType.SunscreenShadeGroupsInSameAreaAsSensor;
        /// <summary>
        /// Shade group two control type determines the areas and shade groups the control will affect.
        /// Area type detemines the area. Shade group type determines the shade group the ir sensor affects.
        /// </summary>
        private InfraredSensorConnectionShadeGroupControlType shadegroupTwoControlType = InfraredSensorConnectionShadeGroupControlType.BlackoutShadeGroupsInSameAreaAsSensor;
        /// <summary>
        /// Backing fields for the three preset containers. Each stays null until its property below
        /// is first read, and that instance is then kept; nothing in this class sets them back to
        /// null, and Clear empties a container without replacing it.
        /// </summary>
        private PresetContainer lightingPresetContainer;
        private PresetContainer shadegroupOnePresetContainer;
        private PresetContainer shadegroupTwoPresetContainer;
        /// <summary>
        /// Cache for BallastLink. It is filled only on a successful lookup and is never reset in
        /// this class, so later link changes on the parent device are not seen once a link has been
        /// cached.
        /// </summary>
        private Link digitalBallastLink;

        /// <summary>
        /// Default constructor
        /// </summary>
        internal InfraredSensorConnection()
        {
            // Sets only the object type. No presets are created, and the control-type fields keep
            // their initial defaults.
            this.ObjectType = ObjectType.InfraredSensorConnection;
        }

        /// <summary>
        /// After the base constructor has received the parent device, this runs
        /// InitializeInfraredSensorConnection. That method looks up the ancestor control station or
        /// enclosure to decide whether presets must be created, so it needs the parent in place
        /// first.
        /// </summary>
        private InfraredSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent) :
            base(ObjectType.InfraredSensorConnection, name, sensorConnectionDetailInfo, belridorParent)

        {
            InitializeInfraredSensorConnection();
           
        }

        /// <summary>
        /// All three containers follow the same pattern. Each is created on first read with this
        /// object as owner, a display name, null, and a property-name string, and the same instance
        /// is returned on every later read.
        /// </summary>
        private PresetContainer LightingPresetContainer
        {
            get
            {
                if (lightingPresetContainer == null)
                {
                    lightingPresetContainer = new PresetContainer(this, "Lights", null, "LightingPreset");
                }
                return lightingPresetContainer;
            }
        }

        /// <summary>
        /// Lighting preset that gives the assigned zones or areas
        /// </summary>
        public Preset LightingPreset
        {
            get
            {
                // Reads through the container property, so asking for the preset also creates its
                // container if needed. Whether a preset is there depends on FetchPreset or
                // CreateNewLocalPreset having run.
                return LightingPresetContainer.Preset;
            }
        }

        private PresetContainer ShadeGroupOnePresetContainer
        {
            get
            {
                if (shadegroupOnePresetContainer == null)
                {
                    shadegroupOnePresetContainer = new PresetContainer(this, "Shade Group 1", null, "ShadeGroupOnePreset");
                }
                return shadegroupOnePresetContainer;
            }
        }

        /// <summary>
        /// ShadeGroupOne preset that gives the assigned areas and shade groups
        /// </summary>
        public Preset ShadeGroupOnePreset
        {
            get
            {
                return ShadeGroupOnePresetContainer.Preset;
            }
        }

        private PresetContainer ShadeGroupTwoPresetContainer
        {
            get
            {
                if (shadegroupTwoPresetContainer == null)
                {
                    shadegroupTwoPresetContainer = new PresetContainer(this, "Shade Group 2", null, "ShadeGroupTwoPreset");
                }
                return shadegroupTwoPresetContainer;
            }
        }

        /// <summary>
        /// ShadeGroupTwo preset that gives the assigned areas and shade groups
        /// </summary>
        public Preset ShadeGroupTwoPreset
        {
            get
            {
                return ShadeGroupTwoPresetContainer.Preset;
            }
        }

        /// <summary>
        /// Lighting control type that determines the areas/zones this IRSensor controls.
        /// </summary>
        public InfraredSensorConnectionLightingControlType LightingControlType
        {
            get
            {
                return lightingControlType;
            }
            set
            {
                // Assigning the current value does nothing, so choosing the same option again
                // never wipes assignments the user has edited.
                if (lightingControlType != value)
                {
                    // The preset is cleared before the switch, so every change drops the previous
                    // mode's assignments, including a change to SameAreaAsSensor. Only
                    // SpecificAreas and SpecificZones rebuild defaults; any other value leaves the
                    // lighting preset empty.
                    LightingPreset.RemoveAllPresetAssignments();
                    switch (value)
                    {
                        case InfraredSensorConnectionLightingControlType.SpecificAreas:
                            CreateContainerAreaPresetAssignment();
                            break;
                        case InfraredSensorConnectionLightingControlType.SpecificZones:
                            CreateContainerAreaZonesPresetAssignment();
                            break;
                        case InfraredSensorConnectionLightingControlType.Unknown:
                            // Unknown throws before the field is updated, but only after the
                            // assignments above have already been removed.
                            throw new BelridorException(I18NStringKey.Error_MultipleSessions);
                    }
                    // The field is updated only after the assignments are rebuilt, and the change
                    // event is raised last, so listeners see the new preset contents and the new
                    // value together.
                    this.lightingControlType = value;
                    this.RaisePropertyChangeAndMarkDirty("LightingControlType");
                }
            }
        }

        /// <summary>
        /// ShadeGroupOne control type that determines the areas/shadegroups this IRSensor controls.
        /// </summary>
        public InfraredSensorConnectionShadeGroupControlType ShadeGroupOneControlType
        {
            get
            {
                return this.shadegroupOneControlType;
            }
            set
            {
                if (this.shadegroupOneControlType != value)
                {
                    // The shade type is taken from the control type being replaced. Changing away
                    // from the sunscreen default gives Triathlon, changing away from the blackout
                    // default gives RollerShade, and changing from any other value gives Unknown.
                    // Example: SunscreenShadeGroupsInSameAreaAsSensor to SpecificShadeGroups
                    // builds Raise assignments for the area's Triathlon-type groups.
                    ShadeType shadeType = ShadeType.Unknown;
                    if (this.shadegroupOneControlType == InfraredSensorConnectionShadeGroupControlType.SunscreenShadeGroupsInSameAreaAsSensor)
                    {
                        shadeType = ShadeType.Triathlon;
                    }
                    else if (this.shadegroupOneControlType == InfraredSensorConnectionShadeGroupControlType.BlackoutShadeGroupsInSameAreaAsSensor)
                    {
                        shadeType = ShadeType.RollerShade;
                    }
                    // As with lighting, the preset is cleared before the new mode is applied, so
                    // only SpecificShadeGroups leaves any assignments behind.
                    ShadeGroupOnePreset.RemoveAllPresetAssignments();

                    switch (value)
                    {
                        case InfraredSensorConnectionShadeGroupControlType.SpecificShadeGroups:
                            // When shadeType is Unknown, this call adds nothing and the preset
                            // stays empty.
                            CreateContainerAreaShadeGroupPresetAssignment(this.ShadeGroupOnePreset, shadeType);
                            break;
                        case InfraredSensorConnectionShadeGroupControlType.Unknown:
                            throw new BelridorException(I18NStringKey.Error_MultipleSessions);
                    }
                    // The field is set and the event raised only after the preset has been
                    // rebuilt. Unknown never reaches this point.
                    this.shadegroupOneControlType = value;
                    this.RaisePropertyChangeAndMarkDirty("ShadeGroupOneControlType");
                }
            }
        }

        /// <summary>
        ///  ShadeGroupTwo control type that determines the areas/shadegroups this IRSensor controls.
        /// </summary>
        public InfraredSensorConnectionShadeGroupControlType ShadeGroupTwoControlType
        {
            get
            {
                return this.shadegroupTwoControlType;
            }
            set
            {
                if (this.shadegroupTwoControlType != value)
                {
                    // Follows the same rule as shade group one: the shade type comes from the
                    // value being replaced, not from the new value.
                    ShadeType shadeType = ShadeType.Unknown;
                    if (this.shadegroupTwoControlType == InfraredSensorConnectionShadeGroupControlType.SunscreenShadeGroupsInSameAreaAsSensor)
                    {
                        shadeType = ShadeType.Triathlon;
                    }
                    else if (this.shadegroupTwoControlType == InfraredSensorConnectionShadeGroupControlType.BlackoutShadeGroupsInSameAreaAsSensor)
                    {
                        shadeType = ShadeType.RollerShade;
                    }
                    ShadeGroupTwoPreset.RemoveAllPresetAssignments();

                    switch (value)
                    {
                        case InfraredSensorConnectionShadeGroupControlType.SpecificShadeGroups:
                            // Uses the same builder as shade group one, but targets the second
                            // preset.
                            CreateContainerAreaShadeGroupPresetAssignment(ShadeGroupTwoPreset, shadeType);
                            break;
                        case InfraredSensorConnectionShadeGroupControlType.Unknown:
                            throw new BelridorException(I18NStringKey.Error_MultipleSessions);
                    }
                    this.shadegroupTwoControlType = value;
                    this.RaisePropertyChangeAndMarkDirty("ShadeGroupTwoControlType");
                }
            }
        }

        /// <summary>
        /// Gets the parent link type between a fluorescent ballast and pso
        /// </summary>
        public Link BallastLink
        {
            get
            {
                // The cache is filled only when a link is found. With no RLL link assigned, every
                // read repeats the scan and returns null.
                if (this.digitalBallastLink == null)
                {
                    // Scans the parent device's link nodes in order and keeps the first RLL node
                    // that has a link assigned. The cast requires the parent to be a
                    // DomainDeviceBase.
                    foreach (LinkNode linkNode in ((DomainDeviceBase)this.BelridorParent).GetLinkNodes())
                    {
                        if ((linkNode.LinkAssignedTo != null) && (linkNode.LinkType == LinkType.RLLLink))
                        {
                            this.digitalBallastLink = linkNode.LinkAssignedTo;
                            break;
                        }
                    }
                }
                return this.digitalBallastLink;
            }
        }

        /// <summary>
        /// Creates infrared sensor connection with the specified name and sensor connection detail info.
        /// </summary>
        /// <param name="name">The name of the sensor connection.</param>
        /// <param name="sensorConnectionDetailInfo">The component info (hide, editable)
        /// and socket info of the created sensor connection.</param>
        /// <param name="belridorParent">The device the sensor connection is on</param>
        /// <returns>Created infrared sensor connection instance.</returns>
        internal static InfraredSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            return new InfraredSensorConnection(name, sensorConnectionDetailInfo, belridorParent);

        }

        /// <summary>
        /// Loads from a stored record. Each preset is fetched only when its ID column is non-null,
        /// so a null ID leaves that container without a fetched preset.
        /// </summary>
        protected override void SetSensorConnectionSpecificProperties(IBelridorDataReader reader)
        {
            if (reader.GetUInt32("LightingPresetID") != null)
            {
                this.LightingPresetContainer.FetchPreset(reader.GetUInt32("LightingPresetID").Value);
            }
            if (reader.GetUInt32("ShadeGroupOnePresetID") != null)
            {
                this.ShadeGroupOnePresetContainer.FetchPreset(reader.GetUInt32("ShadeGroupOnePresetID").Value);
            }
            if (reader.GetUInt32("ShadeGroupTwoPresetID") != null)
            {
                this.ShadeGroupTwoPresetContainer.FetchPreset(reader.GetUInt32("ShadeGroupTwoPresetID").Value);
            }
            // Control types are assigned to the fields rather than through the setters, so loading
            // never clears or rebuilds assignments and never marks the object dirty. The stored
            // byte is cast to the enum as it is, without any range check.
            this.lightingControlType = (InfraredSensorConnectionLightingControlType)reader.GetByte("LightingControlType");
            this.shadegroupOneControlType = (InfraredSensorConnectionShadeGroupControlType)reader.GetByte("ShadeGroupOneControlType");
            this.shadegroupTwoControlType = (InfraredSensorConnectionShadeGroupControlType)reader.GetByte("ShadeGroupTwoControlType");
        }

        /// <summary>
        /// Clears all three containers. Reading the properties creates any container that did not
        /// exist yet, so all three are always cleared.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.LightingPresetContainer.Clear();
            this.ShadeGroupOnePresetContainer.Clear();
            this.ShadeGroupTwoPresetContainer.Clear();
        }

        /// <summary>
        /// Copies through the public setters, so on the target each control type that differs
        /// clears and rebuilds that preset from the target's own first assigned sensor. Equal
        /// values leave the target's presets untouched. Each shade type is worked out from the
        /// target's previous value.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            InfraredSensorConnection clone = (InfraredSensorConnection)target;
            clone.LightingControlType = this.LightingControlType;
            clone.ShadeGroupOneControlType = this.ShadeGroupOneControlType;
            clone.ShadeGroupTwoControlType = this.ShadeGroupTwoControlType;
        }

        /// <summary>
        /// A clone matches only if the base comparison passes and all three control types are
        /// equal. The contents of the presets are not compared here.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            if (base.IsCloneOfInternal(cloneDomainObject) == false) return false;

            InfraredSensorConnection irSensorConnection =
                (InfraredSensorConnection)cloneDomainObject;

            if ((irSensorConnection.LightingControlType != this.LightingControlType) ||
                (irSensorConnection.ShadeGroupOneControlType != this.ShadeGroupOneControlType) ||
                (irSensorConnection.ShadeGroupTwoControlType != this.ShadeGroupTwoControlType))
            {
                return false;
            }
            return true;
        }

        ///<inheritdoc />
        public override void AssignSensor(SensorBase targetSensor)
        {
            // Only defers to the base. This class rebuilds no preset assignments when a sensor is
            // assigned or removed, so existing defaults keep pointing at the earlier sensor's
            // area.
            base.AssignSensor(targetSensor);
        }

        ///<inheritdoc />
        public override void UnassignSensor(SensorBase targetSensor)
        {
            base.UnassignSensor(targetSensor);
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property name, including names handled by the base,
            // and receives the proposed value before anything is changed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            // Holds the value from before the change, which is the method's result. For the three
            // control-type names it is read here; for other names it is whatever the base returns.
            object orginalPropertyValue;
            switch (propertyName)
            {
                case "LightingControlType":
                    orginalPropertyValue = this.LightingControlType;
                    // Going through the setter means a changed value clears and rebuilds the
                    // lighting preset, while an equal value changes nothing.
                    this.LightingControlType = (InfraredSensorConnectionLightingControlType)propertyValue;
                    break;
                case "ShadeGroupOneControlType":
                    orginalPropertyValue = this.ShadeGroupOneControlType;
                    this.ShadeGroupOneControlType = (InfraredSensorConnectionShadeGroupControlType)propertyValue;
                    break;
                case "ShadeGroupTwoControlType":
                    orginalPropertyValue = this.ShadeGroupTwoControlType;
                    this.ShadeGroupTwoControlType = (InfraredSensorConnectionShadeGroupControlType)propertyValue;
                    break;
                default:
                    orginalPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return orginalPropertyValue;
        }

        /// <summary>
        /// To reset the preset and preset assignment information stored for the object.
        /// </summary>
        internal void InitializeInfraredSensorConnection()
        {
            // Presets are recreated only for certain parents: a control station of type
            // IRSensorConnectivityPicoControl, or an enclosure whose type is a DALI type, an ESN
            // adaptive type, or one of the types listed below. For any other parent, the
            // containers are left as they are.
            bool needToCreateNewPresets = false;
            
            ControlStationDevice parentControlStationDevice = (ControlStationDevice)GetAncestorObject(ObjectType.ControlStationDevice);
            //This is to check the condition for the device connecting IR sensor to. Device is IR Bluetooth
            if (parentControlStationDevice != null)
            {
                if (parentControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.IRSensorConnectivityPicoControl)
                    needToCreateNewPresets = true;

            }
            // The enclosure check runs only when the control-station check has not already
            // decided. Either ancestor lookup can return null, and then that check is skipped.
            if (!needToCreateNewPresets)
            {
                EnclosureDevice parentEnclosureDevice = (EnclosureDevice)GetAncestorObject(ObjectType.EnclosureDevice);
                if (parentEnclosureDevice != null)
                {
                    EnclosureDeviceType parentEnclosureDeviceType = parentEnclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                    if ((parentEnclosureDeviceType.IsDALIDevice())
                        || parentEnclosureDeviceType == EnclosureDeviceType.DSCRSC
                        || parentEnclosureDeviceType.IsESNAdaptive()
                        || parentEnclosureDeviceType == EnclosureDeviceType.ADJ_5AMP_DIV
                        || parentEnclosureDeviceType == EnclosureDeviceType.SSGRP_SUN
                        || parentEnclosureDeviceType == EnclosureDeviceType.SSGRP_BO
                        || parentEnclosureDeviceType == EnclosureDeviceType.SSGRP_SH
                        || parentEnclosureDeviceType == EnclosureDeviceType.SSGRP_SHAPE
                        || parentEnclosureDeviceType == EnclosureDeviceType.ADJ_0_10V
                        || parentEnclosureDeviceType == EnclosureDeviceType.ADJ_DALI
                        || parentEnclosureDeviceType == EnclosureDeviceType.QI_MAIN
                        || parentEnclosureDeviceType == EnclosureDeviceType.ADJ_RELAY
                        || parentEnclosureDeviceType == EnclosureDeviceType.QSEGPS)
                    {
                        needToCreateNewPresets = true;
                    }
                }
            }

            // Clearing before CreateNewLocalPreset leaves each container with a fresh, empty
            // preset and drops any earlier assignments.
            if (needToCreateNewPresets)
            {
                this.LightingPresetContainer.Clear();
                this.ShadeGroupOnePresetContainer.Clear();
                this.ShadeGroupTwoPresetContainer.Clear();

                this.LightingPresetContainer.CreateNewLocalPreset();
                this.ShadeGroupOnePresetContainer.CreateNewLocalPreset();
                this.ShadeGroupTwoPresetContainer.CreateNewLocalPreset();

                // Marks the object dirty once, after all three new presets exist.
                this.MarkDirty(false);
            }
            // Control types are reset on every call, even when no presets were recreated. They are
            // set on the fields, so no assignments are cleared and no change events are raised.
            this.lightingControlType = InfraredSensorConnectionLightingControlType.SameAreaAsSensor;
            this.shadegroupOneControlType = InfraredSensorConnectionShadeGroupControlType.SunscreenShadeGroupsInSameAreaAsSensor;
            this.shadegroupTwoControlType = InfraredSensorConnectionShadeGroupControlType.BlackoutShadeGroupsInSameAreaAsSensor;
        }

        /// <summary>
        /// To add preset assignment to a preset.
        /// </summary>
        /// <param name="preset">Preset to add the new preset assignment.</param>
        /// <param name="assignableObject">Assignable object used in the preset assignment.</param>
        /// <param name="assignmentCommandGroup">Command group for the preset assignment.</param>
        public Preset AddDefaultPresetAssignment(Preset preset, IAssignableObject assignableObject, AssignmentCommandGroup assignmentCommandGroup)
        {
            // If the preset already has an assignment for the object under the given command
            // group, it is reused; otherwise a new unaffected one is added. Either way, the switch
            // below overwrites its command type for the handled control types.
            PresetAssignment presetAssignment = null;
            if (preset.ContainsAssignableObject(assignableObject))
            {
                presetAssignment = preset.GetPresetAssignment(assignableObject, assignmentCommandGroup);
            }
            else
            {
                presetAssignment = preset.AddNewUnaffectedPresetAssignment(assignableObject, assignmentCommandGroup);
            }
            switch (assignableObject.ControlType)
            {
                // Zones with switching get Raise with 2 steps, the same default used for areas and
                // shade groups elsewhere in this class.
                case ControlType.DimmedLightingZoneWithSwitching:
                case ControlType.NonDimmedLightingZoneWithSwitching:
                    presetAssignment.SetProperty("AssignmentCommandType", AssignmentCommandType.Raise);
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.Steps, 2);
                    break;

                // Dimmed zones get SetTo with a target level of 50.
                case ControlType.DimmedLightingZone:
                    presetAssignment.SetProperty("AssignmentCommandType", AssignmentCommandType.SetTo);
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.TargetLevel, 50);
                    break;

                // Non-dimmed zones get On with an OnLevel of 50.
                // CreateContainerAreaZonesPresetAssignment uses 100 for this same control type.
                case ControlType.NonDimmedLightingZone:
                    presetAssignment.SetProperty("AssignmentCommandType", AssignmentCommandType.On);
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.OnLevel, 50);
                    break;
                // SetTo is always applied, but the target level is set only when the object is a
                // Zone. It is the midpoint of the zone's two limits; for example, 20 and 80 give
                // (20 + 80) / 2 = 50.
                case ControlType.QSWirelessShadeZone:
                    presetAssignment.SetProperty("AssignmentCommandType", AssignmentCommandType.SetTo);
                    Zone datasetZone = assignableObject as Zone;
                    if (datasetZone != null)
                    {
                        presetAssignment.UpdateParameter(AssignmentCommandParameterType.TargetLevel, (datasetZone.MaxValueOfLowEnd() + datasetZone.MinValueOfHighEnd()) / 2);
                    }
                    break;

                default:
                    // A control type that is not handled above and is not a chroma type keeps its
                    // assignment exactly as it was created or found.
                    if (assignableObject.ControlType.IsChromaZoneControlType())
                    {
                        presetAssignment.SetProperty("AssignmentCommandType", AssignmentCommandType.SetToDegrees);
                        presetAssignment.UpdateParameter(AssignmentCommandParameterType.TargetLevel, 50);
                        // The query is deferred. The ToList call below takes a snapshot of the
                        // parameter types before the loop updates parameters on the same
                        // assignment.
                        var parameters = from parameter in presetAssignment.GetChildAssignmentCommandParameters() select parameter.ParameterType;

                        // Every parameter type other than TargetLevel, Down, Up and AdvanceUp is
                        // set to int.MinValue. The inner parentheses group the first three,
                        // AdvanceUp is ORed after them, and the negation covers all four.
                        foreach (var parameter in parameters.ToList().Where(parameter =>
                        {
                            return !(((parameter == AssignmentCommandParameterType.TargetLevel)
                                || (parameter == AssignmentCommandParameterType.Down)
                                || (parameter == AssignmentCommandParameterType.Up))
                                || (parameter == AssignmentCommandParameterType.AdvanceUp)
                                );

                        }))
                        {
                            presetAssignment.UpdateParameter(parameter, int.MinValue);
                        }
                    }
                    break;
            }

            // Returns the same preset instance that was passed in; the new or updated assignment
            // is reached through that preset.
            return preset;
        }

        /// <summary>
        /// To create a new preset assignment on area container for when an IR sensor is assigned to QZE or DBI.
        /// </summary>
        private void CreateContainerAreaPresetAssignment()
        {
            // Adds one area-level assignment, Raise with 2 steps, on the first assigned sensor's
            // area. With no sensor assigned nothing is added, and the preset stays empty after the
            // setter's clear.
            Area area = GetContainerAreaForAssignedIRSensor();
            if (area != null)
            {
                PresetAssignment presetAssignment = LightingPreset.AddNewPresetAssignment(area, AssignmentCommandType.Raise);
                presetAssignment.UpdateParameter(AssignmentCommandParameterType.Steps, 2);
            }
        }

        /// <summary>
        /// To create a new preset assignment on zones in loop as Hdwr and S2 CCO so as not to advance intensitys.
        /// </summary>
        internal void CreateContainerAreaZonesPresetAssignment()
        {
            // Builds per-zone defaults in the first assigned sensor's area: dimmed zones get SetTo
            // 50, and non-dimmed zones get On with an OnLevel of 100. Zones of any other control
            // type get no assignment.
            Area area = GetContainerAreaForAssignedIRSensor();

            if (area != null)
            {
                // This list is used only in the non-DBI branch; the DBI branch takes its zones
                // from the RLL loop instead.
                var zones = area.GetZonesOfControlType(new ControlType[] { ControlType.DimmedLightingZone, ControlType.NonDimmedLightingZone });

                // When the connection sits on a ballast over DBI, only zones that are both on the
                // same RLL loop as the parent device and inside the sensor's area are assigned.
                if (!DomainDeviceBase.IsIRSensorConnectedToBallastOnDBI(this))
                {
                    foreach (Zone zone in zones)
                    {
                        PresetAssignment presetAssignment = null;
                        switch (zone.ControlType)
                        {
                            case ControlType.DimmedLightingZone:
                                presetAssignment = LightingPreset.AddNewPresetAssignment(zone, AssignmentCommandType.SetTo);
                                presetAssignment.UpdateParameter(AssignmentCommandParameterType.TargetLevel, 50);
                                break;
                            case ControlType.NonDimmedLightingZone:
                                presetAssignment = LightingPreset.AddNewPresetAssignment(zone, AssignmentCommandType.On);
                                presetAssignment.UpdateParameter(AssignmentCommandParameterType.OnLevel, 100);
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // If the sensor's area has no switch leg on the loop, no zones are added at
                    // all. Example: legs on the loop are in areas A and B and the sensor is in
                    // area C, so the preset stays empty.
                    if (GetAreasInSameLoopAsAssignedSensor().Contains(area))
                    {
                        foreach (IAssignableObject assignableObject in GetContainerAreaZonesInSameLoopAsAssignedSensor())
                        {
                            // The list holds the AssociatedZone values of the loop's switch legs,
                            // and they are cast here to Zone.
                            Zone zone = (Zone)assignableObject;
                            PresetAssignment presetAssignment = null;
                            switch (zone.ControlType)
                            {
                                case ControlType.DimmedLightingZone:
                                    presetAssignment = LightingPreset.AddNewPresetAssignment(zone, AssignmentCommandType.SetTo);
                                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.TargetLevel, 50);
                                    break;
                                case ControlType.NonDimmedLightingZone:
                                    presetAssignment = LightingPreset.AddNewPresetAssignment(zone, AssignmentCommandType.On);
                                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.OnLevel, 100);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To create a new preset assignment on area container for when an IR sensor is assigned to Shadegroup.
        /// </summary>
        /// <param name="preset">ShadeGroup preset to create preset assignment on.</param>
        /// <param name="shadeType">ShadeType to create preset assignment with.</param>
        /// <UnitTest>TC01_CreateContainerAreaShadeGroupPresetAssignmentTest_Success,
        /// TC02_CreateContainerAreaShadeGroupPresetAssignmentSensor_Success</UnitTest>
        private void CreateContainerAreaShadeGroupPresetAssignment(Preset preset, ShadeType shadeType)
        {
            // Unknown adds nothing. Each shade group in the sensor's area whose hardware shade
            // type, worked out from its shade type and fabric, equals the requested type gets
            // Raise with 2 steps.
            if (shadeType != ShadeType.Unknown)
            {
                Area area = GetContainerAreaForAssignedIRSensor();

                if (area != null)
                {
                    // Every shade group in the area is checked, whatever its current preset
                    // membership.
                    ReadOnlyCollection<ShadeGroup> shadeGroups = area.GetShadeGroups();
                    foreach (ShadeGroup shadeGroup in shadeGroups)
                    {
                        if (shadeType == shadeGroup.ShadeType.HardwareShadeType(shadeGroup.Fabric))
                        {
                            PresetAssignment presetAssignment = preset.AddNewPresetAssignment(shadeGroup, AssignmentCommandType.Raise);
                            presetAssignment.UpdateParameter(AssignmentCommandParameterType.Steps, 2);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the container area for the assigned IR sensor.
        /// </summary>
        /// <returns>Container area for the assigned IR sensor.</returns>
        /// <UnitTest>TC01_GetContainerAreaForSensor_Success,
        /// TC02_GetContainerAreaForSensor_NoSensorAssigned_Success</UnitTest>
        private Area GetContainerAreaForAssignedIRSensor()
        {
            // Only the first assigned sensor counts, so further sensors in other areas are
            // ignored. The result is null when no sensor is assigned, when the first entry is
            // null, or when that sensor has no Area ancestor.
            ReadOnlyCollection<Sensor> irSensors = GetAssignedSensors();
            Area container = null;
            if (irSensors.Count != 0)
            {
                Sensor firstIrSensor = irSensors[0];
                if (firstIrSensor != null)
                {
                    container = (Area)firstIrSensor.GetAncestorObject(ObjectType.Area);
                }
            }
            return container;
        }

        /// <summary>
        /// Returns an array list of switch legs in the same loop as the currently assigned IR sensor.
        /// </summary>
        /// <returns> an array list of switch legs in the same loop as the currently assigned IR sensor.</returns>
        /// <UnitTest>TC01_GetSwitchLegsInSameLoopAsAssignedSensor_Success,
        /// TC02_GetSwitchLegsInSameLoopAsAssignedSensor_NoSensorAssigned_Success</UnitTest>
        private ArrayList GetSwitchLegsInSameLoopAsAssignedSensor()
        {
            ArrayList switchLegList = new ArrayList();
            // With no parent device this returns null rather than an empty list. Otherwise it
            // returns a list that may be empty.
            if (this.BelridorParent == null)
            {
                return null;
            }

            //To get switch leg controllers of all switch legs assigned to the sensor connection
            foreach (LinkNode linkNodeOnPsoOfSensorConnection in ((DomainDeviceBase)this.BelridorParent).GetLinkNodes())
            {
                // For each parent link node with an assigned RLL link, every node on that link is
                // visited, and the assigned switch leg of each switch-leg controller on that
                // node's device is collected. Controllers with no leg are skipped.
                if ((linkNodeOnPsoOfSensorConnection.LinkAssignedTo != null) && (linkNodeOnPsoOfSensorConnection.LinkType == LinkType.RLLLink))
                {
                    foreach (LinkNode linkNodeOnDevice in linkNodeOnPsoOfSensorConnection.LinkAssignedTo.GetAssignedLinkNodes())
                    {
                        ReadOnlyCollection<SwitchLegController> switchLegControllers = ((DomainDeviceBase)linkNodeOnDevice.BelridorParent).GetSwitchLegControllers();
                        foreach (SwitchLegController switchLegController in switchLegControllers)
                        {
                            if(switchLegController.AssignedSwitchLeg != null)
                            {
                                switchLegList.Add(switchLegController.AssignedSwitchLeg);
                            }
                            
                        }
                    }
                }
            }
            
            return switchLegList;
        }

        /// <summary>
        /// Gets the same loop areas as the currently assigned IR sensor.
        /// </summary>
        /// <returns>Areas in same loop as the currently assigned IR sensor.</returns>
        /// <UnitTest>TC01_GetAreasInSameLoopAsAssignedSensor_Success,
        /// TC02_GetAreasInSameLoopAsAssignedSensor_NoSensorAssigned_Success</UnitTest>
        internal AssignableObjectList GetAreasInSameLoopAsAssignedSensor()
        {
            // Maps each switch leg to its Area ancestor and keeps each area once, in the order
            // first seen.
            ArrayList switchLegList = GetSwitchLegsInSameLoopAsAssignedSensor();
            AssignableObjectList returnAreaList = new AssignableObjectList();

            for (int index = 0; index < switchLegList.Count; index++)
            {
                Area tempArea = (Area)((SwitchLeg)switchLegList[index]).GetAncestorObject(ObjectType.Area);
                // This check removes duplicates when several legs share an area. Example: legs in
                // A, A and B give the list [A, B].
                if (!returnAreaList.Contains(tempArea))
                {
                    returnAreaList.Add(tempArea);
                }
            }
            return returnAreaList;
        }

        /// <summary>
        /// Gets the Zones in loop as the Area of selected IR sensor to exclude the zones in different areas
        /// TR - 26583
        /// </summary>
        internal AssignableObjectList GetContainerAreaZonesInSameLoopAsAssignedSensor()
        {
            // Keeps only the loop zones whose direct parent is the first assigned sensor's area,
            // so zones on the same loop but in other areas are left out.
            Area area = GetContainerAreaForAssignedIRSensor();
            AssignableObjectList zoneList = new AssignableObjectList();
            foreach (Zone zone in GetZonesInSameLoopAsAssignedSensor())
            {
                if ((Area)zone.BelridorParent == (Area)area)
                {
                    zoneList.Add(zone);
                }
            }
        return zoneList;
        }

        /// <summary>
        /// Gets the same loop zones as the currently assigned IR sensor.
        /// </summary>
        /// <returns>Zones in same loop as the currently assigned IR sensor.</returns>
        /// <UnitTest>TC01_GetZonesInSameLoopAsAssignedSensor_Success,
        /// TC02_GetZonesInSameLoopAsAssignedSensor_NoSensorAssigned_Success</UnitTest>
        internal AssignableObjectList GetZonesInSameLoopAsAssignedSensor()
        {
            // Collects each leg's AssociatedZone and skips legs that have none. Duplicates are not
            // removed, so two legs tied to one zone add it twice.
            ArrayList switchLegList = GetSwitchLegsInSameLoopAsAssignedSensor();
            AssignableObjectList returnZoneList = new AssignableObjectList();

            for (int index = 0; index < switchLegList.Count; index++)
            {
                if (((SwitchLeg)switchLegList[index]).AssociatedZone != null)
                {
                    returnZoneList.Add(((SwitchLeg)switchLegList[index]).AssociatedZone);
                }
            }
            return returnZoneList;
        }

        /// <summary>
        /// Clones the associated presets included to/referenced from this domain object
        /// </summary>
        ///<UnitTest>TC01_CloneAssociations_Success</UnitTest>
        internal override void CloneAssociations()
        {
            // Acts only when the clipboard cache already has an entry for this object. Otherwise
            // neither the base nor the three presets are processed.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                base.CloneAssociations();

                // The presets are handled after the base. Their cache entries, mapping each to the
                // clone's preset, were added by AddMappingForClonedChilds.
                if (this.LightingPreset != null) this.LightingPreset.CloneAssociations();
                if (this.ShadeGroupOnePreset != null) this.ShadeGroupOnePreset.CloneAssociations();
                if (this.ShadeGroupTwoPreset != null) this.ShadeGroupTwoPreset.CloneAssociations();
            }
        }

        /// <summary>
        /// Clones the domain object to the desired parent.
        /// </summary>
        /// <param name="parent">Parent to clone the IR Sensor to.</param>
        /// <UnitTest>TC01_CloneInternal_Success,
        /// TC02_CloneInternal_Overlap_Success</UnitTest>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Does not construct a new connection. It finds the connection already on the target
            // device with the same ComponentNumber, and returns null for other parent types, when
            // nothing matches, or when the match is not an infrared connection.
            InfraredSensorConnection clonedSensorConnection = null;

            switch (parent.ObjectType)
            {
                case ObjectType.ControlStationDevice:
                    clonedSensorConnection = ((ControlStationDevice)parent).ChildSensorConnections
                        .FirstOrDefault(sensorCon => sensorCon.ComponentNumber == this.ComponentNumber) as InfraredSensorConnection;
                    break;
                case ObjectType.EnclosureDevice:
                    clonedSensorConnection = ((EnclosureDevice)parent).ChildSensorConnections
                        .FirstOrDefault(sensorCon => sensorCon.ComponentNumber == this.ComponentNumber) as InfraredSensorConnection;
                    break;
                default:
                    break;

            }
            if (clonedSensorConnection != null)
            {
                // Control types are copied first, through the clone's setters, so the clone's
                // presets are rebuilt before their mappings are recorded.
                CopySingleChildPropertyInternal(clonedSensorConnection);
                // Pairs each source preset with the clone's preset, so a later CloneAssociations
                // call can find the target for each preset.
                AddMappingForClonedChilds(clonedSensorConnection);
            }
            return clonedSensorConnection;
        }

        /// <summary>
        /// Adds three pairs, each mapping a source preset to the clone's preset, to the shared
        /// clipboard cache. Reading the clone's preset properties creates its containers if they
        /// did not exist yet.
        /// </summary>
        private void AddMappingForClonedChilds(InfraredSensorConnection clonedSensorConnection)
        {
            ClipboardContext.Instance.Cache.Add(this.LightingPreset, clonedSensorConnection.LightingPreset);
            ClipboardContext.Instance.Cache.Add(this.ShadeGroupOnePreset, clonedSensorConnection.ShadeGroupOnePreset);
            ClipboardContext.Instance.Cache.Add(this.ShadeGroupTwoPreset, clonedSensorConnection.ShadeGroupTwoPreset);
        }
        /// <summary>
        /// Writes the contact-closure null defaults first, then this connection's own values, then
        /// the daylighting null defaults, so the record also carries a value for those kinds'
        /// properties.
        /// </summary>
        protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
        {
            ContactClosureInputSensorConnection.WriteNullProperties(writer);
            // A missing preset is written as a null ID. The processor ID always comes from
            // Preset.GetIdForTransfer, whether or not the preset is null.
            if (this.LightingPreset != null)
            {
                writer.Write("LightingPresetID", this.LightingPreset.Id);
            }
            else
            {
                writer.Write("LightingPresetID", (int?)null);
            }
            writer.Write("LightingPresetIDForProcessor", Preset.GetIdForTransfer(this.LightingPreset));
            // Control types are written as bytes, the same form
            // SetSensorConnectionSpecificProperties reads back with GetByte.
            writer.Write("LightingControlType", (byte)this.LightingControlType);

            if (this.ShadeGroupOnePreset != null)
            {
                writer.Write("ShadeGroupOnePresetID", this.ShadeGroupOnePreset.Id);
            }
            else
            {
                writer.Write("ShadeGroupOnePresetID", (int?)null);
            }
            writer.Write("ShadeGroupOnePresetIDForProcessor", Preset.GetIdForTransfer(this.ShadeGroupOnePreset));
            writer.Write("ShadeGroupOneControlType", (byte)this.ShadeGroupOneControlType);
            if (this.ShadeGroupTwoPreset != null)
            {
                writer.Write("ShadeGroupTwoPresetID", this.ShadeGroupTwoPreset.Id);
            }
            else
            {
                writer.Write("ShadeGroupTwoPresetID", (int?)null);
            }
            writer.Write("ShadeGroupTwoPresetIDForProcessor", Preset.GetIdForTransfer(this.ShadeGroupTwoPreset));
            writer.Write("ShadeGroupTwoControlType", (byte)this.ShadeGroupTwoControlType);
            // The three preset-type columns are always written as 0, whatever the control types
            // are.
            writer.Write("lighting_preset_type", (byte)0);
            writer.Write("shade_group1_preset_type", (byte)0);
            writer.Write("shade_group2_preset_type", (byte)0);
            DaylightingSensorConnection.WriteNullProperties(writer);
        }
        /// <summary>
        /// Writes this kind's preset IDs as null and its control types as the same defaults the
        /// fields start with. The processor-ID and preset-type columns are not written here.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("LightingPresetID", (int?)null);
            writer.Write("LightingControlType", (byte)InfraredSensorConnectionLightingControlType.SameAreaAsSensor);
            writer.Write("ShadeGroupOnePresetID", (int?)null);
            writer.Write("ShadeGroupOneControlType", (byte)InfraredSensorConnectionShadeGroupControlType.SunscreenShadeGroupsInSameAreaAsSensor);
            writer.Write("ShadeGroupTwoPresetID", (int?)null);
            writer.Write("ShadeGroupTwoControlType", (byte)InfraredSensorConnectionShadeGroupControlType.BlackoutShadeGroupsInSameAreaAsSensor);
        }
    }
} // namespace Belridor.Gulliver.DomainObjects
