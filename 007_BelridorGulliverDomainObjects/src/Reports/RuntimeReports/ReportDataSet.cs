/*
 * Written for the build: the runtime reports' typed data set, which the first commit names (the
 * panel schedule, keypad programming, sequences, device installation and DMX channel reports fill
 * its tables; 047's report documents read its rows) and does not hold. A System.Data.DataSet with
 * the tables, columns and row classes those callers name; text cells read as empty until set.
 */
using System;
using System.Data;

namespace Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports
{
    public partial class ReportDataSet : DataSet
    {
        /// <summary>
        /// Builds the whole set in one step: each report table is created with its full column
        /// list, so a caller can reach any table by name, through Tables, as soon as the
        /// constructor returns. Tables.Add would throw DuplicateNameException if two tables shared
        /// a name, and every name here is distinct.
        /// </summary>
        public ReportDataSet()
        {
            // nameof gives "ReportDataSet", which DataSet uses as its name and as the root element
            // when the set is written to XML.
            DataSetName = nameof(ReportDataSet);
            // Tables go in at fixed positions, 0 to 4 in this order, so any code reading Tables by
            // index depends on this order as well as on the names.
            Tables.Add(new PanelScheduleReportDataTable());
            Tables.Add(new KeypadProgrammingReportDataTable());
            Tables.Add(new SequencesDataTable());
            Tables.Add(new DeviceInstallationReportDataTable());
            Tables.Add(new DMXChannelReportDataTable());
        }

        /// <summary>
        /// A table of one report: its columns are added by name and type; text columns default to
        /// the empty string, so a cell the report leaves unset reads as empty rather than failing.
        /// </summary>
        public abstract class ReportDataTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Columns are added in the order given. DataColumnCollection throws
            /// DuplicateNameException if a name repeats, so each derived table must list each
            /// column name once.
            /// </summary>
            protected ReportDataTable(string tableName, params (string Name, Type Type)[] columns)
            {
                TableName = tableName;
                foreach (var (name, type) in columns)
                {
                    // Columns.Add(name, type) fixes the column's storage type. A value set later
                    // must convert to that type, and a typed getter's cast must match it exactly:
                    // a uint column boxes a uint, and a ushort column boxes a ushort.
                    DataColumn column = Columns.Add(name, type);
                    // Only string columns get a default. A uint or ushort column keeps DBNull as
                    // its default, so a new row's numeric cells hold DBNull until they are set.
                    if (type == typeof(string))
                    {
                        // NewRow copies DefaultValue into each new row, so a string getter's
                        // (string) cast sees "" rather than DBNull, which would throw
                        // InvalidCastException. For example, a fresh panel schedule row returns ""
                        // from PanelId before anything is assigned.
                        column.DefaultValue = string.Empty;
                    }
                }
            }

            /// <summary>
            /// DataTable calls this whenever it needs the row type, for example to build typed row
            /// arrays, so those arrays use the report's own row class rather than plain DataRow.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            /// <summary>
            /// DataTable's Clone and Copy create the new table through this method. Creating it
            /// from GetType() makes the copy the same derived table, with its own columns and row
            /// class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                // Activator.CreateInstance(Type) needs a public parameterless constructor. Each
                // derived table here has one, and a new table type must keep one or cloning will
                // throw.
                return (DataTable)Activator.CreateInstance(GetType());
            }
        }

        /// <summary>
        /// Every column of the panel schedule is a string, so any cell of a new row reads as empty
        /// until the report sets it.
        /// </summary>
        public class PanelScheduleReportDataTable : ReportDataTable<PanelScheduleReportRow>
        {
            /// <summary>
            /// Each column name must be spelled exactly as its row property, because the properties
            /// look cells up by nameof. That includes "Breakernumber", "_MaxLoad_Circuit" and
            /// "Loadtype" as they stand.
            /// </summary>
            public PanelScheduleReportDataTable() : base("PanelScheduleReport",
                ("PanelId", typeof(string)), ("PanelLocation", typeof(string)), ("ModelNumber", typeof(string)), ("EnclosureType", typeof(string)),
                ("ModularPanelType", typeof(string)), ("RPMType", typeof(string)), ("PanelVoltage", typeof(string)), ("Feed", typeof(string)),
                ("Feeder", typeof(string)), ("FeedCircuit", typeof(string)), ("Phase", typeof(string)), ("PhaseDescription", typeof(string)),
                ("HasCircuitBreaker", typeof(string)), ("BreakerSize", typeof(string)), ("BreakerType", typeof(string)), ("Breakernumber", typeof(string)),
                ("MaxInput", typeof(string)), ("MaxLoad", typeof(string)), ("_MaxLoad_Circuit", typeof(string)), ("MinAIC", typeof(string)),
                ("MinSCCR", typeof(string)), ("ModuleNumber", typeof(string)), ("ModuleType", typeof(string)), ("OutputNumber", typeof(string)),
                ("LinkAddress", typeof(string)), ("QSDeviceNumber", typeof(string)), ("Area", typeof(string)), ("Zone", typeof(string)),
                ("ZoneDescription", typeof(string)), ("LoadName", typeof(string)), ("Loadtype", typeof(string)), ("WiringControlType", typeof(string)),
                ("Voltage", typeof(string)), ("Wattage", typeof(string)), ("PowerDrawFromDevice", typeof(string)), ("DeviceTotalWattage", typeof(string)),
                ("Fixture", typeof(string)), ("FixtureDescription", typeof(string)), ("Interface", typeof(string)), ("InterfaceQuantity", typeof(string)),
                ("IsFeedCircuitWiredToInterface", typeof(string)), ("Emergency", typeof(string)), ("EmergencyController", typeof(string)),
                ("SameFeedRequired", typeof(string)), ("IsDivider", typeof(string)), ("ReferenceText", typeof(string)))
            {
            }

            /// <summary>
            /// NewRow fills the row through NewRowFromBuilder below, so the cast always succeeds.
            /// The row comes back detached, with defaults in place, and does not belong to the
            /// table until it is added.
            /// </summary>
            public PanelScheduleReportRow NewPanelScheduleReportRow() { return (PanelScheduleReportRow)NewRow(); }

            /// <summary>
            /// Rows.Add attaches the row built above. DataRowCollection throws ArgumentException if
            /// the row already belongs to this table or to another table.
            /// </summary>
            public void AddPanelScheduleReportRow(PanelScheduleReportRow row) { Rows.Add(row); }

            /// <summary>
            /// This override is what makes NewRow return the typed row. Without it, DataTable would
            /// build a plain DataRow and the cast in NewPanelScheduleReportRow would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PanelScheduleReportRow(builder); }
        }

        /// <summary>
        /// Each property reads and writes the cell whose column name matches the property name.
        /// Renaming a property without renaming its column makes that property throw
        /// ArgumentException, because the column can no longer be found.
        /// </summary>
        public class PanelScheduleReportRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, and a DataRowBuilder comes only from the owning table.
            /// Rows are therefore created through the table's NewRow methods, not directly.
            /// </summary>
            internal PanelScheduleReportRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The getter casts the stored object to string. This is safe after NewRow because of
            /// the empty-string default. If a cell has been set to DBNull, the cast throws
            /// InvalidCastException.
            /// </summary>
            public string PanelId { get => (string)this[nameof(PanelId)]; set => this[nameof(PanelId)] = value; }
            public string PanelLocation { get => (string)this[nameof(PanelLocation)]; set => this[nameof(PanelLocation)] = value; }
            public string ModelNumber { get => (string)this[nameof(ModelNumber)]; set => this[nameof(ModelNumber)] = value; }
            public string EnclosureType { get => (string)this[nameof(EnclosureType)]; set => this[nameof(EnclosureType)] = value; }
            public string ModularPanelType { get => (string)this[nameof(ModularPanelType)]; set => this[nameof(ModularPanelType)] = value; }
            public string RPMType { get => (string)this[nameof(RPMType)]; set => this[nameof(RPMType)] = value; }
            public string PanelVoltage { get => (string)this[nameof(PanelVoltage)]; set => this[nameof(PanelVoltage)] = value; }
            public string Feed { get => (string)this[nameof(Feed)]; set => this[nameof(Feed)] = value; }
            public string Feeder { get => (string)this[nameof(Feeder)]; set => this[nameof(Feeder)] = value; }
            public string FeedCircuit { get => (string)this[nameof(FeedCircuit)]; set => this[nameof(FeedCircuit)] = value; }
            public string Phase { get => (string)this[nameof(Phase)]; set => this[nameof(Phase)] = value; }
            public string PhaseDescription { get => (string)this[nameof(PhaseDescription)]; set => this[nameof(PhaseDescription)] = value; }
            public string HasCircuitBreaker { get => (string)this[nameof(HasCircuitBreaker)]; set => this[nameof(HasCircuitBreaker)] = value; }
            public string BreakerSize { get => (string)this[nameof(BreakerSize)]; set => this[nameof(BreakerSize)] = value; }
            public string BreakerType { get => (string)this[nameof(BreakerType)]; set => this[nameof(BreakerType)] = value; }
            public string Breakernumber { get => (string)this[nameof(Breakernumber)]; set => this[nameof(Breakernumber)] = value; }
            public string MaxInput { get => (string)this[nameof(MaxInput)]; set => this[nameof(MaxInput)] = value; }
            public string MaxLoad { get => (string)this[nameof(MaxLoad)]; set => this[nameof(MaxLoad)] = value; }
            /// <summary>
            /// The leading underscore is part of the column name, so this property and its column
            /// must stay spelled the same.
            /// </summary>
            public string _MaxLoad_Circuit { get => (string)this[nameof(_MaxLoad_Circuit)]; set => this[nameof(_MaxLoad_Circuit)] = value; }
            public string MinAIC { get => (string)this[nameof(MinAIC)]; set => this[nameof(MinAIC)] = value; }
            public string MinSCCR { get => (string)this[nameof(MinSCCR)]; set => this[nameof(MinSCCR)] = value; }
            public string ModuleNumber { get => (string)this[nameof(ModuleNumber)]; set => this[nameof(ModuleNumber)] = value; }
            public string ModuleType { get => (string)this[nameof(ModuleType)]; set => this[nameof(ModuleType)] = value; }
            public string OutputNumber { get => (string)this[nameof(OutputNumber)]; set => this[nameof(OutputNumber)] = value; }
            public string LinkAddress { get => (string)this[nameof(LinkAddress)]; set => this[nameof(LinkAddress)] = value; }
            public string QSDeviceNumber { get => (string)this[nameof(QSDeviceNumber)]; set => this[nameof(QSDeviceNumber)] = value; }
            public string Area { get => (string)this[nameof(Area)]; set => this[nameof(Area)] = value; }
            public string Zone { get => (string)this[nameof(Zone)]; set => this[nameof(Zone)] = value; }
            public string ZoneDescription { get => (string)this[nameof(ZoneDescription)]; set => this[nameof(ZoneDescription)] = value; }
            public string LoadName { get => (string)this[nameof(LoadName)]; set => this[nameof(LoadName)] = value; }
            public string Loadtype { get => (string)this[nameof(Loadtype)]; set => this[nameof(Loadtype)] = value; }
            public string WiringControlType { get => (string)this[nameof(WiringControlType)]; set => this[nameof(WiringControlType)] = value; }
            public string Voltage { get => (string)this[nameof(Voltage)]; set => this[nameof(Voltage)] = value; }
            public string Wattage { get => (string)this[nameof(Wattage)]; set => this[nameof(Wattage)] = value; }
            public string PowerDrawFromDevice { get => (string)this[nameof(PowerDrawFromDevice)]; set => this[nameof(PowerDrawFromDevice)] = value; }
            public string DeviceTotalWattage { get => (string)this[nameof(DeviceTotalWattage)]; set => this[nameof(DeviceTotalWattage)] = value; }
            public string Fixture { get => (string)this[nameof(Fixture)]; set => this[nameof(Fixture)] = value; }
            public string FixtureDescription { get => (string)this[nameof(FixtureDescription)]; set => this[nameof(FixtureDescription)] = value; }
            public string Interface { get => (string)this[nameof(Interface)]; set => this[nameof(Interface)] = value; }
            public string InterfaceQuantity { get => (string)this[nameof(InterfaceQuantity)]; set => this[nameof(InterfaceQuantity)] = value; }
            public string IsFeedCircuitWiredToInterface { get => (string)this[nameof(IsFeedCircuitWiredToInterface)]; set => this[nameof(IsFeedCircuitWiredToInterface)] = value; }
            public string Emergency { get => (string)this[nameof(Emergency)]; set => this[nameof(Emergency)] = value; }
            public string EmergencyController { get => (string)this[nameof(EmergencyController)]; set => this[nameof(EmergencyController)] = value; }
            public string SameFeedRequired { get => (string)this[nameof(SameFeedRequired)]; set => this[nameof(SameFeedRequired)] = value; }
            public string IsDivider { get => (string)this[nameof(IsDivider)]; set => this[nameof(IsDivider)] = value; }
            public string ReferenceText { get => (string)this[nameof(ReferenceText)]; set => this[nameof(ReferenceText)] = value; }
        }

        /// <summary>
        /// This table mixes string columns with uint and ushort columns. Only the strings start as
        /// empty; the numeric cells must be set before they are read.
        /// </summary>
        public class KeypadProgrammingReportDataTable : ReportDataTable<KeypadProgrammingReportRow>
        {
            /// <summary>
            /// ProgrammingType is the only ushort column. Its property casts to ushort, so the
            /// column type and the cast have to change together.
            /// </summary>
            public KeypadProgrammingReportDataTable() : base("KeypadProgrammingReport",
                ("Area", typeof(string)), ("ControlStationID", typeof(uint)), ("ControlStationName", typeof(string)),
                ("ControlStationDeviceId", typeof(uint)), ("DeviceName", typeof(string)), ("ObjectType", typeof(uint)),
                ("ButtonId", typeof(uint)), ("InputNumber", typeof(string)), ("ClosureType", typeof(string)),
                ("ProgrammingModelId", typeof(uint)), ("ProgrammingModelName", typeof(string)), ("ProgrammingType", typeof(ushort)),
                ("LedLogic", typeof(string)), ("PresetId", typeof(uint)), ("PresetName", typeof(string)), ("PresetAssignmentId", typeof(uint)),
                ("AssignableObjectName", typeof(string)), ("AssignmentCommandParameterValue1Name", typeof(string)))
            {
            }

            /// <summary>
            /// As in the panel schedule table, the cast holds because NewRowFromBuilder below
            /// returns this row class. This table has no Add method, so the new row is attached
            /// with Rows.Add.
            /// </summary>
            public KeypadProgrammingReportRow NewKeypadProgrammingReportRow() { return (KeypadProgrammingReportRow)NewRow(); }

            /// <summary>
            /// Supplies the typed row that NewKeypadProgrammingReportRow casts to; without it the
            /// cast would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new KeypadProgrammingReportRow(builder); }
        }

        /// <summary>
        /// For this report's uint and ushort properties, reading before writing unboxes DBNull and
        /// throws InvalidCastException. After row.ControlStationID = 12, for example, the getter
        /// returns 12.
        /// </summary>
        public class KeypadProgrammingReportRow : DataRow
        {
            internal KeypadProgrammingReportRow(DataRowBuilder builder) : base(builder) { }

            public string Area { get => (string)this[nameof(Area)]; set => this[nameof(Area)] = value; }
            /// <summary>
            /// This is an unboxing cast, so the cell must hold a boxed uint. The column type makes
            /// the DataRow convert what is stored, and the setter passes a uint.
            /// </summary>
            public uint ControlStationID { get => (uint)this[nameof(ControlStationID)]; set => this[nameof(ControlStationID)] = value; }
            public string ControlStationName { get => (string)this[nameof(ControlStationName)]; set => this[nameof(ControlStationName)] = value; }
            public uint ControlStationDeviceId { get => (uint)this[nameof(ControlStationDeviceId)]; set => this[nameof(ControlStationDeviceId)] = value; }
            public string DeviceName { get => (string)this[nameof(DeviceName)]; set => this[nameof(DeviceName)] = value; }
            public uint ObjectType { get => (uint)this[nameof(ObjectType)]; set => this[nameof(ObjectType)] = value; }
            public uint ButtonId { get => (uint)this[nameof(ButtonId)]; set => this[nameof(ButtonId)] = value; }
            public string InputNumber { get => (string)this[nameof(InputNumber)]; set => this[nameof(InputNumber)] = value; }
            public string ClosureType { get => (string)this[nameof(ClosureType)]; set => this[nameof(ClosureType)] = value; }
            public uint ProgrammingModelId { get => (uint)this[nameof(ProgrammingModelId)]; set => this[nameof(ProgrammingModelId)] = value; }
            public string ProgrammingModelName { get => (string)this[nameof(ProgrammingModelName)]; set => this[nameof(ProgrammingModelName)] = value; }
            /// <summary>
            /// The unboxing cast needs a boxed ushort. The column is declared as ushort, so a value
            /// set through this property round-trips.
            /// </summary>
            public ushort ProgrammingType { get => (ushort)this[nameof(ProgrammingType)]; set => this[nameof(ProgrammingType)] = value; }
            public string LedLogic { get => (string)this[nameof(LedLogic)]; set => this[nameof(LedLogic)] = value; }
            public uint PresetId { get => (uint)this[nameof(PresetId)]; set => this[nameof(PresetId)] = value; }
            public string PresetName { get => (string)this[nameof(PresetName)]; set => this[nameof(PresetName)] = value; }
            public uint PresetAssignmentId { get => (uint)this[nameof(PresetAssignmentId)]; set => this[nameof(PresetAssignmentId)] = value; }
            public string AssignableObjectName { get => (string)this[nameof(AssignableObjectName)]; set => this[nameof(AssignableObjectName)] = value; }
            public string AssignmentCommandParameterValue1Name { get => (string)this[nameof(AssignmentCommandParameterValue1Name)]; set => this[nameof(AssignmentCommandParameterValue1Name)] = value; }
        }

        /// <summary>
        /// Four columns are uint: SequenceId, SequenceStepId, PresetId and PresetAssignmentId.
        /// Their cells hold DBNull in a new row. StepTimeOut is a string column, so it starts as
        /// empty.
        /// </summary>
        public class SequencesDataTable : ReportDataTable<SequencesRow>
        {
            /// <summary>
            /// The table name "Sequences" is the name used to look the table up in the set's Tables
            /// collection.
            /// </summary>
            public SequencesDataTable() : base("Sequences",
                ("SequenceId", typeof(uint)), ("SequenceName", typeof(string)), ("SequenceType", typeof(string)),
                ("SequenceStepId", typeof(uint)), ("SequenceStepName", typeof(string)), ("StepTimeOut", typeof(string)),
                ("PresetId", typeof(uint)), ("PresetName", typeof(string)), ("PresetAssignmentId", typeof(uint)),
                ("AssignableObjectName", typeof(string)), ("AssignmentCommandParameterValue1Name", typeof(string)))
            {
            }

            /// <summary>
            /// Returns a detached SequencesRow whose string cells are empty and whose uint cells
            /// are still unset.
            /// </summary>
            public SequencesRow NewSequencesRow() { return (SequencesRow)NewRow(); }

            /// <summary>
            /// Keeps NewRow returning SequencesRow, so the cast in NewSequencesRow succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SequencesRow(builder); }
        }

        /// <summary>
        /// The uint properties throw InvalidCastException if read before being set. The string
        /// properties return "" from the moment the row is created.
        /// </summary>
        public class SequencesRow : DataRow
        {
            internal SequencesRow(DataRowBuilder builder) : base(builder) { }

            public uint SequenceId { get => (uint)this[nameof(SequenceId)]; set => this[nameof(SequenceId)] = value; }
            public string SequenceName { get => (string)this[nameof(SequenceName)]; set => this[nameof(SequenceName)] = value; }
            public string SequenceType { get => (string)this[nameof(SequenceType)]; set => this[nameof(SequenceType)] = value; }
            public uint SequenceStepId { get => (uint)this[nameof(SequenceStepId)]; set => this[nameof(SequenceStepId)] = value; }
            public string SequenceStepName { get => (string)this[nameof(SequenceStepName)]; set => this[nameof(SequenceStepName)] = value; }
            public string StepTimeOut { get => (string)this[nameof(StepTimeOut)]; set => this[nameof(StepTimeOut)] = value; }
            public uint PresetId { get => (uint)this[nameof(PresetId)]; set => this[nameof(PresetId)] = value; }
            public string PresetName { get => (string)this[nameof(PresetName)]; set => this[nameof(PresetName)] = value; }
            public uint PresetAssignmentId { get => (uint)this[nameof(PresetAssignmentId)]; set => this[nameof(PresetAssignmentId)] = value; }
            public string AssignableObjectName { get => (string)this[nameof(AssignableObjectName)]; set => this[nameof(AssignableObjectName)] = value; }
            public string AssignmentCommandParameterValue1Name { get => (string)this[nameof(AssignmentCommandParameterValue1Name)]; set => this[nameof(AssignmentCommandParameterValue1Name)] = value; }
        }

        /// <summary>
        /// ControlStationID and GangID are the only numeric columns here. All other cells of a new
        /// row read as empty.
        /// </summary>
        public class DeviceInstallationReportDataTable : ReportDataTable<DeviceInstallationReportRow>
        {
            /// <summary>
            /// The column order here is the column order of the table, and so of anything that
            /// lists the table's columns in order.
            /// </summary>
            public DeviceInstallationReportDataTable() : base("DeviceInstallationReport",
                ("RowType", typeof(string)), ("ControlStationID", typeof(uint)), ("Area", typeof(string)), ("DeviceLocation", typeof(string)),
                ("WallPlate", typeof(string)), ("Color", typeof(string)), ("BoxNumber", typeof(string)), ("GangID", typeof(uint)),
                ("DeviceModelNumber", typeof(string)), ("PowerBooter", typeof(string)), ("LoadName", typeof(string)), ("LoadNumber", typeof(string)),
                ("Zone", typeof(string)))
            {
            }

            /// <summary>
            /// Returns a detached typed row, which must be added with Rows.Add before it is part of
            /// the report.
            /// </summary>
            public DeviceInstallationReportRow NewDeviceInstallationReportRow() { return (DeviceInstallationReportRow)NewRow(); }

            /// <summary>
            /// Makes NewRow return DeviceInstallationReportRow, so the cast in
            /// NewDeviceInstallationReportRow holds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DeviceInstallationReportRow(builder); }
        }

        /// <summary>
        /// Reading ControlStationID or GangID before it is assigned throws, because their cells
        /// start as DBNull.
        /// </summary>
        public class DeviceInstallationReportRow : DataRow
        {
            internal DeviceInstallationReportRow(DataRowBuilder builder) : base(builder) { }

            public string RowType { get => (string)this[nameof(RowType)]; set => this[nameof(RowType)] = value; }
            public uint ControlStationID { get => (uint)this[nameof(ControlStationID)]; set => this[nameof(ControlStationID)] = value; }
            public string Area { get => (string)this[nameof(Area)]; set => this[nameof(Area)] = value; }
            public string DeviceLocation { get => (string)this[nameof(DeviceLocation)]; set => this[nameof(DeviceLocation)] = value; }
            public string WallPlate { get => (string)this[nameof(WallPlate)]; set => this[nameof(WallPlate)] = value; }
            public string Color { get => (string)this[nameof(Color)]; set => this[nameof(Color)] = value; }
            public string BoxNumber { get => (string)this[nameof(BoxNumber)]; set => this[nameof(BoxNumber)] = value; }
            /// <summary>
            /// An unboxing cast to uint: it succeeds only once a value has been stored in the cell.
            /// </summary>
            public uint GangID { get => (uint)this[nameof(GangID)]; set => this[nameof(GangID)] = value; }
            public string DeviceModelNumber { get => (string)this[nameof(DeviceModelNumber)]; set => this[nameof(DeviceModelNumber)] = value; }
            public string PowerBooter { get => (string)this[nameof(PowerBooter)]; set => this[nameof(PowerBooter)] = value; }
            public string LoadName { get => (string)this[nameof(LoadName)]; set => this[nameof(LoadName)] = value; }
            public string LoadNumber { get => (string)this[nameof(LoadNumber)]; set => this[nameof(LoadNumber)] = value; }
            public string Zone { get => (string)this[nameof(Zone)]; set => this[nameof(Zone)] = value; }
        }

        /// <summary>
        /// DMXID is a uint and the other five columns are strings. That is why only DMXID needs a
        /// value before a row can be read in full.
        /// </summary>
        public class DMXChannelReportDataTable : ReportDataTable<DMXChannelReportRow>
        {
            /// <summary>
            /// The three channel columns are plain strings, so an unset channel reads as "".
            /// </summary>
            public DMXChannelReportDataTable() : base("DMXChannelReport",
                ("DMXID", typeof(uint)), ("DMXPath", typeof(string)), ("ControllableOutput", typeof(string)),
                ("AChannel", typeof(string)), ("BChannel", typeof(string)), ("CChannel", typeof(string)))
            {
            }

            /// <summary>
            /// Gives callers the column object itself, for uses such as sorting or filtering. The
            /// indexer returns null if no column of that name exists, so the name must match the
            /// constructor's list.
            /// </summary>
            public DataColumn DMXIDColumn => Columns["DMXID"];

            /// <summary>
            /// Looks the column up by the same literal name used in the constructor; both must
            /// change together.
            /// </summary>
            public DataColumn DMXPathColumn => Columns["DMXPath"];

            /// <summary>
            /// As with the other tables, the cast relies on the NewRowFromBuilder override below.
            /// </summary>
            public DMXChannelReportRow NewDMXChannelReportRow() { return (DMXChannelReportRow)NewRow(); }

            /// <summary>
            /// Supplies the typed DMXChannelReportRow that NewRow hands back.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DMXChannelReportRow(builder); }
        }

        /// <summary>
        /// Only DMXID has no default; every other property of a new row returns "" until it is set.
        /// </summary>
        public class DMXChannelReportRow : DataRow
        {
            internal DMXChannelReportRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The unboxing cast throws InvalidCastException while the cell still holds its initial
            /// DBNull.
            /// </summary>
            public uint DMXID { get => (uint)this[nameof(DMXID)]; set => this[nameof(DMXID)] = value; }
            public string DMXPath { get => (string)this[nameof(DMXPath)]; set => this[nameof(DMXPath)] = value; }
            public string ControllableOutput { get => (string)this[nameof(ControllableOutput)]; set => this[nameof(ControllableOutput)] = value; }
            public string AChannel { get => (string)this[nameof(AChannel)]; set => this[nameof(AChannel)] = value; }
            public string BChannel { get => (string)this[nameof(BChannel)]; set => this[nameof(BChannel)] = value; }
            public string CChannel { get => (string)this[nameof(CChannel)]; set => this[nameof(CChannel)] = value; }
        }
    }
}
