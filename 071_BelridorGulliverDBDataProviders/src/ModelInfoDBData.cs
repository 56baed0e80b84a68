/*
 * Reads a model info lookup row: the model ID, the model number and the ID of its LEAP device
 * type. Column names are held in public constants. Like LeapDeviceTypeDBData, it extends
 * DBDataBase and reads no base columns.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
    public class ModelInfoDBData : DBDataBase
    {
        public const string ModelInfoIDColumnName = "ModelInfoID";
        public const string ModelNumberColumnName = "ModelNumber";
        public const string LeapDeviceTypeIDColumnName = "LeapDeviceTypeID";

        public ModelInfoDBData(IBelridorDataReader reader) : base(reader) { }

        public long ModelInfoID { get; private set; }

        public string ModelNumber { get; private set; }

        public long LeapDeviceTypeID { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Both IDs are 32-bit reads widened to the long properties.
            this.ModelInfoID = reader.GetNotNullInt32(ModelInfoIDColumnName);
            this.ModelNumber = reader.GetString(ModelNumberColumnName);
            this.LeapDeviceTypeID = reader.GetNotNullInt32(LeapDeviceTypeIDColumnName);
        }

    }
}
