/*
 * Models a space type in the project domain. It holds a name and a packed ARGB colour, and it
 * passes light-level, occupancy and timeout values to every area linked through its
 * SpaceTypeAreaAssociation children instead of keeping them itself. Instances come from Create,
 * Fetch or the reader-based loaders, and loaded objects go into the shared Cache so that one id
 * maps to one instance. The child associations and the AreaTemplate association are read from the
 * project database only on first use. Every property write goes through SetPropertyInternal, which
 * pre-validates with the BusinessRuleManager. Creation, colour changes and deletion keep
 * UniqueColorUtility's record of used colours in step.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media;

using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework; 
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// DomainObject class for a SpaceType object.
    /// </summary>
    public class SpaceType : ProjectDomainObjectBase, ISpaceType
    {
        #region static constructor

        /// <summary>
        /// Runs once per type and registers uniqueness rules for the Name and Color properties with
        /// their duplicate-message keys, so any later validation of a SpaceType can check them.
        /// </summary>
        static SpaceType()
        {
            UniqueName.Create(typeof(SpaceType), "Name", I18NStringKey.DUPLICATE_SPACE_TYPE_NAME_INFO);
            UniqueColor.Create(typeof(SpaceType), ColorPropertyName, I18NStringKey.DUPLICATE_SPACE_TYPE_COLOR_INFO);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal to make an empty object, which InitializeFromDatabase or
        /// DBFetch then fills from a row.
        /// </summary>
        private SpaceType()
        {
            this.ObjectType = ObjectType.SpaceType;
        }

        /// <summary>
        /// Builds a brand-new space type. Passing null as the previous colour tells
        /// UniqueColorUtility that this colour is now taken and none is released. DeleteDescendants
        /// later makes the opposite call with (colour, null).
        /// </summary>
        private SpaceType(string name, int color, Domain belridorParent)
            : base(ObjectType.SpaceType, name, belridorParent)
        {
            this.color = color;
            UniqueColorUtility.UpdateDefaultColorAvailability(ObjectType.SpaceType, null, this.color);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Filled on first access by the ChildSpaceTypeAreaAssociations accessor; null means not
        /// yet loaded.
        /// </summary>
        private SpaceTypeAreaAssociationList childSpaceTypeAreaAssociations;
        /// <summary>
        /// Created on first read of RuntimeDomainObject and then reused for the life of this
        /// object.
        /// </summary>
        private RuntimeDomainObjects.SpaceTypeRuntimeDomainObject runtimeSpaceType;
        /// <summary>
        /// Packed ARGB value with alpha in the top byte. It is written only by the constructor,
        /// InitializeFromDatabase and the Color case of SetPropertyInternal, and the
        /// Transparency/Red/Green/Blue accessors unpack it.
        /// </summary>
        private int color;

        #region Property Names

        /// <summary>
        /// These strings are both the switch labels in SetPropertyInternal and the names raised in
        /// change notifications, so renaming one changes what listeners receive.
        /// </summary>
        private const string HIGHENDPROPERTYNAME = "HighEnd";
        private const string LOWENDPROPERTYNAME = "LowEnd";
        private const string OCCUPIEDLEVELPROPERTYNAME = "OccupiedLevel";
        private const string UNOCCUPIEDLEVELPROPERTYNAME = "UnoccupiedLevel";
        private const string SENSORTIMEOUTPROPERTYNAME = "SensorTimeout";
        private const string AFTERHOURSTIMEOUTPROPERTYNAME = "AfterHoursTimeout";
        private const string BLINKWARNTIMEOUTPROPERTYNAME = "BlinkWarnTimeout";
        private const string OCCUPANCYROGRAMMINGTYPEPROPERTYNAME = "OccupancyProgrammingType";
        private const string ColorPropertyName = "Color";

        #endregion

        #endregion

        #region Association

        /// <summary>
        /// Link to at most one AreaTemplate. FetchAssignedAreaTemplate is its loader, and it is
        /// rebuilt by CreateAssignedAreaTemplate.
        /// </summary>
        private Association<AreaTemplate, SpaceType> assignedAreaTemplate;

        #endregion

        #region Lazy Load children

        /// <summary>
        /// Every read of the child list goes through here, so the first caller pays for the
        /// database fetch and later callers reuse the loaded list.
        /// </summary>
        private SpaceTypeAreaAssociationList ChildSpaceTypeAreaAssociations
        {
            get
            {
                if (this.childSpaceTypeAreaAssociations == null)
                {
                    // The string passed here is the name this list is known by in its owner.
                    childSpaceTypeAreaAssociations = new SpaceTypeAreaAssociationList(this, "ChildSpaceTypeAreaAssociations");
                    childSpaceTypeAreaAssociations.Fetch();
                }

                return childSpaceTypeAreaAssociations;
            }
        }

        /// <summary>
        /// Creates the association object on first use. Objects loaded from the database already
        /// have one, because InitializeFromDatabase builds it.
        /// </summary>
        private Association<AreaTemplate, SpaceType> AssignedAreaTemplate
        {
            get
            {
                if (this.assignedAreaTemplate == null)
                {
                    CreateAssignedAreaTemplate();
                }

                return assignedAreaTemplate;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets observable ChildSpaceTypeAreaAssociations
        /// </summary>
        public BelridorObservableReadOnlyCollection<SpaceTypeAreaAssociation> ObservableChildSpaceTypeAreaAssociations
        {
            // Goes through the lazy accessor, so reading this can trigger the first load of the
            // children.
            get { return ChildSpaceTypeAreaAssociations.GetObservableContents(); }
        }

        /// <summary>
        /// Returns the child SpaceTypeAreaAssociations as a ReadOnlyCollection;
        /// </summary>
        /// <returns>Returns the child SpaceTypeAreaAssociations as a ReadOnlyCollection</returns>
        public ReadOnlyCollection<SpaceTypeAreaAssociation> GetChildSpaceTypeAreaAssociations()
        {
            return ChildSpaceTypeAreaAssociations.GetContents();
        }

        #region IRuntimeDomainObject Implementation.

        /// <summary>
        /// Gets the RuntimeDomainObject of the SpaceType.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            // Created lazily so that plain domain use does not build runtime objects.
            // LoadAllObjectsFromDB reads this property to force creation when the cache asks for
            // runtime objects.
            get
            {
                if (this.runtimeSpaceType == null)
                {
                    this.runtimeSpaceType = new RuntimeDomainObjects.SpaceTypeRuntimeDomainObject(this);
                }

                return this.runtimeSpaceType;
            }
        }

        #endregion

        /// <summary>
        /// Property represents the HighEnd property of the SpaceType object.
        /// </summary>
        public ushort HighEnd
        {
            // There is no getter and no backing field. The SetPropertyInternal case for this name
            // copies the value onto each assigned area, so with no areas the value is not kept
            // anywhere.
            set
            {
                SetProperty(HIGHENDPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Property represents the LowEnd property of the SpaceType object.
        /// </summary>
        public ushort LowEnd
        {
            // Same forwarding as HighEnd. Min/MaxAllowableLowEnd below give the range the assigned
            // areas report.
            set
            {
                SetProperty(LOWENDPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Property represents the OccupiedLevel property of the SpaceType object.
        /// </summary>
        public int OccupiedLevel
        {
            // Forwarded to each assigned area as an int; nothing is stored on the space type.
            set
            {
                SetProperty(OCCUPIEDLEVELPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Property represents the UnoccupiedLevel property of the SpaceType object.
        /// </summary>
        public int UnoccupiedLevel
        {
            // Forwarded to each assigned area as an int; nothing is stored on the space type.
            set
            {
                SetProperty(UNOCCUPIEDLEVELPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Property represents the SensorTimeout property of the SpaceType object.
        /// </summary>
        public int SensorTimeout
        {
            // Forwarded to each assigned area as an int; nothing is stored on the space type.
            set
            {
                SetProperty(SENSORTIMEOUTPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Property represents the AfterHoursTimeout property of the SpaceType object.
        /// </summary>
        public int AfterHoursTimeout
        {
            // Forwarded to each assigned area as an int; nothing is stored on the space type.
            set
            {
                SetProperty(AFTERHOURSTIMEOUTPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Property represents the OccupancyProgrammingType property of the SpaceType object.
        /// </summary>
        public OccupancyProgrammingType OccupancyProgrammingType
        {
            // Forwarded to each assigned area. SetPropertyInternal casts the boxed value straight
            // to OccupancyProgrammingType, so the value must be of that enum type.
            set
            {
                SetProperty(OCCUPANCYROGRAMMINGTYPEPROPERTYNAME, value);
            }
        }

        /// <summary>
        /// Gets the AreaTemplate currently assigned to this SpaceType.
        /// </summary>
        public AreaTemplate AssociatedAreaTemplate
        {
            // Reading this can trigger FetchAssignedAreaTemplate through the lazy association. It
            // is null when no template is linked.
            get
            {
                return AssignedAreaTemplate.AssociationItem;
            }
        }

        /// <summary>
        /// Property represents the ColorPropertyName property of the SpaceType object.
        /// </summary>
        public int Color
        {
            get
            {
                // Returns the field directly, so this read is never validated or loaded.
                return color;
            }

            set
            {
                // Colour writes go through SetPropertyInternal, where the UniqueColor rule is
                // pre-validated and colour availability is updated.
                SetProperty(ColorPropertyName, value);
            }
        }

        /// <summary>
        /// Property represents the BlinkWarnTimeout property of the SpaceType object.
        /// </summary>
        public int WarningLevelTimeout
        {
            // The public name differs from the internal name: change notifications for this
            // property are raised as "BlinkWarnTimeout".
            set
            {
                SetProperty(BLINKWARNTIMEOUTPROPERTYNAME, value);
            }
        }


        /// <summary>
        /// Property represents the MinAllowableLowEnd property of the SpaceType object.
        /// Calculated as the least MinAllowableLowEnd among all the Areas that reference this SpaceType.
        /// </summary>
        public ushort MinAllowableLowEnd
        {
            // Takes the minimum across all assigned areas, starting from UInt16.MaxValue. Example:
            // areas reporting 10 and 25 give 10. With no areas it returns 65535, which is above
            // MaxAllowableLowEnd's empty result of 0.
            get
            {
                ushort minAllowableLowEnd = UInt16.MaxValue;
                // Enumerating the associations loads them from the database on first call, and
                // each one touches its area.
                foreach (ushort tempMinAllowableLowEnd in GetChildSpaceTypeAreaAssociations().Select(spaceTypeAreaAssociation => spaceTypeAreaAssociation.AreaAssignedTo.MinAllowableLowEnd))
                {
                    if (minAllowableLowEnd > tempMinAllowableLowEnd)
                    {
                        minAllowableLowEnd = tempMinAllowableLowEnd;
                    }
                }
                return minAllowableLowEnd;
            }
        }

        /// <summary>
        /// Property represents the MaxAllowableLowEnd property of the SpaceType object.
        /// Calculated as the greatest MaxAllowableLowEnd among all the Areas that reference this SpaceType.
        /// </summary>
        public ushort MaxAllowableLowEnd
        {
            // Takes the maximum across all assigned areas, starting from 0. Example: areas
            // reporting 10 and 25 give 25. With no areas the result is 0.
            get
            {
                ushort maxAllowableLowEnd = 0;
                foreach (ushort tempMaxAllowableLowEnd in GetChildSpaceTypeAreaAssociations().Select(spaceTypeAreaAssociation => spaceTypeAreaAssociation.AreaAssignedTo.MaxAllowableLowEnd))
                {
                    if (maxAllowableLowEnd < tempMaxAllowableLowEnd)
                    {
                        maxAllowableLowEnd = tempMaxAllowableLowEnd;
                    }
                }
                return maxAllowableLowEnd;
            }
        }

        /// <summary>
        /// Property represents the MinAllowableHighEnd property of the SpaceType object.
        /// Calculated as the least MinAllowableHighEnd among all the Areas that reference this SpaceType.
        /// </summary>
        public byte MinAllowableHighEnd
        {
            // Same minimum scan as MinAllowableLowEnd, but each area value is read as ushort and
            // narrowed to byte before comparing. With no areas it returns Byte.MaxValue (255).
            get
            {
                byte minAllowableHighEnd = Byte.MaxValue;
                byte tempMinAllowableHighEnd;
                foreach (ushort tempMinAllowableHighEndUshort in GetChildSpaceTypeAreaAssociations().Select(spaceTypeAreaAssociation => spaceTypeAreaAssociation.AreaAssignedTo.MinAllowableHighEnd))
                {
                    // This explicit narrowing is what lets the result fit the byte return type.
                    tempMinAllowableHighEnd = (byte)tempMinAllowableHighEndUshort;
                    if (minAllowableHighEnd > tempMinAllowableHighEnd)
                    {
                        minAllowableHighEnd = tempMinAllowableHighEnd;
                    }
                }
                return minAllowableHighEnd;
            }
        }

        /// <summary>
        /// Property represents the MaxAllowableHighEnd property of the SpaceType object.
        /// Calculated as the greatest MaxAllowableHighEnd among all the Areas that reference this SpaceType.
        /// </summary>
        public byte MaxAllowableHighEnd
        {
            // Maximum scan with each area value narrowed to byte. With no areas it returns 0.
            get
            {
                byte maxAllowableHighEnd = 0;
                byte tempMaxAllowableHighEnd;
                foreach (ushort tempMaxAllowableHighEndUshort in GetChildSpaceTypeAreaAssociations().Select(spaceTypeAreaAssociation => spaceTypeAreaAssociation.AreaAssignedTo.MaxAllowableHighEnd))
                {
                    tempMaxAllowableHighEnd = (byte)tempMaxAllowableHighEndUshort;
                    if (maxAllowableHighEnd < tempMaxAllowableHighEnd)
                    {
                        maxAllowableHighEnd = tempMaxAllowableHighEnd;
                    }
                }
                return maxAllowableHighEnd;
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Property represents the Transparency property of the SpaceType object.
        /// </summary>
        internal long Transparency
        {
            get
            {
                // The int colour and the uint mask are both widened to long, so a negative int
                // (alpha of 0x80 or more) still gives 0–255. Example: colour 0x80FF8040 gives 0x80
                // = 128 here.
                return ((Color & 0xFF000000) >> 24);
            }
        }

        /// <summary>
        /// Property represents the Red property of the SpaceType object.
        /// </summary>
        internal long Red
        {
            get
            {
                // Middle-high byte. For 0x80FF8040 this yields 0xFF = 255.
                return ((Color & 0x00FF0000) >> 16);
            }
        }

        /// <summary>
        /// Property represents the Green property of the SpaceType object.
        /// </summary>
        internal long Green
        {
            get
            {
                // For 0x80FF8040 this yields 0x80 = 128.
                return ((Color & 0x0000FF00) >> 8);
            }
        }

        /// <summary>
        /// Property represents the Blue property of the SpaceType object.
        /// </summary>
        internal long Blue
        {
            get
            {
                // Lowest byte needs no shift. For 0x80FF8040 this yields 0x40 = 64.
                return ((Color & 0x000000FF));
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Factory method for creating SpaceType objects.
        /// </summary>
        internal static SpaceType Create(string name, int color, Domain belridorParent)
        {
            // The constructor has already marked the colour as used. The object is not added to
            // the cache here.
            SpaceType newObject = new SpaceType(name, color, belridorParent);
            return newObject;
        }

        /// <summary>
        /// Shared by Fetch and the reader path. It returns null for an id queued for deletion,
        /// reuses the cached instance if there is one, and otherwise loads a fresh object either by
        /// id or from the reader's current row.
        /// </summary>
        private static SpaceType FetchInternal(uint id, IBelridorDataReader reader)
        {
            SpaceType newObject;

            // Checked before the cache so that a deleted-but-still-cached object is never handed
            // out again.
            if (DeleteManager.IsContained(ObjectType.SpaceType, id))
            {
                return null;
            }

            newObject = Cache.GetCache().Get(ObjectType.SpaceType, id) as SpaceType;

            if (newObject == null)
            {
                newObject = new SpaceType();
                // A null reader means the caller only has an id, so a separate sel_SpaceType query
                // is run. Otherwise the row the reader is on is used as is.
                if (reader == null)
                {
                    newObject.DBFetch(id);
                }
                else
                {
                    newObject.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(newObject);
        }

        /// <summary>
        /// Reads the id from the current row first. On a cache hit the rest of the row is ignored,
        /// so cached values are not refreshed from it.
        /// </summary>
        internal static SpaceType CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetSpaceTypeIdFromReader(reader), reader);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the SpaceType with the specified SpaceTypeId.
        /// </summary>
        public static SpaceType Fetch(uint id)
        {
            // Can return null when the id is queued in DeleteManager.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Returns the SpaceTypeID from the specified reader.
        /// </summary>
        public static uint GetSpaceTypeIdFromReader(IBelridorDataReader reader)
        {
            // Expects the current row to have a non-null SpaceTypeID column.
            return reader.GetUInt32("SpaceTypeID").Value;
        }

        #region Database Operations

        /// <summary>
        /// Calling this again replaces the association, which discards any template already loaded
        /// into it.
        /// </summary>
        private void CreateAssignedAreaTemplate()
        {
            assignedAreaTemplate = new Association<AreaTemplate, SpaceType>(this, "AssignedAreaTemplate", FetchAssignedAreaTemplate);
        }

        /// <summary>
        /// A new object has no database row yet, so nothing is queried and the association stays
        /// empty.
        /// </summary>
        private void FetchAssignedAreaTemplate()
        {
            if (!IsNew)
            {
                using (IDBProvider dbp = DataAccessManager.NewProjectProvider("sel_AreaTemplateForSpaceType"))
                {
                    dbp.Add("@InpSpaceTypeID", this.Id);
                    IBelridorDataReader reader = dbp.ExecuteReader();

                    // Only the first returned row is used; a second row, if any, is ignored.
                    if (reader.Read())
                    {
                        // A null AreaTemplateID means no template is linked, and the association
                        // is left empty.
                        if (reader.GetUInt32("AreaTemplateID") != null)
                        {
                            AreaTemplate areaTemplate = AreaTemplate.Fetch(reader.GetNotNullUInt32("AreaTemplateID"));
                            // AreaTemplate.Fetch can return null, for example for a template
                            // queued for deletion, in which case nothing is loaded.
                            if (areaTemplate != null)
                            {
                                // Writes to the field, not the AssignedAreaTemplate property, and
                                // uses LoadItem rather than AssignItem to record the link read
                                // from the database.
                                assignedAreaTemplate.LoadItem(areaTemplate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the SpaceType with the specified SpaceTypeId.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbp = DataAccessManager.NewProjectProvider("sel_SpaceType"))
            {
                dbp.Add("@InpSpaceTypeID", id);
                IBelridorDataReader reader = dbp.ExecuteReader();

                // If no row matches, the object keeps its defaults and InitializeFromDatabase
                // never runs, so it is not cached and is still passed on to ValidateAndReturn.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Initializes the current SpaceType object with the values from the passed in reader.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled and are turned back on in the
            // last statement.
            this.SuppressEvent = true;

            // The id comes first because the cache entry added below is keyed on it.
            this.id = GetSpaceTypeIdFromReader(reader);

            uint tempWhereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetWhereUsed(tempWhereUsedId);
            this.name = reader.GetNotNullString("Name");

            // The parent Domain is not loaded now. The reference keeps ParentID and resolves it
            // through Domain.Fetch when it is first needed.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Domain.Fetch)));
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.needsTransfer = reader.GetBool("NeedsTransfer");
            // The colour is written straight to the field, so loading does not call
            // UniqueColorUtility.UpdateDefaultColorAvailability as the constructor does.
            this.color = reader.GetNotNullInt32(ColorPropertyName);

            // Must happen before the association is built: FetchAssignedAreaTemplate checks IsNew
            // and would skip the query for an object still marked new.
            this.MarkOld();
            // After this, FetchInternal returns this same instance for the id instead of reading
            // the row again.
            Cache.GetCache().Add(this);

            // Creates the AreaTemplate association eagerly, so the lazy getter finds it already
            // present.
            CreateAssignedAreaTemplate();

            this.SuppressEvent = false;
        }

        /// <summary>
        /// This will call the child objects DeleteMyself() to have all its child objects
        /// perform their delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Deletes every area link before the space type itself goes.
            ChildSpaceTypeAreaAssociations.DeleteAll();
            // Mirrors the constructor's call: passing the current colour as previous and null as
            // new tells UniqueColorUtility that this colour is free again.
            UniqueColorUtility.UpdateDefaultColorAvailability(ObjectType.SpaceType, this.Color, null);
        }

        /// <summary>
        /// This is used to add a SpaceTypeAreAssiocation to the SpaceType object when reloading from an XML file.
        /// </summary>
        internal SpaceTypeAreaAssociation AddNewSpaceTypeAreaAssociationInternal(Area area)
        {
            // Adds the association directly, without the command object that
            // AddNewSpaceTypeAreaAssociation uses.
            return ChildSpaceTypeAreaAssociations.AddNew(area);
        }

        /// <summary>
        /// This is used to add a SpaceTypeAreaAssociation to the SpaceType object.
        /// This will create the SpaceTypeAreaAssociation object.
        /// </summary>
        /// <returns>newly created SpaceTypeAreaAssociation object associated with the specified area</returns>
        public SpaceTypeAreaAssociation AddNewSpaceTypeAreaAssociation(Area area)
        {
            // The command performs the add. Its result is cast to SpaceType, so it must return the
            // space type it acted on.
            AddNewSpaceTypeAreaAssociationCommand addNewSpaceTypeAreaAssociationCommand = new AddNewSpaceTypeAreaAssociationCommand(this, area);
            SpaceType spaceType = (SpaceType)addNewSpaceTypeAreaAssociationCommand.Execute();
            // Assumes the new association was appended to the end of the child list and returns
            // that last entry.
            return spaceType.ChildSpaceTypeAreaAssociations[spaceType.ChildSpaceTypeAreaAssociations.Count - 1];
        }

        /// <summary>
        /// Called when someone in the application sets a property on this object..
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs before any change is applied, so a rule that rejects the value, such as a
            // duplicate colour, stops the write before any area is touched.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object previousValue;
            switch (propertyName)
            {
                // The forwarding cases have no previous value to return because none is stored
                // here, so they return null. They raise OnPropertyChanged but do not mark this
                // object dirty; each area's own setter handles its change.
                case HIGHENDPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        // ushort values are converted with the invariant culture. The int cases
                        // below use Convert.ToInt32 without a culture.
                        spaceTypeAreaAssociation.AreaAssignedTo.HighEnd = Convert.ToUInt16(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    OnPropertyChanged(HIGHENDPROPERTYNAME);
                    break;

                case LOWENDPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        spaceTypeAreaAssociation.AreaAssignedTo.LowEnd = Convert.ToUInt16(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    OnPropertyChanged(LOWENDPROPERTYNAME);
                    break;

                case OCCUPIEDLEVELPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        spaceTypeAreaAssociation.AreaAssignedTo.OccupiedLevel = Convert.ToInt32(propertyValue);
                    }
                    OnPropertyChanged(OCCUPIEDLEVELPROPERTYNAME);
                    break;

                case UNOCCUPIEDLEVELPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        spaceTypeAreaAssociation.AreaAssignedTo.UnoccupiedLevel = Convert.ToInt32(propertyValue);
                    }
                    OnPropertyChanged(UNOCCUPIEDLEVELPROPERTYNAME);
                    break;

                case SENSORTIMEOUTPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        spaceTypeAreaAssociation.AreaAssignedTo.SensorTimeout = Convert.ToInt32(propertyValue);
                    }
                    OnPropertyChanged(SENSORTIMEOUTPROPERTYNAME);
                    break;

                case AFTERHOURSTIMEOUTPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        spaceTypeAreaAssociation.AreaAssignedTo.AfterHoursTimeout = Convert.ToInt32(propertyValue);
                    }
                    OnPropertyChanged(AFTERHOURSTIMEOUTPROPERTYNAME);
                    break;

                case BLINKWARNTIMEOUTPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        spaceTypeAreaAssociation.AreaAssignedTo.WarningLevelTimeout = Convert.ToInt32(propertyValue);
                    }
                    OnPropertyChanged(BLINKWARNTIMEOUTPROPERTYNAME);
                    break;

                case OCCUPANCYROGRAMMINGTYPEPROPERTYNAME:
                    previousValue = null;
                    foreach (SpaceTypeAreaAssociation spaceTypeAreaAssociation in GetChildSpaceTypeAreaAssociations())
                    {
                        // A direct cast, so the boxed value must be an OccupancyProgrammingType;
                        // any other type throws InvalidCastException.
                        spaceTypeAreaAssociation.AreaAssignedTo.OccupancyProgrammingType = (OccupancyProgrammingType)propertyValue;
                    }
                    OnPropertyChanged(OCCUPANCYROGRAMMINGTYPEPROPERTYNAME);
                    break;
                case ColorPropertyName:
                    // The value returned is the colour before the call, even when nothing changes.
                    previousValue = this.Color;
                    int newColor = (int)propertyValue;
                    // The change is applied when the colour differs, or whenever the current
                    // colour is 0. Example: 5 to 7 applies with (5, 7); 7 to 7 does nothing; 0 to
                    // 0 still runs the update and marks the object dirty.
                    if ((this.color == 0) || (this.color != newColor))
                    {
                        this.color = newColor;
                        // Releases the old colour and claims the new one in a single call, keeping
                        // the used-colour record matched to this object.
                        UniqueColorUtility.UpdateDefaultColorAvailability(ObjectType.SpaceType, (int)previousValue, newColor);
                        RaisePropertyChangeAndMarkDirty(ColorPropertyName);
                    }
                    break;
                default:
                    // Any name not handled here, such as Name, goes to the base implementation,
                    // which supplies the previous value.
                    previousValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return previousValue;
        }

        /// <summary>
        /// This method tells the SpaceType object to write its properties.
        /// </summary>
        /// <param name="writer">interface that is passed that allows object to write into the given writer.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written. A deleted object writes only Id and NeedsTransfer, so the rest
            // of the record is skipped.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());

                // Refreshes TemplateID from the parent before it is written, so the stored value
                // follows the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);

                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);

                // A fixed value of 1, independent of the object's state.
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", DatabaseRevision);

                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);
                writer.Write(ColorPropertyName, this.Color);
            }
            writer.Write("NeedsTransfer", this.NeedsTransfer);
        }

        #endregion

        /// <summary>
        /// Load all user objects for the specified dbProvider.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected up front because every loop below reads from it.
            if (reader == null) { throw new BelridorInvalidArgumentException(I18NStringKey.MUST_BE_NON_NULL, "reader"); };

            // The first result set is read here. NextResult must not be called before it, or its
            // rows would be skipped.
            while (reader.Read())
            {
                SpaceType spaceTypeObject = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                // Reading the property below only forces the runtime object to be created and
                // cached; the value is not used.
                if (spaceTypeObject != null && Cache.GetCache().LoadRuntimeDomainObjects)
                {
                    //Dummy Read
                    IRuntimeDomainObject dummyRead = spaceTypeObject.RuntimeDomainObject;
                }
            }

            // Each further result set is processed the same way. An id that appears again resolves
            // to the cached instance already loaded.
            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    SpaceType spaceTypeObject = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    if (spaceTypeObject != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        //Dummy Read
                        IRuntimeDomainObject dummyRead = spaceTypeObject.RuntimeDomainObject;
                    }
                }
            }
        }

        #endregion

        #region ISpaceType Interface

        /// <summary>
        /// Assigns the specified Area to this SpaceTypeObject.
        /// </summary>
        public void AssignArea(Area area)
        {
            // Uses the command-based path, so the returned association is not needed here.
            AddNewSpaceTypeAreaAssociation(area);
        }

        /// <summary>
        /// Unassigns the specified Area from this SpaceType.
        /// </summary>
        public void UnassignArea(Area area)
        {
            SpaceTypeAreaAssociation associationToDelete =
                GetChildSpaceTypeAreaAssociations().SingleOrDefault(p => p.AreaAssignedTo == area);
            if (associationToDelete != null)
            {
                associationToDelete.Delete();
            }
        }

        #endregion ISpaceType Interface

        #region IAssociationItem Interface

        /// <summary>
        /// Only AreaTemplate links are supported. Any other object type throws, naming SpaceType in
        /// the message.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            if (itemToUnassign.ObjectType == ObjectType.AreaTemplate)
            {
                AssignedAreaTemplate.UnassignItem((AreaTemplate)itemToUnassign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.OBJECTTYPE_DOES_NOT_SUPPORT_ASSIGNITEM, typeof(SpaceType).ToString());
            }
        }

        /// <summary>
        /// Same type check as UnassignItemInternal. The lazy accessor builds the association if it
        /// has not been created yet.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            if (itemToAssign.ObjectType == ObjectType.AreaTemplate)
            {
                AssignedAreaTemplate.AssignItem((AreaTemplate)itemToAssign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.OBJECTTYPE_DOES_NOT_SUPPORT_ASSIGNITEM, typeof(SpaceType).ToString());
            }
        }

        /// <summary>
        /// Records a link without going through AssignItem, the same call FetchAssignedAreaTemplate
        /// makes after a database read.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase itemToAssign)
        {
            if (itemToAssign.ObjectType == ObjectType.AreaTemplate)
            {
                AssignedAreaTemplate.LoadItem((AreaTemplate)itemToAssign);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.OBJECTTYPE_DOES_NOT_SUPPORT_ASSIGNITEM, typeof(SpaceType).ToString());
            }
        }

        /// <summary>
        /// Unassigns the AssociatedAreaTemplate from this Objecttype
        /// </summary>
        /// <param name="areaTemplate">areaTemplate instance</param>
        public void UnassignAreaTemplate(AreaTemplate areaTemplate)
        {
            // Public entry point that goes through a command object instead of touching the
            // association directly.
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, areaTemplate);
            unassignItemCommand.Execute();
        }

        /// <summary>
        /// Assigns a AssociatedAreaTemplate to this Objecttype.
        /// </summary>
        /// <param name="areaTemplate">areaTemplate to be assigned</param>
        public void AssignAreaTemplate(AreaTemplate areaTemplate)
        {
            // Goes through a command object, like UnassignAreaTemplate.
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, areaTemplate);
            assignItemCommand.Execute();
        }

        #endregion
    }
}
