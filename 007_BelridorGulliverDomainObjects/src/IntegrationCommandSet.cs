/*
 * Holds one named set of serial integration commands, with its data format, terminator string and
 * assigned third-party devices, and owns four lazily fetched child lists: commands, property
 * definitions, selection definitions and property conversions. Loading goes through FetchInternal,
 * which checks pending deletions and the shared Cache before reading a row, and
 * InitializeFromDatabase then registers the object in that Cache. Every edit and child add, insert
 * or move is wrapped in a command object, and the command routes back to the matching Internal
 * override, so that business rules registered in the static constructor run first. Assigning or
 * unassigning a device re-runs the door update, which adds or removes door objects on all assigned
 * devices depending on whether any command is a supported CELS command. Data leaves the object
 * through WriteProperties for the database, WriteToXml and ReadFromXml for XML, and the Exportable
 * properties for CSV.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.ImportExportXml;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object for one command set; its id, name, sort order, revision and parent handling
    /// come from ProjectDomainObjectBase, and the XML hooks implement IXmlDomainObject.
    /// </summary>
    public class IntegrationCommandSet : ProjectDomainObjectBase, IXmlDomainObject
    {
        #region Static Constructor

        /// <summary>
        /// Runs once per type, before first use, so every rule below is registered before any
        /// instance can be edited, added or deleted.
        /// </summary>
        static IntegrationCommandSet()
        {
            // Blocks a DeleteCommand on a command set when the rule decides it is the last one.
            CannotDeleteLastIntegrationCommandSet.Create(typeof(DeleteCommand), typeof(IntegrationCommandSet), I18NStringKeys.ID_STR_CANNOT_DELETE_INTEGRATION_COMMAND_SET);
            // Registers a warning on delete, because removing a set can disable GPD;
            // GetRentableSpacesToDisableGPD lists the spaces affected.
            VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(IntegrationCommandSet), I18NStringKeys.ID_STR_WARNING_INTEGRATION_COMMAND_SET_BEING_DELETED_DISABLES_GPD);
            // The first UniqueName rule checks edits to the Name property, and the second checks
            // AddNewChildCommand, so a duplicate name is caught on rename and on creation.
            UniqueName.Create(typeof(IntegrationCommandSet), "Name", I18NStringKeys.ID_STR_COMMAND_SET_EXISTS);

            UniqueName.Create(typeof(IntegrationCommandSet), typeof(AddNewChildCommand), I18NStringKeys.ID_STR_COMMAND_SET_ALREADY_EXISTS);

            // Terminator must be empty or hex byte pairs separated by single spaces: "0D 0A" and
            // "" pass, while "0D0A ", "D" and "0D  0A" fail.
            StringValidationRules.Create(typeof(IntegrationCommandSet), "RS232TerminatorString", I18NStringKeys.ID_STR_INVALID_VALUE, "^(([0-9a-fA-F]{2}){1}([ ][0-9a-fA-F]{2})*)?$");
            // Length cap of 149 characters equals 50 hex pairs plus 49 separating spaces (50*2 +
            // 49 = 149), so the terminator holds at most 50 bytes.
            StringValidationRules.Create(typeof(IntegrationCommandSet), "RS232TerminatorString", I18NStringKeys.ID_STR_TERMINATION_STRING_CANNOT_BE_GREATER_THAN_50_INFO, "^.{0,149}$");

            // Limits how many commands AddNewChildCommand can add to one set.
            CannotAddMoreThan1500Commands.Create(typeof(AddNewChildCommand), typeof(IntegrationCommandSet), I18NStringKeys.ID_STR_CANNOT_CREATE_MORE_THAN_1500_COMMANDS);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Database load and SetPropertyInternal overwrite this field; the initializer only applies
        /// to a set created in memory.
        /// </summary>
        CommandFormatType formatEntered = CommandFormatType.ASCII; //default
        /// <summary>
        /// Used only by FetchInternal, which fills the fields afterwards from a reader or a
        /// DBFetch.
        /// </summary>
        private IntegrationCommandSet()
        {
            ObjectType = ObjectType.IntegrationCommandSet;
        }

        /// <summary>
        /// New sets always start with one integration command, added through the normal command
        /// path so the add rules apply to it.
        /// </summary>
        private IntegrationCommandSet(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.IntegrationCommandSet, name, belridorParent)
        {
            AddNewIntegrationCommand();
        }

        #endregion

        #region Child Collections

        /// <summary>
        /// Lazy getter: the first access builds the list and calls Fetch to load the stored
        /// commands, and every later access reuses the same list. Any member that touches this
        /// property can therefore trigger a database read.
        /// </summary>
        private IntegrationCommandList ChildIntegrationCommands
        {
            get
            {
                if (childIntegrationCommands == null)
                {
                    childIntegrationCommands = new IntegrationCommandList(this, "ChildIntegrationCommands");
                    childIntegrationCommands.Fetch();

                }

                return childIntegrationCommands;

            }
        }

        /// <summary>
        /// Same lazy build-and-Fetch pattern as the command list, for property definitions.
        /// </summary>
        private IntegrationCommandPropertyDefinitionList ChildIntegrationCommandPropertyDefinitions
        {
            get
            {
                if (childIntegrationCommandPropertyDefinitions == null)
                {
                    childIntegrationCommandPropertyDefinitions = new IntegrationCommandPropertyDefinitionList(this, "ChildIntegrationCommandPropertyDefinitions");
                    childIntegrationCommandPropertyDefinitions.Fetch();

                }

                return childIntegrationCommandPropertyDefinitions;

            }
        }

        /// <summary>
        /// Same lazy build-and-Fetch pattern, for property selection definitions.
        /// </summary>
        private IntegrationCommandPropertySelectionDefinitionList ChildIntegrationCommandPropertySelectionDefinitions
        {
            get
            {
                if (childIntegrationCommandPropertySelectionDefinitions == null)
                {
                    childIntegrationCommandPropertySelectionDefinitions = new IntegrationCommandPropertySelectionDefinitionList(this, "ChildIntegrationCommandPropertyDefinitionsSelection");
                    childIntegrationCommandPropertySelectionDefinitions.Fetch();
                }
                return childIntegrationCommandPropertySelectionDefinitions;
            }
        }

        /// <summary>
        /// One list holds both algorithm and lookup-table conversions, so adds, inserts and moves
        /// of either kind share its indexes.
        /// </summary>
        private PropertyConversionList ChildPropertyConversions
        {
            get
            {
                if (childPropertyConversions == null)
                {
                    childPropertyConversions = new PropertyConversionList(this, "ChildPropertyConversions");
                    childPropertyConversions.Fetch();

                }

                return childPropertyConversions;

            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Each child list field stays null until its lazy property first reads it.
        /// </summary>
        IntegrationCommandList childIntegrationCommands;
        IntegrationCommandPropertyDefinitionList childIntegrationCommandPropertyDefinitions;
        IntegrationCommandPropertySelectionDefinitionList childIntegrationCommandPropertySelectionDefinitions;
        PropertyConversionList childPropertyConversions;
        /// <summary>
        /// Stored as spaced hex text; RSTerminatorString converts it to raw bytes on every read.
        /// </summary>
        private string rs232TerminatorString;
        private Version version;
        /// <summary>
        /// Stays null until AssignedThirdPartyDevices first calls FetchAssignedThirdPartyDevices.
        /// </summary>
        private AssociationList<ThirdPartyDevice, IntegrationCommandSet> assignedThirdPartyDevices;

        #endregion

        #region Export

        /// <summary>
        /// These header strings are both the CSV column names and the keys that
        /// GetExportablePropertyValue matches against the Exportable attribute.
        /// </summary>
        internal const string DataTypePropertyHeader = "Data Format (ASCII or Hex)";
        internal const string RS232TerminatorProeprtyHeader = "Terminator String";
        internal const string CommandSetNamePropertyHeader = "Command Set";

        /// <summary>
        /// Column order 1; IntegrationCommandSetName is 0 and the terminator is 2.
        /// </summary>
        [Exportable(DataTypePropertyHeader, 1)]
        public CommandFormatType FormatEntered
        {
            get
            {
                return formatEntered;
            }
            set
            {
                // All setters here route through SetProperty, so PreValidate and change
                // notification in SetPropertyInternal run before the field changes.
                SetProperty("FormatEntered", value);
            }
        }

        [Exportable(RS232TerminatorProeprtyHeader, 2)]
        public string RS232TerminatorString
        {
            get
            {
                return rs232TerminatorString;
            }
            set
            {
                 SetProperty("RS232TerminatorString", value);
            }
        }

        /// <summary>
        /// Converts on every read, so the byte array always reflects the current text;
        /// WriteProperties reads it twice, once for the length and once for the bytes.
        /// </summary>
        private byte[] RSTerminatorString
        {
            get
            {
                return HexAndASCIIStringConversionUtilities.GetByteArrayFromHexString(rs232TerminatorString);
            }
            set
            {
                rs232TerminatorString = HexAndASCIIStringConversionUtilities.GetHexStringFromByteArray(value);
            }
        }

        [Exportable(CommandSetNamePropertyHeader, 0)]
        public string IntegrationCommandSetName
        {
            get
            {
                return Name;
            }
            // No need for setter, in real use case it will be same as Name
        }

        /// <summary>
        /// The value is held only in memory; InitializeFromDatabase and WriteProperties neither
        /// read nor write it.
        /// </summary>
        public  Version Version
        {
            get 
            {   
                return this.version;
            }
            set 
            {
                SetProperty("Version", value);
            }
        }



        #endregion

        #region Properties

        /// <summary>
        /// The first access runs the device query, so callers must not reach it while that fetch is
        /// already running.
        /// </summary>
        private AssociationList<ThirdPartyDevice, IntegrationCommandSet> AssignedThirdPartyDevices
        {
            get
            {
                if (assignedThirdPartyDevices == null)
                {
                    FetchAssignedThirdPartyDevices();
                }

                return assignedThirdPartyDevices;
            }
        }

        /// <summary>
        /// Live view over the assigned devices; enumerating it loads the association list on first
        /// use.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ThirdPartyDevice> ObservableAssignThirdPartyDevices =>
            AssignedThirdPartyDevices.GetObservableContents();

        /// <summary>
        /// Checks Whether the command is editable or not
        /// </summary>
        public bool IsEditable => !GetNonEditableCommandSets().Contains(this);

        #endregion Properties
        #region Factory Methods

        /// <summary>
        /// Returns null for a set that DeleteManager has queued for deletion, even if it is still
        /// cached. Otherwise a cache hit is reused without rereading, and a miss builds a new
        /// object from the supplied reader, or runs its own query when reader is null. The result
        /// always goes through ValidateAndReturn.
        /// </summary>
        private static IntegrationCommandSet FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.IntegrationCommandSet, id))
            {
                return null;
            }
            IntegrationCommandSet obj = Cache.GetCache().Get(ObjectType.IntegrationCommandSet, id) as IntegrationCommandSet;
            if (obj == null)
            {
                obj = new IntegrationCommandSet();
                if (null == reader)
                {
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(obj);
        }

        /// <summary>
        /// Unlike FetchInternal, this does not consult the cache; the constructor adds the first
        /// command right away.
        /// </summary>
        internal static IntegrationCommandSet Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new IntegrationCommandSet(name, belridorParent);
        }

        #endregion Factory Methods

        #region Implementation
        /// <summary>
        /// Used for each row during bulk loading; the id comes from the row itself, so the reader
        /// must be positioned on a valid row.
        /// </summary>
        internal static IntegrationCommandSet CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetIntegrationCommandSetIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetch the Object using the Unique Identifier.
        /// </summary>
        /// <param name="id">The unique Identifier of the Object being fetched.</param>
        /// <returns>The IntegrationCommandSet; if not found returns null</returns>
        public static IntegrationCommandSet Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        ///<summary>
        /// Gets the ID from the Reader.
        ///</summary>
        ///<param name="reader">The reader.</param>
        public static uint GetIntegrationCommandSetIdFromReader(IBelridorDataReader reader)
        {
            // Reading .Value on the nullable result throws InvalidOperationException if the column
            // is NULL.
            return reader.GetUInt32("IntegrationCommandSetID").Value;
        }
        /// <summary>
        /// Loading devices into the association must not count as a user edit. So events are
        /// suppressed, the previous dirty flags of this set and of each device are saved, and they
        /// are restored afterwards.
        /// </summary>
        private void FetchAssignedThirdPartyDevices()
        {
            bool oldDirty = false;
            bool oldSuppressEvent = SuppressEvent;
            SuppressEvent = true;

            oldDirty = IsDirty;

            // The field is assigned before the loop on purpose: LoadItemInternal reaches
            // AssignedThirdPartyDevices, and with the field still null that getter would start
            // this fetch again.
            assignedThirdPartyDevices = new AssociationList<ThirdPartyDevice, IntegrationCommandSet>(this, "AssignedThirdPartyDevices");

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ThirdPartyForRefCommandSet"))
            {
                provider.Add("@IntegrationCommandSetID", Id);

                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    // Reuses a cached device when one exists, so each device instance is shared
                    // with the rest of the project.
                    ThirdPartyDevice fixtureDevice = ThirdPartyDevice.CreateNewThirdPartyDeviceIfNotInCacheElseReturnCachedVersion(reader);

                    bool isDirty = fixtureDevice.IsDirty;

                    // Loading rather than assigning adds the device to the association without
                    // issuing an assign command.
                    LoadItemInternal(fixtureDevice);

                    // Only a device that was clean before loading is marked clean again; one with
                    // unsaved edits keeps its dirty state.
                    if (!isDirty)
                    {
                        fixtureDevice.MarkClean();
                    }
                    // Marks the device as already present in the database, so a later save updates
                    // it instead of inserting it.
                    fixtureDevice.MarkOld();
                }
            }
            // Undoes any dirtiness caused by loading, unless this set already had unsaved changes.
            if (!oldDirty)
            {
                MarkClean();
            }
            SuppressEvent = oldSuppressEvent;
        }
        /// <summary>
        /// Fetch the object from the DB and initialize it.
        /// </summary>
        /// <param name="id">A uint representing the unique identifier of the object to fetch.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_IntegrationCommandSet"))
            {
                provider.Add("@IntegrationCommandSetID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    //Initialize object from database.
                    InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        /// Writes the fields directly and not through SetProperty, so no rule, change event or
        /// dirty flag fires while loading. Events are switched back on at the end, and only then is
        /// the object added to the Cache, which lets later FetchInternal calls for this id reuse
        /// it.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            id = GetIntegrationCommandSetIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The stored byte is cast straight to the enum, with no range check.
            formatEntered = (CommandFormatType)reader.GetByte("FormatEntered");
            rs232TerminatorString = reader.GetString("RS232TerminatorString");
            // The parent is set up as a lazy reference, chosen by ParentType in SetParent; it is
            // resolved only when first used.
            SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            // Marks the object as existing in the database, so a later save is an update.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }
        #endregion
        /// <summary>
        /// Each child property is lazy, so this first fetches any list not yet loaded and then
        /// deletes all its items.
        /// </summary>
        protected override void DeleteDescendants()
        {
            ChildIntegrationCommands.DeleteAll();
            ChildIntegrationCommandPropertyDefinitions.DeleteAll();
            ChildPropertyConversions.DeleteAll();
            ChildIntegrationCommandPropertySelectionDefinitions.DeleteAll();
        }

        /// <summary>
        /// PreValidate runs the registered rules before any field changes, so a value such as
        /// "0D0A" fails before it is stored. Each case returns the old value, and it raises a
        /// change and marks the object dirty only when the value really differs. For example, going
        /// from "0D" to "0D 0A" returns "0D". Names not handled here pass to the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object returnValue;

            switch (propertyName)
            {
                case "FormatEntered":
                    returnValue = FormatEntered;
                    CommandFormatType iOType = (CommandFormatType)propertyValue;
                    if (formatEntered != iOType)
                    {
                        formatEntered = iOType;
                        RaisePropertyChangeAndMarkDirty("FormatEntered");
                    }
                    break;

                case "RS232TerminatorString":
                    returnValue = RS232TerminatorString;
                    string terminatorString = (string)propertyValue;
                    if (rs232TerminatorString != terminatorString)
                    {
                        rs232TerminatorString = terminatorString;
                        RaisePropertyChangeAndMarkDirty("RS232TerminatorString");
                    }
                    break;
                case "Version":
                    returnValue = Version;
                    Version version = (Version)propertyValue;
                    if (this.version != version)
                    {
                        this.version = version;
                        RaisePropertyChangeAndMarkDirty("Version");
                    }
                    break;
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
            return returnValue;
        }
        #region Child management overrides

        /// <summary>
        /// Called back by AddNewChildCommand. Both conversion object types go into the same
        /// ChildPropertyConversions list; any other type throws.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.IntegrationCommand:
                    return ChildIntegrationCommands.AddNew();

                case ObjectType.IntegrationCommandPropertyDefinition:
                    return ChildIntegrationCommandPropertyDefinitions.AddNew();

                case ObjectType.IntegrationCommandPropertySelectionDefinition:
                    return ChildIntegrationCommandPropertySelectionDefinitions.AddNew();

                case ObjectType.AlgorithmPropertyConversion:
                    return ChildPropertyConversions.AddNewAlgorithmPropertyConversion();

                case ObjectType.LookupTableConversion:
                    return ChildPropertyConversions.AddNewLookupTableConversion();
            }
            throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_CANNOT_ADD_UNSUPP_DEVTYPE_FOR_THIS_PARTYDEV_MSG, typeof(IntegrationCommandSet).ToString());
        }


        /// <summary>
        /// Same dispatch as above, but the new child gets the supplied name.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.IntegrationCommand:
                    return ChildIntegrationCommands.AddNew(name);

                case ObjectType.IntegrationCommandPropertyDefinition:
                    return ChildIntegrationCommandPropertyDefinitions.AddNew(name);

                case ObjectType.IntegrationCommandPropertySelectionDefinition:
                    return ChildIntegrationCommandPropertySelectionDefinitions.AddNew(name);

                case ObjectType.AlgorithmPropertyConversion:
                    return ChildPropertyConversions.AddNewAlgorithmPropertyConversion(name);

                case ObjectType.LookupTableConversion:
                    return ChildPropertyConversions.AddNewLookupTableConversion(name);
            }
            throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_CANNOT_ADD_UNSUPP_DEVTYPE_FOR_THIS_PARTYDEV_MSG, typeof(IntegrationCommandSet).ToString());
        }

        /// <summary>
        /// Inserts at index instead of appending; the AddNew...(int index) wrappers then read the
        /// child back from that same index.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.IntegrationCommand:
                    return ChildIntegrationCommands.InsertNew(index);

                case ObjectType.IntegrationCommandPropertyDefinition:
                    return ChildIntegrationCommandPropertyDefinitions.InsertNew(index);

                case ObjectType.IntegrationCommandPropertySelectionDefinition:
                    return ChildIntegrationCommandPropertySelectionDefinitions.InsertNew(index);

                case ObjectType.AlgorithmPropertyConversion:
                    return ChildPropertyConversions.InsertNewAlgorithmPropertyConversion(index);

                case ObjectType.LookupTableConversion:
                    return ChildPropertyConversions.InsertNewLookupTableConversion(index);
            }
            throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_CANNOT_ADD_UNSUPP_DEVTYPE_FOR_THIS_PARTYDEV_MSG, typeof(IntegrationCommandSet).ToString());
        }

        /// <summary>
        /// Named insert at a position, with the same type dispatch and the same exception for
        /// unsupported types.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.IntegrationCommand:
                    return ChildIntegrationCommands.InsertNew(index, name);

                case ObjectType.IntegrationCommandPropertyDefinition:
                    return ChildIntegrationCommandPropertyDefinitions.InsertNew(index, name);

                case ObjectType.IntegrationCommandPropertySelectionDefinition:
                    return ChildIntegrationCommandPropertySelectionDefinitions.InsertNew(index, name);

                case ObjectType.AlgorithmPropertyConversion:
                    return ChildPropertyConversions.InsertNewAlgorithmPropertyConversion(index, name);

                case ObjectType.LookupTableConversion:
                    return ChildPropertyConversions.InsertNewLookupTableConversion(index, name);
            }
            throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_CANNOT_ADD_UNSUPP_DEVTYPE_FOR_THIS_PARTYDEV_MSG, typeof(IntegrationCommandSet).ToString());
        }

        /// <summary>
        /// Called back by MoveChildCommand. It appends an existing child to the matching list, and
        /// both conversion kinds land in the shared conversion list.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.IntegrationCommand:
                    ChildIntegrationCommands.Add((IntegrationCommand)child);
                    return;

                case ObjectType.IntegrationCommandPropertyDefinition:
                    ChildIntegrationCommandPropertyDefinitions.Add((IntegrationCommandPropertyDefinition)child);
                    return;

                case ObjectType.IntegrationCommandPropertySelectionDefinition:
                    ChildIntegrationCommandPropertySelectionDefinitions.Add((IntegrationCommandPropertySelectionDefinition)child);
                    return;

                case ObjectType.LookupTableConversion:
                case ObjectType.AlgorithmPropertyConversion:
                    ChildPropertyConversions.Add((PropertyConversion)child);
                    return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_CANNOT_ADD_UNSUPP_DEVTYPE_FOR_THIS_PARTYDEV_MSG, typeof(IntegrationCommandSet).ToString());
        }

        /// <summary>
        /// Positioned variant of the move: the child is inserted at index in its list.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.IntegrationCommand:
                    ChildIntegrationCommands.Insert(index, (IntegrationCommand)child);
                    return;

                case ObjectType.IntegrationCommandPropertyDefinition:
                    ChildIntegrationCommandPropertyDefinitions.Insert(index, (IntegrationCommandPropertyDefinition)child);
                    return;

                case ObjectType.IntegrationCommandPropertySelectionDefinition:
                    ChildIntegrationCommandPropertySelectionDefinitions.Insert(index, (IntegrationCommandPropertySelectionDefinition)child);
                    return;

                case ObjectType.LookupTableConversion:
                case ObjectType.AlgorithmPropertyConversion:
                    ChildPropertyConversions.Insert(index, (PropertyConversion)child);
                    return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_CANNOT_ADD_UNSUPP_DEVTYPE_FOR_THIS_PARTYDEV_MSG, typeof(IntegrationCommandSet).ToString());
        }

        /// <summary>
        /// Returns read-only snapshots of the lazily loaded lists; callers change the contents only
        /// through the command-based methods.
        /// </summary>
        public ReadOnlyCollection<IntegrationCommand> GetChildIntegrationCommands()
        {
            return ChildIntegrationCommands.GetContents();
        }

        /// <summary>
        /// Observable integration commands collection.
        /// </summary>
        public BelridorObservableReadOnlyCollection<IntegrationCommand> ObservableIntegrationCommands
            => ChildIntegrationCommands.GetObservableContents();

        public ReadOnlyCollection<IntegrationCommandPropertyDefinition> GetChildIntegrationCommandPropertyDefinitions()
        {
            return ChildIntegrationCommandPropertyDefinitions.GetContents();
        }

        public ReadOnlyCollection<IntegrationCommandPropertySelectionDefinition> GetChildIntegrationCommandPropertySelectionDefinitions()
        {
            return ChildIntegrationCommandPropertySelectionDefinitions.GetContents();
        }

        public ReadOnlyCollection<PropertyConversion> GetChildPropertyConversions()
        {
            return ChildPropertyConversions.GetContents();
        }

        /// <summary>
        /// Used by AddNewChildIntegrationCommandWithNextavailableNameCommand, and leaves the choice
        /// of name to the list.
        /// </summary>
        internal IntegrationCommand AddNewIntegrationCommandWithNextavailableNameInernal(string baseName)
        {
            return ChildIntegrationCommands.AddNewIntegrationCommandWithNextavailableName(baseName);
        }

        /// <summary>
        /// Any() stops at the first supported command, so at most one full pass over the commands
        /// is made.
        /// </summary>
        public bool ContainsSupportedCELSCommand()
        {
            var supportedCels = GetSupportedCELSCommands();
            return supportedCels.Any();
        }

        /// <summary>
        /// Supported Command means Command Types which belong to Door Class.
        /// </summary>
        public IEnumerable<IntegrationCommand> GetSupportedCELSCommands()
        {
            // Deferred query: it is evaluated each time it is enumerated, so it reflects later
            // changes to the commands.
            return ChildIntegrationCommands.Where(cmd => cmd.IsSupportedCELSCommand());
        }
        #endregion

        #region PublicMethods

        /// <summary>
        /// Execute returns the parent set, and the new command is taken to be the last item because
        /// AddNew appends.
        /// </summary>
        public IntegrationCommand AddNewIntegrationCommand()
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommand)).Execute();
            return target.ChildIntegrationCommands[target.ChildIntegrationCommands.Count - 1];
        }

        // Update Door for Cels Commands
        public void UpdateDoorForCelsCommands()
        {
            // If at least one command is a supported CELS command, every assigned device gets a
            // door object; otherwise doors are removed from all of them. The check covers the
            // whole set each time it is called, not only a single change.
            if (ContainsSupportedCELSCommand())
            {
                AddAssociatedDoorToThirdPartyDevices();
            }
            else
            {
                DeleteAssociatedDoorWithThirdPartyDevices();
            }
        }

        // Creates a Door object and Associates it to Third Party Devices
        private void AddAssociatedDoorToThirdPartyDevices()
        {
            // Iterating the observable view loads the assigned devices on first use.
            foreach (ThirdPartyDevice thirdPartyDevice in ObservableAssignThirdPartyDevices)
            {
                thirdPartyDevice.AddDoorObject();
            }
        }

        // Deletes those Door Objects which are assigned with ThirdPartyDevices.
        private void DeleteAssociatedDoorWithThirdPartyDevices()
        {
            foreach (ThirdPartyDevice thirdPartyDevice in ObservableAssignThirdPartyDevices)
            {
                thirdPartyDevice.RemoveDoorObject();
            }
        }

        public IntegrationCommand AddNewIntegrationCommand(string name)
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommand, name)).Execute();
            return target.ChildIntegrationCommands[target.ChildIntegrationCommands.Count - 1];
        }

        /// <summary>
        /// The command inserts at index, so the new command is read back from that position and not
        /// from the end.
        /// </summary>
        public IntegrationCommand AddNewIntegrationCommand(int index)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommand, index)).Execute()).ChildIntegrationCommands[index];
        }

        public IntegrationCommand AddNewIntegrationCommand(int index, string name)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommand, name, index)).Execute()).ChildIntegrationCommands[index];
        }


        /// <summary>
        /// Names longer than 50 characters are cut to their first 50 before the next free name is
        /// chosen; a 60-character base keeps characters 0 to 49. The new command is then taken from
        /// the end of the list.
        /// </summary>
        public IntegrationCommand AddNewIntegrationCommandWithNextAvailableName(string baseName)
        {
            if (baseName.Length > 50) { baseName = baseName.Remove(50); }
            IntegrationCommandSet set = (IntegrationCommandSet)new AddNewChildIntegrationCommandWithNextavailableNameCommand(this, baseName).Execute();
            int count = set.ChildIntegrationCommands.Count - 1;
            return set.ChildIntegrationCommands[count];
        }

        /// <summary>
        /// Runs as a MoveChildCommand, which calls back into MoveChildInternal to append the child
        /// to this set.
        /// </summary>
        public void MoveIntegrationCommand(IntegrationCommand child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        public void MoveIntegrationCommand(int index, IntegrationCommand child)
        {

            (new MoveChildCommand(this, child, index)).Execute();
        }

        /// <summary>
        /// Property definitions follow the same pattern as commands: append and read from the end,
        /// or insert and read back at index.
        /// </summary>
        public IntegrationCommandPropertyDefinition AddNewIntegrationCommandPropertyDefinition()
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommandPropertyDefinition)).Execute();
            return target.ChildIntegrationCommandPropertyDefinitions[target.ChildIntegrationCommandPropertyDefinitions.Count - 1];
        }

        public IntegrationCommandPropertyDefinition AddNewIntegrationCommandPropertyDefinition(string name)
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommandPropertyDefinition, name)).Execute();
            return target.ChildIntegrationCommandPropertyDefinitions[target.ChildIntegrationCommandPropertyDefinitions.Count - 1];
        }

        /// <summary>
        /// Selection definitions have only this named, appending variant here.
        /// </summary>
        public IntegrationCommandPropertySelectionDefinition AddNewIntegrationCommandPropertySelectionDefinition(string name)
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommandPropertySelectionDefinition, name)).Execute();
            return target.ChildIntegrationCommandPropertySelectionDefinitions[target.ChildIntegrationCommandPropertySelectionDefinitions.Count - 1];
        }

        public IntegrationCommandPropertyDefinition AddNewIntegrationCommandPropertyDefinition(int index)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommandPropertyDefinition, index)).Execute()).ChildIntegrationCommandPropertyDefinitions[index];
        }

        public IntegrationCommandPropertyDefinition AddNewIntegrationCommandPropertyDefinition(int index, string name)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.IntegrationCommandPropertyDefinition, name, index)).Execute()).ChildIntegrationCommandPropertyDefinitions[index];
        }

        public void MoveIntegrationCommandPropertyDefinition(IntegrationCommandPropertyDefinition child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        public void MoveIntegrationCommandPropertyDefinition(int index, IntegrationCommandPropertyDefinition child)
        {

            (new MoveChildCommand(this, child, index)).Execute();
        }

        /// <summary>
        /// Lookup-table and algorithm conversions share one list, so Count - 1 is the newest
        /// conversion of either kind.
        /// </summary>
        public PropertyConversion AddNewLookupTableConversion()
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.LookupTableConversion)).Execute();
            return target.ChildPropertyConversions[target.ChildPropertyConversions.Count - 1];
        }

        public PropertyConversion AddNewLookupTableConversion(string name)
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.LookupTableConversion, name)).Execute();
            return target.ChildPropertyConversions[target.ChildPropertyConversions.Count - 1];
        }

        /// <summary>
        /// The index is a position in the shared conversion list, which counts both conversion
        /// kinds.
        /// </summary>
        public PropertyConversion AddNewLookupTableConversion(int index)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.LookupTableConversion, index)).Execute()).ChildPropertyConversions[index];
        }

        public PropertyConversion AddNewLookupTableConversion(int index, string name)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.LookupTableConversion, name, index)).Execute()).ChildPropertyConversions[index];
        }

        public void MoveLookupTableConversion(PropertyConversion child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        public void MoveLookupTableConversion(int index, LookupTableConversion child)
        {

            (new MoveChildCommand(this, child, index)).Execute();
        }

        public PropertyConversion AddNewAlgorithmPropertyConversion()
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.AlgorithmPropertyConversion)).Execute();
            return target.ChildPropertyConversions[target.ChildPropertyConversions.Count - 1];
        }

        public PropertyConversion AddNewAlgorithmPropertyConversion(string name)
        {
            IntegrationCommandSet target = (IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.AlgorithmPropertyConversion, name)).Execute();
            return target.ChildPropertyConversions[target.ChildPropertyConversions.Count - 1];
        }

        public PropertyConversion AddNewAlgorithmPropertyConversion(int index)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.AlgorithmPropertyConversion, index)).Execute()).ChildPropertyConversions[index];
        }

        public PropertyConversion AddNewAlgorithmPropertyConversion(int index, string name)
        {
            return ((IntegrationCommandSet)(new AddNewChildCommand(this, ObjectType.AlgorithmPropertyConversion, name, index)).Execute()).ChildPropertyConversions[index];
        }

        public void MoveAlgorithmPropertyConversion(PropertyConversion child)
        {
            (new MoveChildCommand(this, child)).Execute();
        }

        public void MoveAlgorithmPropertyConversion(int index, AlgorithmPropertyConversion child)
        {

            (new MoveChildCommand(this, child, index)).Execute();
        }
        #endregion

        #region DBaccess

        /// <summary>
        /// Id is written first, so a deleted object writes only its Id and nothing else.
        /// DesignRevision is always written as 1. The terminator is written both as hex text and as
        /// raw bytes, with the byte count stored separately.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (IsDeleted) { return; }

            writer.Write("WhereUsedId", GetWhereUsedId());

            writer.Write("ObjectType", (UInt16)ObjectType);

            writer.Write("ParentID", BelridorParent.Id);

            writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);

            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);

            writer.Write("DatabaseRevision", DatabaseRevision);

            writer.Write("SortOrder", SortOrder);

            writer.Write("Name", Name);

            writer.Write("FormatEntered", (byte)FormatEntered);
            writer.Write("RS232TerminatorString", RS232TerminatorString);
            // Byte count of the terminator: "0D 0A" gives 2. The 149-character rule keeps it at
            // most 50, well within Convert.ToByte's limit of 255.
            writer.Write("RSTerminatorLength", Convert.ToByte(RSTerminatorString.GetLength(0)));
            writer.Write("RSTerminatorString", RSTerminatorString);
        }

        /// <summary>
        /// Walks every result set the reader returns and caches one set per row; a null reader
        /// throws instead of returning an empty load.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_INTERNAL_NULL_ARG_EXCEPTION, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion

        #region Project Programming status
        /// <summary>
        /// First makes sure every assigned third-party device entry is loaded into the cache,
        /// because the scan below reads only the cache. It returns true at the first device whose
        /// RefCommandSet is this set.
        /// </summary>
        public bool IsProgrammed()
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PresetAssignment);

            // Cast throws if any cached object of that type is not a PresetAssignment.
            IEnumerable<PresetAssignment> items = Cache.GetCache().GetAll(ObjectType.PresetAssignment).Cast<PresetAssignment>();

            foreach (PresetAssignment item in items)
            {
                if (item.AssignableObject is ThirdPartyDevice thirdPartyDevice &&
                    thirdPartyDevice.RefCommandSet == this)
                    return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Only integration commands can be loaded as children this way; any other type throws.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.IntegrationCommand)
            {
                ChildIntegrationCommands.LoadItem((IntegrationCommand)child);
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_CLOAD_FAILED_PROBABLY_DEVELOPER_ISSUE_FIND_OUT_IMMEDIATELY_MSG, typeof(IntegrationCommandSet).ToString());
        }

        /// <summary>
        /// Only a Domain or a ProcessorSystem can be the parent. The reference calls that type's
        /// Fetch the first time the parent is needed, and any other parent type throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Domain:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                    return;
                case ObjectType.ProcessorSystem:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                    return;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKeys.ID_STR_INTERNAL_SETPARENT_INVALID_TYPE_FORMAT, new object[] { parentObjectType, ObjectType });
            }

        }

        #region Assignment / Unassignment
        /// <summary>
        /// Third-party devices are kept in this set's own association list; every other kind is
        /// passed to the base class.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ThirdPartyDevice)
            {
                AssignedThirdPartyDevices.AddItem((ThirdPartyDevice)child);
                return;
            }
            base.AssignItemInternal(child);
        }

        /// <summary>
        /// Removes the device from the association list; other kinds are passed to the base class.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ThirdPartyDevice)
            {
                AssignedThirdPartyDevices.RemoveItem((ThirdPartyDevice)child);
                return;
            }
            base.UnassignItemInternal(child);
        }

        /// <summary>
        /// Like AssignItemInternal, but loads the device without treating it as a new assignment;
        /// FetchAssignedThirdPartyDevices relies on this path.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.ThirdPartyDevice)
            {
                AssignedThirdPartyDevices.LoadItem((ThirdPartyDevice)child);
                return;
            }
            base.LoadItemInternal(child);
        }
        #endregion Assignment / Unassignment        

        #region Presets

        /// <summary>
        /// The assignment runs as a command first, and only then are doors updated, so the newly
        /// assigned device is included in the door pass.
        /// </summary>
        public void AssignThirdPartyDevice(ProjectDomainObjectBase thirdPartyDevice)
        {
            AssignItemCommand command = new AssignItemCommand(this, thirdPartyDevice);
            command.Execute();
            UpdateDoorForCelsCommands();
        }

        /// <summary>
        /// After unassigning, the door pass runs over the devices still assigned.
        /// </summary>
        public void UnassignThirdPartyDevice(ProjectDomainObjectBase thirdPartyDevice)
        {
            UnassignItemCommand command = new UnassignItemCommand(this, thirdPartyDevice);
            command.Execute();
            UpdateDoorForCelsCommands();
        }
        public ReadOnlyCollection<ThirdPartyDevice> GetAssignedThirdPartyDevices()
        {
            return AssignedThirdPartyDevices.GetContents();
        }

        /// <summary>
        /// Gives an empty list unless the product uses the processor-system hierarchy, so in that
        /// case IsEditable is true for every set. Otherwise it takes the root area of the first
        /// processor system in the first domain, and collects leaf areas together with the leaves
        /// under non-leaf areas. From their enclosure devices it keeps those of Degrelog type that
        /// reference a command set, and returns those sets without duplicates.
        /// </summary>
        List<IntegrationCommandSet> GetNonEditableCommandSets()
        {
            List<IntegrationCommandSet> degreelogsEnclosureCommandSets = new List<IntegrationCommandSet>();
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                Area root = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
                degreelogsEnclosureCommandSets = root.GetAreas().Where(p => p.IsLeaf)
                    .Union(root.GetAreas().Where(p => !p.IsLeaf).SelectMany(p => p.GetAllLeafAreas(false)))
                    .SelectMany(p => p.GetAllEnclosureDevices()).Where(p => p.ModelInfo.EnclosureDeviceInfo != null && p.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Degrelog)
                    .Cast<ThirdPartyDevice>().Where(p => p.RefCommandSet != null).Select(p => p.RefCommandSet).Distinct().ToList();
            }
            return degreelogsEnclosureCommandSets;
        }
        #endregion Presets

        #region IIXml interface members

        /// <summary>
        /// Only the integration commands are exported as children; property definitions, selection
        /// definitions and conversions are not written.
        /// </summary>
        public void WriteToXml(ExportXmlContent writer)
        {
            writer.Write("Name", Name);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("FormatEntered", (byte)FormatEntered);
            writer.Write("RS232TerminatorString", RS232TerminatorString);

            writer.ExportDomainObjectList(ChildIntegrationCommands);
        }

        public bool ReadFromXml(ImportXmlContent reader)
        {
            // Name, FormatEntered and RS232TerminatorString go through their setters, so the rules
            // run during import. databaseRevision is set directly and bypasses them.
            Name = reader.GetString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            FormatEntered = (CommandFormatType)reader.GetByte("FormatEntered");
            RS232TerminatorString = reader.GetString("RS232TerminatorString");

            // Imports commands into the existing list, which the property loads first if needed;
            // the method always returns true.
            reader.ImportToDomainObjectList(ChildIntegrationCommands);
            return true;
        }

        /// <summary>
        /// The column order comes from ImportExportCsvUtility, and each name is matched to the
        /// Exportable attribute name of a property. With the headers above, this gives "Command
        /// Set" with the set's name, then the data format, then the terminator.
        /// </summary>
        internal override List<KeyValuePair<string, object>> GetExportableData()
        {
            List<KeyValuePair<string, object>> exportableProperties = new List<KeyValuePair<string, object>>();
            IEnumerable<PropertyInfo> properties = GetType().GetProperties().Where(property => property.IsDefined(typeof(Exportable), false));
            List<string> propertyNames = ImportExportCsvUtility.GetExportableProperties(GetType());
            foreach (string propertyName in propertyNames)
            {
                exportableProperties.Add(new KeyValuePair<string, object>(propertyName, GetExportablePropertyValue(properties, propertyName)));
            }
            return exportableProperties;
        }

        private object GetExportablePropertyValue(IEnumerable<PropertyInfo> properties, string exportablePropertyName)
        {
            // First throws InvalidOperationException when no Exportable property carries the
            // requested name.
            return properties.First(property => (((Exportable)Attribute.GetCustomAttribute(property, typeof(Exportable))).Name == exportablePropertyName)).GetValue(this, null);
        }

        #endregion

        #region Rentable spaces to disable

        /// <summary>
        /// Returns an empty list unless the set has a supported CELS command. Otherwise it gathers
        /// the doors of assigned devices that have presence-detection associations, plus the
        /// distinct groups those doors belong to. A group's parent rentable space is added only
        /// when the group's doors match the gathered list exactly, in the same order.
        /// </summary>
        public IEnumerable<RentableSpace> GetRentableSpacesToDisableGPD()
        {
            var rentableSpaces = new List<RentableSpace>();
            // Check if the Integration Command contains CELS Command Set.
            if (ContainsSupportedCELSCommand())
            {
                var accessPointList = new List<Door>();                         // To hold Door from Third Party Devices.
                var associatedPdGroupsList = new HashSet<PresenceDetectionGroup>(); // To hold PresenceDetectionGroup from Door.
                foreach (var thirdPartyDevice in AssignedThirdPartyDevices)
                {
                    var door = thirdPartyDevice.GetAssignedDoor();
                    // Add all doors from the third party devices which has presence detection group association.
                    if (door != null && door.AssignedPDGroupPDIndicatorAssociations.Any())
                    {
                        accessPointList.Add(thirdPartyDevice.GetAssignedDoor());
                        // Add presence detection groups to which the door is associated.
                        foreach (var item in door.AssignedPDGroupPDIndicatorAssociations)
                        {
                            // The HashSet keeps each group once, even when several doors point at
                            // it.
                            associatedPdGroupsList.Add(item.BelridorParent as PresenceDetectionGroup);
                        }
                    }
                }

                foreach (var item in associatedPdGroupsList)
                {
                    // Check if the PD Group contains all the doors to which CELS Command set is associated
                    if (item.GetAssociatedDoors().SequenceEqual(accessPointList))
                    {
                        rentableSpaces.Add(item.BelridorParent as RentableSpace);
                    }
                }
            }

            return rentableSpaces;
        }
        #endregion
    }
}
