/*
 * Wraps a sensor, switch or keypad as a drawable shape on a floor-plan sheet. New objects come
 * from the Create factories. Those take either given shape data or default shape data derived from
 * the sensor. Stored objects come from Fetch or from a reader already on a row. Both paths go
 * through FetchInternal, which checks the delete list and the cache before querying
 * sel_GraphicalObject. InitializeFromDatabase fills the template fields, sets lazy references to
 * the parent sheet and sensor, caches the object and then reshapes its drawing data to a single
 * point. Clipboard paste, template lookup and area moves work through the associated sensor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is wrapper for switch/sensor/keypad
    /// </summary>
    public class GraphicalSensor : GraphicalDomainObject<SensorBase, IShapeData>
    {


        #region Constructors

        /// <summary>
        /// Parameterless constructor used only by FetchGraphicalDomainObject; all state is filled
        /// in afterwards by InitializeFromDatabase.
        /// </summary>
        private GraphicalSensor()
            : base(GraphicalItemType.Sensor)
        {
        }

        private GraphicalSensor(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.Sensor, name, shapeData, parentGraphicalitem)
        {
        }


        /// <summary>
        /// Builds a new graphic for a sensor; on this path the drawing data is always computed from
        /// the sensor itself, never passed in by the caller.
        /// </summary>
        private GraphicalSensor(string name, SensorBase sensor, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.Sensor, sensor, name, parentGraphicalitem)
        {
            DrawingData = GetDefaultShapeData(sensor);
        }


        #endregion

        #region Static Methods

        internal static GraphicalSensor Create(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalSensor(name, shapeData, parentGraphicalitem);
        }

        internal static GraphicalSensor Create(string name, SensorBase sensor, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalSensor(name, sensor, parentGraphicalitem);
        }

        /// <summary>
        /// Used when a query has already produced a row: the id is read from that row and the same
        /// reader is reused, so a cache miss runs no second query.
        /// </summary>
        internal static GraphicalSensor CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);
        }

        /// <summary>
        /// Loads by id alone; passing a null reader makes FetchInternal open its own query.
        /// </summary>
        public static GraphicalSensor Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Lookup order is delete list, then cache, then database. An id pending deletion yields
        /// null even if it is cached. On a cache miss with no reader, one row is read from
        /// sel_GraphicalObject. If the query returns no row, obj stays null. The result always
        /// passes through ValidateAndReturn.
        /// </summary>
        private static GraphicalSensor FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.GraphicalSensor, id))
            {
                return null;
            }

            GraphicalSensor obj = Cache.GetCache().Get(ObjectType.GraphicalSensor, id) as GraphicalSensor;

            if (obj == null)
            {
                if (reader == null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();

                        if (reader.Read())
                        {
                            obj = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    obj = FetchGraphicalDomainObject(reader);
                }
            }

            return ValidateAndReturn(obj);
        }

        /// <summary>
        /// Builds an empty object and lets InitializeFromDatabase populate it. That step also adds
        /// it to the cache, so later fetches of the same id return this instance.
        /// </summary>
        private static GraphicalSensor FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            GraphicalSensor sensor = new GraphicalSensor();
            sensor.InitializeFromDatabase(reader);

            return sensor;
        }

        #endregion

        #region Overridden Methods

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are held off while fields are set from the row, so loading raises no property
            // changes; they resume only after the object is cached.
            SuppressEvent = true;

            base.InitializeFromDatabase(reader);

            #region InitializeFromDatabase

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // Parent sheet and sensor are held as lazy references, so GraphicalSheet.Fetch and
            // SensorBase.FetchItem run only on first access. A null AssociatedDomainObjectType
            // column is taken as type 0.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));

            this.associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, SensorBase>(reader.GetNotNullUInt32("AssociatedDomainObjectId"), (ObjectType)(reader.GetUInt16("AssociatedDomainObjectType") ?? 0), SensorBase.FetchItem, this.HookAssociatedDomainObjectPropertyChange);
            isDefaultGraphicalObject = reader.GetBool("IsDefault");

            MarkOld();

            #endregion

            // Cached before events resume and before the drawing-data update. Any fetch of this id
            // during that update therefore finds this instance rather than loading another.
            Cache.GetCache().Add(this);

            SuppressEvent = false;

            // Runs with events back on, so converting the stored drawing data to single-point data
            // through the sensor's shape provider reaches UpdateDrawingDataOnFetching with
            // notifications active.
            this.UpdateDrawingDataAfterFetch();
        }

        /// <summary>
        /// Template fields are written only for live objects; a deleted object writes just the base
        /// properties. SetTemplateIDBasedOnParent runs first so the written TemplateID matches the
        /// current parent.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);

            if (!IsDeleted)
            {
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            }
        }

        private void UpdateDrawingDataAfterFetch()
        {
            var provider = new GraphicalDeviceShapeDataProvider(this.AssociatedDomainObject);
            UpdateDrawingDataOnFetching(provider.UpdateDrawingDataToSinglePointData(DrawingData));
        }

        /// <summary>
        /// Replaces the drawing data with the default shape for the current sensor, discarding any
        /// layout the user made.
        /// </summary>
        public override void ResetGraphicalData()
        {
            var provider = new GraphicalDeviceShapeDataProvider(this.AssociatedDomainObject);
            DrawingData = provider.GetDefaultShapeData();
        }

        /// <summary>
        /// Paste step. The clipboard cache maps each copied source to its pasted copy, so the
        /// sensor must already be pasted for this lookup to succeed. The new graphic is added to
        /// the target sheet with a cloned copy of this drawing data. The mapping from this object
        /// to the new graphic is then recorded for later lookups.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            var obj = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];
            var graphicalItem = (parent as GraphicalSheet).AddNewGraphicalObject(GraphicalItemType.Sensor, obj.Name, obj, DrawingData.Clone() as IShapeData);
            ClipboardContext.Instance.Cache.Add(this, graphicalItem);
            return graphicalItem;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a one-item list holding the sensor's template, or an empty list when no sensor
        /// is associated; the template itself may still be null.
        /// </summary>
        public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            List<ProjectDomainObjectBase> templateList = new List<ProjectDomainObjectBase>();

            if (AssociatedDomainObject != null)
            {
                templateList.Add(AssociatedDomainObject.AssociatedTemplate);
            }

            return templateList;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Moves one count of the sensor's template from the old sheet to the new one, passing a
        /// null id for a missing sheet; sensors without a template change no counts.
        /// </summary>
        protected override void UpdateCountOnMove(SensorBase movedObject, GraphicalSheet oldSheet, GraphicalSheet parentSheet)
        {
            if (movedObject.AssociatedTemplate != null)
            {
                movedObject.AssociatedTemplate.TemplateUsersCountOnFloors.Move(oldSheet?.Id, parentSheet?.Id);
            }
        }

        #endregion

        #region Private Methods

        private IShapeData GetDefaultShapeData(SensorBase sensor)
        {
            var provider = new GraphicalDeviceShapeDataProvider(sensor);
            return provider.GetDefaultShapeData();
        }

        #endregion

        /// <summary>
        /// Moves the associated sensor, not this graphic, into the area through a single move
        /// command.
        /// </summary>
        public void MoveSensorInArea(Area area)
        {
            ((ICommand)new Commands.MoveGraphicalShapeCommand(area, this.AssociatedDomainObject)).Execute();
        }

        /// <summary>
        /// Moves several graphics together: each is wrapped as a command parameter and grouped
        /// under the target area, and the command runs against this object's default parent floor.
        /// </summary>
        public void MoveSensorsInArea(Area targetArea, IEnumerable<GraphicalDomainObjectBase> graphicalSensorsToMoveTogether)
        {
            var parameter = new Commands.MoveGraphicalShapesCommandParameter();
            parameter.AddGraphicalObjectsToMove(new Commands.GraphicalDomainObjectParameter(targetArea),
                graphicalSensorsToMoveTogether.Select(g=> new Commands.GraphicalDomainObjectParameter(g)).ToList());
            Commands.MoveGraphicalShapesCommand command = new Commands.MoveGraphicalShapesCommand(DefaultParentFloor, parameter);
            command.Execute();
        }
    }
}
