/*
 * Gives a building area its operations for adding children, moving them, saving its settings and
 * gathering items from its tree. Every add or move builds a command object and calls Execute. The
 * add methods then cast the result back to Area and read the new child from the end of a child
 * collection, from a given index, or from a property on the command. WriteProperties streams the
 * settings to an IWriter and writes the full record only for areas not marked deleted. The GetAll
 * methods walk the sub-area tree recursively into one shared collection. Each keeps a fixed order
 * between the area's own items and its sub-areas' items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Xml.Serialization;
using Belridor.Gulliver.InfoObjects;
using System.Net.Http.Headers;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>,
       IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner,
       IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
       IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
       IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
       IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        /// <summary>
        /// Runs the add command, casts its result to Area and takes the last smart lamp, so the
        /// result depends on the command appending the new lamp to the end of ChildSmartLamps. A
        /// lamp there that isn't a LinearSmartLamp makes the cast throw InvalidCastException.
        /// </summary>
        public LinearSmartLamp AddNewLinearSmartLamp(SmartLampFixtureType oblaniaFixtureType)
        {
            return (LinearSmartLamp)((Area)(new AddNewLinearSmartLampCommand(this, oblaniaFixtureType).Execute())).ChildSmartLamps.Last();
        }

        /// <summary>
        /// Works like the fixture-type overload but also passes the zone to the command. The
        /// parentheses are placed differently, yet Execute is still called on the new command
        /// before the cast to Area.
        /// </summary>
        public LinearSmartLamp AddNewLinearSmartLamp(SmartLampFixtureType oblaniaFixtureType, Zone zone)
        {
            return (LinearSmartLamp)((Area)(new AddNewLinearSmartLampCommand(this, oblaniaFixtureType, zone)).Execute()).ChildSmartLamps.Last();
        }

        /// <summary>
        /// Builds the lamp from a fixture rather than a fixture type. The new lamp is still read
        /// from the end of ChildSmartLamps.
        /// </summary>
        public LinearSmartLamp AddNewLinearSmartLamp(Fixture fixture)
        {
            return (LinearSmartLamp)((Area)(new AddNewLinearSmartLampCommand(this, fixture).Execute())).ChildSmartLamps.Last();
        }

        /// <summary>
        /// Adds a caller-chosen name to the fixture overload. The returned lamp is found the same
        /// way.
        /// </summary>
        public LinearSmartLamp AddNewLinearSmartLamp(string name, Fixture fixture)
        {
            return (LinearSmartLamp)((Area)(new AddNewLinearSmartLampCommand(this, name, fixture).Execute())).ChildSmartLamps.Last();
        }

        /// <summary>
        /// Name, fixture and zone all go to one command constructor, and the result is again the
        /// last lamp in ChildSmartLamps.
        /// </summary>
        public LinearSmartLamp AddNewLinearSmartLamp(string name, Fixture fixture, Zone zone)
        {
            return (LinearSmartLamp)((Area)(new AddNewLinearSmartLampCommand(this, name, fixture, zone).Execute())).ChildSmartLamps.Last();
        }

        /// <summary>
        /// Moves a lamp into this area through an undoable MoveChildCommand with no target index.
        /// Being internal, it can only be called from this assembly.
        /// </summary>
        internal void MoveLinearSmartLampInternal(LinearSmartLamp child)
        {
            new MoveChildCommand(this, child).Execute();
        }
        public ReadOnlyCollection<Emitter> GetEmitters()
        {
            // The explicit cast throws InvalidCastException if GetContents returns anything other
            // than a ReadOnlyCollection<Emitter>.
            return ChildEmitters.GetContents();
        }

        /// <summary>
        /// Unlike the lamp and line item methods, every emitter overload reads the new object from
        /// the command's Emitter property after Execute. None of them depends on where the emitter
        /// lands in the child list.
        /// </summary>
        public Emitter AddNewEmitter()
        {
            AddNewEmitterCommand addNewEmitter = new AddNewEmitterCommand(this);
            addNewEmitter.Execute();
            return addNewEmitter.Emitter;
        }
        /// <summary>
        /// Passes only a name, so no zone or fixture reaches the command.
        /// </summary>
        public Emitter AddNewEmitter(string name)
        {
            AddNewEmitterCommand addNewEmitter = new AddNewEmitterCommand(this, name);
            addNewEmitter.Execute();
            return addNewEmitter.Emitter;
        }

        /// <summary>
        /// Name and zone are given together to the command.
        /// </summary>
        public Emitter AddNewEmitter(string name, ChromaZone zone)
        {
            AddNewEmitterCommand addNewEmitter = new AddNewEmitterCommand(this, name, zone);
            addNewEmitter.Execute();
            return addNewEmitter.Emitter;

        }
        public Emitter AddNewEmitter(ChromaZone zone)
        {
            // Uses the name-and-zone constructor with string.Empty as the name.
            AddNewEmitterCommand addNewEmitter = new AddNewEmitterCommand(this, string.Empty, zone);
            addNewEmitter.Execute();
            return addNewEmitter.Emitter;

        }
        /// <summary>
        /// Builds the emitter from a fixture alone, with no name or zone.
        /// </summary>
        public Emitter AddNewEmitter(Fixture fixture)
        {
            AddNewEmitterCommand addNewEmitter = new AddNewEmitterCommand(this, fixture);
            addNewEmitter.Execute();
            return addNewEmitter.Emitter;
        }
        public Emitter AddNewEmitter(Fixture fixture, ChromaZone zone, bool addGO = true)
        {
            // addGO defaults to true and goes straight to the command, together with an empty
            // name, the fixture and the zone.
            AddNewEmitterCommand addNewEmitter = new AddNewEmitterCommand(this, string.Empty, fixture, zone, addGO);
            addNewEmitter.Execute();
            return addNewEmitter.Emitter;
        }

        public void MoveEmitter(Emitter emitter)
        {
            // Moves the emitter with no target index, the same way lamps and line items move
            // without one.
            MoveChildCommand moveChildCommand = new MoveChildCommand(this, emitter);
            moveChildCommand.Execute();
        }
      
        /// <summary>
        /// Like the emitter methods, the shade overloads return the command's Switchleg property
        /// after Execute. The shade name may be null, as several overloads below pass it.
        /// </summary>
        public ShadeSwitchLeg AddNewShade(string shadeName, Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType)
        {
            AddNewShadeCommand addNewShade = new AddNewShadeCommand(this, shadeName, shadeType);
            addNewShade.Execute();
            return addNewShade.Switchleg;
        }

        public ShadeSwitchLeg AddNewShade(Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType, FabricType fabric, GraphicalDomainObjectBase graphicalObject)
        {
            AddNewShadeCommand addNewShade = new AddNewShadeCommand(this, null, shadeType, fabric, graphicalObject);
            addNewShade.Execute();
            return addNewShade.Switchleg;
        }

        /// <summary>
        /// This internal overload adds a communication type to the type, fabric and graphical
        /// object accepted by the public one above.
        /// </summary>
        internal ShadeSwitchLeg AddNewShade(Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType, FabricType fabric, ShadeCommunicationType shadeCommunicationType, GraphicalDomainObjectBase graphicalObject)
        {
            AddNewShadeCommand addNewShade = new AddNewShadeCommand(this, null, shadeType, fabric, shadeCommunicationType, graphicalObject);
            addNewShade.Execute();
            return addNewShade.Switchleg;
        }

        /// <summary>
        /// Passes a null name with only the shade type.
        /// </summary>
        public ShadeSwitchLeg AddNewShade(Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType)
        {
            AddNewShadeCommand addNewShade = new AddNewShadeCommand(this, null, shadeType);
            addNewShade.Execute();
            return addNewShade.Switchleg;
        }

        /// <summary>
        /// Uses a constructor that takes no name argument at all, unlike the other type-based
        /// overloads that pass null.
        /// </summary>
        public ShadeSwitchLeg AddNewShade(Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            AddNewShadeCommand addNewShade = new AddNewShadeCommand(this, shadeType, shadeCommunicationType);
            addNewShade.Execute();
            return addNewShade.Switchleg;
        }

        /// <summary>
        /// Supplies a name but no shade type, so the command chooses the type.
        /// </summary>
        public ShadeSwitchLeg AddNewShade(string shadeName)
        {
            AddNewShadeCommand addNewShade = new AddNewShadeCommand(this, shadeName);
            addNewShade.Execute();
            return addNewShade.Switchleg;
        }

        public ShadeSwitchLeg AddNewShade()
        {
            // The (string)null cast picks the constructor that takes a name, since a bare null
            // could match more than one overload.
            AddNewShadeCommand addNewShade = new AddNewShadeCommand(this, (string)null);
            addNewShade.Execute();
            return addNewShade.Switchleg;
        }

        /// <summary>
        /// Shades move as zones: the ShadeZone is handed to MoveZone, with or without a target
        /// index.
        /// </summary>
        public void MoveShade(ShadeZone child)
        {
            MoveZone(child);
        }

        public void MoveShade(int index, ShadeZone child)
        {
            MoveZone(index, child);
        }

        public LineItem AddNewLineItem()
        {
            // Reads the new item as the last entry of ChildLineItems, so this relies on an add
            // without an index appending at the end.
            Area ret = ((Area)(new AddNewChildCommand(this, ObjectType.LineItem).Execute()));
            return ret.ChildLineItems[ret.ChildLineItems.Count - 1];
        }

        /// <summary>
        /// Adds a name but otherwise reads the result exactly like the overload above.
        /// </summary>
        public LineItem AddNewLineItem(string name)
        {
            
            Area ret = (Area)(new AddNewChildCommand(this, ObjectType.LineItem, name).Execute());
            return ret.ChildLineItems[ret.ChildLineItems.Count - 1];
        }

        /// <summary>
        /// With an index, the item is read back from that same position. The index must therefore
        /// be a valid position in ChildLineItems after the insert.
        /// </summary>
        public LineItem AddNewLineItem(int index)
        {
            return ((Area)(new AddNewChildCommand(this, ObjectType.LineItem, index).Execute())).ChildLineItems[index];
        }

        /// <summary>
        /// The name comes before the index in the command's arguments, though the method takes them
        /// the other way round.
        /// </summary>
        public LineItem AddNewLineItem(int index, string name)
        {
            return ((Area)(new AddNewChildCommand(this, ObjectType.LineItem, name, index).Execute())).ChildLineItems[index];
        }

        /// <summary>
        /// Moves a line item without a target index.
        /// </summary>
        public void MoveLineItem(LineItem child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Moves a line item to a given index.
        /// </summary>
        public void MoveLineItem(int index, LineItem child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// The parameterless and name-only overloads always create a SharedScene preset, read from
        /// the end of ChildPresets.
        /// </summary>
        public Preset AddNewPreset()
        {
            return ((Area)(new AddNewPresetCommand(this, PresetType.SharedScene).Execute())).ChildPresets.Last();
        }

        public Preset AddNewPreset(string name)
        {
            return ((Area)(new AddNewPresetCommand(this, PresetType.SharedScene, name).Execute())).ChildPresets.Last();
        }

        /// <summary>
        /// Adds a shared scene at the given index of ChildPresets (ISharedSceneParent) and returns it.
        /// </summary>
        public Preset AddNewPreset(int index)
        {
            return ((Area)(new AddNewPresetCommand(this, PresetType.SharedScene, index).Execute())).ChildPresets[index];
        }

        /// <summary>
        /// The index goes to the command, and the result is taken from that index in
        /// ChildPresets.
        /// </summary>
        public Preset AddNewPreset(int index, string name)
        {
            return ((Area)(new AddNewPresetCommand(this, PresetType.SharedScene, name, index).Execute())).ChildPresets[index];
        }

        /// <summary>
        /// Lets the caller choose the preset type instead of SharedScene.
        /// </summary>
        public Preset AddNewPreset(PresetType presetType, string childName)
        {
            return ((Area)(new AddNewPresetCommand(this, presetType, childName).Execute())).ChildPresets.Last();
        }

        /// <summary>
        /// Adds a scene controller through the generic child command and discards Execute's result.
        /// </summary>
        private void AddSceneController()
        {
            new AddNewChildCommand(this, ObjectType.SceneController).Execute();
        }

        /// <summary>
        /// Creates one shared scene for each entry in the default table. Each key is cast from uint
        /// to int and used as the insert index, and each value becomes the name. Entries are added
        /// in the table's enumeration order.
        /// </summary>
        private void AddDefaultSharedScenes()
        {
            foreach (KeyValuePair<uint, string> sharedSceneKeyValuePair in Singleton<DefaultAssignableObjectValues>.Instance.DefaultGPDSharedScenes)
            {
                AddNewPreset((int)sharedSceneKeyValuePair.Key, sharedSceneKeyValuePair.Value);
            }
        }

        /// <summary>
        /// Selects devices that are fed by a power supply output whose owning device is a
        /// device-specific plug-in supply. For each one, it adds that supply's parent, cast to
        /// Enclosure, to ChildEnclosures. ToList finishes the filtering before any enclosure is
        /// added. The cast throws InvalidCastException if that parent isn't an Enclosure.
        /// </summary>
        private void MoveDeviceSpecificPowerSupplies(IEnumerable<DomainDeviceBase> devices)
        {
            devices.Where(device => device.PowerSupplyOutputAssignedTo != null && ((DomainDeviceBase)device.PowerSupplyOutputAssignedTo.BelridorParent).IsDeviceSpecificPluginPowerSupply).ToList().ForEach(device =>
            {
                ChildEnclosures.Add((Enclosure)device.PowerSupplyOutputAssignedTo.BelridorParent.BelridorParent);
            }
            );
        }

        /// <summary>
        /// Hands this area to the association resolver and returns the issues it reports.
        /// </summary>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Creates the container through a command and then raises a ShapeContainer change and
        /// marks the area dirty, so listeners and saving see the new value. The container is read
        /// back from the area's ShapeContainer property.
        /// </summary>
        public ShapeContainer AddShapeContainer(List<Point> points)
        {
            Area ret = ((Area)(new AddNewShapeContainerCommand(this, ObjectType.ShapeContainer, "ShapeContainer", points).Execute()));
            RaisePropertyChangeAndMarkDirty("ShapeContainer");
            return ret.ShapeContainer;
        }

        /// <summary>
        /// The ID is always written. The block below is written only for areas not deleted, while
        /// the block after it is written for every area.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(PropertyNames.ID, Id);
            
            if (!IsDeleted)
            {

                // Type, parent id and parent type are written here, so BelridorParent must be set
                // for any area that isn't deleted.
                writer.Write(PropertyNames.WHERE_USED_ID, GetWhereUsedId());
                writer.Write(PropertyNames.OBJECT_TYPE, (ushort)ObjectType);
                writer.Write(PropertyNames.PARENT_ID, BelridorParent.Id);
                writer.Write(PropertyNames.PARENT_TYPE, (ushort)BelridorParent.ObjectType);
                // UInt16.Parse throws FormatException or OverflowException if the revision
                // constant isn't a whole number from 0 to 65535.
                ushort designRevision = UInt16.Parse(ProductConstant.CURRENT_BELRIDOR_REVISION);
                writer.Write(PropertyNames.DESIGN_REVISION, designRevision);

                writer.Write(PropertyNames.DATABASE_REVISION, DatabaseRevision);

                writer.Write(PropertyNames.SORT_ORDER, SortOrder);
                writer.Write(PropertyNames.TEMPLATE_ID, TemplateID);
                writer.Write(PropertyNames.TEMPLATE_USED_ID, TemplateUsedID);
                writer.Write(PropertyNames.TEMPLATE_REFERENCE_ID, TemplateReferenceID);
                writer.Write(PropertyNames.TEMPLATE_INSTANCE_NUMBER, TemplateInstanceNumber);

                writer.Write(PropertyNames.COMPONENT_NUMBER_IN_COMMUNICATION_MASTER, componentNumber);
                // The null check is on the device field, but the value written is the separately
                // stored device id.
                if (communicationsMasterDevice != null)
                    writer.Write(PropertyNames.COMMUNICATIONMASTER_DEVICE_ID, communicationsMasterDeviceId);
                else
                    writer.Write(PropertyNames.COMMUNICATIONMASTER_DEVICE_ID, (int?)null);

                writer.Write(PropertyNames.INTEGRATION_ID, IntegrationId);
                writer.Write(PropertyNames.NAME, Name);

                
                writer.Write(PropertyNames.USER_UNIQUE_ID, UserUniqueId);

                writer.Write(PropertyNames.HIERARCHY_LEVEL, HierarchyLevel);


                // Each optional association writes its Id or a typed null, so the property is
                // always present. The nullable cast also picks the matching Write overload.
                if (OccupancyGroupAssignedTo != null)
                    writer.Write(PropertyNames.OCCUPANCY_GROUP_ASSIGNED_TO_ID, OccupancyGroupAssignedTo.Id);
                else
                    writer.Write(PropertyNames.OCCUPANCY_GROUP_ASSIGNED_TO_ID, (uint?)null);

                if (NaturalLightOptimizer != null)
                    writer.Write(PropertyNames.NATURALLIGHTOPTIMIZER_ID, NaturalLightOptimizer.Id);
                else
                    writer.Write(PropertyNames.NATURALLIGHTOPTIMIZER_ID, (uint?)null);

                // Leaf and partition flags are stored as plain values. Enums such as load shed
                // amount and partition type are narrowed to byte.
                writer.Write(PropertyNames.IS_LEAF, IsLeaf);
                writer.Write(PropertyNames.IS_PARTITIONED, IsPartitioned);
                writer.Write(PropertyNames.IS_PARTITIONED_SUB_AREA, IsPartitionedSubArea);
                writer.Write(PropertyNames.LOADSHED_ALLOWED, LoadShedAllowed);
                writer.Write(PropertyNames.GOAL_LOAD_SHED_AMOUNT, (byte)GoalLoadShedAmount);
                writer.Write(PropertyNames.PARTITION_TYPE, (byte)PartitionType);

                if (DaylightingGroupAssignedTo != null)
                    writer.Write(PropertyNames.DAYLIGHTING_GROUP_ASSIGNED_ID, DaylightingGroupAssignedTo.Id);
                else
                    writer.Write(PropertyNames.DAYLIGHTING_GROUP_ASSIGNED_ID, (uint?)null);

                writer.Write(PropertyNames.DAYLIGHTING_DESIGN_TYPE, (byte)DaylightingDesignType);
                writer.Write(PropertyNames.OCCUPANCY_CONTROL_TYPE, (byte)AreaOccupancyControlType);
                
                writer.Write(PropertyNames.NIGHTTIME_DAYLIGHT_COMMISIONING_DONE, NighttimeDaylightCommissioningDone);
                writer.Write(PropertyNames.DAYTIME_DAYLIGHT_COMMISIONING_DONE, DaytimeDaylightCommissioningDone);
                // The master processor id is passed to the writer as a delegate rather than as a
                // value.
                writer.Write(PropertyNames.MASTER_PROCESSOR_ID, () => MasterProcessorId);
                writer.Write(PropertyNames.NIGHTTIME_LIGHTS_EQUAL_EMERGENCY, IsNightLightFollowsEmergency());

                // An absent target set point is written as 0 rather than null, unlike the other
                // associations.
                if (activeTargetSetPoint != null)
                    writer.Write(PropertyNames.TARGET_GROUP_ID, activeTargetSetPoint.Id);
                else
                    writer.Write(PropertyNames.TARGET_GROUP_ID, 0u);

                // Saves the BACnet id, the Hyperion settings id and the daylighting control type
                // next to each other.
                writer.Write(PropertyNames.BACNET_INSTANCE_ID, BACNetId);
                writer.Write(PropertyNames.HYPERION_SETTINGS, GetHyperionSettingsId());
                writer.Write(PropertyNames.DAYLIGHTING_CONTROL, (byte)DaylightingType);

                writer.Write(PropertyNames.MINIMUM_LIGHT_LEVEL, MinimumLightLevel);
                writer.Write(PropertyNames.OUTDOOR_DAYLIGHTING, DaylightingToOff);
                writer.Write(PropertyNames.IS_DAYTIME_DAYLIGHTING_ALWAYS_ENABLED, DaylightingAlwaysEnabled);

                if (ProcessorAssignedTo != null)
                    writer.Write(PropertyNames.PROCESSOR_ASSIGNED_ID, ProcessorAssignedTo.Id);
                else
                    writer.Write(PropertyNames.PROCESSOR_ASSIGNED_ID, (uint?)null);

                writer.Write(PropertyNames.IS_REGION, IsRegion);
                writer.Write(PropertyNames.CUSTOM_SORT_ORDER, CustomSortOrder);

                // The area template id uses int? for its null, while the group, optimizer and
                // processor ids use uint?.
                if (AssociatedAreaTemplate != null)
                    writer.Write(PropertyNames.ASSOCIATED_AREA_TEMPLATE_ID, AssociatedAreaTemplate.Id);
                else
                    writer.Write(PropertyNames.ASSOCIATED_AREA_TEMPLATE_ID, (int?)null);
            }

            // From here on, values are written even for deleted areas.
            writer.Write(PropertyNames.NEEDS_TO_READ_BACK_FROM_OBLANIA, NeedsTransfer);
            // Occupancy control type is written here as a uint under a literal key, in addition to
            // the byte form above that only live areas get.
            writer.Write("OCCUPANCYCONTROLTYPE", (uint)AreaOccupancyControlType);
            writer.Write("FullOnContribution", fullOnContribution);
            writer.Write(AreaTypeProperty, (byte)AreaType);

            if (AssociatedGraphicalFloorPlan != null)
                writer.Write(PropertyNames.ASSOCIATED_GRAPHICAL_FLOORPLAN_ID, AssociatedGraphicalFloorPlan.Id);
            else
                writer.Write(PropertyNames.ASSOCIATED_GRAPHICAL_FLOORPLAN_ID, (int?)null);

            // The same SquareFeet value goes under two property names, one for the database and
            // one for the processor.
            writer.Write(SquareFeetDataBasePropertyName, SquareFeet);
            writer.Write(SquareFeetProcessorPropertyName, SquareFeet);
            writer.Write(ObjectMultiplierProperty.ObjectTypeMultiplierCountPropertyName, MultiplierCount);
            writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
            // The integration command list is stored in its string form.
            writer.Write(PropertyNames.INTEGRATION_CMD_SYSTEM, ChildIntegrationCommandSystemList.ToString());
            writer.Write(PropertyNames.QUICK_TEST_TIME_STAMP, QuickTestTimeStamp);
            // Both the GUID field and the Xid are saved for every area.
            writer.Write(PropertyNames.GUID, guid);
            writer.Write(PropertyNames.XID, Xid);
            // The cloud sync details and the project item map write themselves, and each is
            // skipped when null.
            if (cloudSyncableObjectDetails != null)
            {
                cloudSyncableObjectDetails.Write();
            }

            if (myProjectItemsToDomainObjectMap != null)
            {
                myProjectItemsToDomainObjectMap.Write();
            }
        }

        /// <summary>
        /// Covers only this area's own enclosures, not its sub-areas. Devices keep each enclosure's
        /// order.
        /// </summary>
        public ReadOnlyCollection<EnclosureDevice> GetEnclosureDevices()
        {
            Collection<EnclosureDevice> enclosureDevices = new Collection<EnclosureDevice>();

            foreach (Enclosure enclosure in GetEnclosures())
            {
                foreach (EnclosureDevice enclosureDevice in enclosure.GetEnclosureDevices())
                {
                    enclosureDevices.Add(enclosureDevice);
                }
            }
            return new ReadOnlyCollection<EnclosureDevice>(enclosureDevices);
        }

        /// <summary>
        /// Walks the whole sub-area tree into one collection.
        /// </summary>
        public ReadOnlyCollection<EnclosureDevice> GetAllEnclosureDevices()
        {
            Collection<EnclosureDevice> enclosureDevices = new Collection<EnclosureDevice>();
            GetEnclosureDevices(this, enclosureDevices);
            return new ReadOnlyCollection<EnclosureDevice>(enclosureDevices);
        }

        /// <summary>
        /// Visits sub-areas before the area's own enclosures. For area A with sub-area B, the
        /// result lists B's devices and then A's.
        /// </summary>
        private void GetEnclosureDevices(Area area, Collection<EnclosureDevice> enclosureDevices)
        {
            foreach (Area subArea in area.GetAreas())
            {
                GetEnclosureDevices(subArea, enclosureDevices);
            }
            foreach (EnclosureDevice enclosureDevice in area.GetEnclosureDevices())
            {
                enclosureDevices.Add(enclosureDevice);
            }
        }

        /// <summary>
        /// Control-station devices come first and enclosure devices after them, both taken from all
        /// sub-areas.
        /// </summary>
        public ReadOnlyCollection<DomainDeviceBase> GetAllDevices()
        {
            List<DomainDeviceBase> devices = new List<DomainDeviceBase>();
            devices.AddRange(GetAllControlStationDevices());
            devices.AddRange(GetAllEnclosureDevices());

            return devices.AsReadOnly();
        }


        /// <summary>
        /// Line items are gathered across the whole tree.
        /// </summary>
        public ReadOnlyCollection<LineItem> GetAllLineItems()
        {
            Collection<LineItem> lineItems = new Collection<LineItem>();

            GetLineItems(this, lineItems);
            return new ReadOnlyCollection<LineItem>(lineItems);
        }

        /// <summary>
        /// Uses the opposite order to enclosure devices: the area's own items first, then each
        /// sub-area's, so A's come before B's.
        /// </summary>
        private void GetLineItems(Area area, Collection<LineItem> lineItems)
        {
            foreach (LineItem lineItem in area.GetChildLineItems())
            {
                lineItems.Add(lineItem);
            }
            foreach (Area subArea in area.GetAreas())
            {
                GetLineItems(subArea, lineItems);
            }
        }

        /// <summary>
        /// Switch legs are gathered with sub-areas first, as enclosure devices are.
        /// </summary>
        public ReadOnlyCollection<SwitchLeg> GetAllSwitchLegs()
        {
            Collection<SwitchLeg> switchlegs = new Collection<SwitchLeg>();

            GetSwitchLegs(this, switchlegs);
            return new ReadOnlyCollection<SwitchLeg>(switchlegs);
        }

        /// <summary>
        /// Combines all switch legs, the emitter loads that implement IEmergencyLoad, and the
        /// Emitter of every smart lamp, in that order. OfType&lt;SmartLamp&gt; drops entries of
        /// other types and nulls before Emitter is read.
        /// </summary>
        public IList<IEmergencyLoad> GetAllEmergencyLoads()
        {
            List<IEmergencyLoad> emergencyLoads = new List<IEmergencyLoad>(GetAllSwitchLegs());

            emergencyLoads.AddRange(GetAllEmitterLoads().OfType<IEmergencyLoad>());
            emergencyLoads.AddRange(GetAllSmartLamps().OfType<SmartLamp>().Select(lamp => lamp.Emitter).ToList());

            return emergencyLoads;
        }

        public ReadOnlyCollection<SwitchLegGroup> GetAllSwitchLegGroups()
        {
            Collection<SwitchLegGroup> switchLegGroups = new Collection<SwitchLegGroup>();

            GetSwitchLegGroups(this, switchLegGroups);
            return new ReadOnlyCollection<SwitchLegGroup>(switchLegGroups);
        }

        /// <summary>
        /// Recurses into sub-areas before adding this area's own groups.
        /// </summary>
        private void GetSwitchLegGroups(Area area, Collection<SwitchLegGroup> switchLegGroups)
        {
            foreach (Area subArea in area.GetAreas())
            {
                GetSwitchLegGroups(subArea, switchLegGroups);
            }
            foreach (SwitchLegGroup switchLegGroup in area.GetSwitchLegGroups())
            {
                switchLegGroups.Add(switchLegGroup);
            }
        }

        private void GetSwitchLegs(Area area, Collection<SwitchLeg> switchLegs)
        {
            foreach (Area subArea in area.GetAreas())
            {
                GetSwitchLegs(subArea, switchLegs);
            }
            foreach (SwitchLeg switchLeg in area.GetSwitchLegs())
            {
                switchLegs.Add(switchLeg);
            }
        }

        /// <summary>
        /// Takes this area's own zones first, then each sub-area's full list from a recursive
        /// GetAllZones call, building a new list at every level.
        /// </summary>
        public ReadOnlyCollection<Zone> GetAllZones()
        {
            List<Zone> zones = new List<Zone>();

            foreach (Zone zone in GetZones())
            {
                zones.Add(zone);
            }

            foreach (Area subArea in GetAreas())
            {
                zones.AddRange(subArea.GetAllZones());
            }

            return new ReadOnlyCollection<Zone>(zones);
        }

        public ReadOnlyCollection<Sequence> GetAllSequences()
        {
            Collection<Sequence> sequences = new Collection<Sequence>();

            GetSequences(this, sequences);
            return new ReadOnlyCollection<Sequence>(sequences);
        }

        /// <summary>
        /// Adds sub-area sequences before this area's own child sequences.
        /// </summary>
        private void GetSequences(Area area, Collection<Sequence> sequences)
        {
            foreach (Area subArea in area.GetAreas())
            {
                GetSequences(subArea, sequences);
            }
            foreach (Sequence sequence in area.GetChildSequences())
            {
                sequences.Add(sequence);
            }
        }

        /// <summary>
        /// Returns the smallest HighEnd among NonDimColumn switch legs in this area only. For
        /// example, HighEnd values of 6500 and 5000 give 5000. With no such leg it returns
        /// ushort.MaxValue, which leaves any later minimum unchanged. The Any check keeps Min from
        /// throwing InvalidOperationException on an empty sequence.
        /// </summary>
        public ushort MinValueOfColorTempHighEnd()
        {
            if (ChildSwitchLegs.Any(swl => swl.ControlType == ControlType.NonDimColumn))
            {
                return ChildSwitchLegs.Where(swl => swl.ControlType == ControlType.NonDimColumn).Min(switchLeg => switchLeg.HighEnd);
            }
            return ushort.MaxValue;
        }

        /// <summary>
        /// Returns the largest LowEnd among the same legs. With none it returns 0, which leaves any
        /// later maximum unchanged.
        /// </summary>
        public ushort MaxValueOfColorTempLowEnd()
        {
            if (ChildSwitchLegs.Any(swl => swl.ControlType == ControlType.NonDimColumn))
            {
                return ChildSwitchLegs.Where(swl => swl.ControlType == ControlType.NonDimColumn).Max(switchLeg => switchLeg.LowEnd);
            }
            return 0;
        }

        /// <summary>
        /// Collects the sensors found by GetSensors for this area first. It then adds the
        /// observable sensors of every control-station device and every enclosure device in the
        /// whole tree, in that order. Each source is appended as it is.
        /// </summary>
        public ReadOnlyCollection<Sensor> GetAllSensors()
        {
            Collection<Sensor> sensors = new Collection<Sensor>();

            GetSensors(this, sensors);
            foreach (ControlStationDevice controlStationDevice in GetAllControlStationDevices())
            {
                foreach (Sensor sensor in controlStationDevice.ObservableSensors)
                {
                    sensors.Add(sensor);
                }
            }
            foreach (EnclosureDevice enclosureDevice in GetAllEnclosureDevices())
            {
                foreach (Sensor sensor in enclosureDevice.ObservableSensors)
                {
                    sensors.Add(sensor);
                }
            }

            return new ReadOnlyCollection<Sensor>(sensors);
        }
    }
}
