/*
 * Reads one LED row. The extended object ID is read as a required string. Every other column goes
 * through a nullable accessor into a nullable property.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
    public class LedDBData : ProcessorDBDataBase
    {
        public LedDBData(IBelridorDataReader reader) : base(reader)
        { }

        public string ExtendedObjectID { get; private set; }
        public long? SortOrder { get; private set; }
        public long? StatusOnIntensity { get; private set; }
        public long? NightlightIntensity { get; private set; }
        public long? LedNumber { get; private set; }
        public long? LedNumberOnLink { get; private set; }
        public int? ActiveLedState { get; private set; }
        public int? InactiveLedState { get; private set; }
        public int? LedType { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.ExtendedObjectID = reader.GetNotNullString("ExtendedObjectID");
            this.SortOrder = reader.GetInt64("SortOrder");
            this.StatusOnIntensity = reader.GetInt64("StatusOnIntensity");
            this.NightlightIntensity = reader.GetInt64("NightlightIntensity");
            this.LedNumber = reader.GetInt64("LedNumber");
            this.LedNumberOnLink = reader.GetInt64("LedNumberOnLink");
            // The LED states and the LED type use 32-bit reads into nullable ints. The numbers and
            // intensities above use 64-bit reads into nullable longs.
            this.ActiveLedState = reader.GetInt32("ActiveLedState");
            this.InactiveLedState = reader.GetInt32("InactiveLedState");
            this.LedType = reader.GetInt32("LedType");
        }  
    }
    
}
