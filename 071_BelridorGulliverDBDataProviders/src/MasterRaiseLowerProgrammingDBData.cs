/*
 * Reads master raise/lower programming. After the base columns, the extended object ID,
 * raise/lower direction, LED logic and lighting control type are read with nullable accessors.
 * Only UseReverseLedLogic goes through the not-null accessor.
 */
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DBDataProviders
{
    public class MasterRaiseLowerProgrammingDBData : ProcessorDBDataBase
    {
        public MasterRaiseLowerProgrammingDBData(IBelridorDataReader reader) : base(reader)
        { }

        public string ExtendedObjectID { get; private set; }
        public long? RaiseLowerDirection { get; private set; }
        public int? LedLogic { get; private set; }
        /// <summary>
        /// This is a non-nullable int because GetNotNullInt32 fills it, while LedLogic beside it is
        /// nullable.
        /// </summary>
        public int UseReverseLedLogic { get; private set; }
        public int? LightingControlType { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // The extended object ID uses GetString here, whereas several other records read it
            // with GetNotNullString.
            this.ExtendedObjectID = reader.GetString("ExtendedObjectID");
            this.RaiseLowerDirection = reader.GetInt64("RaiseLowerDirection");
            this.LedLogic = reader.GetInt32("LedLogic");
            this.UseReverseLedLogic = reader.GetNotNullInt32("UseReverseLedLogic");
            this.LightingControlType = reader.GetInt32("LightingControlType");
        }  
    }
    
}
