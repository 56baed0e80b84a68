/*
 * Implements a partition wall between two areas. Its two adjacent areas live in an association
 * list keyed by AdjacentAreaNumber, alongside a programming model container, notes, timeclock
 * associations and a single line shape association, each created and fetched from the project
 * database only on first access. Loading goes through FetchInternal, which checks the delete
 * manager and the cache before reading a row by id or from a supplied reader.
 * InitializeFromDatabase fills the fields and adds the instance to the cache. Property edits go
 * through SetPropertyInternal, which prevalidates business rules, records area changes through
 * commands and revalidates partitioning on the affected areas, while WriteProperties emits the
 * persisted columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Partition Wall object is an object which partitions two areas in Belridor software .
    /// </summary>
    public class PartitionWall : AssignableObjectBase,IProgrammableItem,IAreaBasedAssignableObject
    {
        /// <summary>
        /// Programming model container consisting of one child programming model
        /// </summary>
        private ProgrammingModelContainer programmingModelContainer;

        /// <summary>
        /// Null until AssignedLineShapeRef first runs, which creates the association and
        /// immediately fetches any stored line shape for a saved wall.
        /// </summary>
        private Association<LineShape, PartitionWall> assignedLineShapeRef;

        /// <summary>
        /// Stays null for a newly created wall; InitializeFromDatabase replaces it with a non-null
        /// string read from the notes column.
        /// </summary>
        private string notes = null;

        /// <summary>
        /// Holds the associations behind AdjacentArea1 and AdjacentArea2, looked up by
        /// AdjacentAreaNumber; null until ChildPartitionWallAreaAssociations builds and fetches it.
        /// </summary>
        private PartitionWallAreaAssociationList childPartitionWallAreaAssociations;

        /// <summary>
        /// Built once by RuntimeDomainObject and reused on every later read.
        /// </summary>
        private PartitionWallRuntimeDomainObject runtimePartitionWall;

        /// <summary>
        /// Registers the business rules for the type once. Going by their message keys, they
        /// enforce a name unique within the parent area, forbid partitioning an area from itself,
        /// and forbid a second wall between the same pair of areas.
        /// </summary>
        static PartitionWall()
        {

            /// This rule is for Areas of partition walls to require a unique name in their area for both
            /// integrator and installer users.
            PartitionWallNameUniqueAtSameAreaRule.Create(typeof(PartitionWall), "Name",I18NStringKey.STRING_NOT_UNIQUE_PARTITION_WALL_NAME_0_WITHIN_PARENT_AREA_1);

            // Each area rule is registered under both AdjacentArea1 and AdjacentArea2, so setting
            // either side triggers it; the property names must match those passed to SetProperty.
            PartitionWallAllowedBetweenDifferentSubareas.Create(typeof(PartitionWall), "AdjacentArea1",
                I18NStringKey.STRING_CANNOT_PARTITION_SAME_AREA_OR_AREA_1_IS_ASSOCIATED_WITH_TWO_AREAS_0);

            PartitionWallAllowedBetweenDifferentSubareas.Create(typeof(PartitionWall), "AdjacentArea2",
                I18NStringKey.STRING_CANNOT_PARTITION_SAME_AREA_OR_AREA_1_IS_ASSOCIATED_WITH_TWO_AREAS_0);

            // The unique-combination rule is registered under both area properties for the same
            // reason as the rule above.
            PartitionWallAllowsUniqueCombinationOfSubareas.Create(typeof(PartitionWall), "AdjacentArea1",
                I18NStringKey.STRING_A_PARTITION_WALL_EXISTS_BETWEEN_THE_SELECTED_AREAS);

            PartitionWallAllowsUniqueCombinationOfSubareas.Create(typeof(PartitionWall), "AdjacentArea2",
                I18NStringKey.STRING_A_PARTITION_WALL_EXISTS_BETWEEN_THE_SELECTED_AREAS);

           // Unlike the rules above, this one is created without a type, property name or message
           // key.
           PartitionWallAssociatedAreasMissing.Create();
        }

        /// <summary>
        /// Used only by FetchInternal before the fields are filled from the database. Only the
        /// object type is set, and no programming model is created, because a stored one is fetched
        /// later by InitializeFromDatabase.
        /// </summary>
        private PartitionWall()
        {
            this.ObjectType = ObjectType.PartitionWall;
        }

        /// <summary>
        /// Every newly created wall gets a dual-action programming model. An integration id is
        /// assigned only when IsQuantumResiOrRadioRa3 reports true.
        /// </summary>
        private PartitionWall(string name, Area belridorParent)
            : base(ObjectType.PartitionWall, name, belridorParent)
        {
            // Create the programming model
            ProgrammingModelFactory.CreateProgrammingModel(this, ProgrammingModelType.DualActionProgrammingModel);
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                SetIntegrationId();
            }
        }

        /// <summary>
        /// The first Area partitioned by this instance of <see cref="PartitionWall"/>
        /// </summary>
        public Area AdjacentArea1
        {
            // Reads the association numbered AREA_ONE, so the first read on a saved wall fetches
            // the whole association list from the database; returns null when no association
            // exists for that number.
            get
            {
                var partitionWallAreaAssociation = ChildPartitionWallAreaAssociations.GetPartitionWallAreaAssociation(AdjacentAreaNumber.AREA_ONE);
                return partitionWallAreaAssociation != null ? partitionWallAreaAssociation.AdjacentArea : null;
            }
            // The property name passed here must match the "AdjacentArea1" case in
            // SetPropertyInternal and the name under which the static constructor registered its
            // rules.
            set
            {
                SetProperty("AdjacentArea1", value);
            }
        }

        /// <summary>
        /// The second Area partitioned by this instance of <see cref="PartitionWall"/>
        /// </summary>
        public Area AdjacentArea2
        {
            // Same lookup as AdjacentArea1, using the association numbered AREA_TWO.
            get
            {
                var partitionWallAreaAssociation = ChildPartitionWallAreaAssociations.GetPartitionWallAreaAssociation(AdjacentAreaNumber.AREA_TWO);
                return partitionWallAreaAssociation != null ? partitionWallAreaAssociation.AdjacentArea : null;
            }
            // The name must match the "AdjacentArea2" case in SetPropertyInternal and the
            // registered rules.
            set
            {
                SetProperty("AdjacentArea2", value);
            }
        }

        /// <summary>
        /// Creates the list and fetches it exactly once; every later call returns the same
        /// instance, so all reads and additions share one loaded list.
        /// </summary>
        private PartitionWallAreaAssociationList ChildPartitionWallAreaAssociations
        {
            get
            {
                if (childPartitionWallAreaAssociations == null)
                {
                    childPartitionWallAreaAssociations = new PartitionWallAreaAssociationList(this, "ChildPartitionWallAreaAssociations");
                    childPartitionWallAreaAssociations.Fetch();
                }
                return childPartitionWallAreaAssociations;
            }
        }

        /// <summary>
        /// Returns child partition wall area association list.
        /// </summary>
        /// <returns>child partition wall area association list.</returns>
        public ReadOnlyCollection<PartitionWallAreaAssociation> GetChildPartitionWallAreaAssociations()
        {
            // The first call on a saved wall triggers the database fetch through
            // ChildPartitionWallAreaAssociations.
            return ChildPartitionWallAreaAssociations.GetContents();
        }

        /// <summary>
        /// Observable collection of child partition wall area associations.
        /// </summary>
        public BelridorObservableReadOnlyCollection<PartitionWallAreaAssociation> ObservableChildPartitionWallAreaAssociations
        {
            get { return ChildPartitionWallAreaAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// The <see cref="ProgrammingModel"/> of the Button object.
        /// </summary>
        private ProgrammingModelContainer ProgrammingModelContainer
        {
            // Unlike the area list, creating the container fetches nothing. A stored model reaches
            // it through InitializeFromDatabase (FetchProgrammingModel) or LoadChildInternal.
            get
            {
                if (programmingModelContainer == null)
                {
                    programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
                }
                return programmingModelContainer;
            }
        }

        /// <summary>
        /// The setter goes through the "ProgrammingModel" case of SetPropertyInternal, which
        /// changes state and marks dirty only when the instance differs.
        /// </summary>
        public ProgrammingModel ProgrammingModel { get { return ProgrammingModelContainer.ProgrammingModel; } set { SetProperty("ProgrammingModel", value); } }

        /// <summary>
        /// Fetch the domain object on the basis of id provided.
        /// </summary>
        /// <param name="id">id of the Domain object.</param>
        /// <returns>instance of PartitionWall.</returns>
        private static PartitionWall FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A wall queued for deletion is reported as absent even if it is still cached, so
            // Fetch and the reader-based creator can return null.
            if (DeleteManager.IsContained(ObjectType.PartitionWall, id))
            { return null; }

            // A cached instance is returned as is; when a reader is supplied, its current row is
            // ignored for walls already in the cache.
            PartitionWall partitionWall = Cache.GetCache().Get(ObjectType.PartitionWall, id) as PartitionWall;

            if (partitionWall == null)
            {
                partitionWall = new PartitionWall();

                // With no reader, DBFetch runs its own query by id; otherwise the reader's current
                // row is used directly.
                if (reader == null)
                {
                    partitionWall.DBFetch(id);
                }
                else
                {
                    partitionWall.InitializeFromDatabase(reader);
                }
            }
            
            // Both cached and newly loaded instances pass through ValidateAndReturn before being
            // handed back.
            return ValidateAndReturn(partitionWall);
        }

        /// <summary>
        /// Create a new instance of the PartitionWall
        /// </summary>
        /// <param name="name">Name of the PartitionWall</param>
        /// <param name="belridorParent"> must always have an area as a parent</param>
        /// <returns>New instance of the PartitionWall.</returns>
        internal static PartitionWall Create(string name, Area belridorParent)
        {
            // The new wall comes from the private constructor, so it always has a dual-action
            // programming model.
            return new PartitionWall(name, belridorParent);
        }

        /// <summary>
        /// Create an instance of this object, and initialize the properties with the provided reader
        /// Only create a new instance of the object if it does not already exist in the cache.
        /// </summary>
        /// <param name="reader">Database reader that holds the data values for this object.</param>
        /// <returns>a new instance of this object, that has not existed before.</returns>
        internal static PartitionWall CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id column from the current row, then follows the same delete-check and
            // cache path as Fetch, passing the reader along.
            return FetchInternal(GetPartitionWallIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetch the PartitionWall(which can return null)
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>the PartitionWall</returns>
        public static PartitionWall Fetch(uint id)
        {
            // Passing a null reader makes FetchInternal query the database by id when the wall is
            // not cached. Callers must handle null for walls queued for deletion.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Read the id from the Reader
        /// </summary>
        /// <param name="reader">The reader to read the id from.</param>
        /// <returns>the id of the object in the database</returns>
        public static uint GetPartitionWallIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value, and reading .Value throws if the PartitionWallID
            // column is null.
            return reader.GetUInt32("PartitionWallID").Value;
        }

        /// <summary>
        /// Timeclockassignableobject Enumeration
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;

        /// <summary>
        /// The associated Timeclocks list
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            // The first access runs the database query; later accesses return the already filled
            // list.
            get
            {
                if (timeclockAssignableObjectAssociations == null)
                {
                    FetchTimeclockAssignableObjectAssociationsForThisPartitionWall();
                }
                return timeclockAssignableObjectAssociations;
            }
        }

        /// <summary>
        /// Fetches the timeclock assignable object associations assigned to this partition wall.
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisPartitionWall()
        {
            // Loading associations must not leave the wall dirty or raise events. The current
            // SuppressEvent and IsDirty values are saved, and at the end the wall is marked clean
            // only if it was clean before and the saved suppress setting is restored.
            bool wasDirty = false;
            bool previousSuppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            wasDirty = this.IsDirty;
            // The list is assigned before the query so that AssignItemInternal, called inside the
            // loop, finds a non-null field through TimeclockAssignableObjectAssociations and does
            // not restart this fetch.
            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");

            // A new wall has no stored rows, so the query is skipped and the list stays empty.
            if (!this.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    dataProvider.Add("@InpAssignableObjectAssignedToID", this.Id);

                    // Each row is turned into an association through the cache-aware creator, so
                    // associations already in memory are reused rather than duplicated.
                    IBelridorDataReader dataReader = dataProvider.ExecuteReader();

                    while (dataReader.Read())
                    {
                        TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        // Adding through AssignItemInternal can dirty the association; its earlier
                        // state is captured so a clean one can be restored to clean.
                        bool associationWasDirty = timeclockAssignableObjectAssociation.IsDirty;
                        AssignItemInternal(timeclockAssignableObjectAssociation);
                        if (!associationWasDirty)
                        {
                            timeclockAssignableObjectAssociation.MarkClean();
                        }
                        // Every loaded association is marked old regardless of its dirty state,
                        // since its row already exists in the database.
                        timeclockAssignableObjectAssociation.MarkOld();
                    }
                }
            }

            if (!wasDirty)
            {
                MarkClean();
            }
            this.SuppressEvent = previousSuppressEvent;
        }

        /// <summary>
        /// avoid calling this function if possible.  It causes data to be fetched from the database.
        /// </summary>
        /// <returns>The associated TimeClocks list</returns>
        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            // Each call after the first reuses the loaded list and does not query again.
            return TimeclockAssignableObjectAssociations.GetContents();
        }

        /// <summary>
        /// Observable collection of associated Timeclocks list
        /// </summary>
        public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation> ObservableAssignedTimeclockAssignableObjectAssociations
        {
            get { return TimeclockAssignableObjectAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// Sets fields of instance variables via database fetch
        /// </summary>
        /// <param name="id">database id of current object (required to fetch)</param>
        protected void DBFetch(uint id)
        {
            // Runs the sel_PartitionWall query for the given id. If no row comes back,
            // InitializeFromDatabase is skipped and the object keeps only the object type set by
            // the private constructor.
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_PartitionWall"))
            {
                dataProvider.Add("@InpPartitionWallID", id);

                IBelridorDataReader dataReader = dataProvider.ExecuteReader();

                if (dataReader.Read())
                {
                    InitializeFromDatabase(dataReader);
                }
            }
        }

        /// <summary>
        /// Initialize all the properties of this class from database
        /// </summary>
        /// <param name="reader">Belridor data reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while identity, template, name and parent fields are
            // assigned, so none of these assignments raises change notifications.
            this.SuppressEvent = true;

            id = GetPartitionWallIdFromReader(reader);

            // WhereUsedID is read as non-null, while the template columns are read as nullable
            // values.
            uint whereUsedId = reader.GetNotNullUInt32(DBConstants.WhereUsedIDColumnName);
            templateID = reader.GetUInt32(DBConstants.TemplateIDColumnName);
            templateUsedID = reader.GetUInt32(DBConstants.TemplateUsedIDColumnName);
            templateReferenceID = reader.GetUInt32(DBConstants.TemplateReferenceIDColumnName);
            templateInstanceNumber = reader.GetUInt32(DBConstants.TemplateInstanceNumberColumnName);
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16(DBConstants.DatabaseRevisionColumnName);
            sortOrder = reader.GetNotNullInt32(DBConstants.SortOrderColumnName);
            // The parent is stored as a lazy reference resolved through Area.Fetch on first use,
            // so the parent area is not loaded here.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaID"), (ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod)Area.Fetch));
            // The wall is marked old and cached before its programming model is fetched, so any
            // lookup of this id during that fetch returns this instance through FetchInternal
            // rather than building a second copy.
            MarkOld();
            Cache.GetCache().Add(this);
            this.SuppressEvent = false;
            // ChildProgrammingModelID is nullable; when it is null, no model is fetched and the
            // container stays empty.
            if (reader.GetUInt32(DBConstants.ChildProgrammingModelID) != null)
            {
                this.ProgrammingModelContainer.FetchProgrammingModel((uint)reader.GetUInt32(DBConstants.ChildProgrammingModelID));
            }
            // Notes is assigned to the field directly, bypassing the Notes setter, so loading
            // raises no Notes change and marks nothing dirty.
            this.notes = reader.GetNotNullString(DBConstants.NotesColumnName);
            this.SuppressEvent = false;
            MarkOld();
        }

        /// <summary>
        /// Deletes all the database entries, or parents, that this object exists in. This will allow the object to be deleted.
        /// </summary>
        protected override void DeleteInternal()
        {
            // The associations are copied into a separate list first, so the loop does not
            // enumerate a collection that each Delete can change.
            List<TimeclockAssignableObjectAssociation> timeclockAssignableObjectAssociationsList = new List<TimeclockAssignableObjectAssociation>();
            timeclockAssignableObjectAssociationsList.AddRange(TimeclockAssignableObjectAssociations.GetContents());

            foreach (var timeclockAssignableObjectAssociation in timeclockAssignableObjectAssociationsList)
            {
                // Deleting the timeclock associations first keeps them from pointing at a wall
                // that no longer exists.
                timeclockAssignableObjectAssociation.Delete();
            }
        
            // Both areas are captured before the base deletion. DeleteDescendants deletes all area
            // associations, after which the getters would return null and the areas could no
            // longer be revalidated.
            var areaOne = this.AdjacentArea1;
            var areaTwo = this.AdjacentArea2;
            
            // Now delete this parent object
            base.DeleteInternal();
            // Revalidation with isAdded false runs only when both sides were set; a wall with one
            // or no area revalidates nothing here.
            if (areaOne != null && areaTwo != null)
            {
                areaOne.ValidateAreaItemType(false, AreaItemType.Partitioning);
                areaTwo.ValidateAreaItemType(false, AreaItemType.Partitioning);
            }
        }

        /// <summary>
        /// This method will delete any object that is a container for this object.  Therefore, it is not 
        /// necessary to call Delete on any of the Domain Object that stores this object.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Reading ChildPartitionWallAreaAssociations may first fetch the stored associations,
            // so DeleteAll also covers rows not yet loaded.
            this.ProgrammingModelContainer.Clear();
            ChildPartitionWallAreaAssociations.DeleteAll();
        }

        /// <summary>
        /// Set a property of this class, and marked dirty.
        /// </summary>
        /// <param name="propertyName">Name of the property that is being set in member name form</param>
        /// <param name="propertyValue">Value that is being applied to the member</param>
        /// <returns>The previous value for this class</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before any change, for every property name, including those the
            // base class handles.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            // This lowercase local holds the previous value that is returned; it differs only in
            // case from the propertyValue parameter, which carries the new value.
            object propertyvalue;
            switch (propertyName)
            {
                case "AdjacentArea1":
                    propertyvalue = this.AdjacentArea1;
                    // A null value, or one that is not an Area, becomes null and is still recorded
                    // through the association command, which clears side one.
                    var adjacentArea1 = propertyValue as Area;
                    // Areas are compared by reference; setting the same area again changes nothing
                    // and raises no event.
                    if (propertyvalue != adjacentArea1)
                    {
                        // The association is recorded through a command before any validation, so
                        // AdjacentArea1 already returns the new area below.
                        AddNewPartitionWallAreaAssociation(adjacentArea1, AdjacentAreaNumber.AREA_ONE);
                        // Example: for a wall between A and B, setting AdjacentArea1 to C
                        // revalidates A and B with isAdded false, then the call below revalidates
                        // C and B with true. If either the old area or side two was unset, the
                        // false step is skipped.
                        if (propertyvalue != null && AdjacentArea2 != null)
                        {
                            ((Area)propertyvalue).ValidateAreaItemType(false, AreaItemType.Partitioning);
                            AdjacentArea2.ValidateAreaItemType(false, AreaItemType.Partitioning);
                        }
                        ValidatePartitioningForAssociatedAreas(true);
                        // The change is raised only after both validation steps have run.
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "AdjacentArea2":
                    propertyvalue = this.AdjacentArea2;
                    var adjacentArea2 = propertyValue as Area;
                    if (propertyvalue != adjacentArea2)
                    {
                        // Same order as for side one: record the association, revalidate the old
                        // pair as removed, then the current pair as added.
                        AddNewPartitionWallAreaAssociation(adjacentArea2, AdjacentAreaNumber.AREA_TWO);

                        if (propertyvalue != null && AdjacentArea1 != null)
                        {
                            ((Area)propertyvalue).ValidateAreaItemType(false, AreaItemType.Partitioning);
                            AdjacentArea1.ValidateAreaItemType(false, AreaItemType.Partitioning);
                        }
                        ValidatePartitioningForAssociatedAreas(true);
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "ProgrammingModel":
                    propertyvalue = ProgrammingModel;
                    // A direct cast is used: null is accepted, while any other
                    // non-ProgrammingModel value throws InvalidCastException.
                    var programmingModel = (ProgrammingModel)propertyValue;
                    if (ProgrammingModelContainer.ProgrammingModel != programmingModel)
                    {
                        ProgrammingModelContainer.ProgrammingModel = programmingModel;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                case "Notes":
                    propertyvalue = Notes;
                    // The Notes setter does its own change check and dirty marking, so nothing
                    // more is raised here.
                    Notes = (string)propertyValue;
                    break;
                default:
                    // Any other property is handled by the base class, and the previous value it
                    // returns is passed back.
                    propertyvalue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return propertyvalue;
        }

        /// <summary>
        /// Validates the partitioning for the associated areas so that the relapthy validation message
        /// is shown on the associated areas as well.
        /// </summary>
        internal void ValidatePartitioningForAssociatedAreas(bool isAdded)
        {
            // Each side that is set is validated with the given isAdded flag; an unset side is
            // skipped.
            if (AdjacentArea1 != null)
            {
                AdjacentArea1.ValidateAreaItemType(isAdded, AreaItemType.Partitioning);
            }
            if (AdjacentArea2 != null)
            {
                AdjacentArea2.ValidateAreaItemType(isAdded, AreaItemType.Partitioning);
            }
        }

        /// <summary>
        /// Use this method to use the selected options as lists of targets to transfer to.  Currently Partition walls do not
        /// include a set of zones, but have Button and Load associations. PartitionWall is present in the Base project but
        /// still has RadioRa3 staements, hence the Bases has been changed to add only one processor, since in radioRa3 there can only be one.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Both areas append to the same list through CompileProcessorsToTransferToInternal, so
            // the result combines the processors of both sides.
            List<uint> processors = new List<uint>();
            if (AdjacentArea1 != null)
            {
                AdjacentArea1.CompileProcessorsToTransferToInternal(processors);
            }

            if (AdjacentArea2 != null)
            {
                AdjacentArea2.CompileProcessorsToTransferToInternal(processors);
            }

            // When processors were found and IsRadioRaProduct is false, the wall is mapped to all
            // of them, with the first collected entry passed as the third argument. Otherwise only
            // the wall's id is added.
            if (processors.Count > 0 && !(GulliverConfiguration.Instance.ProductType.IsRadioRaProduct()))
            {
                ObjectToProcessorMap.Add(this, processors, processors[0]);
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// Creates a blank (non valid) programming model to be used by a LOAD object
        /// </summary>
        /// <param name="objectType">the ObjectType</param>
        /// <returns>the newly created progrmming model</returns>
        public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
        {
            // The model is created through a command, whose Execute result is cast back to
            // PartitionWall to read the resulting ProgrammingModel.
            return ((PartitionWall)new CreateProgrammingModelCommand(this, objectType).Execute()).ProgrammingModel;
        }

        /// <summary>
        /// Create simple conditional programming model to be used by a LOAD object
        /// </summary>
        /// <param name="variableObject">Variable/Analsyer based on which the programming model is calculated</param>
        /// <returns>the newly created progrmming model</returns>
        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable variableObject)
        {
            // Same command pattern as CreateProgrammingModel, here for a simple conditional model
            // built from the variable.
            return ((PartitionWall)new CreateSimpleConditionalProgrammingModelCommand(this, variableObject).Execute()).ProgrammingModel;
        }

        /// <summary>
        /// Method to actually create the programming model within the domain object
        /// </summary>
        /// <param name="objectType">the ObjectType</param>
        /// <returns>the newly created progrmming model</returns>
        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
        {
            // A new local model is created only when there is none or its object type differs.
            // Example: requesting the type the current model already has returns that model
            // unchanged, with no change event.
            if (ProgrammingModel == null || ProgrammingModel.ObjectType != objectType)
            {
                ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            }

            return ProgrammingModel;
        }

        /// <summary>
        /// Method to actually create the simple conditional programming model within the domain object
        /// </summary>
        /// <param name="variableObject">Variable/Analyzer based on which the programming model is calculated</param>
        /// <returns>the newly created progrmming model</returns>
        internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject)
        {
            // Unlike CreateProgrammingModelInternal, this always replaces the model and always
            // raises the change.
            ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject);
            RaisePropertyChangeAndMarkDirty("ProgrammingModel");

            return ProgrammingModel;
        }

        /// <summary>
        /// Determines if this object is accessible for user to access.
        /// </summary>
        /// <param name="user">The user whose access control needs to be determined.</param>
        /// <returns>true if accessible else false.</returns>
        public bool IsAccessible(User user)
        {
            // When neither side has an area, access is judged by the parent, which is cast to
            // Area. Otherwise every side that is set must be accessible; for example, an
            // accessible area1 with area2 null gives true.
            Area area1 = AdjacentArea1;
            Area area2 = AdjacentArea2;

            // Support attribute based access control if no associated areas
            if (area1 == null && area2 == null)
            {
                if (!((Area)BelridorParent).IsAccessibleForCurrentUser(user))
                {
                    return false;
                }
            }
            else
            {
                if ((area1 != null && !area1.IsAccessibleForCurrentUser(user)) ||
                    (area2 != null && !area2.IsAccessibleForCurrentUser(user)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Override of the CloneInternal method to take care of domain object specific information.
        /// </summary>
        /// <param name="parent">parent of the domain object</param>
        /// <returns>returns clone of the domain object</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Only an Area parent produces a copy; any other parent returns null.
            PartitionWall lightingPartitionNew = null;
            if (parent is Area)
            {
                lightingPartitionNew = ((Area)parent).AddNewPartitionWall();
                // The original-to-copy mapping is added to the clipboard cache before the adjacent
                // areas are copied, so other copied objects can resolve this wall to its copy.
                ClipboardContext.Instance.Cache.Add(this, lightingPartitionNew);
                CopySingleChildPropertyInternal(lightingPartitionNew);
            }

            return lightingPartitionNew;
        }

        /// <summary>
        /// Each adjacent area is replaced by its copy from the clipboard cache. A side whose area
        /// is null or an instance area is left unset, and a mapped object that is not an Area
        /// becomes null through the as cast.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            PartitionWall partitionWallNew = (PartitionWall)target;

            if (AdjacentArea1 != null && !AdjacentArea1.IsInstanceArea)
            {
                partitionWallNew.AdjacentArea1 = ClipboardContext.Instance.Cache[AdjacentArea1] as Area;
            }

            if (AdjacentArea2 != null && !AdjacentArea2.IsInstanceArea)
            {
                partitionWallNew.AdjacentArea2 = ClipboardContext.Instance.Cache[AdjacentArea2] as Area;
            }
        }

        /// <summary>
        /// Assidned Line Shape.
        /// </summary>
        private Association<LineShape, PartitionWall> AssignedLineShapeRef
        {
            get
            {
                if (this.assignedLineShapeRef == null)
                {
                    // The field is set before the fetch, so any read of AssignedLineShapeRef
                    // during the assignment finds this association instead of starting another
                    // fetch.
                    this.assignedLineShapeRef = new Association<LineShape, PartitionWall>(this, "AssignedLineShape");
                    this.FetchAssignedLineShape();
                }
                return this.assignedLineShapeRef;
            }
        }

        /// <summary>
        /// Fetches the Line Shape assigned to this partition wall.
        /// </summary>
        private void FetchAssignedLineShape()
        {
            // A new wall has no stored line shape, so the association stays empty.
            if (!this.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_LineShapeForPartitionWall"))
                {
                    dataProvider.Add("@AssociatedDomainObjectID", this.Id);

                    IBelridorDataReader dataReader = dataProvider.ExecuteReader();

                    // Only the first row is used. A null ShapeID leaves the association empty, and
                    // the fetched shape is cast to LineShape, which throws if it is another kind
                    // of shape.
                    if (dataReader.Read())
                    {
                        var shapeId = dataReader.GetUInt32("ShapeID");

                        if (shapeId.HasValue)
                        {
                            // Loading the stored shape goes through the same AssignItemCommand
                            // used for user assignments.
                            this.AssignLineShape((LineShape)Shape.Fetch(dataReader.GetNotNullUInt32("ShapeID")));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assign a Line Shape to this Partition Wall.
        /// </summary>
        public void AssignLineShape(LineShape lineShape)
        {
            // Executing the command reaches AssignItemInternal, where the LineShape case stores
            // the shape in the association.
            new AssignItemCommand(this, lineShape).Execute();
        }

        /// <summary>
        /// Unassign a Line Shape to this Partition Wall.
        /// </summary>
        public void UnassignLineShape(LineShape lineShape)
        {
            // Executing the command reaches UnassignItemInternal, whose LineShape case also clears
            // both adjacent areas.
            new UnassignItemCommand(this, lineShape).Execute();
        }

        /// <summary>
        /// Implementation of AssignItem() to be executed by a command.
        /// PartitionWall can have associations with TimeClock and LineShape.
        /// </summary>
        /// <param name="itemToAssign">Item to assign</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            // Only timeclock associations and line shapes are accepted; any other type leaves the
            // switch and reaches the exception below.
            switch (itemToAssign.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    // This is also the path
                    // FetchTimeclockAssignableObjectAssociationsForThisPartitionWall uses for
                    // every loaded association.
                    this.TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)itemToAssign);
                    return;

                case ObjectType.LineShape:
                    this.AssignedLineShapeRef.AssignItem((LineShape)itemToAssign);
                    return;

                default:
                    break;
            }
            // This should never happen because it indicates a programming error.
            throw new BelridorInvalidArgumentException(I18NStringKey.STRING_INVALID_OBJECT_TYPE_DETECTED_AT_0, typeof(PartitionWall).ToString());
        }

        /// <summary>
        /// Loads a child that was loaded by the display order manager - called only by DisplayOrderManager
        /// Child can be a timeclock assignable object association.
        /// </summary>
        /// <param name="child">the child to load</param>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            // Only timeclock associations are accepted; any other child type throws.
            if (child.ObjectType == ObjectType.TimeclockAssignableObjectAssociation)
            {
                this.TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                return;
            }
            // This should never happen because it indicates a programming error.
            throw new BelridorInvalidArgumentException(I18NStringKey.STRING_INVALID_OBJECT_TYPE_DETECTED_AT_0, typeof(Zone).ToString());
        }

        /// <summary>
        /// Loads a child that was loaded by the child management here - called only by ChildManagementHasBeenLoaded
        /// Child can be either PWPM/LPM/Partionwall area association.
        /// This method loads only the association between the two partition wall objects.This is relevant to partition wall only, whereas LoadItemInternal
        /// must be supported by all other domain objects.
        /// </summary>
        /// <param name="child">the Domainobject to load</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Both programming model types are placed into the container directly. This bypasses
            // SetPropertyInternal, so no prevalidation, change event or dirty mark occurs.
            switch (child.ObjectType)
            {
                case ObjectType.PartitionWallProgrammingModel:
                case ObjectType.LocalProgrammingModel:
                    this.ProgrammingModelContainer.ProgrammingModel = (ProgrammingModel)child;
                    return;
                case ObjectType.PartitionWallAreaAssociation:
                    // The association is loaded into the list rather than added as a new one, so
                    // no command runs.
                    ChildPartitionWallAreaAssociations.LoadItem((PartitionWallAreaAssociation)child);
                    return;
                default:
                    break;
            }
            // This should never happen because it indicates a programming error.
            throw new BelridorInvalidArgumentException(I18NStringKey.STRING_INVALID_OBJECT_TYPE_DETECTED_AT_0, typeof(Zone).ToString());
        }

        /// <summary>
        ///     Implement this method to unassign the specific domain object type.
        /// </summary>
        /// <param name="itemToUnassign">
        ///     The domain object to unassign.
        /// </param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            switch (itemToUnassign.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    // Removes the association from the list; the association object itself is not
                    // deleted here.
                    this.TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)itemToUnassign);
                    break;
                case ObjectType.LineShape:
                    this.AssignedLineShapeRef.UnassignItem((LineShape)itemToUnassign);
                     // Both areas are cleared through their setters, so the full
                     // SetPropertyInternal path runs for each. Example: for a wall between A and
                     // B, clearing side one revalidates A and B as removed and B as added;
                     // clearing side two then finds side one already null, so it revalidates
                     // nothing.
                     this.AdjacentArea1 = null;
                    this.AdjacentArea2 = null;
                    break;

                default:
                    // This should never happen because it indicates a programming error.
                    throw new BelridorInvalidArgumentException(I18NStringKey.STRING_INVALID_OBJECT_TYPE_DETECTED_AT_0, typeof(PartitionWall).ToString());
            }
        }

        /// <summary>
        /// Add new PartitionWallAreaAssociation and return the added instance of the PWAA since there is no other way to set the PWAA
        /// </summary>
        /// <param name="areaForPWAA">area to be associated to the partition wall</param>
        /// <param name="adjacentAreaNumber">number to map the table entry to</param>
        /// <returns>the newly added PartitionWallAreaAssociation</returns>
        internal PartitionWallAreaAssociation AddNewPartitionWallAreaAssociationInternal(Area areaForPWAA, AdjacentAreaNumber adjacentAreaNumber)
        {
            // Adds straight to the list without a command; this is the step
            // AddNewPartitionWallAreaAssociationCommand can call to change the wall.
            return ChildPartitionWallAreaAssociations.AddNew(areaForPWAA, adjacentAreaNumber);
        }

        /// <summary>
        /// Add new PartitionWallAreaAssociation and return the added instance of the PWAA since there is no other way to set the PWAA
        /// </summary>
        /// <param name="areaForPWAA">area to be associated to the partition wall</param>
        /// <param name="adjacentAreaNumber">number to map the table entry to</param>
        /// <returns>the newly added PartitionWallAreaAssociation</returns>
        internal PartitionWallAreaAssociation AddNewPartitionWallAreaAssociation(Area areaForPWAA, AdjacentAreaNumber adjacentAreaNumber)
        {
            AddNewPartitionWallAreaAssociationCommand addNewPartitionWallAreaAssociationCommand = new AddNewPartitionWallAreaAssociationCommand(this, areaForPWAA, adjacentAreaNumber);
            // The added association is read back by its number from the wall returned by Execute.
            return ((PartitionWall)addNewPartitionWallAreaAssociationCommand.Execute()).ChildPartitionWallAreaAssociations.GetPartitionWallAreaAssociation(adjacentAreaNumber);
        }

        /// <summary>
        /// Persists the current state of this domain object to the database through the provided IDBProvider.
        /// </summary>
        /// <param name="writer">
        /// IDataWriter instance to use in persisting data.
        /// </param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written, while every other column is written only for a wall that
            // is not deleted, so a deleted wall emits just its id.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // The template id is recomputed from the parent before the template columns are
                // written.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentAreaID", this.BelridorParent.Id);
                writer.Write("ParentObjectType", (ushort)this.BelridorParent.ObjectType);
                // DesignRevision is always written as 1.
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", (int?)this.SortOrder);
                writer.Write("IntegrationID", this.IntegrationId);
                writer.Write("Name", this.Name);

                // An unset side is written as a typed null, so the column is always present
                // whether or not the area exists.
                if (AdjacentArea1 != null)
                {
                    writer.Write("AdjacentArea1ID", AdjacentArea1.Id);
                }
                else
                {
                    writer.Write("AdjacentArea1ID", (uint?)null);
                }

                if (AdjacentArea2 != null)
                {
                    writer.Write("AdjacentArea2ID", AdjacentArea2.Id);
                }
                else
                {
                    writer.Write("AdjacentArea2ID", (uint?)null);
                }

                // A wall without a programming model writes a null ChildProgrammingModelID, which
                // InitializeFromDatabase later reads back as no model.
                if (ProgrammingModel != null)
                {
                    writer.Write("ChildProgrammingModelID", ProgrammingModel.Id);
                }
                else
                {
                    writer.Write("ChildProgrammingModelID", (uint?)null);
                }

                // Notes are written as held, which is null for a new wall whose notes were never
                // set.
                writer.Write("Notes", Notes);
            }
        }
        /// <summary>
        /// Gets the associated areas.
        /// </summary>
        /// <returns>Returns a instance of ReadOnlyCollection of Area.</returns>
        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            // Returns only the nearest ancestor area, not AdjacentArea1 or AdjacentArea2; the list
            // is empty when there is no such ancestor.
            List<Area> areas = new List<Area>();
            var area =  (Area) this.GetAncestorObject(ObjectType.Area);
            if (area != null)
            {
                areas = new List<Area>{ area };
            }

            return areas.AsReadOnly();
        }

        /// <summary>
        /// Loads all the Partition Wall objects from the database using the reader
        /// </summary>
        /// <param name="reader">Belridor data reader</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Reads every row of the current result set, then moves to the next set until
            // NextResult reports none.
            do
            {
                while (reader.Read())
                {
                    // Walls already cached are reused, and walls queued for deletion come back as
                    // null.
                    var partitionWall = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    // The value is discarded; only the property access matters, because reading
                    // RuntimeDomainObject creates the runtime object on first use.
                    if (partitionWall != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // This adds it to the runtime project, if it is not already in there
                        var runtimePartitionWall = partitionWall.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Get the ConditionOperandValue that this RuntimeConditionTypeItem Subclass has. This works in conjunction with the
        /// RuntimePropertyEnum that was retreived from the GetConditionOperandList.
        /// </summary>
        /// <param name="propertyEnum">The RuntimePropertyEnum that was a member of the ConditionOperandList, related to the DomainObject.</param>
        /// <param name="conditionType">The condition type.</param>
        /// <returns>Returns a ConditionOperandValueBase subclass.</returns>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            // For the control-type property the operand is a composite of two values, Open then
            // Closed; every other property is left to the base class.
            if (RuntimePropertyNumberEnum.PartitionWallControlType == propertyEnum)
            {
                List<object> valueList = new List<object>();
                valueList.Add(Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForPartitionWallControlType.Open);
                valueList.Add(Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForPartitionWallControlType.Closed);
                return new CompositeConditionOperandValue(valueList);
            }
            else
            {
                return base.GetConditionOperandValue(propertyEnum, conditionType);
            }
        }

        /// <summary>
        /// Object to implement AreaBasedAssignableObject interface.
        /// </summary>
        AreaBasedAssignableObject assignableObjectHelper;

        /// <summary>
        /// Assignable object helper property
        /// </summary>
        private AreaBasedAssignableObject AssignableObjectHelper
        {
            get
            {
                // The helper is created on first use by either an event accessor or one of the
                // raise methods, and the same instance is reused afterwards.
                if (assignableObjectHelper == null)
                {
                    assignableObjectHelper = new AreaBasedAssignableObject(this);
                }

                return assignableObjectHelper;
            }
        }

        /// <summary>
        /// Triggered when an area is associated
        /// </summary>
        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent
        {
            // Subscriptions are stored on the helper rather than on the wall, and the first
            // subscription creates the helper.
            add { AssignableObjectHelper.AreaAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaAssociatedEvent -= value; }
        }

        /// <summary>
        /// Triggered when an area is unassociated
        /// </summary>
        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent
        {
            // Removal also goes through the helper, so creating it here when none exists yet is
            // harmless.
            add { AssignableObjectHelper.AreaUnAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaUnAssociatedEvent -= value; }
        }

        /// <summary>
        /// Method to trigger the area associated event when an area is associated
        /// </summary>
        /// <param name="area">area object</param>
        public void OnAreaAssociated(Area area)
        {
            // Raising is delegated to the helper, which holds the subscribers added through the
            // explicit interface event.
            AssignableObjectHelper.OnAreaAssociated(area);
        }

        /// <summary>
        /// Method to trigger the area associated event when an area is unassociated
        /// </summary>
        /// <param name="area">area object</param>
        public void OnAreaUnAssociated(Area area)
        {
            // Same delegation as OnAreaAssociated, for the unassociated event.
            AssignableObjectHelper.OnAreaUnAssociated(area);
        }

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created once and reused, so LoadAllObjectsFromDB and later callers share the
                // same runtime object.
                if (runtimePartitionWall == null)
                {
                    runtimePartitionWall = new PartitionWallRuntimeDomainObject(this);
                }
                return runtimePartitionWall;
            }
        }

        /// <summary>
        /// Control Type
        /// </summary>
        public override ControlType ControlType
        {
            // Always the same control type, regardless of the wall's state.
            get { return ControlType.PartitionWallObject; }
        }

        /// <summary>
        /// Notes
        /// </summary>
        public string Notes
        {
            get
            {
                return notes;
            }
            internal set
            {
                // Strings are compared by value, so assigning equal text raises nothing, while
                // changing null to an empty string counts as a change.
                if (notes != value)
                {
                    notes = value;
                    RaisePropertyChangeAndMarkDirty("Notes");
                }
            }
        }

        /// <summary>
        /// Returns the AssignedLineShape .
        /// </summary>
        public LineShape AssignedLineShape
        {
            // For a saved wall, the first read fetches the stored line shape from the database
            // through AssignedLineShapeRef.
            get { return this.AssignedLineShapeRef.AssociationItem; }
        }
    }
}
