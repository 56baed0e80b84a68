/*
 * Turns one current row of a data reader into a read-only object whose properties hold that row's
 * column values. Every record derives, directly or through ProcessorDBDataBase or
 * ExtendedProcessorDBData, from DBDataBase, whose constructor calls the abstract
 * InitializeFromDatabase exactly once while the object is being built. Each override first calls
 * the base override and then reads its own columns by name. Column names come from string
 * literals, from public constants, or from the ToString of enum members in SQLiteDBInfo, so
 * renaming such a member changes the column that is read. After construction the reader is no
 * longer used by these objects, so the caller keeps ownership of it and may move it on to the next
 * row.
 */
namespace Belridor.Gulliver.DBDataProviders {
    /// <summary>
    /// Root of every record here: it fixes construction as the one moment a row is read, and gives
    /// a Dispose pattern that subclasses can extend through the protected overload.
    /// </summary>
    public abstract class DBDataBase : System.IDisposable {
        /// <summary>
        /// Set the first time Dispose(bool) runs, so later calls see it and skip the body.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// The virtual InitializeFromDatabase is called from here, before any derived constructor
        /// body runs, so an override must not rely on fields that a derived constructor assigns;
        /// DateListDBData and DatabaseModificationsDBData set their collections only after the row
        /// has been read.
        /// </summary>
        protected DBDataBase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            Initialize(reader);
        }
        private void Initialize(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            InitializeFromDatabase(reader);
        }
        /// <summary>
        /// Standard public dispose entry: runs the disposing path, then tells the GC that no
        /// finalization is needed for this object.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The base version only flips the flag, so a second Dispose does nothing; an override that
        /// frees its own state should call this base too so the flag stays accurate.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!isDisposed) {
                isDisposed = true;
            }
        }
        /// <summary>
        /// Called once per object, with the reader already positioned on the row to copy;
        /// implementations read values by column name, so the order of reads inside an override
        /// does not depend on column order in the query.
        /// </summary>
        protected abstract void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader);
    }
    /// <summary>
    /// Record holding the three preset references of an advanced toggle row, read from the
    /// Ref-prefixed columns into differently named properties.
    /// </summary>
    public class AdvancedToggleProgrammingModelDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public AdvancedToggleProgrammingModelDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public string ExtendedObjectID { get; private set; }
        public uint? OnPresetID { get; private set; }
        public uint? OffPresetID { get; private set; }
        public uint? DoubleTapPresetID { get; private set; }
        /// <summary>
        /// Each preset column may be empty, so the three IDs are nullable uint and come back null
        /// instead of a number when the row has none.
        /// </summary>
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            ExtendedObjectID = reader.GetString("ExtendedObjectID");
            OnPresetID = reader.GetUInt32("RefPressOnPresetID");
            OffPresetID = reader.GetUInt32("RefPressOffPresetID");
            DoubleTapPresetID = reader.GetUInt32("RefDoubleTapPresetID");
        }
    }
    /// <summary>
    /// Area row: the base data plus a possibly null name.
    /// </summary>
    public class AreaDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public AreaDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public string Name { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            // The enum member's ToString gives the column name, so AreaTableColumns.Name reads the
            // column called Name.
            Name = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.AreaTableColumns.Name.ToString());
        }
    }
    /// <summary>
    /// Button-controller row; SortOrder and MultitapTime are nullable 64-bit values taken straight
    /// from their columns without any unit change.
    /// </summary>
    public class ButtonControllerDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public ButtonControllerDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public string ExtendedObjectID { get; private set; }
        public long? SortOrder { get; private set; }
        public long? MultitapTime { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            ExtendedObjectID = reader.GetString("ExtendedObjectID");
            SortOrder = reader.GetInt64("SortOrder");
            MultitapTime = reader.GetInt64("MultitapTime");
        }
    }
    /// <summary>
    /// Button row with a backlight level and a button-info reference; the level is a plain byte, so
    /// this column is read with a getter whose result has no null case.
    /// </summary>
    public class ButtonDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public ButtonDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public string ExtendedObjectID { get; private set; }
        public string Name { get; private set; }
        public byte BacklightLevel { get; private set; }
        public uint? ButtonInfoId { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            ExtendedObjectID = reader.GetString("ExtendedObjectID");
            Name = reader.GetString("Name");
            // BacklightLevel is typed byte, so a stored level always fits 0 to 255 once it has
            // been read here.
            BacklightLevel = reader.GetByte(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ButtonTableColumns.BacklightLevel.ToString());
            ButtonInfoId = reader.GetUInt32("ButtonInfoId");
        }
    }
    /// <summary>
    /// Button-group row. The three classification columns are read as nullable int and kept as raw
    /// numbers, not mapped to enums, so callers compare them against their own constants.
    /// </summary>
    public class ButtonGroupDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public ButtonGroupDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public string ExtendedObjectID { get; private set; }
        public long? SortOrder { get; private set; }
        public string Note { get; private set; }
        public int? ButtonGroupProgrammingType { get; private set; }
        public int? GroupType { get; private set; }
        public int? AllowRaiseLowerEvent { get; private set; }
        public long? StandaloneQsTemplateButtonGroupInfoIdProcessor { get; private set; }
        public long? ButtonGroupInfoID { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            ExtendedObjectID = reader.GetString("ExtendedObjectID");
            SortOrder = reader.GetInt64("SortOrder");
            Note = reader.GetString("Note");
            ButtonGroupProgrammingType = reader.GetInt32("ButtonGroupProgrammingType");
            GroupType = reader.GetInt32("GroupType");
            AllowRaiseLowerEvent = reader.GetInt32("AllowRaiseLowerEvent");
            StandaloneQsTemplateButtonGroupInfoIdProcessor = reader.GetInt64("StandaloneQsTemplateButtonGroupInfoIdProcessor");
            ButtonGroupInfoID = reader.GetInt64("ButtonGroupInfoID");
        }
    }
    /// <summary>
    /// By-date schedule row carrying one flag about its interaction with weekly events, read
    /// through GetBool into a non-nullable bool.
    /// </summary>
    public class ByDateEventScheduleDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public ByDateEventScheduleDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public bool DoesOverrideWeeklyEvents { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            DoesOverrideWeeklyEvents = reader.GetBool(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ByDateEventScheduleTableColumns.DoesOverrideWeeklyEvents.ToString());
        }
    }
    /// <summary>
    /// Chroma-zone row whose name is read with the not-null string getter, unlike AreaDBData, so
    /// callers can treat Name as present.
    /// </summary>
    public class ChromaZoneDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public ChromaZoneDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public string Name { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            Name = reader.GetNotNullString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ChromaZoneTableColumns.Name.ToString());
        }
    }
    /// <summary>
    /// Control-station row built on ExtendedProcessorDBData, which asks this type for the name of
    /// its extended-object-ID column through the override below.
    /// </summary>
    public class ControlStationDBData : Belridor.Gulliver.DBDataProviders.ExtendedProcessorDBData {
        public ControlStationDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        /// <summary>
        /// Supplies the column name to the base type; it is used during construction, so it must
        /// return a constant value that does not depend on instance fields.
        /// </summary>
        protected override string ExtendedObjectIDColumnName {
            get { return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.ExtendedObjectID.ToString(); }
        }
        public string Name { get; private set; }
        public long? Etag { get; private set; }
        public long? SortOrder { get; private set; }
        public long? ColorInfoId { get; private set; }
        public long? CustomSortOrder { get; private set; }
        public string BoxNumber { get; private set; }
        public long? ShadeGroupCount { get; private set; }
        /// <summary>
        /// These three flags are stored as 64-bit integers, not bools, and are read with the
        /// not-null getter, so each holds whatever number the column contains rather than a true or
        /// false value.
        /// </summary>
        public long HasTranslucentCover { get; private set; }
        public long UsePicoPedestal { get; private set; }
        public long PicoAdapterKitRequired { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            Name = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.Name.ToString());
            Etag = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.e_tag.ToString());
            SortOrder = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.SortOrder.ToString());
            ColorInfoId = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.ColorInfoId.ToString());
            CustomSortOrder = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.CustomSortOrder.ToString());
            BoxNumber = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.BoxNumber.ToString());
            ShadeGroupCount = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.ShadeGroupCount.ToString());
            HasTranslucentCover = reader.GetNotNullInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.HasTranslucentCover.ToString());
            UsePicoPedestal = reader.GetNotNullInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.UsePicoPedestal.ToString());
            PicoAdapterKitRequired = reader.GetNotNullInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationTableColumns.PicoAdapterKitRequired.ToString());
        }
    }
    /// <summary>
    /// Control-station device row: the widest record here, mixing not-null identity columns (serial
    /// number, state, class, model) with many nullable link, numbering and option columns.
    /// </summary>
    public class ControlStationDeviceDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public ControlStationDeviceDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public uint SerialNumber { get; private set; }
        public long SerialNumberState { get; private set; }
        public uint DeviceClass { get; private set; }
        public long? IntegrationId { get; private set; }
        public string Name { get; private set; }
        public long ModelInfoId { get; private set; }
        public bool ModelIsLocked { get; private set; }
        public long? ProgrammingId { get; private set; }
        /// <summary>
        /// A property named System hides the System namespace inside this class, so code in this
        /// class that needs the namespace must go through the global:: qualifier.
        /// </summary>
        public long? System { get; private set; }
        public long? ProcessorNumberOnSystem { get; private set; }
        public long? LinkNumberOnProc { get; private set; }
        public long? RFDeviceSlot { get; private set; }
        public long? HardwareRevision { get; private set; }
        public long? CommunicationsMasterDeviceId { get; private set; }
        public long? CommunicationsMasterDeviceType { get; private set; }
        public string ExtendedObjectID { get; private set; }
        public bool ManualProgrammed { get; private set; }
        public long? BACnetID { get; private set; }
        public bool IsAuto { get; private set; }
        public string Notes { get; private set; }
        public long? AppliedEngravingType { get; private set; }
        public long? PowerSupplyOutputAssignedToID { get; private set; }
        public long? OrderOnCommunicationLink { get; private set; }
        public bool IsSceneSaveEnabled { get; private set; }
        public long? DeviceBacklightIntensity { get; private set; }
        public long? AssociatedTemplateId { get; private set; }
        public string MyProjectsGUID { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            // Serial number and device class are read as not-null uint; SerialNumberState is read
            // as a not-null int and widened into a long with no loss, for example a stored 3
            // becomes 3L.
            SerialNumber = reader.GetNotNullUInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.SerialNumber.ToString());
            SerialNumberState = reader.GetNotNullInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.SerialNumberState.ToString());
            DeviceClass = reader.GetNotNullUInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.DeviceClass.ToString());
            IntegrationId = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.IntegrationID.ToString());
            Name = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.Name.ToString());
            ModelInfoId = reader.GetNotNullInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.ModelInfoId.ToString());
            ProgrammingId = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.ProgrammingId.ToString());
            // The this. prefix makes it plain that the property, not the namespace of the same
            // name, is being assigned.
            this.System = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.System.ToString());
            ProcessorNumberOnSystem = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.ProcessorNumberOnSystem.ToString());
            LinkNumberOnProc = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.LinkNumberOnProc.ToString());
            RFDeviceSlot = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.RFDeviceSlot.ToString());
            HardwareRevision = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.HardwareRevision.ToString());
            ModelIsLocked = reader.GetBool(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.ModelIsLocked.ToString());
            CommunicationsMasterDeviceId = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.CommunicationsMasterDeviceId.ToString());
            CommunicationsMasterDeviceType = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.CommunicationsMasterDeviceType.ToString());
            ManualProgrammed = reader.GetBool(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.ManualProgrammed.ToString());
            BACnetID = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.BACnetID.ToString());
            IsAuto = reader.GetBool(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.IsAuto.ToString());
            Notes = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.Notes.ToString());
            AppliedEngravingType = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.AppliedEngravingType.ToString());
            PowerSupplyOutputAssignedToID = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.PowerSupplyOutputAssignedToID.ToString());
            OrderOnCommunicationLink = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.OrderOnCommunicationLink.ToString());
            IsSceneSaveEnabled = reader.GetBool(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.IsSceneSaveEnabled.ToString());
            DeviceBacklightIntensity = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.DeviceBacklightIntensity.ToString());
            AssociatedTemplateId = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.AssociatedTemplateId.ToString());
            MyProjectsGUID = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.MyProjectsGUID.ToString());
            // ExtendedObjectID is read last with the not-null getter, so a device record always
            // carries a string here, while Name and Notes may be null.
            ExtendedObjectID = reader.GetNotNullString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.ControlStationDeviceTableColumns.ExtendedObjectID.ToString());
        }
    }
    /// <summary>
    /// Lookup-table row that derives straight from DBDataBase, so it reads only its own two columns
    /// and calls no base override, since the base method is abstract.
    /// </summary>
    public class ControlTypeDBData : Belridor.Gulliver.DBDataProviders.DBDataBase {
        /// <summary>
        /// Public so that queries building this table's rows can select exactly the column names
        /// this record reads.
        /// </summary>
        public const string ControlTypeIDColumnName = "ControlTypeID";
        public const string ControlTypeValueColumnName = "ControlTypeValue";
        public ControlTypeDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public long ControlTypeID { get; private set; }
        public string ControlTypeValue { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            // The ID is read as a not-null int and widened to long, so values above the int range
            // cannot come from this getter.
            ControlTypeID = reader.GetNotNullInt32(ControlTypeIDColumnName);
            ControlTypeValue = reader.GetString(ControlTypeValueColumnName);
        }
    }
    /// <summary>
    /// Change-log entry: the row gives the object type, entry ID, timestamp and action, while
    /// changed property values are added afterwards through AddProperty.
    /// </summary>
    public class DatabaseModificationsDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        /// <summary>
        /// Keyed by property number and holding boxed values of any type; created in the
        /// constructor body, so it is still null while InitializeFromDatabase runs and must not be
        /// touched there.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<uint, object> propertyData;
        public DatabaseModificationsDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) {
            // Runs after the base constructor has already read the row, which is why filling the
            // dictionary cannot happen during InitializeFromDatabase.
            propertyData = new System.Collections.Generic.Dictionary<uint, object>();
        }
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType ObjectType { get; private set; }
        public uint DatabaseModificationsID { get; private set; }
        public string ModifiedTimestamp { get; private set; }
        /// <summary>
        /// Unlike the other row values this one has a public setter, so callers can change the
        /// action after the row is read.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DatabaseUpdateActions DatabaseUpdateAction { get; set; }
        public System.Collections.Generic.Dictionary<uint, object> PropertyData {
            get { return propertyData; }
        }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            // Called in static form on BelridorDataReaderExtensions, which turns the stored column
            // into an ObjectType value.
            ObjectType = Belridor.Gulliver.Infrastructure.DatabaseFramework.BelridorDataReaderExtensions.GetObjectType(reader, Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DatabaseModificationsTableColumns.ObjectType.ToString());
            DatabaseModificationsID = reader.GetNotNullUInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DatabaseModificationsTableColumns.DatabaseModificationsID.ToString());
            ModifiedTimestamp = reader.GetNotNullString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DatabaseModificationsTableColumns.ModifiedTimestamp.ToString());
            // The column is read as a not-null ushort and cast to the enum, so a stored number is
            // kept as is even if no enum member has that value; for example 2 becomes
            // (DatabaseUpdateActions)2.
            DatabaseUpdateAction = (Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DatabaseUpdateActions)reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DatabaseModificationsTableColumns.DatabaseUpdateAction.ToString());
        }
        /// <summary>
        /// Uses the indexer, not Add, so adding the same property number twice keeps the last value
        /// instead of throwing; AddProperty(5, "a") then AddProperty(5, "b") leaves "b" under key
        /// 5.
        /// </summary>
        public void AddProperty(uint propertyNumber, object value) {
            PropertyData[propertyNumber] = value;
        }
    }
    /// <summary>
    /// Date-list row with its type and recurrence setting; its fixed dates are separate rows, so
    /// FixedDateList starts empty and callers assign the loaded DateListFixedDatesDBData records
    /// afterwards.
    /// </summary>
    public class DateListDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public DateListDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) {
            // Assigned after the row has been read by the base constructor, so FixedDateList is
            // never null once construction ends, even when the list has no dates.
            FixedDateList = new System.Collections.Generic.List<Belridor.Gulliver.DBDataProviders.DateListFixedDatesDBData>();
        }
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.RecurrenceOverrideSettingType RecurrenceOverrideSetting { get; private set; }
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.DateListType DateListType { get; private set; }
        /// <summary>
        /// Exposed as IEnumerable with a public setter, so any sequence can replace the empty
        /// starting list.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Belridor.Gulliver.DBDataProviders.DateListFixedDatesDBData> FixedDateList { get; set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            RecurrenceOverrideSetting = (Belridor.Gulliver.Infrastructure.DomainObjectFramework.RecurrenceOverrideSettingType)reader.GetNotNullInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.RecurrenceOverrideSetting.ToString());
            // The not-null uint is cast to int and then to the enum, so a stored 2 becomes
            // (DateListType)2; values above int.MaxValue would wrap when cast to int.
            DateListType = (Belridor.Gulliver.Infrastructure.DomainObjectFramework.DateListType)(int)reader.GetNotNullUInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListTableColumns.DateListType.ToString());
        }
    }
    /// <summary>
    /// One fixed date in a date list: month and day are not null, and the year column may be null,
    /// giving a null Year. Its properties have public setters, so values can be changed after
    /// reading.
    /// </summary>
    public class DateListFixedDatesDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public DateListFixedDatesDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public int Month { get; set; }
        public int DayOfMonth { get; set; }
        public int? Year { get; set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            Month = reader.GetNotNullInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListFixedDatesTableColumns.Month.ToString());
            DayOfMonth = reader.GetNotNullInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListFixedDatesTableColumns.DayOfMonth.ToString());
            // Year uses the nullable int getter, so an empty column gives null instead of a
            // number.
            Year = reader.GetInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DateListFixedDatesTableColumns.Year.ToString());
        }
    }
    /// <summary>
    /// Enclosure-device row holding only identity fields, read with the same not-null getters and
    /// widening as the matching fields of ControlStationDeviceDBData.
    /// </summary>
    public class EnclosureDeviceDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public EnclosureDeviceDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public uint SerialNumber { get; private set; }
        public long SerialNumberState { get; private set; }
        public uint DeviceClass { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            SerialNumber = reader.GetNotNullUInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EnclosureDeviceTableColumns.SerialNumber.ToString());
            SerialNumberState = reader.GetNotNullInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EnclosureDeviceTableColumns.SerialNumberState.ToString());
            DeviceClass = reader.GetNotNullUInt32(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EnclosureDeviceTableColumns.DeviceClass.ToString());
        }
    }
    /// <summary>
    /// Engraving position row: text, style, icon and ordering values, all nullable except
    /// ExtendedObjectID, which uses the not-null string getter.
    /// </summary>
    public class EngarvingPositionDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public EngarvingPositionDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public string EngravingText { get; private set; }
        public long? EngravingPositionInfoID { get; private set; }
        public long? EngravingStyleID { get; private set; }
        public long? IconCharacter { get; private set; }
        public long? IconPosition { get; private set; }
        public long? EngravingOption { get; private set; }
        public long? SortOrder { get; private set; }
        public long? Etag { get; private set; }
        public string ExtendedObjectID { get; private set; }
        public string Name { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            EngravingText = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.EngravingText.ToString());
            EngravingPositionInfoID = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.EngravingPosID.ToString());
            EngravingStyleID = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.EngravingStyleID.ToString());
            IconCharacter = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.IconCharacter.ToString());
            EngravingOption = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.EngravingOption.ToString());
            SortOrder = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.SortOrder.ToString());
            Etag = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.Etag.ToString());
            ExtendedObjectID = reader.GetNotNullString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.ExtendedObjectID.ToString());
            Name = reader.GetString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.Name.ToString());
            // IconPosition is read after the other columns; because each read is by column name,
            // this order does not affect the values.
            IconPosition = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.EngravingPositionTableColumns.IconPosition.ToString());
        }
    }
    /// <summary>
    /// Fixture assignment row linking to a fixture by RefFixtureId with a fixture count, sort order
    /// and etag, all nullable, plus a not-null ExtendedObjectID.
    /// </summary>
    public class FixtureAssignmentDBData : Belridor.Gulliver.DBDataProviders.ProcessorDBDataBase {
        public FixtureAssignmentDBData(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) : base(reader) { }
        public long? RefFixtureId { get; private set; }
        public long? NumberOfFixtures { get; private set; }
        public long? SortOrder { get; private set; }
        public string ExtendedObjectID { get; private set; }
        public long? Etag { get; private set; }
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader) {
            base.InitializeFromDatabase(reader);
            // Reads are by name, so reading Etag first, before the other columns, has no effect on
            // the values.
            Etag = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.FixtureAssignmentTableColumns.Etag.ToString());
            SortOrder = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.FixtureAssignmentTableColumns.SortOrder.ToString());
            ExtendedObjectID = reader.GetNotNullString(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.FixtureAssignmentTableColumns.ExtendedObjectID.ToString());
            RefFixtureId = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.FixtureAssignmentTableColumns.RefFixtureID.ToString());
            NumberOfFixtures = reader.GetInt64(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.FixtureAssignmentTableColumns.NumberOfFixtures.ToString());
        }
    }
}
