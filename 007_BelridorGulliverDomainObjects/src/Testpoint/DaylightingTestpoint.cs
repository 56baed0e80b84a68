/* FILE         :DaylightingTestpoint.cs
 *
 * DESCRIPTION  : Provides the datastorage and methods for handling
 *                a DaylightingTestpoint
 *  
 * Revision     : 1.0
 * 
 */


#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

#endregion


namespace Belridor.Gulliver.DomainObjects.Testpoint
{
    /// <summary>
    /// Describes a DaylightingTestpoint and its associated actions and properties
    /// </summary>
    public class DaylightingTestpoint : ProjectDomainObjectBase
    {
        #region Private Fields

        /// <summary>
        /// Filled from the switch-leg data set on the first read of AssignedSwitchLegs.
        /// AddSwitchLeg and RemoveSwitchLeg change this list and the data set together, so the
        /// in-memory list and the rows to be saved stay the same.
        /// </summary>
        private List<SwitchLeg> assignedSwitchLegs;
        /// <summary>
        /// Photosensor counterpart of assignedSwitchLegs. It is filled on first read of
        /// AssignedPhotoSensors and kept in step with photoSensorDataSet by AddSensor and
        /// RemoveDaylightingSensorConnection.
        /// </summary>
        private List<Sensor> assignedPhotoSensors;
        /// <summary>
        /// One table of (DaylightingTestpointID, AssignedSwitchLegID) rows. Save writes it back. It
        /// stays null until SwitchLegDataSet is first read.
        /// </summary>
        private DataSet switchLegDataSet;
        /// <summary>
        /// Same layout as switchLegDataSet, with AssignedPhotoSensorID as the second column.
        /// </summary>
        private DataSet photoSensorDataSet;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// This constructor is used for creating a new DaylightingTestpoint 
        /// with default values.   
        /// </summary>
        private DaylightingTestpoint()
        {
            // Used only by FetchInternal, which fills the remaining fields from a database row
            // afterwards. Only the object type is set here.
            ObjectType = ObjectType.DaylightingTestpoint;
        }

        /// <summary>
        /// This constructor is used for creating a new DaylightingTestpoint
        /// with an initial name and parent.  It first calls the parent base constructor.
        /// </summary>
        /// <param name="name">DaylightingTestpoint name</param>
        /// <param name="belridorParent">DaylightingTestpoint parent area</param>
        private DaylightingTestpoint(string name, Area belridorParent)
            : base(ObjectType.DaylightingTestpoint, name, belridorParent)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The first read triggers the fetch. During that fetch the loop reads this property again
        /// to add items, and it gets back the field the fetch has just set, so there is no
        /// recursion.
        /// </summary>
        private List<SwitchLeg> AssignedSwitchLegs
        {
            get
            {
                // Null means not yet fetched. An empty list means it was fetched and has no
                // assignments, so a testpoint with no switch legs still queries only once.
                if (assignedSwitchLegs == null)
                {
                    FetchAssignedSwitchLegsForThisDaylightingTestpoint();
                }
                return assignedSwitchLegs;
            }
        }

        private List<Sensor> AssignedPhotoSensors
        {
            get
            {
                if (assignedPhotoSensors == null)
                {
                    // The fetch assigns the field before its loop, so the getter returns a
                    // non-null list after this call.
                    FetchAssignedPhotoSensorsForThisDaylightingTestpoint();
                }
                return assignedPhotoSensors;
            }
        }

        private DataSet SwitchLegDataSet
        {
            get
            {
                if (switchLegDataSet == null)
                {
                    // Creation must come first. LoadSwitchLegDataSet builds its provider through
                    // this same property. Because the field is already set at that point, the
                    // nested read returns the new empty data set instead of starting a second
                    // create and load.
                    CreateSwitchLegDataSet();
                    LoadSwitchLegDataSet();
                }
                return switchLegDataSet;
            }
        }

        private DataSet PhotoSensorDataSet
        {
            get
            {
                if (photoSensorDataSet == null)
                {
                    // Same order as for switch legs: the field must exist before
                    // LoadPhotoSensorDataSet reads this property again through
                    // CreatePhotoSensorDBProvider.
                    CreatePhotoSensorDataSet();
                    LoadPhotoSensorDataSet();
                }
                return photoSensorDataSet;
            }
        }

        #endregion

        #region Methods

        #region Publics

        /// <summary>
        /// Static method to factory a DaylightingTestpoint instance.  If it can be retrieved from the
        /// cache a new instance is not created.
        /// </summary>
        /// <param name="id">Id of DaylightingTestpoint in the database</param>
        /// <returns>Fetched DaylightingTestpoint instance</returns>
        private static DaylightingTestpoint FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id held by DeleteManager gives null before the cache or the database is looked
            // at. Callers must therefore handle a null result.
            if (DeleteManager.IsContained(ObjectType.DaylightingTestpoint, id))
            {
                return null;
            }
            // The cache is checked first. InitializeFromDatabase adds each loaded instance to the
            // cache, so repeated fetches of one id return the same object.
            DaylightingTestpoint daylightingTestpoint = Cache.GetCache().Get(ObjectType.DaylightingTestpoint, id) as DaylightingTestpoint;
            if (daylightingTestpoint == null)
            {
                daylightingTestpoint = new DaylightingTestpoint();
                // With no reader, one row is queried by id. With a reader, the caller's current
                // row is used, which lets LoadAllObjectsFromDB and DaylightingTestpointList build
                // many objects from one query.
                if (reader == null)
                {
                    daylightingTestpoint.DBFetch(id);
                }
                else
                {
                    daylightingTestpoint.InitializeFromDatabase(reader);
                }
            }

            // Both the cached instance and the newly built instance pass through
            // ValidateAndReturn.
            return ValidateAndReturn(daylightingTestpoint);
        }

        /// <summary>
        /// Factory method for creating a new DaylightingTestpoint instance.
        /// </summary>
        /// <param name="name">name of DaylightingTestpoint</param>
        /// <param name="belridorParent">Parent object of this new DaylightingTestpoint</param>
        /// <returns>New DaylightingTestpoint instance</returns>
        internal static DaylightingTestpoint Create(string name, Area belridorParent)
        {
            // DaylightingTestpointList uses this to create new items, with a generated or given
            // name, under the list's owner area.
            return new DaylightingTestpoint(name, belridorParent);
        }

        /// <summary>
        /// Creates a new instance of <see cref="DaylightingTestpoint"/> or returns an existing copy from the cache
        /// </summary>
        /// <param name="reader">An instance of <see cref="IBelridorDataReader"/> that points to the current record for the DaylightingTestpoint object</param>
        /// <returns>An instance of <see cref="DaylightingTestpoint"/></returns>
        internal static DaylightingTestpoint CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first so the cache can be checked before the
            // rest of the row is read. A cached id means the row's other columns are never read.
            uint id = GetDaylightingTestpointIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Static method to factory and fetch a DaylightingTestpoint instance from the project database.
        /// </summary>
        /// <param name="id">Id of DaylightingTestpoint in the database</param>
        /// <returns>Fetched DaylightingTestpoint instance</returns>
        public static DaylightingTestpoint Fetch(uint id)
        {
            // A null reader makes FetchInternal query the single row through DBFetch.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the DaylightingTestpointId from a data reader.
        /// </summary>
        /// <param name="reader">An instance of <see cref="IBelridorDataReader"/> that points to the current record for the object</param>
        /// <returns>The daylightingTestpoint id</returns>
        public static uint GetDaylightingTestpointIdFromReader(IBelridorDataReader reader)
        {
            // The result set given to any of these loaders must contain this column, because both
            // the cache lookup and the initialization key on it.
            return reader.GetUInt32("DaylightingTestpointID").Value;
        }
        #endregion

        #region Protected

        /// <summary>
        /// Retrieves a DaylightingTestpoint instance from the database.
        /// </summary>
        /// <param name="id">The DaylightingTestpoint Id</param>
        protected void DBFetch(uint id)
        {
            // The provider is disposed at the end of the block, so the reader is used only while
            // it is open.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightingTestpoint"))
            {
                provider.Add("@InpDaylightingTestpointID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used. When no row matches, the instance keeps its default
                // values, and InitializeFromDatabase, which is what adds it to the cache, is never
                // run.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes this instance of a <see cref="DaylightingTestpoint"/> with values from the database
        /// </summary>
        /// <param name="reader">An instance of <see cref="IBelridorDataReader"/>
        /// that contains information about this <see cref="DaylightingTestpoint"/>
        /// </param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays set across every assignment below and across MarkOld. It is
            // cleared just before the instance is cached.
            SuppressEvent = true;

            this.id = GetDaylightingTestpointIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // WhereUsedId is read into a local and applied through SetWhereUsed rather than stored
            // in a field directly.
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent area is not fetched here. Its id is wrapped in a lazy reference with
            // Area.Fetch as the loader.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaID"), Area.Fetch));

            this.MarkOld();
            this.SuppressEvent = false;

            // Adding to the cache comes last, so FetchInternal's cache lookup finds an instance
            // only after all of its fields are set.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Interface implementation of AbstractDomainObject method
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Where we validate and set the property
        /// DaylightingTestpoint - all properties except name need to be validated.
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        /// <param name="propertyValue">value of the property</param>
        /// <returns>Returns the value of the property set</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are checked with the proposed value before the base class applies it.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        /// <summary>
        /// this method overloads the CompileProcessorsToTransferTo method defined in objectToProcessorMap. This method FIRST calls that method (highest in load order)
        /// then the next method higher in load order, etc. then completes the operation itself.
        ///    
        /// This method is called during compile processing and adds the selected processors to the map    
        /// The transfer point is parented by the AreaLegacy so get the ProcessorsToTransferToIds and get the master proc from the parent
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {

            // Both values are taken from the parent, which is cast to ProjectDomainObjectBase.
            // Nothing here reads processor settings from the testpoint itself.
            ReadOnlyCollection<uint> processorsToTransferToIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
            uint? masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;

            // The testpoint is mapped only when there is at least one target processor and a
            // master processor. For example, an empty id list or a null master id leaves it out of
            // the map.
            if (processorsToTransferToIds.Count > 0 && masterProcessorId.HasValue)
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
            }
        }

        #endregion

        #region Assigned Switch Legs

        /// <summary>
        /// Fetches all of the switch legs assigned to the Daylighting Testpoint.
        /// </summary>
        private void FetchAssignedSwitchLegsForThisDaylightingTestpoint()
        {
            // A new list is assigned to the field before the loop, so the AssignedSwitchLegs reads
            // below return it instead of starting another fetch.
            assignedSwitchLegs = new List<SwitchLeg>();

            // Reading SwitchLegDataSet here creates and loads the table if it does not exist yet.
            foreach (DataRow row in SwitchLegDataSet.Tables[0].Rows)
            {
                // Column 1 is AssignedSwitchLegID, declared as uint, so the unboxing cast matches.
                // Each id is resolved through SwitchLeg.Fetch.
                SwitchLeg switchLeg = SwitchLeg.Fetch((uint)row[1]);
                AssignedSwitchLegs.Add(switchLeg);
            }
        }

        /// <summary>
        /// Use this method when assigning a new child in order to get undo to work
        /// Assign the switch leg command must already exist, and it accepts only Switch Legs.
        /// </summary>
        /// <param name="switchLeg">The switchleg to be assigned. cannot be null</param>
        public void AssignSwitchLeg(SwitchLeg switchLeg)
        {
            AssignItemCommand assignItemCommand;

            // AddSwitchLeg is private and is not called from here. The change is carried out by
            // executing the command.
            assignItemCommand = new AssignItemCommand(this, switchLeg);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// Add a SwitchLeg to this DaylightingTestpoint
        /// add the check to see if this switchLeg is already assign to this DLTestpoint
        /// </summary>
        /// <param name="switchLeg">SwitchLeg to add</param>
        private void AddSwitchLeg(SwitchLeg switchLeg)
        {
            // Membership is checked by list position. This also keeps the table's composite
            // primary key from receiving a second row with the same pair.
            if (this.AssignedSwitchLegs.IndexOf(switchLeg) < 0)
            {
                this.AssignedSwitchLegs.Add(switchLeg);

                // The values follow the column order (testpoint id, switch leg id). This added row
                // is what SaveSwitchLegDataSet later writes.
                this.SwitchLegDataSet.Tables[0].Rows.Add(new object[] { this.Id, switchLeg.Id });
                // The event is raised only after both the list and the table are updated. It
                // carries the new item's index, which is the last position: for example 2 when two
                // legs were already assigned.
                base.OnBelridorListChanged(this.GetAssignedSwitchLegs(), "AssignedSwitchLegs", BelridorListChangedType.ItemAdded, this.AssignedSwitchLegs.IndexOf(switchLeg), switchLeg);
            }
            else
            {
                // Assigning a leg that is already present throws; it is not silently ignored.
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorDLTestpointAsgnSLMoreThanOnce);
            }
        }

        /// <summary>
        /// Unassign a SwitchLeg from this DaylightingTestpoint
        /// </summary>
        public void UnassignSwitchLeg(SwitchLeg switchLeg)
        {
            UnassignItemCommand unassignItemCommand;

            // Like AssignSwitchLeg, the removal is carried out by executing a command rather than
            // by calling RemoveSwitchLeg.
            unassignItemCommand = new UnassignItemCommand(this, switchLeg);
            unassignItemCommand.Execute();
            
        }

        /// <summary>
        /// Remove a SwitchLeg from assigned switch legs
        /// </summary>
        /// <param name="switchLeg">The SwitchLeg to be removed from the DaylightingTestpoint</param>
        private void RemoveSwitchLeg(SwitchLeg switchLeg)
        {
            if (this.AssignedSwitchLegs.IndexOf(switchLeg) >= 0)
            {
                // The index is taken before removal so the ItemDeleted event reports the position
                // the leg held. For example, the second of three legs reports 1.
                int index = this.AssignedSwitchLegs.IndexOf(switchLeg);
                this.AssignedSwitchLegs.Remove(switchLeg);
                // The filter uses the column names from CreateSwitchLegDataSet. With Id 12 and
                // switch leg 40 it reads "DaylightingTestpointID = 12 AND AssignedSwitchLegID =
                // 40".
                string filterString = "DaylightingTestpointID = " + this.Id.ToString() + " AND AssignedSwitchLegID = " + switchLeg.Id.ToString();
                // This reads the field directly. It is set because the read of AssignedSwitchLegs
                // above already forced the data set to load.
                DataRow[] rows = this.switchLegDataSet.Tables[0].Select(filterString);
                // The primary key allows at most one match. If none is found, the list removal
                // still stands and the event is still raised.
                if (rows.Length != 0)
                {
                    SwitchLegDataSet.Tables[0].Rows.Remove(rows[0]);
                }
                base.OnBelridorListChanged(this.GetAssignedSwitchLegs(), "AssignedSwitchLegs", BelridorListChangedType.ItemDeleted, index, switchLeg);
            }
            else
            {
                // Unassigning a leg that is not assigned throws.
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorDLTestpointUnassignSwitchLeg);
            }
        }

        /// <summary>
        /// This method generates a listing of the Switch Legs that have been assigned directly to this DaylightingTestpoint.
        /// </summary>
        /// <returns>A ReadOnlyCollection of type SwitchLeg containing the Switch Legs assigned to this DaylightingTestpoint</returns>
        public ReadOnlyCollection<SwitchLeg> GetAssignedSwitchLegs()
        {
            // Callers get a read-only wrapper over the live list, so later assigns and unassigns
            // show through a collection they already hold.
            return AssignedSwitchLegs.AsReadOnly();
        }

        #endregion

        #region Assigned Photo Sensors

        /// <summary>
        /// Fetches all of the Photosensors assigned to the Daylighting Testpoint.
        /// </summary>
        private void FetchAssignedPhotoSensorsForThisDaylightingTestpoint()
        {
            // Same pattern as for switch legs: the field is set before the loop so the property
            // reads below reuse it instead of fetching again.
            assignedPhotoSensors = new List<Sensor>();

            foreach (DataRow row in PhotoSensorDataSet.Tables[0].Rows)
            {
                // Column 1 is AssignedPhotoSensorID, declared as uint. Each id is resolved through
                // Sensor.Fetch.
                Sensor sensor = Sensor.Fetch((uint)row[1]);
                AssignedPhotoSensors.Add(sensor);
            }
        }

        /// <summary>
        /// Use this method when assigning a new child in order to get undo to work
        /// It accepts only Sensor (standalonePhotosensor) objects.
        /// </summary>
        /// <param name="photoSensor">The photosensore to be assigned. cannot be null</param>
        public void AssignSensor(Sensor photoSensor)
        {
            AssignItemCommand assignItemCommand;

            // This is routed through AssignItemCommand. AssignItemInternal accepts both the Sensor
            // and StandalonePhotosensor object types for this list.
            assignItemCommand = new AssignItemCommand(this, photoSensor);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// Add the standAlone PhotoSensor to this DaylightingTestpoint
        /// </summary>
        private void AddSensor(Sensor photoSensor)
        {
            // The list check also keeps the photosensor table's composite primary key from
            // receiving a duplicate pair.
            if (this.AssignedPhotoSensors.IndexOf(photoSensor) < 0)
            {
                this.AssignedPhotoSensors.Add(photoSensor);

                // The row is (testpoint id, sensor id), which SavePhotoSensorDataSet later writes.
                this.PhotoSensorDataSet.Tables[0].Rows.Add(new object[] { this.Id, photoSensor.Id });
                // The event is raised after both stores are updated, with the index of the sensor
                // just appended.
                base.OnBelridorListChanged(this.GetAssignedPhotoSensors(), "AssignedPhotoSensors", BelridorListChangedType.ItemAdded, this.AssignedPhotoSensors.IndexOf(photoSensor), photoSensor);
            }
            else
            {
                // Assigning the same sensor twice throws.
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorDLTestpointAsgnSensorMoreThanOnce);
            }
        }


        /// <summary>
        /// Use this method for Unassigning a PhotoSensor fromt the Daylighting testpoint
        /// </summary>
        public void UnassignDaylightingSensorConnection(Sensor photoSensor)
        {
            UnassignItemCommand unassignItemCommand;

            // The removal runs through UnassignItemCommand rather than by calling
            // RemoveDaylightingSensorConnection directly.
            unassignItemCommand = new UnassignItemCommand(this, photoSensor);
            unassignItemCommand.Execute();
        }

        /// <summary>
        /// Remove a PhotoSensor from assigned Photo Sensors
        /// </summary>
        /// <param name="photoSensor">The PhotoSensor to be removed from the DaylightingTestpoint</param>
        private void RemoveDaylightingSensorConnection(Sensor photoSensor)
        {
            if (this.AssignedPhotoSensors.IndexOf(photoSensor) >= 0)
            {
                // The index is taken before removal so the ItemDeleted event reports the sensor's
                // former position.
                int index = this.AssignedPhotoSensors.IndexOf(photoSensor);
                this.AssignedPhotoSensors.Remove(photoSensor);
                // For example, Id 12 and sensor 7 give "DaylightingTestpointID = 12 AND
                // AssignedPhotoSensorID = 7", matching the columns from CreatePhotoSensorDataSet.
                string filterString = "DaylightingTestpointID = " + this.Id.ToString() + " AND AssignedPhotoSensorID = " + photoSensor.Id.ToString();
                // The data set is already loaded at this point, because reading
                // AssignedPhotoSensors above forced it.
                DataRow[] rows = this.PhotoSensorDataSet.Tables[0].Select(filterString);
                // At most one row can match under the primary key. A missing row does not stop the
                // list removal or the event.
                if (rows.Length != 0)
                {
                    PhotoSensorDataSet.Tables[0].Rows.Remove(rows[0]);
                }
                base.OnBelridorListChanged(this.GetAssignedPhotoSensors(), "AssignedPhotoSensors", BelridorListChangedType.ItemDeleted, index, photoSensor);
            }
            else
            {
                // Unassigning a sensor that is not assigned throws.
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorDLTestpointUnassignPhotoSensor);
            }
        }

        /// <summary>
        /// This method generates a listing of the PhotoSensors that have been assigned directly to this Testpoint.
        /// </summary>
        public ReadOnlyCollection<Sensor> GetAssignedPhotoSensors()
        {
            // Returns a read-only view over the live list, so later changes are visible through
            // it.
            return AssignedPhotoSensors.AsReadOnly();
        }

        #endregion

        /// <summary>
        /// Used for assigning a switch leg or sensor to this DaylightingTestpoint
        /// </summary>
        /// <param name="child">the child to be assigned</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // The null check must come before the switch, because the switch reads
            // child.ObjectType.
            if (child == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorAssignsChildToNull);     //LOCSTRING
            }
            // Dispatch is on the ObjectType value. Both Sensor and StandalonePhotosensor go to
            // AddSensor, so either must be an instance castable to Sensor.
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                    this.AddSwitchLeg((SwitchLeg)child);
                    break;
                case ObjectType.Sensor:
                case ObjectType.StandalonePhotosensor:
                    this.AddSensor((Sensor)child);
                    break;
                default:
                    // Any other object type is rejected, with this class's name passed into the
                    // message.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ErrorInvalidObjectType, typeof(DaylightingTestpoint).ToString());
            }
        }

        /// <summary>
        /// Used for unassigning a switch leg or sensor from this DaylightingTestpoint
        /// </summary>
        /// <param name="child">The child to be unassigned from this DaylightingTestpoint</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child == null)
            {
                // Mirrors AssignItemInternal: null is rejected before child.ObjectType is read.
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorUnassignsChildToNull);     //LOCSTRING
            }
            // Dispatch is the same as in AssignItemInternal, so a type that can be assigned can
            // also be unassigned.
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                    this.RemoveSwitchLeg((SwitchLeg)child);
                    break;
                case ObjectType.Sensor:
                case ObjectType.StandalonePhotosensor:
                    this.RemoveDaylightingSensorConnection((Sensor)child);
                    break;
                default:
                    // Object types other than switch legs and sensors are rejected.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ErrorInvalidObjectType, typeof(DaylightingTestpoint).ToString());
            }
        }

		#region Save
        /// <summary>
        /// Update changes made to this instance
        /// </summary>
        public void Save()
        {
            // Each save builds its provider through the data set property. A table that was never
            // loaded is therefore loaded first and then saved.
            this.SavePhotoSensorDataSet();
            this.SaveSwitchLegDataSet();
        }

		#endregion
		#region Write
        /// <summary>
        /// Writes the object properties to the writer.
        /// </summary>
        /// <param name="writer">An instance of IWriter that will be used to write the properties to the database</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written. A deleted object writes nothing else.
            writer.Write("Id", this.Id);

            if (this.IsDeleted == true)
            {
                return;
            }

            writer.Write("WhereUsedId", this.GetWhereUsedId());
            // The template id is recomputed from the parent right before it is written, so the
            // stored value follows the current parent.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", this.TemplateID);
            writer.Write("TemplateUsedID", this.TemplateUsedID);
            writer.Write("TemplateReferenceID", this.TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

            // Enum values are written as ushort.
            writer.Write("ObjectType", (ushort)this.ObjectType);

            // This requires a parent. Instances built by the parameterless constructor get theirs
            // from SetParent in InitializeFromDatabase.
            writer.Write("ParentId", this.BelridorParent.Id);
            writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);

            // DesignRevision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);
            writer.Write("Name", this.Name);

        }
		#endregion
        #region LoadAllObjectsFromDB
        /// <summary>
        /// Turns each row of every result set into a cached testpoint. The returned instances are
        /// discarded because InitializeFromDatabase has already cached them. For ids that are
        /// already cached, the row's remaining columns are skipped.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorNullDBLoadProvider, "reader");
            }

            // Reads every row of the current result set, then moves to the next set until none
            // remain. An empty first set still advances to the later ones.
            do
            {
                while (reader.Read())
                {
                    DaylightingTestpoint.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Builds the empty in-memory table with invariant culture. Its composite primary key on
        /// (DaylightingTestpointID, AssignedSwitchLegID) lets each pair appear only once.
        /// </summary>
        private void CreateSwitchLegDataSet()
        {
            this.switchLegDataSet = new DataSet();
            switchLegDataSet.Locale = I18NManager.InvariantCulture;

            DataTable dataTable = new DataTable("AssignedSwitchLegsTable");
            dataTable.Locale = I18NManager.InvariantCulture;
            DataColumn column1 = new DataColumn("DaylightingTestpointID", typeof(uint));
            DataColumn column2 = new DataColumn("AssignedSwitchLegID", typeof(uint));

            dataTable.Columns.Add(column1);
            dataTable.Columns.Add(column2);

            dataTable.PrimaryKey = new DataColumn[] { column1, column2 };

            this.switchLegDataSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// Binds the provider to the four switch-leg procedures. Column 0 feeds both the delete and
        /// insert parameters; column 1 feeds only the delete parameters.
        /// </summary>
        private IDBProvider CreateSwitchLegDBProvider()
        {
            IDBProvider provider = DataAccessManager.NewProjectDataSetProvider("del_DLTestpointSwitchLeg", "ins_DLTestpointSwitchLeg", "sel_AsndSwitchLegsInDLTestpoint", "upd_DaylightingTestpointSwitchLeg");
            // This reads the SwitchLegDataSet property. Calling it before the data set exists
            // triggers the data set's creation and load.
            provider.AddColumnToDataSetCommands(SwitchLegDataSet.Tables[0].Columns[0], "@DaylightingTestpointID", DataSetCommandTypes.Delete);
            provider.AddColumnToDataSetCommands(SwitchLegDataSet.Tables[0].Columns[0], "@InpDaylightingTestpointID", DataSetCommandTypes.Insert);
            provider.AddColumnToDataSetCommands(SwitchLegDataSet.Tables[0].Columns[1], "@AssignedSwitchLegID", DataSetCommandTypes.Delete);

            return provider;
        }

        /// <summary>
        /// Performs a bulk fetch of the Daylighting Testpoint/Switchleg data
        /// </summary>
        private void LoadSwitchLegDataSet()
        {
            // The select is filtered by this testpoint's Id and fills the table just created in
            // CreateSwitchLegDataSet.
            using (IDBProvider provider = this.CreateSwitchLegDBProvider())
            {
                Dictionary<string, object> selectParameters = new Dictionary<string, object>();
                selectParameters.Add("@DaylightingTestpointID", this.Id);
                provider.LoadDataTable(this.switchLegDataSet.Tables[0], selectParameters);
            }
        }

        private void SaveSwitchLegDataSet()
        {
            using (IDBProvider provider = this.CreateSwitchLegDBProvider())
            {
                // The field is non-null here because building the provider above read the data set
                // property.
                provider.SaveDataTable(this.switchLegDataSet.Tables[0]);
            }
        }

        /// <summary>
        /// Same structure as the switch-leg table, with AssignedPhotoSensorID as the second key
        /// column.
        /// </summary>
        private void CreatePhotoSensorDataSet()
        {
            this.photoSensorDataSet = new DataSet();
            photoSensorDataSet.Locale = I18NManager.InvariantCulture;

            DataTable dataTable = new DataTable("AssignedPhotoSensorsTable");
            dataTable.Locale = I18NManager.InvariantCulture;
            DataColumn column1 = new DataColumn("DaylightingTestpointID", typeof(uint));
            DataColumn column2 = new DataColumn("AssignedPhotoSensorID", typeof(uint));

            dataTable.Columns.Add(column1);
            dataTable.Columns.Add(column2);

            dataTable.PrimaryKey = new DataColumn[] { column1, column2 };

            this.photoSensorDataSet.Tables.Add(dataTable);
        }

        /// <summary>
        /// Same binding as for switch legs, against the photosensor procedures. Column 1 is used
        /// only for delete parameters.
        /// </summary>
        private IDBProvider CreatePhotoSensorDBProvider()
        {
            IDBProvider provider = DataAccessManager.NewProjectDataSetProvider("del_DaylightingTestpointSensor", "ins_DaylightingTestpointSensor", "sel_AsndPhotoSnsrInDLTestpoint", "upd_DaylightingTestpointSensor");
            provider.AddColumnToDataSetCommands(PhotoSensorDataSet.Tables[0].Columns[0], "@DaylightingTestpointID", DataSetCommandTypes.Delete);
            provider.AddColumnToDataSetCommands(PhotoSensorDataSet.Tables[0].Columns[0], "@InpDaylightingTestpointID", DataSetCommandTypes.Insert);
            provider.AddColumnToDataSetCommands(PhotoSensorDataSet.Tables[0].Columns[1], "@AssignedPhotoSensorID", DataSetCommandTypes.Delete);

            return provider;
        }

        /// <summary>
        /// Performs a bulk fetch of the Daylighting Testpoint/PhotoSensors data
        /// </summary>
        private void LoadPhotoSensorDataSet()
        {
            // Selects this testpoint's photosensor rows into the freshly created table.
            using (IDBProvider provider = this.CreatePhotoSensorDBProvider())
            {
                Dictionary<string, object> selectParameters = new Dictionary<string, object>();
                selectParameters.Add("@DaylightingTestpointID", this.Id);
                provider.LoadDataTable(this.photoSensorDataSet.Tables[0], selectParameters);
            }
        }

        private void SavePhotoSensorDataSet()
        {
            using (IDBProvider provider = this.CreatePhotoSensorDBProvider())
            {
                // The field is set by the property read inside CreatePhotoSensorDBProvider.
                provider.SaveDataTable(this.photoSensorDataSet.Tables[0]);
            }
        }

        #endregion

        #endregion

    }   //end of class
}   //end of namespace
