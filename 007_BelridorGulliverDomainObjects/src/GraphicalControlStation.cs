/*
 * Draws a lighting control station on a floor-plan sheet and keeps that drawing tied to its
 * ControlStation domain object. A static constructor registers ganging and placement rules for the
 * add-device and gang commands. The Can… methods build the matching command and call only
 * CanExecute, while the action methods build the same command and Execute it. Loading goes through
 * FetchInternal, which checks the delete manager and then the cache before reading a row;
 * InitializeFromDatabase then fills fields, adds the object to the cache and converts the drawing.
 * Shape data always comes from a GraphicalControlStationShapeDataProvider built on the associated
 * station, so the drawing follows the station's devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The generic arguments fix the associated object as a ControlStation, so
    /// AssociatedDomainObject is used here as a station without casts.
    /// </summary>
    public class GraphicalControlStation : GraphicalDomainObject<ControlStation, IShapeData>
    {
        /// <summary>
        /// Runs once for the type; each Create call ties a rule to this class and one command type,
        /// with the message key reported when the rule fails. CannotGangDevicesWithNoCommonColors
        /// is registered only for the gang command, not for adding a device.
        /// </summary>
        static GraphicalControlStation()
        {
            CannotGangNonGangableControlStationDevices.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.InvalidControlStationDevice);
            CannotGangDifferentFacePlateSystemDevices.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.CannotGangDifferentFacePlateSystemDevices);
            CannotGangDevicesWithDifferentButtonKitStyles.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.CannotGangDevicesWithDifferentButtonKitStyles);
            CannotGangIncompatibleControlStationDevices.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.CannotGangIncompatibleControlStationDevices);
            MaxNumControlStationPerGang.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.MaxNumControlStationPerGang);
            MaxNumOfGangsPerControlStation.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.MaxNumOfGangsPerControlStation);
            DevicePositionBasedOnNumberOfGangs.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.DevicePositionBasedOnNumberOfGangs);
            AllowableValuesContainsValueRule.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.InvalidControlStationDevice);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(GraphicalControlStation), typeof(AddNewDeviceCommand), I18NStringKey.PowerAndVoltageNotCompatibleWithSwitchLegController);

            CannotGangNonGangableControlStationDevices.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.InvalidControlStationDevice);
            CannotGangDifferentFacePlateSystemDevices.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.CannotGangDifferentFacePlateSystemDevices);
            CannotGangDevicesWithDifferentButtonKitStyles.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.CannotGangDevicesWithDifferentButtonKitStyles);
            CannotGangIncompatibleControlStationDevices.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.CannotGangIncompatibleControlStationDevices);
            CannotGangDevicesWithNoCommonColors.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.CannotGangDevicesWithNoCommonColors);
            MaxNumControlStationPerGang.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.MaxNumControlStationPerGang);
            MaxNumOfGangsPerControlStation.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.MaxNumOfGangsPerControlStation);
            DevicePositionBasedOnNumberOfGangs.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.DevicePositionBasedOnNumberOfGangs);
            AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider.Create(typeof(GangGraphicalControlStationCommand), typeof(GraphicalControlStation), I18NStringKey.AllDevicesMustBeOnSameLinkWithQSSlider);
            AllowableValuesContainsValueRule.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.InvalidControlStationDevice);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(GraphicalControlStation), typeof(GangGraphicalControlStationCommand), I18NStringKey.PowerAndVoltageNotCompatibleWithSwitchLegController);
        }

        /// <summary>
        /// Used by FetchGraphicalDomainObject, which fills every other field from a data row.
        /// </summary>
        private GraphicalControlStation() : base(GraphicalItemType.ControlStation)
        {
        }

        private GraphicalControlStation(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem) : base(GraphicalItemType.ControlStation, name, shapeData, parentGraphicalitem)
        {
        }
        /// <summary>
        /// Unlike the shape-data overload, this derives the drawing from the station's devices and
        /// then has the connection data manager recalculate the connection representative for that
        /// station.
        /// </summary>
        private GraphicalControlStation(string name, ControlStation associatedControlStation, ProjectDomainObjectBase parentGraphicalitem) : base(GraphicalItemType.ControlStation, associatedControlStation, name, parentGraphicalitem)
        {
            DrawingData = GetDefaultShapeData(associatedControlStation);
            Singleton<GraphicalDeviceConnectionDataManager>.Instance.RecalculateConnectionRepresentative(associatedControlStation);
        }

        internal static GraphicalControlStation Create(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalControlStation(name, shapeData, parentGraphicalitem);
        }
        internal static GraphicalControlStation Create(string name, ControlStation associatedControlStation, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalControlStation(name, associatedControlStation, parentGraphicalitem);
        }

        /// <summary>
        /// Passes the reader on, so FetchInternal builds from the current row instead of running a
        /// new query.
        /// </summary>
        internal static GraphicalControlStation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);
        }

        /// <summary>
        /// Hides the base Fetch to return the typed object; a null reader makes FetchInternal query
        /// the database itself.
        /// </summary>
        public static new GraphicalControlStation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Order matters: an id held by the delete manager returns null even if it is still cached,
        /// a cached object is reused, and only on a cache miss is a row read. If the procedure
        /// returns no row, null is handed to ValidateAndReturn.
        /// </summary>
        private static GraphicalControlStation FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.GraphicalControlStation, id))
            {
                return null;
            }

            // The as-cast yields null when the cache holds some other type under this id, which is
            // then treated like a miss.
            GraphicalControlStation graphicalControlStation = Cache.GetCache().Get(ObjectType.GraphicalControlStation,
                                                                                   id) as GraphicalControlStation;
            if (graphicalControlStation == null)
            {
                if (reader == null)
                {
                    using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        db.Add("@InpGraphicalObjectId", id);
                        reader = db.ExecuteReader();
                        if (reader.Read())
                        {
                            graphicalControlStation = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    graphicalControlStation = FetchGraphicalDomainObject(reader);
                }
            }

            return ValidateAndReturn(graphicalControlStation);
        }

        private static GraphicalControlStation FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            var controlStation = new GraphicalControlStation();
            controlStation.InitializeFromDatabase(reader);
            return controlStation;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled and are switched back on before
            // UpdateDrawingDataAfterFetch, so only the drawing conversion can raise them.
            SuppressEvent = true;

            base.InitializeFromDatabase(reader);

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // Parent and station are lazy references that store only ids; GraphicalSheet.Fetch or
            // ControlStation.Fetch runs on first access, and the station's property changes are
            // hooked once it loads.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            this.associatedDomainObject = new ReferenceLazyLoad<UInt32, ObjectType, ControlStation>(reader.GetNotNullUInt32("AssociatedDomainObjectId"), ControlStation.Fetch, this.HookAssociatedDomainObjectPropertyChange);
            isDefaultGraphicalObject = reader.GetBool("IsDefault");
            this.MarkOld();

            //Add to the cache after mark's this not updated allowing the cache to fix indexes if needed.
            Cache.GetCache().Add(this);

            SuppressEvent = false;
            
            // Touches AssociatedDomainObject, so this is where the lazy ControlStation fetch first
            // runs during loading.
            UpdateDrawingDataAfterFetch();
        }

        /// <summary>
        /// Template columns are written only for objects not being deleted.
        /// SetTemplateIDBasedOnParent runs first so the written TemplateID matches the current
        /// parent.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);

            if (!IsDeleted)
            {
                SetTemplateIDBasedOnParent();

                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            }
        }

        /// <summary>
        /// The old station is captured before the base call replaces it. Links of devices on both
        /// the old and the new station get their colour association refreshed; a null on either
        /// side skips that half.
        /// </summary>
        protected override void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
        {
            ControlStation oldAssociatedDomainObject = this.AssociatedDomainObject;
            base.SetAssociatedDomainObject(newAssociatedDomainObject);

            if (oldAssociatedDomainObject != null)
            {
                oldAssociatedDomainObject.ObservableControlStationDevices.ForEach(device =>
                {
                    device.GetLinksAssignedTo().ForEach(link =>
                        link.UpdateGraphicalLinkColorAssociation(device));
                });
            }

            if (newAssociatedDomainObject != null)
            {
                ((ControlStation)newAssociatedDomainObject).ObservableControlStationDevices.ForEach(device =>
                {
                    device.GetLinksAssignedTo().ForEach(link =>
                        link.UpdateGraphicalLinkColorAssociation(device));
                });
            }
        }

        private void UpdateDrawingDataAfterFetch()
        {
            var shapeDataProvider = new GraphicalControlStationShapeDataProvider(this.AssociatedDomainObject);
            // Converts whatever drawing was stored into single-point data for the loaded station
            // before it is applied as fetched data.
            var updateDrawingData = shapeDataProvider.UpdateDrawingDataToSinglePointData(this.DrawingData);
            UpdateDrawingDataOnFetching(updateDrawingData);
        }

        /// <summary>
        /// Throws away the current drawing and replaces it with the default computed from the
        /// current station's devices.
        /// </summary>
        public override void ResetGraphicalData()
        {
            var shapeDataProvider = new GraphicalControlStationShapeDataProvider(this.AssociatedDomainObject);
            DrawingData = shapeDataProvider.GetDefaultShapeData();
        }

        /// <summary>
        /// Expects the associated ControlStation to be cloned into the clipboard cache already, so
        /// looking up AssociatedDomainObject finds its copy. The parent is expected to be a
        /// GraphicalSheet. The drawing data is cloned so the pasted shape is independent.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            var associatedDOClone = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];

            var pastedGraphicalControlStation =
                (parent as GraphicalSheet).AddNewGraphicalObject(GraphicalItemType.ControlStation,
                    associatedDOClone.Name, associatedDOClone, DrawingData.Clone());

            // Maps this object to its copy, so later clones in the same paste can find the pasted
            // graphic.
            ClipboardContext.Instance.Cache.Add(this, pastedGraphicalControlStation);

            return pastedGraphicalControlStation;
        }

        /// <summary>
        /// Each device's template floor count moves from the old sheet to the new one.
        /// </summary>
        protected override void UpdateCountOnMove(ControlStation movedObject, GraphicalSheet oldSheet, GraphicalSheet parentSheet)
        {
            //Update Template Floor Count of all devices in control station
            foreach (var device in movedObject.ObservableControlStationDevices)
            {
                UpdateMovingDeviceCountForFloor(device, oldSheet, parentSheet);
            }
        }

        internal override void DeleteGraphicalObjectAndAssociatedDomainObjectInternal()
        {
            // Links are copied to a list and the T-link node is looked up before the base delete
            // runs, so both reflect the station as it was before removal.
            var connections = AssociatedDomainObject.GetLinksAssignedTo().ToList();
            var TLinkNode = Singleton<ConnectionStrategyUtility>.Instance.GetTLinkNodeOfDevice(this.AssociatedDomainObject);
            //Bug 262803 : set flag to prevent to delete Link
            bool deleteLink = TLinkNode == null || (!TLinkNode.IsDeviceModelInfoChangeInProgress);
            base.DeleteGraphicalObjectAndAssociatedDomainObjectInternal();
            // Links are deleted only when there is no T-link node or its model-info change is not
            // in progress. Any link that survives has its order reversed.
            connections.ForEach(link =>
                {
                    if (deleteLink)
                    {
                        link.DeleteLinkIfRequired();
                    }

                    if(!link.IsDeleted)
                        link.ReverseLinkOrderAfterSplit(link);
                });
        }

        public override IEnumerable<PowerSupplyOutput> GetPowerSupplyOutputsAssignedTo()
        {
            // One entry per device assigned to a PowerSupplyOutput; OfType drops devices with no
            // such output, and two devices on the same output give duplicate entries.
            return AssociatedDomainObject.ObservableControlStationDevices.Select(device => device.PowerSupplyOutputAssignedTo).OfType<PowerSupplyOutput>();
        }

        /// <summary>
        /// For single-point drawings, only the connection representative supports a reference note;
        /// other drawing types defer to the base.
        /// </summary>
        protected override bool SupportReferenceNote()
        {
            if (DrawingData is SinglePointData)
            {
                return ((SinglePointData)DrawingData).IsConnectionRepresentative;
            }

            return base.SupportReferenceNote();
        }

        /// <summary>
        /// Nothing changes when the sheet is unchanged or the device has no template; a null sheet
        /// is passed on as a null id.
        /// </summary>
        private void UpdateMovingDeviceCountForFloor(IDeviceTemplateUser movedDevice, GraphicalSheet oldSheet, GraphicalSheet newSheet)
        {
            if (oldSheet != newSheet && movedDevice.AssociatedTemplate != null)
                movedDevice.AssociatedTemplate.TemplateUsersCountOnFloors.Move(oldSheet?.Id, newSheet?.Id);
        }

        private IShapeData GetDefaultShapeData(ControlStation controlStation)
        {
            var shapeDataProvider = new GraphicalControlStationShapeDataProvider(controlStation);
            return shapeDataProvider.GetDefaultShapeData();
        }

        /// <summary>
        /// Recomputes the drawing for the device just added or removed, then
        /// UpdateGraphicalData(true) applies it.
        /// </summary>
        internal void UpdateDrawingData(ControlStationDevice csdAdded, bool isDeviceAdded)
        {
            var shapeDataProvider = new GraphicalControlStationShapeDataProvider(this.AssociatedDomainObject);
            DrawingData = shapeDataProvider.GetUpdatedShapeData(csdAdded, isDeviceAdded);
            base.UpdateGraphicalData(true);
        }

        protected override IEnumerable<IConnectionOwner> GetAllInputOutputConnectionOwners()
        {
            List<IConnectionOwner> list = new List<IConnectionOwner>();
            var controlStation = this.AssociatedDomainObject;

            // Only stations holding a receptacle device take this path. It follows connections
            // from connection-representative connectables, skips any connection that has a type
            // supported as a link on the canvas, and returns the owners at the far end. Other
            // stations use the base result.
            if (controlStation != null && controlStation.ObservableControlStationDevices.Any(csd => csd is ReceptacleControlStationDevice))
            {
                list.AddRange(
                controlStation.GetConnectables()
                               .Where(connectable => Singleton<GraphicalDeviceConnectionDataManager>.Instance.IsConnectableConnectionRepresentative(connectable))
                               .SelectMany(connectable => connectable.ConnectedTo())
                               .Where(connection => !connection.ConnectionTypes.Any(connType => connType.IsSupportedLinkConnectionOnCanvas()))
                               .Select(connectedTo => connectedTo.ConnectionOwner)
                               .OfType<IConnectionOwner>()
                );
                return list;
            }

            return base.GetAllInputOutputConnectionOwners();
        }

        public void MoveControlStationInArea(Area area)
        {
            new MoveGraphicalShapeCommand(area, AssociatedDomainObject).Execute();
        }

        /// <summary>
        /// Returns whichever device is last after the command runs. That is the new device only
        /// when the command appends it, and Last throws if the station ends up with no devices.
        /// </summary>
        public ControlStationDevice AddNewDevice(DeviceTemplateReadOnly deviceTemplate, bool isAppendMode)
        {
            new AddNewDeviceCommand(this, deviceTemplate, isAppendMode).Execute();
            return this.AssociatedDomainObject.ObservableControlStationDevices.Last();
        }
        /// <summary>
        /// Same as the overload above, with append mode off.
        /// </summary>
        public ControlStationDevice AddNewDevice(DeviceTemplateReadOnly deviceTemplate)
        {
            new AddNewDeviceCommand(this, deviceTemplate, false).Execute();
            return this.AssociatedDomainObject.ObservableControlStationDevices.Last();
        }

        public void GangGraphicalControlStations(IEnumerable<GraphicalControlStation> graphicalControlStations)
        {
            new GangGraphicalControlStationCommand(this, graphicalControlStations).Execute();
        }

        /// <summary>
        /// Returns only the objects the ungang command added to the default floor: with 10 objects
        /// before and 13 after, the last 3 are returned. This relies on the command appending to
        /// that collection.
        /// </summary>
        public IEnumerable<GraphicalDomainObjectBase> UngangGraphicalControlStation()
        {
            int previousCount = DefaultParentFloor.ObservableGraphicalObjects.Count;
            new UngangGraphicalControlStationCommand(this).Execute();
            return DefaultParentFloor.ObservableGraphicalObjects.Skip(previousCount).ToList().AsReadOnly();
        }

        /// <summary>
        /// This function returns all the remotely assigned graphicalObject on slider device on the control station  
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GraphicalDomainObjectBase> GetRemotelyAssignedGraphicalObjectsOnSliderDevice()
        {
            // Zones contribute the graphics of their assigned switch legs; slider devices on other
            // stations contribute that station's default graphic when it has one. Other assigned
            // types are ignored, and duplicates are kept.
            List<GraphicalDomainObjectBase> graphicalObjectsAssigned = new List<GraphicalDomainObjectBase>();

            var allAssignedDOOnSlider = AssociatedDomainObject.ObservableControlStationDevices
                                                              .Where(csd => csd is SliderControlStationDevice)
                                                              .SelectMany(csd => ((SliderControlStationDevice)csd).GetAllRemotelyAssignedObjects());
            foreach (var DO in allAssignedDOOnSlider)
            {
                if (DO is Zone)
                {
                    var zone = (Zone)DO;
                    graphicalObjectsAssigned.AddRange(zone.GetAssignedSwitchLegs()
                                                          .SelectMany(swl => swl.GetAssignedGraphicalObjects()));
                }
                else if (DO is SliderControlStationDevice)
                {
                    // A remotely assigned slider device's BelridorParent is cast to ControlStation
                    // to reach its drawing.
                    var controlStation = (ControlStation)DO.BelridorParent;
                    var controlStationGraphicalObject = controlStation.DefaultAssignedGraphicalObject;
                    if (controlStationGraphicalObject != null)
                    {
                        graphicalObjectsAssigned.Add(controlStationGraphicalObject);
                    }
                }
            }
            return graphicalObjectsAssigned;
        }

        /// <summary>
        /// Builds the same command that MoveControlStationInArea executes but only calls
        /// CanExecute, so nothing is moved. The flag is passed to the command constructor.
        /// </summary>
        public bool CanMoveControlStationInArea(Area area, bool prevalidateAllRules = true)
        {
            var command = new MoveGraphicalShapeCommand(area, AssociatedDomainObject, prevalidateAllRules);
            return command.CanExecute();
        }

        /// <summary>
        /// Builds the gang command over the given stations but only calls CanExecute, so nothing is
        /// ganged.
        /// </summary>
        public bool CanGangGraphicalControlStations(IEnumerable<GraphicalControlStation> graphicalControlStations)
        {
            var command = new GangGraphicalControlStationCommand(this, graphicalControlStations);
            return command.CanExecute();
        }

        /// <summary>
        /// Uses the two-argument command constructor, unlike AddNewDevice, which always passes an
        /// append flag.
        /// </summary>
        public bool CanAddDevice(DeviceTemplateReadOnly deviceTemplate)
        {
            var command = new AddNewDeviceCommand(this, deviceTemplate);
            return command.CanExecute();
        }

        /// <summary>
        /// One entry per device, in device order; a device with no template still adds a null
        /// entry. A graphic with no station returns an empty list.
        /// </summary>
        public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            List<ProjectDomainObjectBase> templates = new List<ProjectDomainObjectBase>();
            if (this.AssociatedDomainObject != null)
            {
                this.AssociatedDomainObject.ObservableControlStationDevices.ToList().ForEach(device =>
                {
                    templates.Add(device.AssociatedTemplate);
                });
            }
            return templates;
        }
    }
}
