/*
 * Adds children of many kinds to an area and reorders them, always by building a command object
 * and calling Execute on it. Shade zones, doors and phantom HVAC zones come back through the
 * command's Child property. Every other adder casts the Execute result to Area and reads the new
 * child from the matching typed collection: at the requested index for inserting overloads, or at
 * the last position for appending ones. So each caller relies on the command placing the child
 * exactly at that index or at the end of that list. Paste helpers first derive a free name from
 * the source, then add, then copy properties onto the new object, in that order.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        /// <summary>
        /// Adds a new child shade zone.
        /// </summary>
        public ShadeZone AddNewShadeZone(string name, ObjectType objectType)
        {
            // Builds the generic add command with the caller's object type and name and no index,
            // so where the zone lands in the child list is left to the command.
            var command = new Commands.AddNewChildCommand(this, objectType, name);
            // The return value of Execute is not used here. The new object is read from
            // command.Child afterwards, so Execute has to run before that property is read.
            command.Execute();
            // Reading command.Child keeps the result independent of the zone's position in
            // ChildZones. If objectType creates something other than a ShadeZone, the as-cast
            // returns null instead of throwing.
            return command.Child as ShadeZone;
        }

        /// <summary>
        /// Inserting overload. The caller's objectType decides which kind of zone is made, and
        /// index must be a valid insertion position in ChildZones, because the zone is read back
        /// from that position.
        /// </summary>
        public ShadeZone AddNewShadeZone(int index, string name, ObjectType objectType)
        {
            var command = new Commands.AddNewChildCommand(this, objectType, name, index);
            // Execute returns the parent object. It is cast to Area here so its typed child
            // collections can be reached.
            var area = command.Execute() as Area;
            // Looks the zone up at the requested index rather than using command.Child, so this
            // relies on the command inserting at exactly that index. The as-cast gives null if the
            // object there is not a ShadeZone.
            return area.ChildZones[index] as ShadeZone;
        }

        public HVACZone AddNewHVACZone()
        {
            // No name is passed, so the command supplies the default name for the HVAC zone.
            var command = new Commands.AddNewChildCommand(this, ObjectType.HVACZone);
            var area = command.Execute() as Area;
            // Takes the last element of ChildZones, which is correct as long as the command
            // appends. With three zones before the call, Count becomes 4 and the zone at index 3
            // is returned.
            return area.ChildZones[area.ChildZones.Count - 1] as HVACZone;
        }

        public HVACZone AddNewHVACZone(string name)
        {
            // Same append-and-take-last path as the unnamed overload, with the caller's name
            // handed to the command.
            var command = new Commands.AddNewChildCommand(this, ObjectType.HVACZone, name);
            var area = command.Execute() as Area;
            return area.ChildZones[area.ChildZones.Count - 1] as HVACZone;
        }

        public Door AddNewDoor()
        {
            // Appends a door with the command's default name.
            var command = new Commands.AddNewChildCommand(this, ObjectType.Door);
            command.Execute();
            // As with shade zones, the door is taken from command.Child, so its position among the
            // area's children does not matter.
            return command.Child as Door;
        }

        public PhantomHVACZone AddNewPhantomHVACZone()
        {
            // Phantom HVAC zones also use the generic add command with a default name.
            var command = new Commands.AddNewChildCommand(this, ObjectType.PhantomHVACZone);
            command.Execute();
            // Read from command.Child after Execute. Unlike the HVAC zone overloads above, this
            // does not depend on the last position in ChildZones.
            return command.Child as PhantomHVACZone;
        }

        public PhantomHVACZone AddNewPhantomHVACZone(string name)
        {
            // Named variant of the phantom HVAC add. The result is again taken from command.Child
            // once Execute has run.
            var command = new Commands.AddNewChildCommand(this, ObjectType.PhantomHVACZone, name);
            command.Execute();
            return command.Child as PhantomHVACZone;
        }

        /// <summary>
        /// Adds a new Processor System.
        /// </summary>
        /// <returns>The Processor System</returns>
        public ProcessorSystem AddNewProcessorSystem()
        {
            // The default name is generated from the child-area collection with the AREA object
            // type, not from the processor-system collection.
            string name = ChildAreas.GetNextObjectName(ObjectType.Area);

            // Checks whether an existing processor system already has exactly that name.
            // List.Contains on strings uses default, case-sensitive equality.
            if (ChildProcessorSystems.Select(ps => ps.Name).ToList().Contains(name))
            {
                // On a clash, a name is generated again, this time from the processor-system
                // collection but still with the AREA object type. That second name is used without
                // any further check.
                name = ChildProcessorSystems.GetNextObjectName(ObjectType.Area);
            }

            // The chosen name is always passed explicitly, so in this overload the command never
            // picks a name itself.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ProcessorSystem, name).Execute() as Area;
            // Returns the last processor system, relying on the command appending it. With two
            // existing systems, Count is 3 after the add and index 2 is returned.
            return area.ChildProcessorSystems[area.ChildProcessorSystems.Count - 1];
        }

        /// <summary>
        /// Adds a new Processor System.
        /// </summary>
        /// <returns>The Processor System</returns>
        public ProcessorSystem AddNewProcessorSystem(string name)
        {
            // Named append. Unlike the parameterless overload, the caller's name is used as given,
            // with no clash check in this method.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ProcessorSystem, name).Execute() as Area;
            return area.ChildProcessorSystems[area.ChildProcessorSystems.Count - 1];
        }

        /// <summary>
        /// Adds a new Processor System.
        /// </summary>
        /// <returns>The Processor System</returns>
        public ProcessorSystem AddNewProcessorSystem(int index)
        {
            // Inserts at index with the command's default name. The system is read back from that
            // same index, so index must be a valid position in ChildProcessorSystems.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ProcessorSystem, index).Execute() as Area;
            return area.ChildProcessorSystems[index];
        }

        /// <summary>
        /// Adds a new Processor System,
        /// with the option to specify an IP address and channel.
        /// </summary>
        /// <param name="name">The name of the processor system.</param>
        /// <param name="multicastAddress">The multicast address to use for the processor system.</param>
        /// <param name="addressOfSystemInDomainOneBased">The position of the processor system within the SSI address domain, where
        /// 1=left-most (closest to the processor), 2=second from the left,
        /// and so on. To avoid, set it to 4,092.</param>
        /// <returns>The new processor system.</returns>
        public ProcessorSystem AddNewProcessorSystem(string name, IPAddress multicastAddress, uint addressOfSystemInDomainOneBased)
        {
            // Uses a dedicated command that also takes the multicast address and the one-based
            // domain position, instead of the generic add command. The new system is then taken
            // from the end of the list.
            var area = new Commands.AddNewProcessorSystemCommand(this, name, multicastAddress, addressOfSystemInDomainOneBased).Execute() as Area;
            return area.ChildProcessorSystems[area.ChildProcessorSystems.Count - 1];
        }

        /// <summary>
        /// Inserts a new Processor System at the specified index.
        /// </summary>
        public ProcessorSystem AddNewProcessorSystem(int index, string name)
        {
            // Both name and index go to the generic command, and the new system is read back at
            // index.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ProcessorSystem, name, index).Execute() as Area;
            return area.ChildProcessorSystems[index];
        }

        /// <summary>
        /// Gets all the ProcessorSystem objects that are children of this area.
        /// </summary>
        /// <returns>A read-only collection including all the processors that are children of this area.</returns>
        public ReadOnlyCollection<ProcessorSystem> GetChildProcessorSystems()
        {
            // Returns the processor-system list through GetContents as a ReadOnlyCollection, so
            // callers cannot add or remove items through the returned object.
            return this.ChildProcessorSystems.GetContents();
        }
        /// <summary>
        /// Adds a new control station.
        /// </summary>
        /// <returns>The station</returns>
        public ControlStation AddNewControlStation()
        {
            // Appends a station with a default name and returns the last entry in
            // ChildControlStations.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ControlStation).Execute() as Area;
            return area.ChildControlStations[area.ChildControlStations.Count - 1];
        }

        /// <summary>
        /// Adds a new control station.
        /// </summary>
        /// <param name="name">The name of the control station</param>
        /// <returns>The station</returns>
        public ControlStation AddNewControlStation(string name)
        {
            // Same as the unnamed overload, except that the caller's name is passed to the
            // command.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ControlStation, name).Execute() as Area;
            return area.ChildControlStations[area.ChildControlStations.Count - 1];
        }
        /// <summary>
        /// Adds a new control station.
        /// </summary>
        public ControlStation AddNewControlStation(ControlStation controlStation)
        {
            // The argument itself is not added. A fresh station with a default name is created
            // first, so that there is a target to copy into.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ControlStation).Execute() as Area;

            ControlStation newControlStation = area.ChildControlStations[area.ChildControlStations.Count - 1];
            // Copies from the argument onto the new station, which must already exist in the area.
            // The method returns the new station, not the argument.
            controlStation.CopySingleChildProperty(newControlStation);
            return newControlStation;
        }

        /// <summary>
        /// Adds a new control station for a pasted copy.
        /// </summary>
        public ControlStation AddNewControlStationForPaste(ControlStation controlStation)
        {
            // A free name is worked out from the source's name before adding, so the pasted
            // station enters the list already named. The add then goes through the named
            // AddNewControlStation overload.
            ControlStation newControlStation = AddNewControlStation(GetNextAvailableNameInList(ObjectType.ControlStation, controlStation.Name));
            // Properties are copied only after the station exists, in the same order as
            // AddNewControlStation(ControlStation).
            controlStation.CopySingleChildProperty(newControlStation);
            return newControlStation;
        }

        /// <summary>
        /// Adds a new control station at a given index.
        /// </summary>
        /// <param name="index">Which index to add the station</param>
        /// <returns>The station</returns>
        public ControlStation AddNewControlStation(int index)
        {
            // Inserts at index with a default name, and the station is read back from that same
            // index.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ControlStation, index).Execute() as Area;
            return area.ChildControlStations[index];
        }

        /// <summary>
        /// Adds a new control station at a given index.
        /// </summary>
        /// <param name="name">The name of the control station</param>
        /// <param name="index">Which index to add the station</param>
        /// <returns>The station</returns>
        public ControlStation AddNewControlStation(int index, string name)
        {
            // The name and the index both go to the command, and the result is read at index.
            var area = new Commands.AddNewChildCommand(this, ObjectType.ControlStation, name, index).Execute() as Area;
            return area.ChildControlStations[index];
        }

        /// <summary>
        /// Adds a new control station at a given index by model number
        /// </summary>
        /// <param name="index">Which index to add the station</param>
        /// <param name="modelInfo">The model number of the station</param>
        public ControlStation AddNewControlStation(int index, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Uses the area-specific add command with a model number. The trailing false is the
            // same flag that AddNewDMXControlStation passes as true.
            Commands.AddNewAreaChildCommand non_generic_command = new Commands.AddNewAreaChildCommand(this, ObjectType.ControlStation, index, modelInfo, false);
            Area area = non_generic_command.Execute() as Area;
            // Reads the new station at the insertion index, so index must be a valid position in
            // ChildControlStations.
            return area.ChildControlStations[index];
        }

        /// <summary>
        /// Adds a new DMX control station
        /// </summary>
        /// <param name="modelInfo">The model number of the station</param>
        public ControlStation AddNewDMXControlStation(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Same command with the flag set to true and no index, so the station is appended and
            // then taken from the end.
            Commands.AddNewAreaChildCommand non_generic_command = new Commands.AddNewAreaChildCommand(this, ObjectType.ControlStation, modelInfo, true);
            Area area = non_generic_command.Execute() as Area;
            return area.ChildControlStations[area.ChildControlStations.Count - 1];
        }

        public ControlStation AddNewControlStationFromTemplate(int index, DeviceTemplateReadOnly template)
        {
            // Template-based insert. The command receives the index and the device template, and
            // the station is read back at index.
            Commands.AddNewAreaChildCommand nonGenericCommand = new Commands.AddNewAreaChildCommand(this, ObjectType.ControlStation, index,template);
            Area area = nonGenericCommand.Execute() as Area;
            return area.ChildControlStations[index];
        }

        public ControlStation AddNewControlStationFromTemplate(DeviceTemplateReadOnly template)
        {
            // Template-based append with the command's default name.
            Commands.AddNewAreaChildCommand nonGenericCommand = new Commands.AddNewAreaChildCommand(this, ObjectType.ControlStation, template);
            var area = nonGenericCommand.Execute() as Area;
            // Last() returns the final station. It throws InvalidOperationException if
            // ChildControlStations is empty, which can only happen if the command added nothing.
            return area.ChildControlStations.Last();
        }

        public ControlStation AddNewControlStationFromTemplate(string name, DeviceTemplateReadOnly targetDeviceTemplate)
        {
            // Named template append. The new station is again taken with Last().
            Commands.AddNewAreaChildCommand nonGenericCommand = new Commands.AddNewAreaChildCommand(this, ObjectType.ControlStation, name, targetDeviceTemplate);
            var area = nonGenericCommand.Execute() as Area;
            return area.ChildControlStations.Last();
        }

        public ControlStation AddNewControlStationFromTemplate(DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            // Passes a graphical object to the command alongside the template. The new station is
            // still taken from the end of the list.
            Commands.AddNewAreaChildCommand nonGenericCommand = new Commands.AddNewAreaChildCommand(this, ObjectType.ControlStation, template, graphicalObject);
            var area = nonGenericCommand.Execute() as Area;
            return area.ChildControlStations.Last();
        }
        public SensorBase AddNewSensorBase(DeviceTemplateReadOnly template)
        {
            // Only the template goes to the sensor command, so choosing the sensor's object type
            // is left to the command. The model-number overloads below call GetSensorObjectType
            // first instead.
            var area = new Commands.AddNewAreaChildSensorCommand(this, template).Execute() as Area;
            // The new sensor is taken as the last entry of ChildSensors, which relies on the
            // command appending.
            return area.ChildSensors[area.ChildSensors.Count - 1];
        }

        public Enclosure AddNewEnclosure(DeviceTemplateReadOnly template)
        {
            // Appends an enclosure built from a device template, then takes the last entry of
            // ChildEnclosures.
            Area area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, template).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }

        public Enclosure AddNewEnclosure(EnclosureDevice device)
        {
            // Calls ChildEnclosures.AddNew with the device directly instead of building and
            // executing a command object, and returns whatever AddNew returns.
            return ChildEnclosures.AddNew(device);
        }
        public SensorBase AddNewSensorBase(DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            // Same as AddNewSensorBase(template), with a graphical object also handed to the
            // command.
            var area = new Commands.AddNewAreaChildSensorCommand(this, template, graphicalObject).Execute() as Area;
            return area.ChildSensors[area.ChildSensors.Count - 1];
        }

        public Enclosure AddNewEnclosure(DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            // Template plus graphical object for an enclosure, appended and read from the end of
            // the list.
            Area area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, template, graphicalObject).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }
        public Enclosure AddNewEnclosure(string name, DeviceTemplateReadOnly template)
        {
            // Named template enclosure. Only the name differs from AddNewEnclosure(template).
            Area area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, name, template).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }

        /// <summary>
        /// Moves the given control station to the end of the child list.
        /// </summary>
        /// <param name="child">The control station to move.</param>
        public void MoveControlStation(ControlStation child)
        {
            // MoveChildCommand without an index, which the summary describes as moving to the end
            // of the list.
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Moves a control station to a specific index. If the index is out of bounds,
        /// an exception is thrown.
        /// </summary>
        /// <param name="index">The index to move the control station to.</param>
        /// <param name="child">The control station to move.</param>
        public void MoveControlStation(int index, ControlStation child)
        {
            // The target index travels with the command. The summary states that an out-of-bounds
            // index throws.
            new Commands.MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Rearranges control stations.  This is needed to make Reorder function work for ControlStation.
        /// </summary>
        /// <param name="childToMove">The child to move.</param>
        /// <param name="sibling">The sibling to move by.</param>
        /// <param name="moveBefore">Location choice.</param>
        public void MoveControlStation(ControlStation childToMove, ControlStation sibling, bool moveBefore)
        {
            // One command handles both directions: moveBefore true places childToMove before
            // sibling, and false places it after.
            new Commands.MoveBeforeOrAfterChildCommand(this, childToMove, sibling, moveBefore).Execute();
        }

        /// <summary>
        /// Moves a control station before another child control station.
        /// </summary>
        /// <param name="childToMove">The control station to move.</param>
        /// <param name="sibling">The sibling, before or after which the object will be moved.</param>
        public void MoveControlStationBefore(ControlStation childToMove, ControlStation sibling)
        {
            // Fixed-direction wrapper that always passes true.
            this.MoveControlStation(childToMove, sibling, true);
        }

        /// <summary>
        /// Moves a control station after another child control station.
        /// </summary>
        /// <param name="childToMove">The control station to move.</param>
        /// <param name="sibling">The sibling, before or after which the object will be moved.</param>
        public void MoveControlStationAfter(ControlStation childToMove, ControlStation sibling)
        {
            // Fixed-direction wrapper that always passes false.
            this.MoveControlStation(childToMove, sibling, false);
        }

        /// <summary>
        /// Moves a control station device to the end of the child list.
        /// </summary>
        /// <param name="child">The control station device to move.</param>
        public void MoveControlStationDevice(ControlStationDevice child)
        {
            // The same MoveChildCommand used for stations, here given a ControlStationDevice
            // child.
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Adds a new sensor base by model number
        /// </summary>
        public SensorBase AddNewSensorBase(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Only the model number is passed, so the command chooses the object type. The other
            // model-number overloads derive it with GetSensorObjectType first.
            var area = new Commands.AddNewAreaChildSensorCommand(this, modelInfo).Execute() as Area;
            return area.ChildSensors[area.ChildSensors.Count - 1];
        }

        /// <summary>
        /// Adds a new sensor base by model number
        /// </summary>
        public SensorBase AddNewSensorBase(string name, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // The object type is derived from the model number by GetSensorObjectType before the
            // command is built, and the caller's name is passed as well.
            var area = new Commands.AddNewAreaChildSensorCommand(this, GetSensorObjectType(modelInfo), name, modelInfo).Execute() as Area;
            return area.ChildSensors[area.ChildSensors.Count - 1];
        }

        /// <summary>
        /// Adds a new sensor base by model number
        /// </summary>
        public SensorBase AddNewSensorBase(string name, DeviceTemplateReadOnly template)
        {
            // The type is picked from template.ModelInfo, so template must not be null. The
            // template itself also goes to the command.
            var area = new Commands.AddNewAreaChildSensorCommand(this, GetSensorObjectType(template.ModelInfo), name, template).Execute() as Area;
            return area.ChildSensors[area.ChildSensors.Count - 1];
        }

        /// <summary>
        /// Adds a new sensor base by model number at the given index
        /// </summary>
        public SensorBase AddNewSensorBase(int index, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Inserts at index and reads the sensor back from that same index of ChildSensors.
            var area = new Commands.AddNewAreaChildSensorCommand(this, GetSensorObjectType(modelInfo), index, modelInfo).Execute() as Area;
            return area.ChildSensors[index];
        }

        /// <summary>
        /// Adds a new sensor by model number
        /// </summary>
        public Sensor AddNewSensor(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // The same add as AddNewSensorBase, but the result is narrowed to Sensor.
            var area = new Commands.AddNewAreaChildSensorCommand(this, GetSensorObjectType(modelInfo), modelInfo).Execute() as Area;
            // The as-cast yields null when the new child is a SensorBase of some other kind, so
            // callers must handle null for model numbers that do not produce a Sensor.
            return area.ChildSensors[area.ChildSensors.Count - 1] as Sensor;
        }

        /// <summary>
        ///  Adds a new sensor by model number
        /// </summary>
        public Sensor AddNewSensor(string name, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Named append. The result is narrowed to Sensor the same way.
            var area = new Commands.AddNewAreaChildSensorCommand(this, GetSensorObjectType(modelInfo), name, modelInfo).Execute() as Area;
            return area.ChildSensors[area.ChildSensors.Count - 1] as Sensor;
        }

        /// <summary>
        /// Adds a new sensor by model number at the given index
        /// </summary>
        public Sensor AddNewSensor(int index, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Indexed insert. The sensor is read at index and then narrowed to Sensor.
            var area = new Commands.AddNewAreaChildSensorCommand(this, GetSensorObjectType(modelInfo), index, modelInfo).Execute() as Area;
            return area.ChildSensors[index] as Sensor;
        }

        /// <summary>
        /// Adds a new sensor by model number at the given index
        /// </summary>
        public Sensor AddNewSensor(int index, string name, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Name and index both go to the command, in that order, and the result is read back at
            // index.
            var area = new Commands.AddNewAreaChildSensorCommand(this, GetSensorObjectType(modelInfo), name, index, modelInfo).Execute() as Area;
            return area.ChildSensors[index] as Sensor;
        }

        /// <summary>
        /// Moves the given sensor to the end of the child list.
        /// </summary>
        /// <param name="child">The sensor to move.</param>
        public void MoveSensor(SensorBase child)
        {
            // Moves the sensor to the end of the list with the index-free MoveChildCommand.
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        ///  Moves a sensor to a specific index. If the index is out of bounds,
        /// an exception is thrown.
        /// </summary>
        /// <param name="index">The index to move the sensor to.</param>
        /// <param name="child">The sensor to move.</param>
        public void MoveSensor(int index, SensorBase child)
        {
            // The index-carrying MoveChildCommand, the same one used for stations and enclosures.
            new Commands.MoveChildCommand(this, child, index).Execute();
        }

        public void MoveSensor(int index, Sensor child)
        {
            // Runs the same command as the SensorBase overload, for an argument typed as Sensor.
            new Commands.MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Adds an enclosure based on the given model number information.
        /// </summary>
        /// <param name="modelInfo">The model number of the enclosure.</param>
        /// <returns>The newly added enclosure.</returns>
        public Enclosure AddNewEnclosure(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Appends by model number without the template flag, then takes the last entry of
            // ChildEnclosures.
            var area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, modelInfo).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }

        /// <summary>
        /// Adds an enclosure based on the given model number information.
        /// </summary>
        /// <param name="modelInfo">The model number of the enclosure.</param>
        /// <param name="dontAssignTemplate">do not get template (device data) in the command and do not set device refid</param>
        /// <returns>The newly added enclosure.</returns>
        public Enclosure AddNewEnclosure(InfoObjects.ModelInfo.ModelInfo modelInfo, bool dontAssignTemplate)
        {
            // The flag is passed unchanged to the command. The new enclosure is still taken from
            // the end of the list.
            var area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, modelInfo, dontAssignTemplate).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }

        /// <summary>
        /// Adds a new enclosure with the given name based on the given model number information.
        /// </summary>
        /// <param name="name">Name of the enclosure.</param>
        /// <param name="modelInfo">The model number of the enclosure.</param>
        /// <returns>The newly added enclosure.</returns>
        public Enclosure AddNewEnclosure(string name, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Named append by model number.
            var area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, name, modelInfo).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }

        /// <summary>
        /// Adds a new enclosure with the given name based on the given model number information.
        /// </summary>
        /// <param name="name">Name of the enclosure.</param>
        /// <param name="modelInfo">The model number of the enclosure.</param>
        /// <param name="dontAssignTemplate">do not get template (device data) in the command and do not set device refid</param>
        /// <returns>The newly added enclosure.</returns>
        public Enclosure AddNewEnclosure(string name, InfoObjects.ModelInfo.ModelInfo modelInfo, bool dontAssignTemplate)
        {
            // Named append with the template flag passed through.
            var area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, name, modelInfo, dontAssignTemplate).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }

        /// <summary>
        /// Adds a new enclosure at the given index, based on the given model number information.
        /// </summary>
        /// <param name="index">Index of the enclosure.</param>
        /// <param name="modelInfo">The model number of the enclosure.</param>
        /// <returns>The newly added enclosure.</returns>
        public Enclosure AddNewEnclosure(int index, InfoObjects.ModelInfo.ModelInfo modelInfo, bool dontAssignTemplate = false)
        {
            // Because of the default false, a call to AddNewEnclosure(index, modelInfo) resolves
            // here and does assign a template. The result is read back at index.
            var area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, index, modelInfo, dontAssignTemplate).Execute() as Area;
            return area.ChildEnclosures[index];
        }

        /// <summary>
        /// Adds a new enclosure at the given index and with the given name, based on the given model number information.
        /// </summary>
        /// <param name="index">Index of the enclosure.</param>
        /// <param name="name">Name of the enclosure.</param>
        /// <param name="modelInfo">The model number of the enclosure.</param>
        /// <returns>The newly added enclosure.</returns>
        public Enclosure AddNewEnclosure(int index, string name, InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // The command receives the name before the index, which is the reverse of this
            // method's own parameter order.
            var area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, name, index, modelInfo).Execute() as Area;
            return area.ChildEnclosures[index];
        }

        /// <summary>
        /// Adds a new enclosure for a pasted copy.
        /// </summary>
        /// <param name="enclosure">The enclosure being pasted.</param>
        public Enclosure AddNewEnclosureForPaste(Enclosure enclosure)
        {
            // The name is derived from the source first. The source's IsAutoAddedWithLoad value is
            // passed as dontAssignTemplate, so an auto-added source produces a new enclosure
            // without template assignment.
            Enclosure newEnclosure = AddNewEnclosure(GetNextAvailableNameInList(ObjectType.Enclosure, enclosure.Name), enclosure.ModelInfo, enclosure.IsAutoAddedWithLoad);
            // Copying happens only after the new enclosure exists, and the new one is returned.
            enclosure.CopySingleChildProperty(newEnclosure);
            return newEnclosure;
        }

        /// <summary>
        /// Adds a new enclosure for calculated interface based on model number information.
        /// </summary>
        /// <param name="modelInfo">The model number of the enclosure.</param>
        /// <returns>The newly added enclosure.</returns>
        public Enclosure AddNewEnclosureForCalculatedInterface(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Uses the same command arguments as AddNewEnclosure(modelInfo, true), with the flag
            // always set.
            var area = new Commands.AddNewAreaChildCommand(this, ObjectType.Enclosure, modelInfo, true).Execute() as Area;
            return area.ChildEnclosures[area.ChildEnclosures.Count - 1];
        }

        /// <summary>
        /// MoveChild an enclosure to the end of the child list.
        /// </summary>
        /// <param name="child">enclosure to move.</param>
        public void MoveEnclosure(Enclosure child)
        {
            // Moves the enclosure to the end of the list with the index-free MoveChildCommand.
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// MoveChild an processorSys to the end of the child list.
        /// </summary>
        /// <param name="child">processor system to move.</param>
        public void MoveProcessorSystem(ProcessorSystem child)
        {
            // Processor systems use the same index-free move, so they are also placed at the end.
            new Commands.MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// MoveChild an enclosure to a specific index. If the index is out of bounds,
        /// an exception is thrown.
        /// </summary>
        /// <param name="index">The index to move the enclosure to.</param>
        /// <param name="child">The enclosure to move.</param>
        public void MoveEnclosure(int index, Enclosure child)
        {
            // The index travels with the command. The summary states that an out-of-bounds index
            // throws.
            new Commands.MoveChildCommand(this, child, index).Execute();
        }

        /// <summary>
        /// Rearranges enclosures.  This is needed to make Reorder function work for Enclosure.
        /// </summary>
        /// <param name="childToMove">The child to move.</param>
        /// <param name="sibling">The sibling to move by.</param>
        /// <param name="moveBefore">Location choice.</param>
        public void MoveEnclosure(Enclosure childToMove, Enclosure sibling, bool moveBefore)
        {
            // A single command covers both directions. When moveBefore is true, childToMove goes
            // before sibling; when false, after it.
            new Commands.MoveBeforeOrAfterChildCommand(this, childToMove, sibling, moveBefore).Execute();
        }

        /// <summary>
        /// Moves a enclosure before another child enclosure.
        /// </summary>
        /// <param name="childToMove">The enclosure to move.</param>
        /// <param name="sibling">The sibling, before or after which the object will be moved.</param>
        public void MoveEnclosureBefore(Enclosure childToMove, Enclosure sibling)
        {
            // Wrapper that always passes true.
            this.MoveEnclosure(childToMove, sibling, true);
        }

        /// <summary>
        /// Moves a enclosure after another child enclosure.
        /// </summary>
        /// <param name="childToMove">The enclosure to move.</param>
        /// <param name="sibling">The sibling, before or after which the object will be moved.</param>
        public void MoveEnclosureAfter(Enclosure childToMove, Enclosure sibling)
        {
            // Wrapper that always passes false.
            this.MoveEnclosure(childToMove, sibling, false);
        }

        /// <summary>
        /// Adds a new SwitchLeg with Load Type
        /// </summary>
        /// <param name="loadtype">The Load Type</param>
        /// <returns>Newly Added SwitchLeg</returns>
        public SwitchLeg AddNewSwitchLeg(LoadType loadtype, bool addGO = true)
        {
            // Uses the load-type command with no name, and addGO defaults to true. The new switch
            // leg is taken from the end of ChildSwitchLegs.
            var area = new Commands.AddNewSwitchLegWithLoadTypeCommand(this, loadtype, addGO).Execute() as Area;
            return area.ChildSwitchLegs[area.ChildSwitchLegs.Count - 1];
        }

        /// <summary>
        /// Adds a new SwitchLeg with Load Type
        /// </summary>
        /// <param name="name">The name of the SwitchLeg</param>
        /// <param name="loadtype">The Load Type</param>
        /// <returns>Newly Added SwitchLeg</returns>
        public SwitchLeg AddNewSwitchLeg(string name, LoadType loadtype)
        {
            // Always passes addGO as true, so this is the same as the three-argument overload
            // called with true.
            var area = new Commands.AddNewSwitchLegWithLoadTypeCommand(this, name, loadtype, true).Execute() as Area;
            return area.ChildSwitchLegs[area.ChildSwitchLegs.Count - 1];
        }

        /// <summary>
        /// Adds a new SwitchLeg with Load Type
        /// </summary>
        /// <param name="name">The name of the SwitchLeg</param>
        /// <param name="loadtype">The Load Type</param>
        /// <returns>Newly Added SwitchLeg</returns>
        public SwitchLeg AddNewSwitchLeg(string name, LoadType loadtype, bool addGO)
        {
            // Passes the caller's addGO value through to the command.
            var area = new Commands.AddNewSwitchLegWithLoadTypeCommand(this, name, loadtype, addGO).Execute() as Area;
            return area.ChildSwitchLegs[area.ChildSwitchLegs.Count - 1];
        }


        /// <summary>
        /// Adds a new switchleg with the default name.
        /// </summary>
        /// <returns>The new switchleg.</returns>
        public SwitchLeg AddNewSwitchLeg()
        {
            // Uses the generic add command, so no load type is given, unlike the load-type
            // overloads above.
            var area = new Commands.AddNewChildCommand(this, ObjectType.SwitchLeg).Execute() as Area;
            return area.ChildSwitchLegs[area.ChildSwitchLegs.Count - 1];
        }

        public SwitchLeg AddNewSwitchLeg(uint objectId, string xid, LoadType loadType)
        {
            // Adds through the load-type overload with a default name and addGO true.
            var switchLeg = AddNewSwitchLeg(loadType);
            // The objectId and xid are applied to the new switch leg as a separate step after the
            // command has run.
            switchLeg.UpdateDomainObject(objectId, xid);
            return switchLeg;
        }

        /// <summary>
        /// Adds a new switchleg with the given name.
        /// </summary>
        /// <param name="name">The name of the switchleg.</param>
        /// <returns>The new switchLeg.</returns>
        public SwitchLeg AddNewSwitchLeg(string name)
        {
            // Named variant of the generic add. The switch leg is read from the end of the list.
            var area = new Commands.AddNewChildCommand(this, ObjectType.SwitchLeg, name).Execute() as Area;
            return area.ChildSwitchLegs[area.ChildSwitchLegs.Count - 1];
        }
    }
}
