/*
 * Manages RFI notes: their text, status, type and author fields, plus links to one or more areas.
 * Edits go through SetProperty under each property's name and are handled in SetPropertyInternal,
 * where business rules check the value first and changed fields mark the note dirty. A note comes
 * either from Create, which fills it from an RFICommandParameters and links it to a first area, or
 * from FetchInternal, which checks the delete list and then the cache before building one from a
 * data reader or a database lookup. Area links live in a lazily fetched ContextRFIAssociationList,
 * and assigning or removing areas runs as commands. WriteProperties and GetExportableData turn the
 * note back into serialized fields and export rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a RFI Note
    /// </summary>
    public class RFI : ProjectDomainObjectBase
    {
        /// <summary>
        /// Maximum character count applied by the static constructor's length rules to both
        /// Description and Details.
        /// </summary>
        private static uint DescriptionMaxLength = 2000;
        private string summary;
        private string details;
        private string response;
        private string description;
        private RFIStatus rfiStatus;
        private RFIType rfiType;
        private string firstName;
        private string lastName;
        /// <summary>
        /// The parameters this note was created with; notes loaded from the database leave it null.
        /// </summary>
        private RFICommandParameters rfiCommandParameters;
        /// <summary>
        /// Export column headings shared by all notes. The list is built on first read and rebuilt
        /// after ClearPropertyData sets it back to null.
        /// </summary>
        private static List<string> propertyNames = null;
        /// <summary>
        /// Stays null until ChildContextRFIAssociations first reads it, which creates and fetches
        /// the list once and then reuses it.
        /// </summary>
        private ContextRFIAssociationList childContextRFIAssociations;

        static RFI()
        {
            // The two command rules pass message keys for removing the last area and for areas in
            // different branches. They are registered against the association commands that
            // AssignArea and UnassignArea run.
            CanAssignRFIToArea.Create(typeof(RemoveContextRFIAssociationCommand), typeof(RFI), I18NStringKey.ConstraintViolation_CantRemoveContextLast);
            CanAssignRFIToArea.Create(typeof(AddNewContextRFIAssociationCommand), typeof(RFI), I18NStringKey.ConstraintViolation_ContextsInDifferentBranch);
            // The length rules cap Description and Details at DescriptionMaxLength characters.
            StringValidationRules.Create(typeof(RFI), "Description", I18NStringKey.ConstraintViolation_MaximumNumberOfCharacters, DescriptionMaxLength);
            StringValidationRules.Create(typeof(RFI), "Details", I18NStringKey.ConstraintViolation_MaximumNumberOfCharacters, DescriptionMaxLength);
            // The pattern accepts an empty string, a single non-whitespace character, or text
            // whose first and last characters are not whitespace. For example, "a b" passes while
            // " a" and "a " fail; (.|\n) lets the middle span line breaks.
            StringValidationRules.Create(typeof(RFI), "Description", I18NStringKey.ConstraintViolation_MissingFirstNonSpaceCharacter, "^\\S(.|\\n)*\\S$|^\\S$|^$");
            StringValidationRules.Create(typeof(RFI), "Details", I18NStringKey.ConstraintViolation_MissingSecondNonSpaceCharacter, "^\\S(.|\\n)*\\S$|^\\S$|^$");
        }

        /// <summary>
        /// Values are assigned through the public setters rather than the fields, so they go
        /// through SetProperty like any later edit. The parameters object is kept after that.
        /// </summary>
        private RFI(string name, ProjectDomainObjectBase belridorParent, Area area, RFICommandParameters rfiCommandParameters)
            : base(ObjectType.RFI, name, belridorParent)
        {
            this.Description = rfiCommandParameters.Description;
            this.FirstName = rfiCommandParameters.FirstName;
            this.LastName = rfiCommandParameters.LastName;
            this.RFIType = rfiCommandParameters.RFIType;
            this.rfiCommandParameters = rfiCommandParameters;
            // The association list is fetched here for the first time, and the new note starts
            // linked to the given area.
            AddNewContextRFIAssociationInternal(area);
        }

        /// <summary>
        /// Used by FetchInternal before the fields are filled from a reader or the database. It
        /// sets only the object type, so every other field keeps its default until loading.
        /// </summary>
        private RFI() : base()
        {
            this.ObjectType = ObjectType.RFI;
        }

        /// <summary>
        /// Factory method for creating a RFI Note
        /// </summary>
        /// <returns>An RFI Note</returns>
        public static RFI Create(string name, ProjectDomainObjectBase belridorParent, Area area, RFICommandParameters rfiCommandParameters)
        {
            return new RFI(name, belridorParent, area, rfiCommandParameters);
        }

        /// <summary>
        /// Fetch - For Internal Use Only
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static RFI Fetch(uint id)
        {
            // Passing no reader makes FetchInternal run the sel_RFI lookup when the id is not
            // already cached.
            return RFI.FetchInternal(id, null);
        }

        /// <summary>
        /// Returns the RFI Note Id
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static uint GetRFIIdFromReader(IBelridorDataReader reader)
        {
            // Reads the Id column and takes .Value, so a null Id in the row does not yield a
            // usable id.
            return reader.GetUInt32("Id").Value;
        }

        /// <summary>
        /// Loads ALL RFI Notes from the DB stored procedure
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected before any row is read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Error_NullReference_2Param, "reader");
            }
            // Walks every row of every result set the reader holds and turns each row into a note
            // through the cache. Notes that are already cached are returned as they are, and
            // deleted ones come back as null.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Factory method for creating RFI Notes from a DB reader.
        /// </summary>
        /// <returns>An RFI Note</returns>
        internal static RFI CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Only the Id column is read here. FetchInternal uses the rest of the row only when no
            // note with that id is cached, so a cached note keeps its in-memory values over the
            // row's.
            return RFI.FetchInternal(reader.GetUInt32("Id").Value, reader);
        }
        /// <summary>
        /// Fetch data - two ways, either uses a IBelridorDataReader to inflate the data, or from the database using an RFI Id
        /// </summary>
        /// <param name="id">the unique id for the RFI note</param>
        /// <param name="reader">the IBelridorDataReader that contains the RFI Note data</param>
        /// <returns>RFI or null if RFI Note was deleted</returns>
        private static RFI FetchInternal(uint id, IBelridorDataReader reader)
        {
            // The delete list is checked before the cache and the database, so a cached or stored
            // copy of a deleted note is not handed out.
            if (DeleteManager.IsContained(ObjectType.RFI, id))
            {
                // Do not return object since its deleted.
                return null;
            }

            RFI rfiNote = Cache.GetCache().Get(ObjectType.RFI, id) as RFI;
            if (rfiNote == null)
            {
                // InitializeFromDatabase adds the new note to the cache, so later fetches of the
                // same id get this same instance.
                rfiNote = new RFI();
                if (reader == null)
                {
                    // If sel_RFI returns no row, DBFetch leaves the note with default fields and
                    // does not add it to the cache.
                    rfiNote.DBFetch(id);
                }
                else
                {
                    rfiNote.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(rfiNote);
        }

        /// <summary>
        /// Gets or Sets the 'summary' of the rfi note
        /// </summary>
        public string Summary
        {
            get { return this.summary; }
            // Each setter passes a name that must match a case in SetPropertyInternal. A name with
            // no matching case falls through to the base class.
            set { this.SetProperty("Summary", value); }
        }

        /// <summary>
        /// Gets or Sets the 'details' of the RFI note
        /// </summary>
        public string Details
        {
            get { return this.details; }
            set { this.SetProperty("Details", value); }
        }

        /// <summary>
        /// Gets or Sets the 'response' of the RFI note
        /// </summary>
        public string Response
        {
            get { return this.response; }
            set { this.SetProperty("Response", value); }
        }

        /// <summary>
        /// Gets or Sets the 'description' of the RFI note
        /// </summary>
        [Exportable]
        public string Description
        {
            get { return this.description; }
            set { this.SetProperty("Description", value); }
        }

        /// <summary>
        /// Gets or Sets the 'RFIStatus' 
        /// </summary>
        public RFIStatus RFIStatus
        {
            get { return this.rfiStatus; }
            set { this.SetProperty("RFIStatus", value); }
        }

        /// <summary>
        /// Gets or Sets the 'RFIType' 
        /// </summary>
        [Exportable("Category", 0)]
        public RFIType RFIType
        {
            get { return this.rfiType; }
            set
            {
                // Changing the type through this setter can also move the note within the
                // project's RFI list (see the RFIType case in SetPropertyInternal).
                SetProperty("RFIType", value);
            }
        }

        /// <summary>
        /// Gets or Sets the 'first name' of the RFI author
        /// </summary>
        public string FirstName
        {
            get { return this.firstName; }
            set { this.SetProperty("FirstName", value); }
        }

        /// <summary>
        /// Gets or Sets the 'last name' of the RFI author
        /// </summary>
        public string LastName
        {
            get { return this.lastName; }
            set { this.SetProperty("LastName", value); }
        }

        /// <summary>
        /// Gets the Assigned Areas for this RFI
        /// </summary>
        public IList<Area> AssignedAreas { get => this.GetAreasAssociatedWithRFI().ToList(); }

        /// <summary>
        /// a flag to indicate if contextRFIAssociation object created by user has an empty ReportDescription
        /// </summary>
        public bool IsEmptyReportDescription
        {
            get
            {
                // Details is the text exported under the Report Description heading. Null, empty
                // and whitespace-only text all count as empty.
                return string.IsNullOrWhiteSpace(Details);
            }
        }
        /// <summary>
        /// a flag to indicate if the RFI object has a valid description for internal purpose.
        /// </summary>
        public bool IsEmptyInternalDescription
        {
            get
            {
                return string.IsNullOrWhiteSpace(Description);
            }
        }
        /// <summary>
        /// a flag to indicate if RFI has empty descriptions or report descriptions
        /// </summary>
        public bool HasEmptyDescriptions
        {
            get
            {
                // True only when both Description and Details are empty or whitespace; a single
                // filled field makes it false.
                return IsEmptyInternalDescription && IsEmptyReportDescription;
            }
        }
        internal static List<string> PropertyNames
        {
            get
            {
                if (propertyNames == null)
                {
                    // Order matters: GetExportableData reads these headings by index 0 to 5, so
                    // inserting or reordering an entry shifts every export column.
                    propertyNames = new List<string>() { "Category", "Context", "Context Fully Qualified Name", "Description", "Report Description", "Added By" };
                }
                return propertyNames;
            }
        }

        internal static void ClearPropertyData()
        {
            // The next read of PropertyNames builds a fresh list.
            RFI.propertyNames = null;
        }

        /// <summary>
        /// Get the Exportable result
        /// </summary>
        /// <returns></returns>
        internal override List<KeyValuePair<string, object>> GetExportableData()
        {
            // Builds one export row as heading/value pairs in PropertyNames order, with the type
            // written as its BelridorEnum value string.
            List<KeyValuePair<string, object>> attributes = new List<KeyValuePair<string, object>>();
            List<string> exportableProperyNames = RFI.PropertyNames;
            attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[0], BelridorEnum.GetValueString(this.RFIType)));
            // Context is chosen in this order. It is Project when every assigned area is root;
            // with no areas, All returns true, so this also gives Project. Otherwise it is Floor
            // when any area is a sheet, else Area. For example, one root area plus one sheet gives
            // Floor.
            if (this.AssignedAreas.All(area => area.IsRoot))
            {
                attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[1], "Project"));
            }
            else if (this.AssignedAreas.Any(area => area.IsSheet()))
            {
                attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[1], "Floor"));
            }
            else
            {
                attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[1], "Area"));
            }
            // Full paths of all assigned areas are joined with semicolons: two areas give their
            // two FullPath values with one separator and no trailing one.
            attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[2], string.Join(";",this.AssignedAreas.Select(area => area.FullPath))));
            attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[3], this.Description));
            attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[4], this.Details));
            // Author is written as first name, a space and last name. If both names are null the
            // value is a single space.
            attributes.Add(new KeyValuePair<string, object>(exportableProperyNames[5], $"{FirstName} {LastName}"));
            return attributes;
        }

        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
            // Only inserts and removes reach the base handler and raise an AssignedAreas change;
            // all other list change types are ignored.
            if (belridorListChangedType == BelridorListChangedType.Insert || belridorListChangedType == BelridorListChangedType.Remove)
            {
                base.OnBelridorListChanged(sender, listName, belridorListChangedType, index, objectAffected);
                this.OnPropertyChanged(nameof(this.AssignedAreas));
            }
        }

        /// <summary>
        /// Sets the property value - used by the Undo/Redo framework
        /// </summary>
        /// <param name="propertyName">name of the 'setter'property</param>
        /// <param name="propertyValue">the property's value</param>
        /// <returns>the old property value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Rules are checked with the proposed value before any field is read or changed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object old;

            switch (propertyName)
            {
                case "Summary":
                    old = this.Summary;
                    // old is returned as the prior value. The field changes and the dirty notice
                    // is raised only when old != propertyValue.
                    if (old != propertyValue)
                    {
                        this.summary = (string)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("Summary");
                    }
                    break;
                case "Details":
                    old = this.Details;
                    if (old != propertyValue)
                    {
                        this.details = (string)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("Details");
                    }
                    break;
                case "Response":
                    old = this.Response;
                    if (old != propertyValue)
                    {
                        this.response = (string)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("Response");
                    }
                    break;
                case "FirstName":
                    old = this.FirstName;
                    if (old != propertyValue)
                    {
                        this.firstName = (string)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("FirstName");
                    }
                    break;
                case "LastName":
                    old = this.LastName;
                    if (old != propertyValue)
                    {
                        this.lastName = (string)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("LastName");
                    }
                    break;
                case "Description":
                    old = this.Description;
                    if (old != propertyValue)
                    {
                        this.description = (string)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("Description");
                        // IsEmptyInternalDescription is derived from Description and has no
                        // setter, so its listeners are told separately.
                        this.OnPropertyChanged(nameof(this.IsEmptyInternalDescription));
                    }
                    break;
                case "RFIStatus":
                    old = this.RFIStatus;
                    if (!old.Equals(propertyValue))
                    {
                        this.rfiStatus = (RFIStatus)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("RFIStatus");
                    }
                    break;
                case "RFIType":
                    old = this.RFIType;
                    // Equals compares the current type with the new value; the move below happens
                    // only when they differ.
                    if (!old.Equals(propertyValue))
                    {
                        Project project = Project.Fetch();
                        RFIType rfiType = (RFIType)propertyValue;
                        // Finds the last note already of the new type, or else the last note of
                        // any type. This note still has its old type at this point, so the type
                        // filter does not pick it.
                        var targetRFI = project.ObservableRFIs.LastOrDefault(rfi => rfi.RFIType == rfiType)
                                     ?? project.ObservableRFIs.LastOrDefault();
                        // The move is skipped only when the project has no notes at all.
                        if (targetRFI != null)
                        {
                          project.MoveRFI(this, targetRFI, false);
                        }
                        // The field is set after the move, so the lookup above ran against this
                        // note's old type.
                        this.rfiType = rfiType;
                        this.RaisePropertyChangeAndMarkDirty("RFIType");
                    }
                    break;
                default:
                    // Names not handled here go to the base class, whose returned prior value is
                    // passed back as old.
                    old = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return old;
        }

        /// <summary>
        /// Called by the Delete Mechanism with indication that all sub objects should also be deleted
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Deleting a note deletes every one of its area associations. Reading the property
            // first fetches the list if it has not been loaded yet.
            ChildContextRFIAssociations.DeleteAll();
        }

        /// <summary>
        /// Inflates the RFI object with values from a DB rdr
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Change events are suppressed while loading. Fields are written directly, skipping
            // SetProperty and its rule checks.
            SuppressEvent = true;

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);

            this.name = reader.GetString("Name");
            this.id = GetRFIIdFromReader(reader);
            this.summary = reader.GetString("Summary");
            this.details = reader.GetString("Details");
            this.response = reader.GetString("Response");
            this.description = reader.GetString("Description");
            // Status and type are stored as byte IDs and cast straight to the enums;
            // WriteProperties writes them back as bytes.
            this.rfiStatus = (RFIStatus)reader.GetByte("RFIStatusID");
            this.rfiType = (RFIType)reader.GetByte("RFITypeID");
            this.firstName = reader.GetString("FirstName");
            this.lastName = reader.GetString("LastName");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent is given as the ParentID together with Project.Fetch instead of being
            // fetched here.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Project.Fetch));

            // Runs after every field is set and before events are turned back on.
            this.MarkOld();

            SuppressEvent = false;

            // The note is cached last, after it is fully filled, so a cache lookup by id gets the
            // complete note.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Helper method to insert RFI with a given ID
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            // Runs sel_RFI with the id and uses only the first row. With no row the note keeps its
            // defaults.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RFI"))
            {
                provider.Add("@Id", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Writes the properties of the object to the Writer object which is used by the serialization mechanism.
        /// </summary>
        /// <param name="writer">Writer object</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written in every case; a deleted note writes nothing else.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("Summary", this.Summary);
                writer.Write("Details", this.Details);
                writer.Write("Response", this.Response);
                writer.Write("Description", this.Description);
                // Enums are written as bytes, matching the byte columns RFIStatusID and RFITypeID
                // read in InitializeFromDatabase.
                writer.Write("RFIStatus", (byte)this.RFIStatus);
                writer.Write("Name", this.Name);
                writer.Write("FirstName", this.FirstName);
                writer.Write("LastName", this.LastName);
                writer.Write("SortOrder", this.SortOrder);
                // Requires a parent; the parent's Id is written as ParentID.
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("RFIType", (byte)this.RFIType);
                // DesignRevision is written as a ushort with the same value for every note.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("WhereUsedId", this.GetWhereUsedId());
            }
        }

        private ContextRFIAssociationList ChildContextRFIAssociations
        {
            get
            {
                // First access creates and fetches the list. For a new note this happens in the
                // constructor through AddNewContextRFIAssociationInternal.
                if (this.childContextRFIAssociations == null)
                {
                    this.childContextRFIAssociations = new ContextRFIAssociationList(this, "ChildContextRFIAssociations");
                    this.childContextRFIAssociations.Fetch();
                }
                return this.childContextRFIAssociations;
            }
        }

        internal void AddNewContextRFIAssociationInternal(Area area)
        {
            this.ChildContextRFIAssociations.AddNewContextRFIAssociation(area);
        }

        internal void RemoveContextRFIAssociationInternal(Area area)
        {
            // Deletes only the first association whose AssociatedArea equals the given area.
            GetContextRFIList().FirstOrDefault(context => context.AssociatedArea == area).Delete();
        }

        /// <summary>
        /// Called by the framework to load descendants
        /// </summary>
        /// <param name="child"></param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Association children go into the association list, which is created on first use.
            // Any other child type is handled by the base class.
            if (child.ObjectType == ObjectType.ContextRFIAssociation)
            {
                this.ChildContextRFIAssociations.LoadItem((ContextRFIAssociation)child);
            }
            else
            {
                base.LoadChildInternal(child);
            }
        }

        /// <summary>
        /// Returns the ContextRFIAssociation for this RFI Note.
        /// </summary>
        /// <returns>collection of ContextRFIAssociations</returns>
        public ReadOnlyCollection<ContextRFIAssociation> GetContextRFIList()
        {
            return this.ChildContextRFIAssociations.GetContents();
        }

        /// <summary>
        /// Gets the areas associated with this RFI.
        /// </summary>
        /// <returns>the associated areas</returns>
        public IEnumerable<Area> GetAreasAssociatedWithRFI()
        {
            // Reads the associated area of each association, in list order.
            return (from a in ChildContextRFIAssociations select a.AssociatedArea);
        }

        /// <summary>
        /// Assign Context
        /// </summary>
        public void AssignArea(Area area)
        {
            // Runs as a command, so the rule registered for AddNewContextRFIAssociationCommand
            // checks whether the area may be added.
            ICommand assignContextCommand = new AddNewContextRFIAssociationCommand(this, area);
            assignContextCommand.Execute();
        }

        /// <summary>
        /// Unassign Context
        /// </summary>
        public void UnassignArea(Area area)
        {
            // Runs as a command, so the rule registered for RemoveContextRFIAssociationCommand,
            // whose message concerns removing the last area, is applied.
            ICommand unassignContextCommand = new RemoveContextRFIAssociationCommand(this, area);
            unassignContextCommand.Execute();
        }

        /// <summary>
        /// Raise details property change event. Called by UI to update the caption of button in RFI status bar..
        /// </summary>
        public void RaiseDetailsPropertyChange()
        {
            // Uses RaisePropertyChange rather than the RaisePropertyChangeAndMarkDirty call the
            // setters use, and Details itself is left unchanged.
            this.RaisePropertyChange("Details");
        }
    }

    /// <summary>
    /// Contains input parameters used for command execution
    /// </summary>
    public class RFICommandParameters
    {
        /// <summary>
        /// Description of a RFI
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// First name of RFI creator
        /// </summary>
        public string FirstName { get; private set; }

        /// <summary>
        /// Last name of person who created RFI
        /// </summary>
        public string LastName { get; private set; }

        /// <summary>
        /// The RFIType of the RFI
        /// </summary>
        public RFIType RFIType { get; private set; }

        /// <summary>
        /// Constructor for RFI Data
        /// </summary>
        /// <param name="description">The RFI Description</param>
        /// <param name="firstName">The RFI creator first name</param>
        /// <param name="lastName">The RFI creator last name</param>
        /// <param name="rfiType">Type of RFI created</param>
        public RFICommandParameters(string description, string firstName, string lastName, RFIType rfiType)
        {
            // Values are set once here. The private setters keep them from being changed from
            // outside the class after construction.
            this.Description = description;
            this.FirstName = firstName;
            this.LastName = lastName;
            this.RFIType = rfiType;
        }
    }
}
