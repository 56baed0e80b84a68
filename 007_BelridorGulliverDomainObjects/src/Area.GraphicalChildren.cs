/*
 * Adds children to an area: sensors, enclosures, control stations, zones, switch legs, shades,
 * shade groups and shape containers, and creates matching floor-plan objects for them when needed.
 * Most paths insert the child into the right child list, then re-check licensing or PoE warnings,
 * then either attach a given graphical object or create one. Whether one is created depends on one
 * shared test: the area is a warehouse area, or it has its own graphical object that is not its
 * parent floor. The shade paths build a switch leg, wrap it in a zone with ZoneNumber 999 and
 * attach it to a shade group.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Collections;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

    /// <summary>
    /// The domain object model for Area
    /// </summary>
    public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
    {
        /// <summary>
        /// Creates the Graphical shade switchleg and assign to the Switchleg.
        /// </summary>
        /// <param name="shadeSwitchLeg">DomainObject to Assign </param>
        internal void AddGraphicalShadeSwitchLeg(ShadeSwitchLeg shadeSwitchLeg)
        {
            // The && binds tighter than ||, so this reads "warehouse area, or (has its own
            // graphical object and that object is not the parent floor)". An area drawn only as
            // its floor gets no switch leg symbol.
            if (IsWarehouseArea || DefaultAssignedGraphicalObject != null && DefaultAssignedGraphicalObject != DefaultParentFloor)
            {
                // The symbol is always placed on the area's parent floor, even when the area has
                // its own graphical object.
                DefaultParentFloor.AddNewGraphicalObject(GraphicalItemType.ShadeSwitchLeg, shadeSwitchLeg);
            }
        }

        /// <summary>
        /// Creates the Graphical Switchleg group and assigns to the Switchleg group.
        /// </summary>
        /// <param name="switchLegGroup">The switch leg group.</param>
        internal void AddGraphicalSwitchLegGroup(SwitchLegGroup switchLegGroup)
        {
            // Finds the first fixture assignment, across all switch legs in the group, that
            // already has a graphical object. Its placement is reused for the group symbol.
            var sl = switchLegGroup.GetAssociatedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments())
                    .FirstOrDefault(fa => fa.DefaultAssignedGraphicalObject != null);
            // The group symbol goes on the floor of that fixture assignment's graphical object, or
            // on the area's parent floor when no assignment is drawn. Unlike the other add paths,
            // this runs without the warehouse or own-graphic test.
            GraphicalSwitchLegGroup newGrpObj = (GraphicalSwitchLegGroup)(sl?.DefaultAssignedGraphicalObject.DefaultParentFloor ?? DefaultParentFloor).AddNewGraphicalObject(GraphicalItemType.SwitchLegGroup, switchLegGroup);

            // With no drawn fixture assignment, the new group object keeps whatever drawing data
            // AddNewGraphicalObject gave it.
            if (sl != null)
            {
                //set existing  FA's drawingdata.
                newGrpObj.SetProperty("DrawingData", ((GraphicalFixtureAssignment)sl.DefaultAssignedGraphicalObject).GetDrawingData());

                // Runs after DrawingData is copied, so the reference text is laid out from the
                // fixture's drawing data and not the default.
                newGrpObj.UpdateReferenceTextDrawingData(null);
            }
        }

        /// <summary>
        /// Creates the Graphical device and assign to the Device.
        /// If GO Floor name is instance return, else create new GA
        /// </summary>
        /// <param name="domainObject">The template.</param>
        /// <param name="modelInfo">The model information.</param>
        internal GraphicalDomainObjectBase AddGraphicalDevice(ProjectDomainObjectBase domainObject, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Stays null when no model information is passed, so callers must handle a null
            // result.
            GraphicalDomainObjectBase graphicalDomainObjectBase = null;

            if (modelInfo != null)
            {
                // The graphical item type comes from the model information, so one method serves
                // every device kind.
                graphicalDomainObjectBase = AddGraphicalItem(domainObject, modelInfo, modelInfo.GetGraphicalItemType());
            }

            return graphicalDomainObjectBase;
        }

        /// <summary>
        /// Creates the Graphical control station and assign to the control station.
        /// </summary>
        /// <param name="controlStation">The control station.</param>
        internal GraphicalControlStation AddGraphicalControlStation(ControlStation controlStation)
        {
            // Returns null when any device cannot be drawn, and then no symbol is made.
            GraphicalControlStation newGraphicalControlStation = null;

            // All returns true for an empty sequence, so a control station with no devices still
            // gets a symbol.
            if (controlStation.ObservableControlStationDevices.All(cs => cs.ModelInfo.CanRenderOnCanvas()))
            {
                // Unlike devices and switch legs, a control station symbol is made without the
                // warehouse or own-graphic test on the area.
                newGraphicalControlStation = (GraphicalControlStation)DefaultParentFloor.AddNewGraphicalObject(GraphicalItemType.ControlStation, controlStation);
            }

            return newGraphicalControlStation;
        }

        /// <summary>
        /// Adds the graphical item if required.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <param name="modelInfo">The model information.</param>
        /// <param name="graphicalItemType">Default GO type to create if graphical object doesn't exists.</param>
        private GraphicalDomainObjectBase AddGraphicalItem(ProjectDomainObjectBase domainObject, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, GraphicalItemType graphicalItemType)
        {
            // Null is returned when the area fails the placement test or the model cannot render
            // on the canvas.
            GraphicalDomainObjectBase graphicalDomainObjectBase = null;
            // Same placement test as the shade switch leg path. Both conditions must hold before
            // the model's render check is even made.
            if (IsWarehouseArea || DefaultAssignedGraphicalObject != null && DefaultAssignedGraphicalObject != DefaultParentFloor)
            {
                if (modelInfo.CanRenderOnCanvas())
                {
                    graphicalDomainObjectBase = DefaultParentFloor.AddNewGraphicalObject(graphicalItemType, domainObject);
                }
            }

            return graphicalDomainObjectBase;
        }

        /// <summary>
        /// Updates the Graphical Object For Assignable like Device,Enclosure and ControlStation.
        /// </summary>
        /// <param name="childToUpdate">The child to update.</param>
        /// <param name="graphicalDomainObjectBase"><see cref="GraphicalDomainObjectBase"/>The graphical object to update</param>
        private void UpdateGraphicalObject(ProjectDomainObjectBase childToUpdate, GraphicalDomainObjectBase graphicalDomainObjectBase)
        {
            // This test differs from the add paths: it uses !IsSheet() instead of comparing with
            // the parent floor. The child redraws itself when the area can show graphics;
            // otherwise any existing symbol is deleted.
            if (IsWarehouseArea || DefaultAssignedGraphicalObject != null && !IsSheet())
            {
                childToUpdate.UpdateGraphicalObject();
            }
            else
            {
                // The null-conditional lets a child with no symbol fall through to the T-link
                // update.
                graphicalDomainObjectBase?.Delete();
            }

            // Runs on both branches, so neighbouring T-taps are refreshed whether the symbol was
            // redrawn or deleted.
            UpdateGraphicalTLink(childToUpdate);
        }

        /// <summary>
        /// Updates the Graphical TLink.
        /// </summary>
        /// <param name="childToUpdate">The child to update.</param>
        private void UpdateGraphicalTLink(ProjectDomainObjectBase childToUpdate)
        {
            // Starts empty so that object types other than control station and enclosure skip the
            // loop.
            IEnumerable<DomainDeviceBase> controlStationDevices = new List<DomainDeviceBase>();
            var graphichlObj = new List<GraphicalDomainObjectBase>();
            switch (childToUpdate.ObjectType)
            {
                case ObjectType.ControlStation: //CS
                    // OfType keeps only the entries that are DomainDeviceBase and drops any
                    // others.
                    controlStationDevices = ((ControlStation)childToUpdate).ObservableControlStationDevices.OfType<DomainDeviceBase>();
                    break;
                case ObjectType.Enclosure: //ENC
                    controlStationDevices = ((Enclosure)childToUpdate).ObservableEnclosureDevices.OfType<DomainDeviceBase>();
                    break;
            }

            foreach (DomainDeviceBase deviceBase in controlStationDevices)
            {
                // A device with no visible T-link node returns null, and the null-conditional
                // below skips it.
                var tLinkNode = deviceBase.GetVisibleTLinkNodeForDevice();
                tLinkNode?.UpdateNeighbourTTaps();
            }

            //Updates the cross floor reference note for the areas in the list
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(graphichlObj);
        }

        /// <summary>
        /// Adds the new child internal for the given child object type and index. This method is
        /// meant to be used for assigning devices and other domain children to this area.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="index">The index on which the child has to be inserted.</param>
        /// <param name="template">The template to be used for creation.</param>
        /// <returns>
        /// The newly added child
        /// </returns>
        internal ProjectDomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, DeviceTemplateReadOnly template)
        {
            // Passing a null graphical object makes sensors and enclosures create their own symbol
            // through AddGraphicalDevice.
            return AddNewChildInternal(childObjectType, index, template, null);
        }

        /// <summary>
        /// Adds the new child internal to this area from a Graphical(Copy paste or Move) operation.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="index">The index on which the child has to be inserted.</param>
        /// <param name="template">The template to be used for adding.</param>
        /// <param name="graphicalObject">The graphical object corresponding to the new child. This will be assigned
        /// to the newly added object.</param>
        /// <returns>
        /// The newly added child
        /// </returns>
        /// <exception cref="System.NotSupportedException">keyAddingInvalidDomainchild</exception>
        internal ProjectDomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            // Sensors and enclosures are built from the template's model information. Control
            // stations get the whole template instead.
            var modelInfo = template.GetProperty<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>(Parameter.ModelInfo);

            switch (childObjectType)
            {
                case ObjectType.VehicleOccupancySensor:
                case ObjectType.Sensor:
                    // Sensor and vehicle occupancy sensor share this path, and the list decides
                    // the concrete sensor from modelInfo.
                    var sensors = ChildSensors.InsertNew(index, modelInfo);
                    if (graphicalObject != null)
                        sensors.AssignGraphicalObject(graphicalObject);
                    // The template is linked before the symbol is created, so the new symbol sees
                    // a fully set-up sensor.
                    template.AssignTemplateUser(sensors);
                    if (graphicalObject == null)
                        AddGraphicalDevice(sensors, template.ModelInfo);
                    return sensors;
                case ObjectType.ControlStation:
                    // The control station list handles the template itself. No graphical object is
                    // created or assigned here, even when graphicalObject is given.
                    return ChildControlStations.InsertNew(index, template);
                case ObjectType.Enclosure:
                    Enclosure newEnclosure = ChildEnclosures.InsertNew(index, modelInfo);
                    // Processors are assigned straight after insertion, before the template is
                    // linked and the panel contents are recalculated.
                    AssignAllProcessorsOfEnclosure(newEnclosure);
                    if (graphicalObject != null)
                        newEnclosure.AssignGraphicalObject(graphicalObject);
                    template.AssignTemplateUser(newEnclosure);
                    // Needs the template linked on the line above, since the contained components
                    // are recalculated from that template.
                    newEnclosure.RecalculateContainedComponentsinQSPanel(template);
                    if (graphicalObject == null)
                        AddGraphicalDevice(newEnclosure, template.ModelInfo);
                    // Runs last, so the project-wide PoE warnings include the new enclosure and
                    // its processors.
                    Project.Fetch().UpdatePoEWarnings();
                    return newEnclosure;
            }
            // Reached for every object type not handled above. The message names both the
            // requested child type and this area's type.
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.keyAddingInvalidDomainchild, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Adds the new child internal for the given child object type, index and name. This method is
        /// meant to be used for assigning devices and other domain children to this area.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name">The name for the new child.</param>
        /// <param name="index">The index on which the child has to be inserted.</param>
        /// <param name="template">The template to be used for creation.</param>
        /// <returns>
        /// The newly added child
        /// </returns>
        internal ProjectDomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, int index, DeviceTemplateReadOnly template)
        {
            // Passes a null graphical object. The named overload below has no branch that creates
            // a symbol, so the new enclosure is left without one.
            return AddNewChildInternal(childObjectType, name, index, template, null);
        }

        /// <summary>
        /// Adds the new child internal to this area from a Graphical(Copy paste or Move) operation.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name">The name for the new child.</param>
        /// <param name="index">The index on which the child has to be inserted.</param>
        /// <param name="template">The template to be used for adding.</param>
        /// <param name="graphicalObject">The graphical object corresponding to the new child. This will be assigned
        /// to the newly added object.</param>
        /// <returns>
        /// The newly added child
        /// </returns>
        /// <exception cref="System.NotSupportedException">keyAddingInvalidDomainchild</exception>
        internal ProjectDomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, int index, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            // Only enclosures are supported by the named overload. Every other type falls through
            // to the exception.
            var modelInfo = template.GetProperty<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>(Parameter.ModelInfo);
            if (childObjectType == ObjectType.Enclosure)

            {
                // Same order of steps as the unnamed enclosure path: insert, assign processors,
                // optional graphic, template, panel recalculation, PoE warnings.
                var newEnclosure = ChildEnclosures.InsertNew(index, name, modelInfo);
                AssignAllProcessorsOfEnclosure(newEnclosure);
                if (graphicalObject != null)
                    newEnclosure.AssignGraphicalObject(graphicalObject);
                template.AssignTemplateUser(newEnclosure);
                newEnclosure.RecalculateContainedComponentsinQSPanel(template);
                Project.Fetch().UpdatePoEWarnings();
                return newEnclosure;
            }
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.keyAddingInvalidDomainchild, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Adds the new PartitionWall internal.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="points">The points.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException"></exception>
        internal DomainObjectBase AddNewChildInternal(string name, ObjectType childObjectType, List<Point> points)
        {
            if (childObjectType == ObjectType.ShapeContainer)
            {
                // The new container replaces whatever ShapeContainer the area held before, and the
                // same instance is returned.
                return this.ShapeContainer = ShapeContainer.Create(name, this, points);
            }
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.keyAddingInvalidDomainchild, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Inserts a new child for the composite at the specified index with the specified name. Passes the request
        /// to the specific child list and returns back the newly added child.
        /// </summary>
        /// <param name="childObjectType">Type of the child to be added</param>
        /// <param name="index">The index in the specific child collection where the object has to be inserted</param>
        /// <param name="name">The name to be given to the newly added object</param>
        /// <returns>
        /// The newly added child object
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                #region Area
                case ObjectType.Area:
                    // The group associations are updated before the integration-port check, so the
                    // new child area is already linked to its groups when that check runs.
                    Area newArea = ChildAreas.InsertNew(index, name);
                    UpdateAreaGroupAreaAssociationOnNewChildAreaAdd(newArea, null);
                    // Once this area holds a child area it is no longer a leaf, and its
                    // integration port area associations are all removed.
                    if (!IsLeaf)
                    {
                        DeleteAllIntegrationPortAreaAssociations();
                    }
                    return newArea;
                #endregion

                #region Zone
                case ObjectType.ShadeZone:
                case ObjectType.HorizontalShade:
                case ObjectType.SoftSheerZone:
                    // Plain, horizontal and soft sheer shade zones share one insert method, which
                    // uses the object type to pick the zone kind.
                    return ChildZones.InsertNewShade(childObjectType, index, name);
                case ObjectType.PhantomHVACSystem:
                    return ChildZones.InsertNewPhantomHVACZone(childObjectType, index, name);
                case ObjectType.HVAC:
                    return ChildZones.InsertNewHVACZone(childObjectType, index, name);
                case ObjectType.ChromaZone:
                    return ChildZones.InsertNewChromaZone(index, name);
                case ObjectType.Zone:
                    return ChildZones.InsertNew(index, name);
                #endregion
                #region ControlStation
                case ObjectType.ControlStation:
                    // The cast to the base list picks its name-based InsertNew rather than the
                    // template overload used for assignment.
                    return ((DomainObjectListBase<ControlStation, Area>)ChildControlStations).InsertNew(index, name);
                #endregion

                #region SwitchLegs
                case ObjectType.SwitchLeg:
                    var switchlegs = ChildSwitchLegs.InsertNew(index, name);
                    // Every new switch leg re-checks licensing for its load type, so adding a leg
                    // can change license state.
                    ReEvaluateLicenseForLoadType(switchlegs.LoadType);
                    return switchlegs;
                case ObjectType.ShadeSwitchLeg:
                case ObjectType.VenetianBlindSwitchLeg:
                    // Shade and soft sheer shade switch legs share one insert method, which uses
                    // the object type to pick the leg kind.
                    var shadeSwitchlegs = ChildSwitchLegs.InsertNewShade(childObjectType, index, name);
                    ReEvaluateLicenseForLoadType(shadeSwitchlegs.LoadType);
                    return shadeSwitchlegs;
                #endregion

                #region Area
                case ObjectType.DaylightingRegion:
                    return ChildDaylightingRegions.InsertNew(index, name);
                case ObjectType.PartitionWall:
                    // Goes through the private field rather than a property, unlike the other
                    // child lists here.
                    return childPartitionWalls.InsertNew(index, name);
                #endregion

                #region LineItem
                case ObjectType.LineItem:
                    return ChildLineItems.InsertNew(index, name);
                #endregion LineItem

                #region ProcessorSystem
                case ObjectType.ProcessorSystem:
                    return ChildProcessorSystems.InsertNew(index, name);
                #endregion ProcessorSystem

                #region SwitchLegGroups
                case ObjectType.SwitchLegGroup:
                    return ChildSwitchLegGroups.InsertNew(index, name);
                #endregion
                #region Preset
                case ObjectType.Preset:
                    // Presets added by name are always created as shared scenes.
                    return ChildPresets.InsertNew(index, name, PresetType.SharedScene);
                #endregion
                #region Sequence
                case ObjectType.Sequence:
                    // The object type is passed on so the sequence list can create the matching
                    // kind.
                    return ChildSequences.InsertNew(index, name, childObjectType);
                    #endregion
            }
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.keyAddingInvalidDomainchild, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Adds the new child internal from a GraphicalConnect operation.
        /// </summary>
        /// <param name="childObjectType">Type of the child to be added.Only certain devices can be added with this method</param>
        /// <param name="index">The index at which the object should be added</param>
        /// <param name="name">The name to be provided to the newly added child</param>
        /// <param name="modelInfo">The model information for the newly added child</param>
        /// <returns>
        /// The newly added child
        /// </returns>
        /// <exception cref="System.NotSupportedException">keyAddingInvalidDomainchild</exception>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // Used by graphical connect. Enclosures and sensors added here always get a symbol,
            // since no graphical object is passed in.
            switch (childObjectType)
            {
                case ObjectType.Enclosure:
                    var enclosure = ChildEnclosures.InsertNew(index, name, modelInfo);
                    AssignAllProcessorsOfEnclosure(enclosure);
                    // The template is looked up from the model information, unlike the assignment
                    // path, which receives it directly.
                    AssignTemplate(modelInfo, enclosure);
                    AddGraphicalDevice(enclosure, modelInfo);
                    // Refreshed after the symbol is added, so project-wide PoE warnings include
                    // the new enclosure.
                    Project.Fetch().UpdatePoEWarnings();
                    return enclosure;
                case ObjectType.VehicleOccupancySensor:
                case ObjectType.Sensor:
                    // Both sensor object types go through the same named insert, and the model
                    // information decides the concrete sensor.
                    var sensor = ChildSensors.InsertNew(index, name, modelInfo);
                    AssignTemplate(modelInfo, sensor);
                    AddGraphicalDevice(sensor, modelInfo);
                    return sensor;
                   
            }
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.keyAddingInvalidDomainchild, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Creates a new switch leg and adds it to the parent
        /// </summary>
        /// <returns>The instance that was created</returns>
        internal DomainObjectBase AddNewSwitchLegInternal(bool addGO  = true)
        {
            // Each overload only picks the list's AddNew variant. Licensing and the optional
            // symbol are shared through OnNewSwitchlegCreated.
            SwitchLeg newSwitchLeg = ChildSwitchLegs.AddNew();
            OnNewSwitchlegCreated(newSwitchLeg, addGO);
            return newSwitchLeg;
        }

        /// <summary>
        /// Creates a new switch leg with the specified load type and adds it to the parent
        /// </summary>
        /// <param name="loadType">The load type of the new switch leg</param>
        /// <returns>
        /// The instance that was created
        /// </returns>
        internal DomainObjectBase AddNewSwitchLegInternal(LoadType loadType, bool addGO = true)
        {
            SwitchLeg newSwitchLeg = ChildSwitchLegs.AddNew(loadType);
            OnNewSwitchlegCreated(newSwitchLeg, addGO);
            return newSwitchLeg;
        }

        /// <summary>
        /// Creates a new switch leg with the specified load type and name and adds it to the parent
        /// </summary>
        /// <param name="name">The name for the new switch leg</param>
        /// <param name="loadType">The load type of the new switch leg</param>
        /// <returns>
        /// The instance that was created
        /// </returns>
        internal DomainObjectBase AddNewSwitchLegInternal(string name, LoadType loadType, bool addGO = true)
        {
            SwitchLeg newSwitchLeg = ChildSwitchLegs.AddNew(name, loadType);
            OnNewSwitchlegCreated(newSwitchLeg, addGO);
            return newSwitchLeg;
        }

        /// <summary>
        /// Shared tail of the switch leg overloads. With addGO false, the leg is added without any
        /// floor-plan symbol.
        /// </summary>
        private void OnNewSwitchlegCreated(SwitchLeg switchLeg, bool addGO = true)
        {
            ReEvaluateLicenseForLoadType(switchLeg.LoadType);           
            if (addGO)
            {
                // Assumes a new switch leg already holds at least one fixture assignment. Indexing
                // an empty collection throws.
                AddGraphicalItemIfRequired(switchLeg.ObservableFixtureAssignments[0]);
            }
        }

        /// <summary>
        /// Adds the graphical item if required.
        /// </summary>
        /// <param name="fixtureAssignment">The fixture assignment.</param>
        internal void AddGraphicalItemIfRequired(FixtureAssignment fixtureAssignment)
        {
            // The fixture assignment's own support check comes first, then the same area placement
            // test as the device paths.
            if (fixtureAssignment.SupportGraphicalObject())
            {
                if (this.IsWarehouseArea || this.DefaultAssignedGraphicalObject != null && this.DefaultAssignedGraphicalObject != this.DefaultParentFloor)
                {
                    this.AddGraphicalFixtureAssignment(fixtureAssignment);
                }
            }
        }

        /// <summary>
        /// Add New Graphical SmartLamp into the project. 
        /// </summary>
        /// <param name="smartLamp"></param>
        /// <param name="graphicalSheet">GraphicalSheet Object</param>
        internal void AddGraphicalSmartLampIfRequired(SmartLamp smartLamp, GraphicalSheet graphicalSheet = null)
        {
            // A sheet passed explicitly always wins, and the area placement test is skipped.
            if (graphicalSheet != null)
                graphicalSheet.AddGraphicalSmartLampInternal(smartLamp);
            else if (IsWarehouseArea || (DefaultAssignedGraphicalObject != null && DefaultAssignedGraphicalObject != DefaultParentFloor))
                DefaultParentFloor.AddGraphicalSmartLampInternal(smartLamp);
        }

        /// <summary>
        /// Adds the shade to the area and the shadeSwitchleg to project. ShadeGroup should be assigned to zone seperately
        /// </summary>
        /// <param name="shadeType">The type of the shade to add</param>
        /// <returns>The shade that was added</returns>
        internal ShadeSwitchLeg AddNewShadeInternal(ShadeType shadeType, GraphicalDomainObjectBase graphicalObject = null)
        {
            // Each AddNewShadeInternal overload follows the same three steps: create the leg
            // through the matching list overload, re-check licensing for its load type, then
            // attach or create its symbol.
            ShadeSwitchLeg shadeSwitchleg = ChildSwitchLegs.AddNew(shadeType);
            ReEvaluateLicenseForLoadType(shadeSwitchleg.LoadType);
            AssignGraphicalShadeSwitchLeg(shadeSwitchleg, graphicalObject);
            return shadeSwitchleg;
        }

        /// <summary>
        /// Adds the shade with the specified fabric to the area and the shadeSwitchleg to project.ShadeGroup should be assigned to zone seperately.
        /// </summary>
        /// <param name="shadeType">The type of the shade to be added</param>
        /// <param name="fabric">The fabric type for the shade.</param>
        /// <returns>The shade that was added</returns>
        internal ShadeSwitchLeg AddNewShadeInternal(ShadeType shadeType, FabricType fabric, GraphicalDomainObjectBase graphicalObject = null)
        {
            ShadeSwitchLeg shadeSwitchleg = ChildSwitchLegs.AddNew(shadeType, fabric);
            ReEvaluateLicenseForLoadType(shadeSwitchleg.LoadType);
            AssignGraphicalShadeSwitchLeg(shadeSwitchleg, graphicalObject);
            return shadeSwitchleg;
        }

        /// <summary>
        /// Adds the shade to the area with the given name and the shadeSwitchleg to project.ShadeGroup should be assigned to zone seperately.
        /// </summary>
        /// <param name="shadeType">The type of the shade to add</param>
        /// <param name="name">The name for the newly added shade</param>
        /// <param name="graphicalObject">The graphical object</param>
        /// <returns></returns>
        internal ShadeSwitchLeg AddNewShadeInternal(ShadeType shadeType, string name, GraphicalDomainObjectBase graphicalObject = null)
        {
            ShadeSwitchLeg shadeSwitchleg = ChildSwitchLegs.AddNew(shadeType, name);
            ReEvaluateLicenseForLoadType(shadeSwitchleg.LoadType);
            AssignGraphicalShadeSwitchLeg(shadeSwitchleg, graphicalObject);
            return shadeSwitchleg;
        }

        /// <summary>
        /// Adds the shade to the area with the given name, fabric and create shadeSwitchleg to project.ShadeGroup should be assigned to zone seperately.
        /// </summary>
        /// <param name="shadeType">The type of the shade to add</param>
        /// <param name="fabric">The fabric type of the shade to add</param>
        /// <param name="name">The name for the newly added shade</param>
        /// <param name="graphicalObject">The graphical object</param>
        /// <returns></returns>
        internal ShadeSwitchLeg AddNewShadeInternal(ShadeType shadeType, FabricType fabric, string name, GraphicalDomainObjectBase graphicalObject = null)
        {
            ShadeSwitchLeg shadeSwitchleg = ChildSwitchLegs.AddNew(shadeType, fabric, name);
            ReEvaluateLicenseForLoadType(shadeSwitchleg.LoadType);
            AssignGraphicalShadeSwitchLeg(shadeSwitchleg, graphicalObject);
            return shadeSwitchleg;
        }

        /// <summary>
        /// Adds the shade to the area with the given fabric, type and communication Type and create shadeSwitchleg to project.ShadeGroup should be assigned to zone seperately.
        /// </summary>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="fabric">The fabric.</param>
        /// <param name="name">The name.</param>
        /// <param name="shadeCommunicationType">Type of the shade communication.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <returns></returns>
        internal ShadeSwitchLeg AddNewShadeInternal(ShadeType shadeType, FabricType fabric, string name, ShadeCommunicationType shadeCommunicationType, GraphicalDomainObjectBase graphicalObject = null)
        {
            ShadeSwitchLeg shadeSwitchleg;
            // The leg is built with validations suspended, so rules do not fire against a
            // half-set-up shade.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                shadeSwitchleg = this.AddNewShadeInternal(shadeType, fabric, name, graphicalObject);
            }
            // Set after the using block ends, so this assignment is made once validations are no
            // longer suspended.
            shadeSwitchleg.ShadeCommunicationType = shadeCommunicationType;
            return shadeSwitchleg;
        }

        /// <summary>
        /// Adds the shade with the specified name, fabric and index to the area and the shadeSwitchleg to project.ShadeGroup should be assigned to zone seperately.
        /// </summary>
        /// <param name="shadeType">The type of the shade to be added</param>
        /// <param name="fabric">The fabric type for the shade.</param>
        /// <param name="index">The index</param>
        /// <returns>The shade that was added</returns>
        internal ShadeSwitchLeg AddNewShadeInternal(ShadeType shadeType, FabricType fabric, int index, GraphicalDomainObjectBase graphicalObject = null)
        {
            // InsertNew puts the leg at the given index instead of appending it as AddNew does.
            ShadeSwitchLeg shadeSwitchleg = ChildSwitchLegs.InsertNew(shadeType, fabric, index);
            ReEvaluateLicenseForLoadType(shadeSwitchleg.LoadType);
            AssignGraphicalShadeSwitchLeg(shadeSwitchleg, graphicalObject);
            return shadeSwitchleg;
        }

        /// <summary>
        /// Adds the shade with the specified name, fabric and index to the area and the shadeSwitchleg to project.ShadeGroup should be assigned to zone seperately.
        /// </summary>
        /// <param name="shadeType">The type of the shade to be added</param>
        /// <param name="fabric">The fabric type for the shade.</param>
        /// <param name="index">The index</param>
        /// <param name="name">The name of the newly added shade</param>
        /// <returns>The shade that was added</returns>
        internal ShadeSwitchLeg AddNewShadeInternal(ShadeType shadeType, FabricType fabric, int index, string name, GraphicalDomainObjectBase graphicalObject = null)
        {
            ShadeSwitchLeg shadeSwitchleg = ChildSwitchLegs.InsertNew(shadeType, fabric, index, name);
            ReEvaluateLicenseForLoadType(shadeSwitchleg.LoadType);
            AssignGraphicalShadeSwitchLeg(shadeSwitchleg, graphicalObject);
            return shadeSwitchleg;
        }

        /// <summary>
        /// Adds a new shade of the specified <see cref="ShadeType"/> to the area and assigns it to a new <see cref="ShadeZone"/>
        /// </summary>
        /// <param name="name">The name for the new shade zone</param>
        /// <param name="shadeType">The shade type for the new shade</param>
        /// <returns>The ShadeZone that is created and assigned to the added shade</returns>
        internal ShadeZone AddNewShadeAndAssignInternal(string name, ShadeType shadeType, GraphicalDomainObjectBase graphicalObject = null)
        {
            // Creates the switch leg and its zone, then takes the fabric from the zone's first
            // assigned leg. First cannot fail here, because AddNewShadePrivate always assigns one
            // leg.
            ShadeZone zone = AddNewShadePrivate(name, shadeType, graphicalObject);
            FabricType fabric = zone.GetAssignedShadeSwitchLegs().First().Fabric;
            // A null group number picks the overload that reuses an existing group with the same
            // type and fabric.
            ShadeGroup shadeGroup = this.AddNewShadeGroupInternal(shadeType, fabric, default(uint?));
            shadeGroup.AssignZone(zone);
            // Runs after the zone joins the group, and the window height comes from the area or
            // its floor.
            SetShadeWindowHeightFromArea(zone);
            return zone;
        }

        /// <summary>
        /// Create the shadeSwitchleg, inserts to the new zone. Create the new ShadeGroup and add to the Area
        /// </summary>
        /// <param name="name">The name for the new shade zone</param>
        /// <param name="shadeType">The type of the shade to add</param>
        /// <param name="fabric">The fabric for the new shade</param>
        /// <param name="shadeCommunicationType">The shade communication Type</param>
        /// <returns>The ShadeZone that is created and assigned to the added shade</returns>
        internal ShadeZone AddNewShadeAndAssignInternal(string name, ShadeType shadeType, FabricType fabric, ShadeCommunicationType shadeCommunicationType, GraphicalDomainObjectBase graphicalObject = null)
        {
            // The communication type is applied inside AddNewShadePrivate before the group is
            // found or created.
            ShadeZone zone = AddNewShadePrivate(name, shadeType, fabric, graphicalObject, shadeCommunicationType);
            ShadeGroup shadeGroup = this.AddNewShadeGroupInternal(shadeType, fabric, default(uint?));
            shadeGroup.AssignZone(zone);
            SetShadeWindowHeightFromArea(zone);
            return zone;
        }

        /// <summary>
        /// Adds a new shade of the specified <see cref="ShadeGroup"/> to the area and assigns it to a new <see cref="ShadeZone"/>
        /// </summary>
        /// <param name="name">The name for the new shade zone</param>
        /// <param name="shadeGroup">The shadeGroup for the new shade</param>
        /// <returns>The ShadeZone that is created and assigned to the added shade</returns>
        internal ShadeZone AddNewShadeAndAssignInternal(string name, ShadeGroup shadeGroup, GraphicalDomainObjectBase graphicalObject = null)
        {
            // No area-based window height is applied here, because the private overload copies the
            // height and other sizes from the given group.
            ShadeZone zone = this.AddNewShadePrivate(name, shadeGroup, graphicalObject);
            shadeGroup.AssignZone(zone);
            return zone;
        }

        /// <summary>
        /// Adds the new shade private.
        /// Create the ShadeZone and shadeSwitchleg objects and add to the area.
        /// </summary>
        /// <param name="name">The name of the new switchleg.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <returns></returns>
        private ShadeZone AddNewShadePrivate(string name, ShadeType shadeType, GraphicalDomainObjectBase graphicalObject)
        {
            ShadeSwitchLeg shadeSwitchLeg;

            // With no name, the switch leg gets its default name and the zone reuses it, so both
            // share the same name.
            if (string.IsNullOrEmpty(name))
            {
                shadeSwitchLeg = this.AddNewShadeInternal(shadeType, graphicalObject);
                name = shadeSwitchLeg.Name;
            }
            else
            {
                shadeSwitchLeg = this.AddNewShadeInternal(shadeType, name, graphicalObject);
            }

            // set the shadegroup number to a non-existing value so that the zone becomes "Undefined"
            ShadeZone zone = this.AddNewShadeZone(name, shadeType);
            // The switch leg is assigned before ZoneNumber is set, so the zone already holds its
            // leg when the number changes.
            zone.AssignItemInternal(shadeSwitchLeg);
            // Set by property name through SetPropertyInternal, so renaming the ZoneNumber
            // property means changing this string too.
            zone.SetPropertyInternal("ZoneNumber", (uint)999);

            return zone;
        }

        /// <summary>
        /// Constant background sheer maps to a horizontal shade zone, soft sheer types to a soft
        /// sheer zone, and everything else to a plain shade zone. The generic child result is cast
        /// to ShadeZone.
        /// </summary>
        private ShadeZone AddNewShadeZone(string name, ShadeType shadeType)
        {
            ShadeZone zone;
            if (shadeType == ShadeType.ConstantBackgroundSheer)
                zone = (ShadeZone)this.AddNewChildInternal(ObjectType.HorizontalShade, name);
            else if(shadeType.IsSoftSheerShade())
                zone = (ShadeZone)this.AddNewChildInternal(ObjectType.SoftSheerZone, name);
            else
                zone = (ShadeZone)this.AddNewChildInternal(ObjectType.ShadeZone, name);
            return zone;
        }

        /// <summary>
        /// Adds the new shade private.
        /// Create the ShadeZone and shadeSwitchleg objects and add to the area.
        /// </summary>
        /// <param name="name">The name of the new switchleg.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="fabric">The fabric.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <param name="shadeCommunicationType">Type of the shade communication.</param>
        /// <returns></returns>
        private ShadeZone AddNewShadePrivate(string name, ShadeType shadeType, FabricType fabric, GraphicalDomainObjectBase graphicalObject, ShadeCommunicationType shadeCommunicationType)
        {
            ShadeSwitchLeg shadeSwitchLeg;
            // The suspension covers creating the leg and its symbol, but not the zone, which is
            // created after the block ends.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                if (string.IsNullOrEmpty(name))
                {
                    shadeSwitchLeg = this.AddNewShadeInternal(shadeType, fabric, graphicalObject);
                    name = shadeSwitchLeg.Name;
                }
                else
                {
                    shadeSwitchLeg = AddNewShadeInternal(shadeType, fabric, name, graphicalObject);
                }
            }
            // None keeps the communication type the leg was created with.
            if (shadeCommunicationType != ShadeCommunicationType.None)
                shadeSwitchLeg.ShadeCommunicationType = shadeCommunicationType;

            // set the shadegroup number to a non-existing value so that the zone becomes "Undefined"
            ShadeZone zone = this.AddNewShadeZone(name, shadeType);
            zone.AssignItemInternal(shadeSwitchLeg);
            // Same step as the other private overload: the leg is assigned first, then the zone
            // number is set.
            zone.SetPropertyInternal("ZoneNumber", (uint)999);

            return zone;
        }

        /// <summary>
        /// Adds the new shade private.
        /// Create the ShadeZone,Shadeswitchleg,ShadeFixture objects and add to the area.
        /// </summary>
        /// <param name="name">The name of the new switchleg.</param>
        /// <param name="shadegroup">The shade group.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <returns></returns>
        private ShadeZone AddNewShadePrivate(string name, ShadeGroup shadegroup, GraphicalDomainObjectBase graphicalObject)
        {
            // Every group setting is read into a local before the zone is created, and then copied
            // onto the new leg and fixture below.
            var windowHeight = shadegroup.WindowHeight;
            var windowWidthList = shadegroup.WindowWidths;
            var windowCount = shadegroup.WindowCount;
            var panelType = shadegroup.TopTreatment;
            var sideChannelType = shadegroup.SideChannels;
            var mountType = shadegroup.MountType;
            var otherShadeDetails = shadegroup.OtherShadeDetails;
            var driveType = shadegroup.DriveType;
            var shadeCommunicationType = shadegroup.ShadeCommunicationType;

            var zone = AddNewShadePrivate(name, shadegroup.ShadeType, shadegroup.Fabric, graphicalObject, shadeCommunicationType);
            // Takes the zone's first assigned fixture as a ShadeFixture. The cast throws if that
            // fixture is of another type.
            var shadefixture = (ShadeFixture)zone.GetFirstAssignedFixture();

            // The group's height wins when it has one. Otherwise the area or floor height is used,
            // as for a newly created group.
            if (windowHeight.HasValue)
            {
                // Goes through an int cast, so any fractional part of the group's height is
                // dropped before it reaches the leg.
                zone.AssociatedShadeSwitchLeg.WindowHeight = (int)windowHeight;
            }
            else
            {
                SetShadeWindowHeightFromArea(zone);
            }

            if (windowWidthList != null)
            {
                // Widths are copied only when every entry has a value. For example, a list of [36,
                // null, 48] copies nothing and the leg keeps its own widths.
                if (windowWidthList.All(wd => wd != null)) //adding windowwidths only if they are all not null
                {
                    zone.AssociatedShadeSwitchLeg.WindowWidths = windowWidthList.Cast<double>().ToList();
                }
            }
            if (windowCount != null)
            {
                zone.AssociatedShadeSwitchLeg.WindowCount = windowCount.Value;
            }

            // None means the group has no top treatment, so the leg keeps its default.
            if (panelType != TopTreatment.None)
            {
                zone.AssociatedShadeSwitchLeg.TopTreatment = panelType;
            }

            //sideChannnelType			
            zone.AssociatedShadeSwitchLeg.SideChannels = sideChannelType;
            if (mountType != null)
            {
                zone.AssociatedShadeSwitchLeg.MountType = mountType;
            }
            if (otherShadeDetails != null)
            {
                zone.AssociatedShadeSwitchLeg.OtherShadeDetails = otherShadeDetails;
            }
            // Drive, communication and power settings go on the fixture, not the leg. Each is
            // copied only when it differs from its "none" value.
            if (driveType != DriveType.None)
            {
                shadefixture.DriveType = driveType;
            }
            if (shadeCommunicationType != ShadeCommunicationType.None)
            {
                shadefixture.ShadeCommunicationType = shadeCommunicationType;
            }
            var powerType = shadegroup.PowerType;

            if (powerType != PowerType.NotApplicable)
            {
                shadefixture.PowerType = powerType;
            }
            return zone;
        }

        private void SetShadeWindowHeightFromArea(ShadeZone zone)
        {
            // A height set on the area always wins over the floor height and is copied unchanged.
            if (ShadeWindowHeight != null)
            {
                zone.AssociatedShadeSwitchLeg.WindowHeight = ShadeWindowHeight.Value;
                return;
            }

            double? floorHeightInFeet = null;

            // The area's own GraphicalArea floor height is preferred over the parent floor's
            // height.
            var graphicalObject = this.DefaultAssignedGraphicalObject as GraphicalArea;
            if (graphicalObject != null)
                floorHeightInFeet = graphicalObject.FloorHeight;
            else if (this.DefaultParentFloor != null)
                floorHeightInFeet = this.DefaultParentFloor.FloorHeight;

            // When neither source has a height, the leg's window height is left as it was created.
            if (floorHeightInFeet != null)
            {
                // Floor height is in feet and the window height in inches, so it is multiplied by
                // 12 and rounded to two places. For example, 9.5 ft gives 114 and 10.333 ft gives
                // 123.996, which rounds to 124.
                zone.AssociatedShadeSwitchLeg.WindowHeight = Math.Round(floorHeightInFeet.Value * 12, 2);
            }
        }

        /// <summary>
        /// Assigns the graphical shade switch leg.
        /// </summary>
        /// <param name="switchleg">The switchleg.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        private void AssignGraphicalShadeSwitchLeg(ShadeSwitchLeg switchleg, GraphicalDomainObjectBase graphicalObject)
        {
            // A symbol from a copy, paste or move is reused. Otherwise AddGraphicalShadeSwitchLeg
            // creates one only if the area passes its placement test.
            if (graphicalObject != null)
            {
                switchleg.AssignGraphicalObject(graphicalObject);
            }
            else
            {
                AddGraphicalShadeSwitchLeg(switchleg);
            }

            // The check is on the area's parent floor, but the counter key is the switch leg's
            // parent floor id. Every new shade adds one to that floor's count of undefined shades.
            if (DefaultParentFloor != null)
            {
                Project.Fetch().UndefinedShadeCountOnFloors[switchleg.DefaultParentFloor.Id]++;
            }
        }

        /// <summary>
        /// Adds a new shade group with the specified shade type and fabric and sets it's shade group number. If a child with the same shadetype 
        /// and fabric already exists then the existing instance is returned.
        /// </summary>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="fabric">The fabric for the shade group.</param>
        /// <param name="shadeGroupNumber">The shade group number for the shade group.</param>
        /// <returns>
        /// Returns the newly created shade group object.
        /// </returns>
        internal ShadeGroup AddNewShadeGroupInternal(ShadeType shadeType, FabricType fabric, uint? shadeGroupNumber = null)
        {
            // A given number goes to the numbered overload. A null number goes to the overload
            // that may return an existing group with the same type and fabric.
            if (shadeGroupNumber != null)
                return ChildShadeGroups.AddNew(shadeType, fabric, shadeGroupNumber.Value);
            else
                return ChildShadeGroups.AddNew(shadeType, fabric);
        }
    }
}
