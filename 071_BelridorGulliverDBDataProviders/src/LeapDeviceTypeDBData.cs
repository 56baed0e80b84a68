/*
 * Reads a LEAP device type lookup row, an ID and its text value, using the column name constants
 * declared on the class. It derives from DBDataBase and, unlike most records here, calls no base
 * InitializeFromDatabase.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
    public class LeapDeviceTypeDBData : DBDataBase
    {
        public const string LeapDeviceTypeIDColumnName = "LeapDeviceTypeID";
        public const string LeapDeviceTypeValueColumnName = "LeapDeviceTypeValue";

        public LeapDeviceTypeDBData(IBelridorDataReader reader)
            : base(reader)
        {

        }

        public long LeapDeviceTypeID { get; private set; }

        public string LeapDeviceTypeValue { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The ID is read as a 32-bit integer and widened to the long property.
            this.LeapDeviceTypeID = reader.GetNotNullInt32(LeapDeviceTypeIDColumnName);
            this.LeapDeviceTypeValue = reader.GetString(LeapDeviceTypeValueColumnName);
        }

    }
}
