/*
 * Reads a smart lamp row: serial number, serial number state and device class. All three are
 * required values, read after the base class fills its shared columns.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class SmartLampDBData : ProcessorDBDataBase
    {
        public SmartLampDBData(IBelridorDataReader reader) : base(reader)
        { }

        public uint SerialNumber { get; private set; }
        public long SerialNumberState { get; private set; }
        public uint DeviceClass { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.SerialNumber = reader.GetNotNullUInt32(SmartLampBaseTableColumns.SerialNumber.ToString());
            // The serial number state is read as a signed 32-bit value and widened to long. The
            // serial number and device class use unsigned 32-bit reads.
            this.SerialNumberState = reader.GetNotNullInt32(SmartLampBaseTableColumns.SerialNumberState.ToString());
            this.DeviceClass = reader.GetNotNullUInt32(SmartLampBaseTableColumns.DeviceClass.ToString());
        }
    }
}
