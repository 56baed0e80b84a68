/*
 * Reads an LED controller row. After the base class fills its columns, the extended object ID,
 * sort order, default intensities, feedback and flash timings and the model info reference are
 * read. All of them use not-null accessors.
 */
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DBDataProviders
{
    public class LedControllerDBData : ProcessorDBDataBase
    {
        public LedControllerDBData(IBelridorDataReader reader) : base(reader)
        { }

        public string ExtendedObjectID { get; private set; }
        public long SortOrder { get; private set; }
        public long DefaultNightlightIntensity { get; private set; }
        public long DefaultStatusOnIntensity { get; private set; }
        public long FakeFeedbackTime { get; private set; }
        /// <summary>
        /// There are two flash patterns, each with its own off time and on time.
        /// </summary>
        public long FlashOneOffTime { get; private set; }
        public long FlashOneOnTime { get; private set; }
        public long FlashTwoOffTime { get; private set; }
        public long FlashTwoOnTime { get; private set; }
        public long ModelInfoID { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // Column names here are plain string literals with no enum behind them, so each must
            // match the table's column name exactly.
            this.ExtendedObjectID = reader.GetNotNullString("ExtendedObjectID");
            this.SortOrder = reader.GetNotNullInt64("SortOrder");
            this.DefaultNightlightIntensity = reader.GetNotNullInt64("DefaultNightlightIntensity");
            this.DefaultStatusOnIntensity = reader.GetNotNullInt64("DefaultStatusOnIntensity");
            this.FakeFeedbackTime = reader.GetNotNullInt64("FakeFeedbackTime");
            this.FlashOneOffTime = reader.GetNotNullInt64("FlashOneOffTime");
            this.FlashOneOnTime = reader.GetNotNullInt64("FlashOneOnTime");
            this.FlashTwoOffTime = reader.GetNotNullInt64("FlashTwoOffTime");
            this.FlashTwoOnTime = reader.GetNotNullInt64("FlashTwoOnTime");
            this.ModelInfoID = reader.GetNotNullInt64("ModelInfoID");
        }  
    }
    
}
