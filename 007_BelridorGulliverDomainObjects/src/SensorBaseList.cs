/*
 * Holds the sensors and sensor groups of one area as a domain-object list. Fetch reloads the
 * owning Area, then reads plain sensors and then sensor groups from two stored procedures over one
 * shared provider, with the owner's list-changed events suppressed while the rows are loaded. The
 * AddNew and InsertNew methods build a sensor group, an occupancy sensor or a plain sensor, chosen
 * from the model info, and give it a generated default name unless a name is passed. Every
 * insertion, including a sensor moved in from another area, passes through InsertItem, which
 * refreshes drawing references and renames the item when its area changed.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SensorBaseList : DomainObjectListBase<SensorBase, Area>
    {
        #region Constructor
        /// <summary>
        /// Creates a new object for 'SensorBaseList' that is a child of 'Area'
        /// </summary>
        /// <param name="parent">Parent of type 'Area'.</param>
        /// <param name="listName">Name of the list.</param>
        internal SensorBaseList(Area parent, string listName)
            : base(parent, listName)
        {
            // The localized default name is the fallback base for generated sensor names, and it
            // also fills the exception messages below.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.String_Default_Sensor_Name);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fetches all the 'SensorBase'(s) that belong to the parent of type 'Area'.
        /// </summary>
        public override void Fetch()
        {
            // Only an Area owner is accepted: the owner reference is replaced by a freshly fetched
            // Area with the same Id, and any other owner type throws with its actual type.
            if (OwnerOfTheList.ObjectType == ObjectType.Area)
            {
                OwnerOfTheList = Area.Fetch(OwnerOfTheList.Id);
            }
            else
            {
                throw new BelridorInvalidArgumentException((I18NStringKey.Invalid_Context_Expected_Actual_Context_Lists_Domain_Object), OwnerOfTheList.ObjectType, DefaultItemBaseName);
            }

            FetchSensorBaseList(OwnerOfTheList.Id, OwnerOfTheList.ObjectType);
        }

        #endregion

        #region Fetch Methods

        /// <summary>
        /// Private method to fetch the 'SensorBase'(s) that belong to the parent with the Id passed as a parameter.
        /// </summary>
        /// <param name="parentId">Id of the parent.</param>
        /// <param name="parentType">Type of the parent.</param>
        private void FetchSensorBaseList(uint parentId, ObjectType parentType)
        {
            // A new, unsaved area has no rows in the project database, so nothing is read and the
            // list is left as it is.
            if (OwnerOfTheList.IsNew)
                return;

            // One provider serves both queries and is disposed when the using block ends.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(string.Empty))
            {
                // The owner is fetched again by parentId, with the same type check as in Fetch.
                if (OwnerOfTheList.ObjectType == ObjectType.Area)
		        {
                    OwnerOfTheList = Area.Fetch(parentId);
		        }
		        else
		        {
                    throw new BelridorInvalidArgumentException((I18NStringKey.Invalid_Context_Expected_Actual_Context_Lists_Domain_Object), OwnerOfTheList.ObjectType, DefaultItemBaseName);
		        }

                // Suppression keeps the bulk load from reporting each added item to the owner as a
                // change.
                OwnerOfTheList.SuppressListChangedEvent = true;
                // Sensors are loaded first so that groups can then be slotted in by SortOrder
                // among the sensors already in the list.
                FetchSensors(parentId, parentType, provider);
                FetchSensorGroup(parentId, provider);

                /* To make sure that the Area which is set as the owner of the occupancy groups gets set to modified state
                 * when the occupancy group list is modified */
                OwnerOfTheList.SuppressListChangedEvent = false;
		    }
	    }

        #region FetchSensorGroup

        private void FetchSensorGroup(uint parentId, IDBProvider provider)
        {
            // The provider may still hold the reader of the previous query, so it is closed and
            // the parameters cleared before the next command is set.
            provider.CloseDataReader();
            provider.ClearParameters();
            provider.SetCommandText("sel_SensorGroupsInArea");

            provider.Add("@InpAreaID", new uint?(parentId));

            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
                // SensorGroup items are to be in the base list along with the Sensor items (non-moveable).
                SensorGroup sensorGroup = SensorGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                // A null result, or a cached group whose parent is another object, is skipped.
                if ((sensorGroup != null) && sensorGroup.BelridorParent.Equals(OwnerOfTheList))
                {
                    // Example: with three sensors loaded, a group with SortOrder 1 is inserted at
                    // index 1 and the later items move down, while a group with SortOrder 5 is
                    // appended at index 3.
                    if (sensorGroup.SortOrder < this.Count)
                    {
                        base.Insert(sensorGroup.SortOrder, sensorGroup);
                    }
                    else
                    {
                        base.Add(sensorGroup);
                    }
                }

            }
        }

        #endregion

        #region FetchSensors

        private void FetchSensors(uint parentId, ObjectType parentType, IDBProvider provider)
        {
            provider.CloseDataReader();
            
            provider.ClearParameters();
            provider.SetCommandText("sel_SensorsInArea");

            provider.Add("@AreaID", new uint?(parentId));

            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
                // The cache returns the already loaded instance when one exists, so a sensor is
                // not duplicated in memory.
                Sensor sensor = Sensor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                // Sensors keep the order in which the reader returns them.
                if ((sensor != null) && sensor.BelridorParent.Equals(OwnerOfTheList))
                {
                    base.Add(sensor);
                }
            }
        }
        #endregion  // end : FetchSensors

        #endregion  // end: Fetch Methods

        #region AddNew methods

        /// <summary>
        /// Adds a new Sensor type 
        /// Methods adds a new type of sensor at the end of the list.
        /// </summary>
        public SensorBase AddNew(ModelInfo modelInfo)
        {
            SensorBase sensorBase = CreateNewSensorBase(modelInfo, null);
            base.Add(sensorBase);
            return sensorBase;
        }

        /// <summary>
        /// Adds a new Sensor type, matching a sensor number
        /// </summary>
        public SensorBase AddNew(ModelInfo modelInfo, uint sensorNumber)
        {
            // The sensor number chooses which of the model's sensor infos decides the type of the
            // new object.
            SensorBase sensorBase = CreateNewSensorBase(modelInfo, null, sensorNumber);
            base.Add(sensorBase);
            return sensorBase;
        }

        /// <summary>
        /// Insert a new Sensor type at an index.
        /// </summary>
        public SensorBase InsertNew(int index, ModelInfo modelInfo)
        {
            SensorBase sensorBase = CreateNewSensorBase(modelInfo, null);
            base.Insert(index, sensorBase);
            return sensorBase;
        }

        /// <summary>
        /// Adds a name Sensor type at the end of the list.
        /// </summary>
        public SensorBase AddNew(string name, ModelInfo modelInfo)
        {
            SensorBase sensorBase = CreateNewSensorBase(modelInfo, name);
            base.Add(sensorBase);
            return sensorBase;
        }

        /// <summary>
        /// Insert a name Sensor type at an index.
        /// </summary>
        public SensorBase InsertNew(int index, string name, ModelInfo modelInfo)
        {
            SensorBase sensorBase = CreateNewSensorBase(modelInfo, name);
            base.Insert(index, sensorBase);
            return sensorBase;
        }

        private SensorBase CreateNewSensorBase(ModelInfo modelInfo, string name, uint? number = null)
        {
            SensorBase sensorBase = null;
            // Without a number, sensor 1 of the model is used; for example, the one-argument
            // AddNew builds from the model's sensor 1.
            uint sensorNumber = (uint)(number.HasValue ? number.Value : 1);
            // A passed name is used unchanged, even if it matches another item; otherwise a name
            // is generated from the model's base name.
            string sensorName = name ?? GetNextObjectName(GetBaseName(modelInfo, sensorNumber), 3);

            // The group check comes first, so a model with SensorGroupInfo always yields a
            // SensorGroup, whatever sensor number is passed.
            if ((modelInfo != null) && (modelInfo.SensorGroupInfo != null))
            {
                //Always creates a new sensor group, irrespective of the sensor ID
                sensorBase = SensorGroup.Create(sensorName, modelInfo, OwnerOfTheList);
            }
            else if ((modelInfo != null) && (modelInfo.GetSensorInfo(sensorNumber).SensorTypes.IsOccVacSensor()))
            {
                sensorBase = OccupancySensor.Create(sensorName, modelInfo, sensorNumber, OwnerOfTheList);
            }
            else
            {
                sensorBase = Sensor.Create(sensorName, modelInfo, sensorNumber, OwnerOfTheList);
            }

            return sensorBase;
        }

        /// <summary>
        /// The result starts as the default-based name for the given number and is then narrowed by
        /// the model info.
        /// </summary>
        private string GetBaseName(ModelInfo modelInfo, uint sensorNumber = 1)
        {
            string basename = SensorBase.GetBaseName(modelInfo, DefaultItemBaseName, sensorNumber);
            if (modelInfo != null)
            {
                if (modelInfo.SensorGroupInfo != null)
                {
                    // An empty sensor info list keeps the first result; otherwise the name is
                    // built from the sensor types of the group.
                    basename = modelInfo.SensorInfoList.Distinct().Count() == 0 ? basename :
                        SensorBase.GetBaseName(modelInfo, DefaultItemBaseName, modelInfo.SensorGroupInfo.SensorTypes);
                }
                else
                {
                    // For a model without a group, the number is taken from the first sensor info,
                    // so the name follows that entry whatever number was passed in.
                    sensorNumber = modelInfo.SensorInfoList[0].SensorNumber;
                    basename = SensorBase.GetBaseName(modelInfo, DefaultItemBaseName, sensorNumber);
                }
            }

            return basename;
        }

        #endregion // end : AddNew methods

        /// <summary>
        /// Inserting null does nothing; every other item is checked for an area change around the
        /// base insertion.
        /// </summary>
        protected override void InsertItem(int index, SensorBase sensor)
        {
            if (sensor == null)
            {
                return;
            }

            // The area is read before the base insertion so that it can be compared with the area
            // the item has afterwards.
            Area areaBeforemove = (Area)sensor.GetAncestorObject(ObjectType.Area);
            List<DaylightingRegion> daylightingRegionListBeforeMove = new List<DaylightingRegion>();
            Sensor presentSensor = null;
            if (sensor.ObjectType == ObjectType.Sensor)
            {
                presentSensor = (Sensor)sensor;
                if (presentSensor.BelridorParent.ObjectType == ObjectType.Area)
                {
                    foreach (DaylightingRegion region in presentSensor.DaylightingRegionsAssignedTo)
                    {
                        if (region.BelridorParent.Id == sensor.BelridorParent.Id)
                            daylightingRegionListBeforeMove.Add(region);
                    }
                }
            }
            base.InsertItem(index, sensor);
            // Comparing the two area Ids tells whether the sensor came from another area; only
            // then are the drawing references refreshed.
            Area areaAfterMove = (Area)sensor.GetAncestorObject(ObjectType.Area);
            if (areaBeforemove.Id != areaAfterMove.Id)
            {
                UpdateAllConnectedObjectReferenceText(sensor);
            }
            // Renaming is attempted on every insertion, but RenameItemOnMove returns at once when
            // the old area is this list's owner, so loaded and newly created items keep their
            // names.
            RenameItemOnMove(sensor, areaBeforemove);
        }

        private void UpdateAllConnectedObjectReferenceText(SensorBase sensor)
        {
            // A sensor with its own graphical object refreshes that object's cross-sheet
            // references; otherwise the reference notes of the graphical objects it is connected
            // to are updated.
            GraphicalDomainObjectBase assignedGraphicalObject = sensor.GetAssignedGraphicalObject();
            if (assignedGraphicalObject != null)
                assignedGraphicalObject.UpdateAllCrossSheetReferences();
            else
            {
                List<GraphicalDomainObjectBase> objectsToUpdateReferenceText = new List<GraphicalDomainObjectBase>();
                // Every connectable of the sensor leads to its connections and their owners;
                // OfType drops owners without a graphical object, since their lookup yields null.
                objectsToUpdateReferenceText.AddRange((sensor.GetConnectables().SelectMany(connectable => connectable.ConnectedTo()).Select(connectedTo => connectedTo.ConnectionOwner)).
                    Select(connectionOwner => connectionOwner.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
                objectsToUpdateReferenceText.ForEach(graphicalObject => graphicalObject.AddOrRemoveReferenceNote());
            }
        }

        /// <summary>
        /// Notifies the owning area that a sensor was removed, unless list changed events are suppressed.
        /// </summary>
        protected override void OnItemRemoved(SensorBase item, bool suppressListchangedEvent)
        {
            // While the list loads with events suppressed, removals are not passed on to the area.
            if (!suppressListchangedEvent)
            {
                OwnerOfTheList.OnChildSensorRemoved();
            }
        }

        private void RenameItemOnMove(SensorBase item, Area oldParent)
        {
            // Only a move from another area renames the item.
            if (!oldParent.Equals(OwnerOfTheList))
            {
                string basename = GetBaseName(item.ModelInfo).Trim();
                // Matches generated names, for example "Occ 12" with base name "Occ", but not "Occ
                // 12a" or a name typed by the user.
                string regexString = "^" + Regex.Escape(basename) + " ([0-9]+)$";
                // Moving from an area that has a floor plan to one without renumbers a generated
                // name within this list.
                if (oldParent.AssociatedGraphicalFloorPlan != null && OwnerOfTheList.AssociatedGraphicalFloorPlan == null)
                {
                    if (System.Text.RegularExpressions.Regex.IsMatch(item.Name, regexString))
                    {
                        // The item itself is ignored, so that its own current name does not count
                        // as taken when the next free number is sought.
                        IgnoreItemDelegate ignoreItem = delegate(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject itemToIgnore)
                        {
                            return itemToIgnore.Equals(item);
                        };
                        item.Name = GetNextObjectName(basename, 3, null, ignoreItem);
                        return;
                    }
                }
                // Custom names, and moves where the floor plan condition does not hold, take this
                // path instead.
                item.Name = GetNextAvailableNameIfExistsInList(item);
            }
        }
    }
}
