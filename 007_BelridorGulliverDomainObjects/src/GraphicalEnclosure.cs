/*
 * Represents an enclosure drawn on a floor-plan sheet as a graphical object tied to an Enclosure
 * domain object. New drawings come from the Create factories. Stored ones come through
 * FetchInternal, which returns null for ids queued for deletion, reuses a cached instance when
 * there is one, and otherwise builds the object from a database row and caches it. Swapping the
 * associated enclosure, refreshing graphics or power data, and deletion all push updates out to
 * the links, switch legs and fixture assignments tied to the enclosure. Copy and paste go through
 * ClipboardContext's cache, which maps each source object to its copy.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The generic arguments type AssociatedDomainObject as Enclosure, so members here read
    /// enclosure devices, links and model info without casts.
    /// </summary>
    [BelridorLogging]
    public class GraphicalEnclosure : GraphicalDomainObject<Enclosure, IShapeData>
    {
        /// <summary>
        /// Within this class, only LogEnclosureShapeDataAssignmentError writes to this logger.
        /// </summary>
        private static ILogger<GraphicalEnclosure> Log => BelridorLogging<GraphicalEnclosure>.Log;

        /// <summary>
        /// Runs once, before the type is first used. It registers a check on pasting onto a sheet.
        /// It also registers the touchscreen-limit check for both deletion paths that target a
        /// graphical enclosure: the general graphical delete and deleting a device from a panel.
        /// </summary>
        static GraphicalEnclosure()
        {
            MaxOneServerAndOneConnectBridgePerProject.Create(typeof(PasteCommand), typeof(GraphicalSheet), I18NStringKey.StrMaxOneServerAndOneConnectBridgePerProjectExeeded);
            CanNotDeleteProcessorAsTouchscreenLimitIsReached.Create(typeof(DeleteGraphicalObjectAndAssociatedDomainObject), typeof(GraphicalEnclosure), I18NStringKey.MsgDeleteServerToStandaloneWithTouchscreenWarning);
            CanNotDeleteProcessorAsTouchscreenLimitIsReached.Create(typeof(DeleteDeviceFromPanelCommand), typeof(GraphicalEnclosure), I18NStringKey.MsgDeleteServerToStandaloneWithTouchscreenWarning);
        }

        /// <summary>
        /// Used only by FetchGraphicalDomainObject, which fills every field from a database row
        /// right after construction.
        /// </summary>
        private GraphicalEnclosure() : base(GraphicalItemType.Enclosure)
        {
        }

        private GraphicalEnclosure(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.Enclosure, name, shapeData, parentGraphicalitem)
        {
        }

        /// <summary>
        /// The shape data is derived from the enclosure itself through GetDefaultShapeData, so a
        /// new enclosure starts with its model's default symbol.
        /// </summary>
        private GraphicalEnclosure(string name, Enclosure associatedEnclosure, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.Enclosure, associatedEnclosure, name, GetDefaultShapeData(associatedEnclosure), parentGraphicalitem)
        {
        }

        /// <summary>
        /// Currently only enclosure with servers associated with device copied from another project which results in auto assignment of GrEnc
        /// Which dont have corresponding area 
        /// </summary>
        public override bool IsAutoAdded => AssociatedDomainObject is { IsAutoAddedWithLoad: true };

        /// <summary>
        /// Builds an enclosure with caller-supplied shape data and no associated enclosure.
        /// </summary>
        internal static GraphicalEnclosure Create(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalEnclosure(name, shapeData, parentGraphicalitem);
        }

        /// <summary>
        /// Builds an enclosure whose default shape comes from the given Enclosure.
        /// </summary>
        internal static GraphicalEnclosure Create(string name, Enclosure associatedEnclosure, ProjectDomainObjectBase parentGraphicalitem)
        {
            GraphicalEnclosure graphicalEnclosure = new GraphicalEnclosure(name, associatedEnclosure, parentGraphicalitem);

            return graphicalEnclosure;
        }

        /// <summary>
        /// Load version.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static GraphicalEnclosure CreateNewIfNotInCacheElseReturnCachedVersion(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Passes the open reader on, so that on a cache miss the object is built from the
            // current row without a second query.
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);

        }

        /// <summary>
        /// Does the actual the fetching. In cache-aware workspace, checks whether the item with
        /// corresponding id is available in the cache. If yes then returns that item. Otherwise,
        /// fetches from database and return that item. In non cache-aware workspace, just fetch
        /// from database and return.
        /// </summary>
        /// <param name="id">Identity of the enclosure that is to be fetched.</param>
        /// <returns>Fetched Graphical enclosure.</returns>
        public static GraphicalEnclosure Fetch(uint id)
        {
            // With a null reader, FetchInternal queries the database itself when the id is not
            // cached.
            return FetchInternal(id, null);
        }

        private static GraphicalEnclosure FetchInternal(uint id, Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // An id queued in DeleteManager counts as not found, even if the object is still
            // cached.
            if (DeleteManager.IsContained(ObjectType.GraphicalEnclosure, id))
            {
                return null;
            }

            // The as-cast yields null if nothing is cached under this id or the cached object is
            // not a GraphicalEnclosure.
            GraphicalEnclosure graEnclosure = Cache.GetCache().Get(ObjectType.GraphicalEnclosure, id) as GraphicalEnclosure;

            if (graEnclosure == null)
            {
                if (reader == null)
                {
                    // Only the first row of sel_GraphicalObject is used. If the query returns no
                    // row, graEnclosure stays null. The provider is disposed when the using block
                    // ends.
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();

                        if (reader.Read())
                        {
                            graEnclosure = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    graEnclosure = FetchGraphicalDomainObject(reader);
                }
            }

            return ValidateAndReturn(graEnclosure);
        }

        private static GraphicalEnclosure FetchGraphicalDomainObject(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // InitializeFromDatabase adds the new object to the cache, so a later fetch of the
            // same id returns this instance.
            GraphicalEnclosure graEnclosure = new GraphicalEnclosure();

            graEnclosure.InitializeFromDatabase(reader);
            return graEnclosure;
        }

        public bool IsConnectedToDrawnShade
        {
            get
            {
                // True if any enclosure device feeds, through any of its power supply outputs, a
                // shade device whose default graphical object reports IsShadeDrawn. The ?. makes a
                // missing graphical object count as not drawn. Expects AssociatedDomainObject to
                // be set.
                return AssociatedDomainObject.ObservableEnclosureDevices.Any(
                    ecd => ecd.ObservablePowerSupplyOutputs.Any(
                    po => po.ObservableAssignedPowerDrawnDevices.Any(
                    pdd => pdd.IsShadeEnclosureDevice() && ((GraphicalShadeSwitchLeg)pdd.DefaultAssignedGraphicalObject)?.IsShadeDrawn == true)));
            }
        }

        private void LogEnclosureShapeDataAssignmentError(IShapeData shapeDataToBeAssigned)
        {
            // There are two log layouts. When the shape data already belongs to another graphical
            // object, that object's id and type are logged too. The stack trace shows which caller
            // made the assignment.
            if (shapeDataToBeAssigned.OwnerGraphicalObject != null)
            {
                GraphicalDomainObjectBase ownerGraphicalObject = shapeDataToBeAssigned.OwnerGraphicalObject as GraphicalDomainObjectBase;

                Log.LogInformation(
                    "Graphical Enclosure got wrong assignment of Shape data\r\n" +
                    "GraphicalEnclosureID: {GraphicalEnclosureId}\r\n" +
                    "GraphicalEnclosureParentID: {ParentId}\r\n" +
                    "Shape Data Type: {ShapeDataType}\r\n" +
                    "Previous Graphical Object ID: {PreviousObjectId}\r\n" +
                    "Previous Graphical Object Type: {PreviousObjectType}\r\n" +
                    "Call Stack: {CallStack}",
                    Id, BelridorParent.Id, shapeDataToBeAssigned.GetType(),
                    ownerGraphicalObject.Id, ownerGraphicalObject.GetType(), Environment.StackTrace);
            }
            else
            {
                Log.LogInformation(
                    "Graphical Enclosure got wrong assignment of Shape data\r\n" +
                    "GraphicalEnclosureID: {GraphicalEnclosureId}\r\n" +
                    "GraphicalEnclosureParentID: {ParentId}\r\n" +
                    "Shape Data Type: {ShapeDataType}\r\n" +
                    "Call Stack: {CallStack}",
                    Id, BelridorParent.Id, shapeDataToBeAssigned.GetType(), Environment.StackTrace);
            }

        }
        /// <summary>
        /// Business-rule prevalidation runs first, for every property. A DrawingData value that is
        /// not SinglePointData is only logged. It is still passed to the base setter like any other
        /// value, so the assignment goes ahead.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // We should call this here to ensure that all the business rules are executed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object retVal = null;
            if (propertyName == "DrawingData")
            {
                if (propertyValue is not SinglePointData)
                {
                    LogEnclosureShapeDataAssignmentError((IShapeData)propertyValue);
                } 
                retVal = base.SetPropertyInternal(propertyName, propertyValue);
            }
            else
            {
                retVal = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return retVal;
        }

        /// <summary>
        /// The old enclosure must be read before the base call, because afterwards
        /// AssociatedDomainObject returns the new one. The old enclosure's links are refreshed
        /// first. Then, for the new enclosure, the links reached through its owner link nodes and
        /// its assigned links are refreshed, and every locally assigned switch leg of each device
        /// is redrawn against this graphical object.
        /// </summary>
        protected override void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
        {
            Enclosure oldEnclosure = AssociatedDomainObject;
            base.SetAssociatedDomainObject(newAssociatedDomainObject);
            if (oldEnclosure != null)
            {
                oldEnclosure.GetLinksAssignedTo().ForEach(link => link.UpdateGraphicalLinkColorAssociation(oldEnclosure, true));
            }

            if (newAssociatedDomainObject is Enclosure newEnclosure)
            {
                newEnclosure.GetOwnerLinkNodes().ForEach(linkNode => linkNode.LinkAssignedTo.UpdateGraphicalLinkColorAssociation(newEnclosure, true));
                newEnclosure.GetLinksAssignedTo().ForEach(link => link.UpdateGraphicalLinkColorAssociation(newAssociatedDomainObject, true));
                newEnclosure.ObservableEnclosureDevices.ForEach(ed => ed.GetLocallyAssignedSwitchLegs().ForEach(swl => swl.UpdateGraphicalData(this)));
            }
        }

        /// <summary>
        /// Initialize from the current row of the reader.
        /// </summary>
        /// <param name="reader">Reader.</param>
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            //Suppress change so that update notification and save does not happen.
            SuppressEvent = true;

            // The base class reads the common columns. The template columns and references below
            // come from the same row.
            base.InitializeFromDatabase(reader);
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // The parent sheet and the associated enclosure are lazy references that hold only ids
            // until first use. They are resolved through GraphicalSheet.Fetch and Enclosure.Fetch.
            SetParent(new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            associatedDomainObject = new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, Enclosure>(reader.GetNotNullUInt32("AssociatedDomainObjectID"), Enclosure.Fetch, HookAssociatedDomainObjectPropertyChange);

            isDefaultGraphicalObject = reader.GetBool("IsDefault");

            MarkOld();

            // Caching happens before events are re-enabled, so a later fetch of this id gets this
            // instance instead of re-reading the row.
            Cache.GetCache().Add(this);

            SuppressEvent = false;

            // Runs last, after the associated-enclosure reference is set, because the shape
            // provider is built from AssociatedDomainObject.
            UpdateDrawingDataAfterFetch();
        }

        /// <summary>
        /// Base properties are always written. Template columns are skipped for a deleted object.
        /// SetTemplateIDBasedOnParent runs before the writes, so TemplateID matches the current
        /// parent.
        /// </summary>
        internal override void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            base.WriteProperties(writer);

            //No need for enclosure if deleted
            if (IsDeleted)
            {
                return;
            }

            SetTemplateIDBasedOnParent();

            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
        }

        /// <summary>
        /// Assign default drawing data if we are facing incompatible (or not-supported) version.
        /// </summary>
        private void UpdateDrawingDataAfterFetch()
        {
            GraphicalDeviceShapeDataProvider graphicalShapeDataProvider = new GraphicalDeviceShapeDataProvider(AssociatedDomainObject);
            // Converts whatever shape was stored into single-point form for the associated
            // enclosure's model. SetPropertyInternal logs any DrawingData that is not in that
            // form.
            UpdateDrawingDataOnFetching(graphicalShapeDataProvider.UpdateDrawingDataToSinglePointData(DrawingData));
        }

        /// <summary>
        /// Resets the graphical data to the default ones as per the AssociatedDomainObject.
        /// </summary>
        public override void ResetGraphicalData()
        {
            GraphicalDeviceShapeDataProvider graphicalShapeDataProvider = new GraphicalDeviceShapeDataProvider(AssociatedDomainObject);
            // Goes through the DrawingData setter, so this assignment also passes through
            // SetPropertyInternal's prevalidation.
            DrawingData = graphicalShapeDataProvider.GetDefaultShapeData();
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Looks up the copy of the associated enclosure in ClipboardContext's cache. The
            // enclosure must already have been cloned when this runs. The parent must be a
            // GraphicalSheet.
            var enclosure = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];

            // The drawing data is cloned, so the copy and the source never share one shape object.
            var associatedEnclosure = ((GraphicalSheet)parent).AddNewGraphicalObject(GraphicalItemType.Enclosure, enclosure.Name, enclosure, DrawingData.Clone());

            // Records the source-to-copy mapping, so later clone steps can find the new graphical
            // enclosure.
            ClipboardContext.Instance.Cache.Add(this, associatedEnclosure);
            return associatedEnclosure;
        }

        public override System.Collections.Generic.IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            System.Collections.Generic.List<ProjectDomainObjectBase> templateAssociated = new System.Collections.Generic.List<ProjectDomainObjectBase>();
            // The result holds one entry when an enclosure is associated and is empty otherwise.
            // An enclosure without a template yields a single null entry.
            if (AssociatedDomainObject != null)
            {
                templateAssociated.Add((ProjectDomainObjectBase)AssociatedDomainObject.AssociatedTemplate);
            }

            return templateAssociated;
        }

        protected override void UpdateCountOnMove(Enclosure movedObject, GraphicalSheet oldSheet, GraphicalSheet parentSheet)
        {
            // Moves one usage from the old sheet's count to the new sheet's count. Either id may
            // be null when there is no sheet on that side. For example, a move from sheet 4 to
            // sheet 7 shifts 1 from key 4 to key 7.
            if (movedObject.AssociatedTemplate != null)
            {
                uint? oldSheetId = oldSheet?.Id;
                uint? parentSheetId = parentSheet?.Id;

                movedObject.AssociatedTemplate.TemplateUsersCountOnFloors.Move(oldSheetId, parentSheetId, 1);
            }
        }

        /// <summary>
        /// The links are captured before the base deletion, while the enclosure still reports them.
        /// </summary>
        internal override void DeleteGraphicalObjectAndAssociatedDomainObjectInternal()
        {
            //Else some links may seem to carry on graphical data.
            System.Collections.Generic.List<Link> associatedLinks = AssociatedDomainObject.GetLinksAssignedTo().ToList();

            var tLinkNode = Singleton<FloorPlan.ConnectionStrategyUtility>.Instance.GetTLinkNodeOfDevice(AssociatedDomainObject);

            // Links are kept when the device's T link node is in the middle of a model-info
            // change, so swapping a device model leaves its wiring in place. With no T link node,
            // links are deleted where required.
            bool deleteLink = tLinkNode == null || !tLinkNode.IsDeviceModelInfoChangeInProgress;

            base.DeleteGraphicalObjectAndAssociatedDomainObjectInternal();

            associatedLinks.ForEach(link =>
            {
                if (deleteLink)
                {
                    link.DeleteLinkIfRequired();
                }

                // Any link that survives deletion has its order reversed, whether or not deletion
                // was attempted.
                if (!link.IsDeleted)
                {
                    link.ReverseLinkOrderAfterSplit(link);
                }
            });

        }

        /// <summary>
        /// Enables to delete servers or devices associated with panel from the floor plan.
        /// </summary>
        /// <param name="panelComponent">Panel component to be deleted from floor plan screen.</param>
        public void DeleteDeviceFromGraphicalPanel(IPanelComponent panelComponent)
        {
            // This is the same command type that the static constructor registers the
            // touchscreen-limit rule for.
            DeleteDeviceFromPanelCommand deleteDeviceFromPanelCommand = new(this, panelComponent);
            deleteDeviceFromPanelCommand.Execute();
        }

        /// <summary>
        /// Gets the power supply outputs the devices of the enclosure are assigned to.
        /// </summary>
        /// <returns>Returns the assigned power supply outputs.</returns>
        public override System.Collections.Generic.IEnumerable<PowerSupplyOutput> GetPowerSupplyOutputsAssignedTo()
        {
            // Devices whose assignment is null or not a PowerSupplyOutput are dropped by OfType.
            // No Distinct is applied, so an output shared by two devices appears twice.
            return AssociatedDomainObject.ObservableEnclosureDevices.Select(device => device.PowerSupplyOutputAssignedTo).OfType<PowerSupplyOutput>();
        }

        public override System.Collections.ObjectModel.ReadOnlyCollection<ProjectDomainObjectBase> GetCrossSheetConnectedObjects()
        {
            System.Collections.Generic.List<ProjectDomainObjectBase> retVal = base.GetCrossSheetConnectedObjects().ToList();

            // Only the first device is inspected. With no enclosure or no devices, the base list
            // is returned unchanged.
            EnclosureDevice firstDevice = AssociatedDomainObject?.ObservableEnclosureDevices.FirstOrDefault();
            ThirdPartyDevice thirdPartyDevice = firstDevice as ThirdPartyDevice;

            if (thirdPartyDevice != null)
            {
                // A 230 V thermostat model drops every Connection from the cross-sheet list.
                if (thirdPartyDevice.ModelInfo.IsTwoThirtyVoltsThermostat)
                {
                    retVal.RemoveAll(dO => dO.ObjectType == ObjectType.Connection);
                }

                //To form connections between HW thermostat and Temperature sensor, 
                //i.e., hiding HKIJS and thermostat connection in cross-sheet mode
                if (thirdPartyDevice.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ThirdPartyThermostat)
                {
                    // For a third-party thermostat enclosure, temperature sensors are removed, so
                    // they are not shown as cross-sheet connections of the thermostat.
                    retVal.RemoveAll(connectable => connectable is Sensor sensor && sensor.SensorTypes.IsTemperatureSensor());
                }
            }

            return retVal.AsReadOnly();
        }

        internal override void AddOrRemoveReferenceNote()
        {
            //auto added devices are handled by grae or graSLGr
            if (IsAutoAdded)
            {
                // For an auto-added enclosure, the note of the first connected fixture assignment
                // or switch leg group is refreshed. Base then still runs for this enclosure, and
                // SupportReferenceNote returns false for it.
                GraphicalDomainObjectBase servers = GetAllConnectedGraphicalObjects().FirstOrDefault(obj => obj.GraphicalItemType == GraphicalItemType.FixtureAssignment || obj.GraphicalItemType == GraphicalItemType.SwitchLegGroup);
                servers?.AddOrRemoveReferenceNote();
            }
            base.AddOrRemoveReferenceNote();
        }

        public override void UpdateGraphicalData(bool isNotificationRequired = true)
        {
            base.UpdateGraphicalData(isNotificationRequired);

            // Only for models where IsClearConnectTypeXDevice is true, the connected fixture
            // assignment is refreshed after this enclosure's own update.
            if (this.AssociatedDomainObject?.ModelInfo.IsClearConnectTypeXDevice() == true)
            {
                //We have added bahavior to GrFAST on GrENC after startup.
                //Hence try to update GrFAST first.
                UpdateGraphicalDataForAssociatedFixtureAssignment();
             }
        }

        internal override void UpdateGraphicalPowerInformationInternal(bool isPoweredByUpdated = false)
        {
            base.UpdateGraphicalPowerInformationInternal(isPoweredByUpdated);
            // After the base power update, the fixture assignment is refreshed for enclosure types
            // that cannot host an integrated controller without a load.
            if (!AssociatedDomainObject.ModelInfo.EnclosureInfo.EnclosureType.CanIntegratedControllerExistWithoutLoad())
            {
                UpdateGraphicalDataForAssociatedFixtureAssignment();
            }
        }

        private void UpdateGraphicalDataForAssociatedFixtureAssignment()
        {
            // Only the first connected fixture assignment is updated. With none connected, nothing
            // happens.
            GraphicalDomainObjectBase fixtureAssignment = GetAllConnectedGraphicalObjects().FirstOrDefault(obj => obj.GraphicalItemType == GraphicalItemType.FixtureAssignment);
            fixtureAssignment?.UpdateGraphicalData(isNotificationRequired: true);
        }

        /// <summary>
        /// Auto-added enclosures leave their reference note to the fixture assignment.
        /// </summary>
        protected override bool SupportReferenceNote()
        {
            //This should be done by fixtureAssignment
            return !IsAutoAdded;
        }

        /// <summary>
        /// Extracts the devices connected to the selected <see cref="GraphicalEnclosure">GraphicalEnclosure(GrENC)</see> by performing following actions:
        /// Step1: Identify the devices connected directly to the GrENC and disconnect them.
        /// Step2: Identify the devices connected to the enclosure through processors connected directly to GrENC and disconnect them.
        /// Step3: Identify the Commercial Elv and Equipment Interface connected to the GrENC and disconnect them.
        /// Gets the list of <see cref="GraphicalDomainObjectBase"/> that was extracted from Enclosure.
        /// </summary>
        /// <returns>List of <see cref="GraphicalDomainObjectBase"/> extracted from the Enclosure.</returns>
        public System.Collections.Generic.IEnumerable<GraphicalDomainObjectBase> ExtractComponents()
        {
            //To extract select attached devices to GraEnc
            int graphicalObjectsCountBeforeMove = DefaultParentFloor.ObservableGraphicalObjects.Count;

            // Relies on the moved devices being appended to the end of the floor's graphical
            // object list. With 10 objects before the move and 13 after, the last 3 are returned.
            // ToList fixes the result, so later changes to the sheet do not alter it.
            AssociatedDomainObject.MoveAllDevicesOutOfEnclosure();

            return DefaultParentFloor.ObservableGraphicalObjects.Skip(graphicalObjectsCountBeforeMove).ToList().AsReadOnly();
        }

        protected override void ConfigureClonedGraphicalObject(ProjectDomainObjectBase clonedDomainObject, IShapeData drawingData)
        {
            // The mapping is added only when absent, so one that CloneInternal already recorded is
            // kept and no duplicate key is inserted.
            if (!ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                ClipboardContext.Instance.Cache.Add(this, clonedDomainObject.DefaultAssignedGraphicalObject);
            }
            base.ConfigureClonedGraphicalObject(clonedDomainObject, drawingData);
        }

        /// <summary>
        /// Static, so the constructor chain can call it before the instance exists.
        /// </summary>
        private static IShapeData GetDefaultShapeData(Enclosure enclosure)
        {
            GraphicalDeviceShapeDataProvider graphicalShapeDataProvider = new GraphicalDeviceShapeDataProvider(enclosure);
            return graphicalShapeDataProvider.GetDefaultShapeData();
        }

        /// <summary>
        /// Moves enclosure from one area to another, using this method will first remove enclosure from the existing area and later assign it to the new area.
        /// </summary>
        /// <param name="area">Area to which enclosure to be moved.</param>
        public void MoveEnclosureInArea(Area area)
        {
            // Executes at once and acts on the associated Enclosure domain object, not on this
            // graphical object.
            new MoveGraphicalShapeCommand(area, AssociatedDomainObject, true).Execute();
        }
    }
}
