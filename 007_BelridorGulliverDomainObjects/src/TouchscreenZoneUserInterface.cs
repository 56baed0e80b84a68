/*
 * Models one touchscreen control tied to either a Zone or a ShadeGroup, holding a page index and a
 * display name and taking its component number from DynamicComponentNumberManager. Create runs the
 * full constructor, which calls AssignTouchscreenZoneUserInterface on the zone or shade group and
 * registers the component, and then increments TotalOutputs on the TouchscreenDeviceUserInterface
 * ancestor. Fetch and the reader-based loaders go through FetchInternal instead, which prefers the
 * cache and otherwise fills a bare instance from a row. Edits pass through SetPropertyInternal,
 * saving through WriteProperties and copying through CloneInternal, and one associatedObject field
 * serves both the Zone and the ShadeGroup callback sets.
 */
using System;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class encapsulates a touchscreen zone user interface that represents a zone that can be displayed on a touchscreen.
    /// </summary>
    public class TouchscreenZoneUserInterface : ProjectDomainObjectBase,
                                                IDynamicComponent,
                                                IAssociationObject<TouchscreenZoneUserInterface, Zone>,
                                                IAssociationObject<TouchscreenZoneUserInterface, ShadeGroup>
    {
        #region Private Variables

        #region Associations

        /// <summary>
        /// Zone or shade group to which this touchscreen zone user interface is associated.
        /// </summary>
        private ProjectDomainObjectBase associatedObject;
        #endregion

        #region Properties

        /// <summary>
        /// Page index of the touchscreen zone user interface.
        /// </summary>
        private byte pageIndex;

        /// <summary>
        /// Zone display name.
        /// </summary>
        private string displayZoneName;
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Static Constructor.
        /// </summary>
        static TouchscreenZoneUserInterface()
        {
            // Runs once before the type is first used, so the DisplayZoneName length rule is
            // registered against this type before any instance can hand a value to PreValidate in
            // SetPropertyInternal, which is called with the same type and property name.
            TouchDisplayNameMaxLength.Create(typeof(TouchscreenZoneUserInterface),
                                             "DisplayZoneName",
                                             I18NStringKey.S15129_ZoneDisplayNameOrDisplayNameMustBeNoMoreThanOneHundred);
        }

        /// <summary>
        /// Constructor method for a empty touchscreen zone user interface object.
        /// </summary>
        private TouchscreenZoneUserInterface()
        {
            // Only FetchInternal uses this constructor; it sets the object type and leaves every
            // other field at its default until DBFetch or InitializeFromDatabase fills it from a
            // reader.
            ObjectType = ObjectType.TouchscreenZoneUserInterface;
        }

        /// <summary>
        /// Constructor method is disallowed to protect the integrity of the framework. 
        /// </summary>
        /// <param name="name">Name of the Touchscreen zone user interface.</param>
        /// <param name="belridorParent">Containing object.</param>
        /// <param name="associatedObject">Object being associated.</param>
        private TouchscreenZoneUserInterface(string name, TouchscreenFunctionGroup belridorParent, ProjectDomainObjectBase associatedObject)
            : base(ObjectType.TouchscreenZoneUserInterface, name, belridorParent)
        {
            // A null associated object throws before any zone or shade group is touched and before
            // AddComponent, so a failed construction takes no component number.
            if (associatedObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.S14944_AssociatedObjectCannotBeNull);
            }

            // The object type, not the runtime class, picks the cast: the three zone types are
            // cast to Zone and the shade group zone type to ShadeGroup, and each is told about
            // this instance through AssignTouchscreenZoneUserInterface. An associated object of
            // any other type matches no case and is not linked, yet construction goes on.
            // associatedObject itself is not written here; in this class only the Load and Set
            // association methods assign it.
            switch (associatedObject.ObjectType)
            {
                case ObjectType.Zone:
                case ObjectType.WorkAreaModeTouchscreenZone:
                case ObjectType.DynamicTouchscreenCueZone:
                    ((Zone)associatedObject).AssignTouchscreenZoneUserInterface(this);
                    break;
                case ObjectType.ShadeGroup:
                    ((ShadeGroup)associatedObject).AssignTouchscreenZoneUserInterface(this);
                    break;
            }

            //initialize name when associatedObject is already set
            displayZoneName = name;
            // Called last, after the name and association steps; ComponentNumber reads the value
            // back from the same manager on every get, and DeleteInternal removes this instance
            // from it again.
            DynamicComponentNumberManager.AddComponent(this);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the page index of this TouchscreenZoneUserInterface.
        /// </summary>
        /// <value>The page index of the TouchscreenZoneUserInterface.</value>
        public byte PageIndex
        {
            get
            {
                return pageIndex;
            }

            set
            {
                // The setter never writes pageIndex itself; it passes the value under the key
                // "PageIndex", the same key SetPropertyInternal switches on to store it and raise
                // the change only when it differs.
                SetProperty("PageIndex", value);
            }
        }

        /// <summary>
        /// Gets the associated object of this TouchscreenZoneUserInterface.
        /// </summary>
        /// <value>The associated object of the TouchscreenZoneUserInterface.</value>
        public ProjectDomainObjectBase AssociatedObject
        {
            get
            {
                // Null until a Load or Set association method stores a zone or shade group;
                // WriteProperties, GetZoneTypeValue and GetTouchScreenPageTemplateTypeValue all
                // read its members and need it set.
                return associatedObject;
            }
        }

        /// <summary>
        /// Gets or sets the display zone name of this TouchscreenZoneUserInterface.
        /// </summary>
        /// <value>The display zone name of the TouchscreenZoneUserInterface.</value>
        public string DisplayZoneName
        {
            get
            {
                return displayZoneName;
            }

            set
            {
                // Goes by the key "DisplayZoneName", which SetPropertyInternal matches after
                // PreValidate has seen the new value, so the length rule from the static
                // constructor is applied to edits made here.
                SetProperty("DisplayZoneName", value);
            }
        }

        /// <summary>
        /// Gets the component number of the Touchscreen zone user interface.
        /// </summary>
        /// <value>The component number of the Touchscreen zone user interface.</value>
        public ushort ComponentNumber
        {
            get
            {
                // Not stored on the object: each get asks DynamicComponentNumberManager, so the
                // value reflects the manager at the time of the call, and WriteProperties reads it
                // at save time.
                return DynamicComponentNumberManager.GetComponentNumber(this);
            }
        }

        /// <summary>
        /// Gets the starting component number of the Touchscreen zone user interface.
        /// </summary>
        /// <value>The starting component number of the Touchscreen zone user interface.</value>
        public ushort StartingComponentNumber
        {
            get
            {
                // Requires a Device ancestor that is a DynamicKeypad; any other device type makes
                // the explicit cast throw InvalidCastException. The value is narrowed to ushort.
                var touchscreenDevice = (DynamicKeypad)GetAncestorObject(ObjectType.Device);
                return (ushort)touchscreenDevice.TouchscreenDeviceInfo.FirstTouchscreenZoneUserInterfaceComponentNumber;
            }
        }

        /// <summary>
        /// Gets the maximum number of components of the Touchscreen zone user interface.
        /// </summary>
        /// <value>The maximum number of components of the Touchscreen zone user interface.</value>
        public ushort MaximumNumberOfComponents
        {
            get
            {
                // Same DynamicKeypad ancestor requirement as StartingComponentNumber, and likewise
                // read fresh from the device info on each get.
                var touchscreenDevice = (DynamicKeypad)GetAncestorObject(ObjectType.Device);
                return (ushort)touchscreenDevice.TouchscreenDeviceInfo.MaxNumberOfTouchscreenZoneUserInterfaces;
            }
        }
        #endregion

        #region Fetch / Create

        /// <summary>
        /// Private actual object recall from the database. This method will return the object from the cache instead if the object already exists.
        /// </summary>
        /// <param name="id">The id of the object to fetch</param>
        /// <param name="reader">The reader object of the object to fetch</param>
        /// <returns>A TouchscreenZoneUserInterface object that is defined by the database.</returns>
        private static TouchscreenZoneUserInterface FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Just return null if the object is being deleted
            if (DeleteManager.IsContained(ObjectType.TouchscreenZoneUserInterface, id))
            {
                // Ids in the delete set yield null even when a cached instance exists, because
                // this check runs before the cache lookup.
                return null;
            }

            // Grab it from the cache if exists
            var touchscreenZoneUserInterface = Cache.GetCache().Get(ObjectType.TouchscreenZoneUserInterface, id) as TouchscreenZoneUserInterface;

            // A cache hit returns the existing instance untouched, so a reader row for an id that
            // is already loaded is not reapplied.
            if (touchscreenZoneUserInterface == null)
            {
                // Otherwise lets create a new one
                touchscreenZoneUserInterface = new TouchscreenZoneUserInterface();

                // Database lookup only if we don't have a reader
                if (reader == null)
                {
                    // With no reader, DBFetch runs its own query by id; if that query finds no
                    // row, the instance keeps its default fields and is not cached, but still goes
                    // on to ValidateAndReturn.
                    touchscreenZoneUserInterface.DBFetch(id);
                }
                else
                {
                    // With a reader, its current row is used as is; the caller must already have
                    // positioned it with Read.
                    touchscreenZoneUserInterface.InitializeFromDatabase(reader);
                }
            }

            // Both the cached and the freshly loaded paths end here, so every result that is not
            // being deleted passes ValidateAndReturn.
            return ValidateAndReturn(touchscreenZoneUserInterface);
        }

        /// <summary>
        /// Create a new Touchscreen zone user interface and assign it to a parent object
        /// </summary>
        /// <param name="name">Name of the Touchscreen zone user interface</param>
        /// <param name="belridorParent">Parent object the new touchscreen zone user interface is assigned to</param>
        /// <param name="associatedObject">Object being associated.</param>
        /// <returns>Return a new Touchscreen zone user interface object</returns>
        internal static TouchscreenZoneUserInterface Create(string name, TouchscreenFunctionGroup belridorParent, ProjectDomainObjectBase associatedObject)
        {
            // Constructing first means the zone or shade group is told about this instance and the
            // component registered before TotalOutputs changes; if the constructor throws, the
            // counter stays as it was. Objects loaded through FetchInternal use the parameterless
            // constructor and never pass through here, so loading never increments TotalOutputs.
            TouchscreenZoneUserInterface touchscreenZoneUserInterface = new TouchscreenZoneUserInterface(name, belridorParent, associatedObject);
            (touchscreenZoneUserInterface.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface).TotalOutputs++;
            return touchscreenZoneUserInterface;
        }

        /// <summary>
        /// Create a touchscreen zone user interface from the database by an associated reader 
        /// Will not return a new touchscreen zone user interface if one already exists in cache
        /// </summary>
        /// <param name="reader">Reader that contains the touchscreen zone user interface</param>
        /// <returns>Return a new touchscreen zone user interface</returns>
        internal static TouchscreenZoneUserInterface CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read from the current row first so that FetchInternal can check the delete
            // set and the cache before the rest of the row is used.
            uint touchscreenZoneUserInterfaceId = GetTouchscreenZoneUserInterfaceIdFromReader(reader);
            TouchscreenZoneUserInterface touchscreenZoneUserInterface = FetchInternal(touchscreenZoneUserInterfaceId, reader);
            return touchscreenZoneUserInterface;
        }

        /// <summary>
        /// Recall a touchscreen zone user interface from the database by its unique id
        /// </summary>
        /// <param name="id">Id of the touchscreen zone user interface</param>
        /// <returns>Returns a new touchscreen zone user interface</returns>
        public static TouchscreenZoneUserInterface Fetch(uint id)
        {
            // Passing no reader makes FetchInternal fall back to DBFetch when the id is neither
            // being deleted nor cached.
            TouchscreenZoneUserInterface touchscreenZoneUserInterface = FetchInternal(id, null);
            return touchscreenZoneUserInterface;
        }

        /// <summary>
        /// Gets the Touchscreen zone user interface ID from a reader object.
        /// </summary>
        /// <param name="reader">Reader that contains the Touchscreen zone user interface</param>
        /// <returns>Touchscreen zone user interface ID</returns>
        public static uint GetTouchscreenZoneUserInterfaceIdFromReader(IBelridorDataReader reader)
        {
            // The column must hold a value, since Value is taken from it directly; note the column
            // name differs from the @TouchscreenZoneUiID parameter that DBFetch sends.
            return reader.GetUInt32("TouchscreenZoneUserInterfaceID").Value; 
        }

        /// <summary>
        /// Database retrieval fills the attributes of this class
        /// contained domain objects are also fetched from the database
        /// </summary>
        protected void DBFetch(uint id)
        {
            // The provider is disposed when the block ends; only the first row is read, so at most
            // one object is initialized per call.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TouchscreenZoneUi"))
            {
                dbProvider.Add("@TouchscreenZoneUiID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initialize the touchscreen zone user interface based on the object parameters stored within a reader from the database
        /// </summary>
        /// <param name="reader">Reader that contains the touchscreen zone user interface</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent is held true over every field write and the zone or shade group lookup
            // below, and reset only after the final MarkOld.
            SuppressEvent = true;

            // Fields are written directly rather than through SetProperty, so PreValidate and
            // RaisePropertyChangeAndMarkDirty are never reached for loaded values, including a
            // DisplayZoneName longer than the length rule allows.
            id = GetTouchscreenZoneUserInterfaceIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            pageIndex = reader.GetByte("PageIndex");
            displayZoneName = reader.GetNotNullString("DisplayZoneName");

            // The parent is not fetched here: its id is wrapped in a ReferenceLazyLoad together
            // with TouchscreenFunctionGroup.Fetch.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentTouchscreenFuncGrpID"), TouchscreenFunctionGroup.Fetch));

            // The object is marked old and cached before the zone lookup, so any fetch of this id
            // reached while the zone or shade group loads finds this instance in FetchInternal's
            // cache check instead of building a second one.
            MarkOld();
            Cache.GetCache().Add(this);
            uint zoneObjectId = reader.GetNotNullUInt32("ZoneObjectId");

            //Assigning zone or shade group
            var zone = Zone.Fetch(zoneObjectId);
            // ZoneObjectId may name either kind: a Zone is tried first, and the same id is looked
            // up as a ShadeGroup only when Zone.Fetch returns null, so a zone with that id always
            // wins. This method never writes associatedObject; it only calls
            // GetAssignedTouchscreenZoneUserInterface on whichever object was found.
            if (zone != null)
            {
                zone.GetAssignedTouchscreenZoneUserInterface();
            }
            else
            {
                var shadeGroup = ShadeGroup.Fetch(zoneObjectId);
                shadeGroup.GetAssignedTouchscreenZoneUserInterface();
            }

            // A second MarkOld follows the zone or shade group lookup, so the object ends the load
            // marked old whatever that lookup did to it, and only then is SuppressEvent cleared.
            MarkOld();
            SuppressEvent = false;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Delete object and children
        /// </summary>
        protected override void DeleteDescendants()
        {
            // let TouchscreenFunctionGroup delete the UI just to make sure everything is properly deleted.
        }

        /// <summary>
        /// Internal delete method not directly called by users. This is done to ensure we don't accidentally bypass belt and suspender necessities.
        /// If you need to bypass, you can call Delete(true) or delete to bypass, but read the method comments
        /// </summary>
        protected override void DeleteInternal()
        {
            // The TouchscreenDeviceUserInterface ancestor is captured before base.DeleteInternal
            // runs and decremented after it, the reverse of Create, which increments TotalOutputs
            // after construction; the component is removed from the manager before the base
            // deletion.
            TouchscreenDeviceUserInterface touchscreenUi = GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterface;
            DynamicComponentNumberManager.RemoveComponent(this);
            base.DeleteInternal();
            touchscreenUi.TotalOutputs--;
        }

        /// <summary>
        /// Set the value of a property, and send a property change notification
        /// </summary>
        /// <param name="propertyName">Property reference name property being set</param>
        /// <param name="propertyValue">value to set into the property being modified</param>
        /// <returns>Whatever the previous value was prior to the update</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate receives the runtime type, the property name and the new value for every
            // change, including names passed on to the base class, before any field here is read
            // or written.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object previousValue;
            
            // Each case records the old value before comparing, so the return is the prior value
            // whether or not anything changed, and an equal value raises nothing. For example,
            // setting PageIndex to 4 when it is already 4 returns 4 and does nothing else, while
            // setting it to 5 returns 4, stores 5 and raises PageIndex.
            switch (propertyName)
            {
                case "DisplayZoneName":
                    previousValue = displayZoneName;
                    // The cast accepts null, and null compares unequal to any non-null name, so a
                    // null DisplayZoneName is stored and raised like any other change.
                    String newZoneName = (string)propertyValue;
                    if (displayZoneName != newZoneName)
                    {
                        displayZoneName = newZoneName;
                        RaisePropertyChangeAndMarkDirty("DisplayZoneName");
                    }

                    break;

                case "PageIndex":
                    previousValue = pageIndex;
                    // propertyValue must be a boxed byte: unboxing a boxed int or other numeric
                    // type to byte throws InvalidCastException even when the value is in range.
                    byte newIndex = (byte)propertyValue;
                    if (newIndex != pageIndex)
                    {
                        pageIndex = newIndex;
                        RaisePropertyChangeAndMarkDirty("PageIndex");
                    }

                    break;

                default:
                    // Unknown names go to the base class, which supplies the previous value
                    // returned.
                    previousValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return previousValue;
        }

        /// <summary>
        /// Writes a properties of this object to the persistence writer
        /// </summary>
        /// <param name="writer">Writer object</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written first and is the only value a deleted object writes, so a deletion
            // produces an id-only record.
            writer.Write("Id", Id);

            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Called just before the template ids are written, so they are read after
            // SetTemplateIDBasedOnParent has run.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)ObjectType);
            // BelridorParent must be set; its id is written as ParentTouchscreenFunctionGroupID,
            // while InitializeFromDatabase reads the parent from ParentTouchscreenFuncGrpID.
            writer.Write("ParentTouchscreenFunctionGroupID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            // DesignRevision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            // One ComponentNumber value, read from DynamicComponentNumberManager, is written under
            // all three component number keys.
            writer.Write("ComponentNumber", ComponentNumber);
            writer.Write("ComponentNumberForProcessor", ComponentNumber);
            writer.Write("ComponentNumberInCommunicationsMaster", ComponentNumber);
            // Requires the Device ancestor to be a ControlStationDevice, whose id is written as
            // the communications master; StartingComponentNumber needs that same ancestor to be a
            // DynamicKeypad.
            ControlStationDevice controlStationDevice = (ControlStationDevice)GetAncestorObject(ObjectType.Device);
            writer.Write("CommunicationsMasterDeviceID", controlStationDevice.Id);
            writer.Write("Name", Name);
            // associatedObject must be non-null here, since its Id is written and the zone type
            // and page template type below read its members too.
            writer.Write("ZoneObjectId", associatedObject.Id);
            // The page index written is not the pageIndex field but GetPageIndexValue, derived
            // from SortOrder; the field itself is what the PageIndex property, copying and
            // IsCloneOfInternal use.
            writer.Write("PageIndex", GetPageIndexValue());
            writer.Write("DisplayZoneName", displayZoneName);
            writer.Write("TouchscreenPageTemplateType", GetTouchScreenPageTemplateTypeValue());
            writer.Write("ZoneType", GetZoneTypeValue());
            // ZoneImageID is always written as 0.
            writer.Write("ZoneImageID", (ushort)0);
        }
        #endregion

        #region Misc

        /// <summary>
        /// Get information defined in the database and load them into the current cache
        /// </summary>
        /// <param name="reader">Reader that contains the database information</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected up front; a reader with no rows simply produces no
            // objects.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.S722_ObjectIsNull, "reader");
            }

            // The outer loop walks every result set and the inner loop every row in it; each row
            // goes through the cache-aware path and the returned objects are discarded, so what
            // remains is the cache filled by InitializeFromDatabase, with ids in the delete set
            // skipped and cached ids left as they were.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion

        #region IAssociationObject<TouchscreenZoneUserInterface,Zone> Members
        /// <summary>
        /// Set the callback methods to handle all the logic for this instance of a touchscreen zone ui object.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods that defines the Get and Set methods for handling the associated object.</param>
        public void SetAssociationCallback(AssociationCallbackMethods<TouchscreenZoneUserInterface, Zone> callbackMethods)
        {
            // The unassign delegate is chosen once, when this is called: the current Zone's
            // UnassignTouchscreenZoneUserInterface if associatedObject is a Zone, otherwise the
            // null delegate the callback object provides. A later change of association does not
            // update that choice.
            callbackMethods.SetCallbackMethods(GetAssociatedZone, SetAssociatedZone, associatedObject is Zone ? ((Zone)associatedObject).UnassignTouchscreenZoneUserInterface : callbackMethods.NullUnassignDelegate, LoadAssociatedZone);
        }

        /// <summary>
        /// Assigns a load of assigned zone object.
        /// </summary>
        /// <param name="zone">Zone object associated.</param>
        private void LoadAssociatedZone(Zone zone)
        {
            // Unlike SetAssociatedZone, this stores the zone without raising a change or marking
            // dirty, and it accepts null. The cast requires associatedObject to be null or a Zone;
            // a ShadeGroup there makes it throw InvalidCastException.
            if (((Zone)associatedObject) != zone)
            {
                associatedObject = zone;
            }
        }

        /// <summary>
        /// Return the associated zone of the touchscreen zone ui
        /// </summary>
        /// <returns>The associated zone</returns>
        private Zone GetAssociatedZone()
        {
            // Returns null when nothing is associated and throws InvalidCastException when the
            // association is a ShadeGroup.
            return (Zone)associatedObject;
        }

        /// <summary>
        /// Set the new zone to associate touchscreen zone ui with
        /// </summary>
        /// <param name="newZoneAssignedTo">The new zone to assign the touchscreen zone ui to</param>
        private void SetAssociatedZone(Zone newZoneAssignedTo)
        {
            // A null zone is ignored, so this setter can replace an association but never clear
            // it; a real change is raised as AssociatedObject and marks the object dirty.
            if (this.associatedObject != newZoneAssignedTo)
            {
                if (newZoneAssignedTo != null)
                {
                    associatedObject = newZoneAssignedTo;
                    RaisePropertyChangeAndMarkDirty("AssociatedObject");
                }
            }
        }
        #endregion

        #region IAssociationObject<TouchscreenZoneUserInterface,ShadeGroup> Members
        /// <summary>
        /// Assigns a load of assigned shade group object.
        /// </summary>
        /// <param name="shadeGroup">Shade Group object associated.</param>
        private void LoadAssociatedShadeGroup(ShadeGroup shadeGroup)
        {
            // Mirrors LoadAssociatedZone for shade groups: no change event, null accepted, and the
            // cast requires associatedObject to be null or a ShadeGroup.
            if (((ShadeGroup)associatedObject) != shadeGroup)
            {
                associatedObject = shadeGroup;
            }
        }

        /// <summary>
        /// Return the associated shade group of the touchscreen zone ui
        /// </summary>
        /// <returns>The associated shade group</returns>
        private ShadeGroup GetAssociatedShadeGroup()
        {
            // Returns null when nothing is associated and throws InvalidCastException when the
            // association is a Zone.
            return (ShadeGroup)associatedObject;
        }

        /// <summary>
        /// Set the new shade group to associate touchscreen zone ui with
        /// </summary>
        /// <param name="newShadeGroupAssignedTo">The new shade group to assign the touchscreen zone ui to</param>
        private void SetAssociatedShadeGroup(ShadeGroup newShadeGroupAssignedTo)
        {
            // As in SetAssociatedZone, null is ignored and only an actual change raises
            // AssociatedObject and marks the object dirty.
            if (this.associatedObject != newShadeGroupAssignedTo)
            {
                if (newShadeGroupAssignedTo != null)
                {
                    associatedObject = newShadeGroupAssignedTo;
                    RaisePropertyChangeAndMarkDirty("AssociatedObject");
                }
            }
        }

        /// <summary>
        /// Set the callback methods to handle all the logic for this instance of a touchscreen zone ui object.
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods that defines the Get and Set methods for handling the associated object.</param>
        public void SetAssociationCallback(AssociationCallbackMethods<TouchscreenZoneUserInterface, ShadeGroup> callbackMethods)
        {
            // Same one-time choice of unassign delegate as the Zone overload, keyed on
            // associatedObject being a ShadeGroup at the time of the call, so an instance tied to
            // a Zone hands the ShadeGroup callbacks the null delegate.
            callbackMethods.SetCallbackMethods(GetAssociatedShadeGroup, SetAssociatedShadeGroup, associatedObject is ShadeGroup ? ((ShadeGroup)associatedObject).UnassignTouchscreenZoneUserInterface : callbackMethods.NullUnassignDelegate, LoadAssociatedShadeGroup);
        }
        #endregion

        #region Clone

        /// <summary>
        /// This method creates a clone of the object passed in.
        /// </summary>
        /// <param name="parent">Parent to assign the clone to</param>
        /// <returns>The newly created domain object of this class's type</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            TouchscreenZoneUserInterface newTouchscreenZoneUserInterface = null;
            string name = string.Empty;

            // Only a TouchscreenFunctionGroup parent produces a copy; for any other parent nothing
            // is created and null is returned.
            if (parent is TouchscreenFunctionGroup)
            {
                TouchscreenFunctionGroup touchscreenFunctionGroupParent = (TouchscreenFunctionGroup)parent;
                // The copy's Name comes from the target group's GetNextAvailableNameInList, based
                // on this object's Name, while the display name is copied unchanged below, so the
                // two can differ on the copy.
                name = touchscreenFunctionGroupParent.GetNextAvailableNameInList(ObjectType, Name);
                // The copy is tied to the same zone or shade group as the original, not to a copy
                // of it.
                newTouchscreenZoneUserInterface = touchscreenFunctionGroupParent.AddNewTouchscreenZoneUserInterface(name, AssociatedObject);
                // The original-to-copy pair is added to the clipboard cache before the properties
                // are copied.
                ClipboardContext.Instance.Cache.Add(this, newTouchscreenZoneUserInterface);
                CopySingleChildPropertyInternal(newTouchscreenZoneUserInterface);
            }

            return newTouchscreenZoneUserInterface;
        }

        /// <summary>
        /// Copies the single child property to the touchScreenZoneUserInterface
        /// </summary>
        /// <param name="target">TouchScreenZoneUserInterface to be copied</param>   
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            TouchscreenZoneUserInterface touchscreenZoneUserInterface = (TouchscreenZoneUserInterface)target;
            // Both values go through the public setters rather than the fields, so they take the
            // same SetProperty path as an edit, including PreValidate on the display name.
            touchscreenZoneUserInterface.PageIndex = PageIndex;
            touchscreenZoneUserInterface.DisplayZoneName = DisplayZoneName;
        }

        /// <summary>
        /// Checks if the cloned object is the clone of the domainObject given as an input
        /// </summary>
        /// <param name="cloneDomainObject">The domain object for comparison</param>
        /// <returns>
        /// IsEqual
        /// </returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            TouchscreenZoneUserInterface copyTouchscreenZoneUserInterface = (TouchscreenZoneUserInterface)cloneDomainObject;
            // Only PageIndex and DisplayZoneName are compared, the name with ordinal
            // case-sensitive string equality; Name and the associated object are not checked. The
            // cast throws InvalidCastException for an object of another type.
            if (PageIndex != copyTouchscreenZoneUserInterface.PageIndex
               || DisplayZoneName != copyTouchscreenZoneUserInterface.DisplayZoneName)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the Page index value for a zone in a dynamic keypad.
        /// </summary>
        /// <returns>Page index value for a zone in a dynamic keypad.</returns>
        internal byte GetPageIndexValue()
        {         
            // Derived from SortOrder, not from the pageIndex field: SortOrder 0 gives 1 and
            // SortOrder 2 gives 3, so the written pages count from 1.
            return (byte)(SortOrder + 1);
        }

        /// <summary>
        /// Gets the ZoneType value for a zone in a dynamic keypad.
        /// </summary>
        /// <returns>ZoneType value for a zone in a dynamic keypad.</returns>
        internal byte GetZoneTypeValue()
        {
            byte zoneType = 0;

            // A zone reports its own type, while a shade group reports the type of its first
            // assigned zone, so it must have at least one assigned zone. Any other associated type
            // leaves the result at 0.
            switch (associatedObject.ObjectType)
            {
                case ObjectType.Zone:
                case ObjectType.WorkAreaModeTouchscreenZone:
                case ObjectType.DynamicTouchscreenCueZone:
                    zoneType = (byte)((Zone)associatedObject).GetZoneType();
                    break;
                case ObjectType.ShadeGroup:
                    zoneType = (byte)((ShadeGroup)associatedObject).GetAssignedZones()[0].GetZoneType();
                    break;
            }

            return zoneType;
        }

        /// <summary>
        /// Gets the Touchscreen page template type value for a zone in a dynamic keypad.
        /// </summary>
        /// <returns>the Touchscreen page template type value for a zone in a dynamic keypad.</returns>
        internal ushort GetTouchScreenPageTemplateTypeValue()
        {
            // Starts at 0, which is also the result for any unlisted associated type or zone
            // control type.
            ushort pageTapTemplateType = 0;

            ObjectType objectType = associatedObject.ObjectType;
            switch (objectType)
            {
                case ObjectType.Zone:
                case ObjectType.WorkAreaModeTouchscreenZone:
                case ObjectType.DynamicTouchscreenCueZone:
                    ControlType controlType = ((Zone)associatedObject).ControlType;

                    // For the three zone types the result depends on the zone's ControlType: the
                    // four shade control types give 3, QueuedSelect gives 10, and every other
                    // control type leaves 0.
                    switch (controlType)
                    {
                        // shades
                        case ControlType.ShadeAdvancedAnimation:
                        case ControlType.ShadeTimedRollerWithStop:
                        case ControlType.ShadeTimedTraditional:
                        case ControlType.ShadeTimedVenetianWithStop:
                            pageTapTemplateType = 3;
                            break;

                        // queued cue
                        case ControlType.QueuedSelect:
                            pageTapTemplateType = 10;
                            break;
                        default:
                            break;
                    }

                    break;
                case ObjectType.ShadeGroup:
                    // A shade group always gets 3, the same value as a zone with a shade control
                    // type.
                    pageTapTemplateType = 3;
                    break;
            }

            return pageTapTemplateType;
        }
        #endregion
    }  
}
