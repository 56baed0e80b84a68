/*
 * Reads one go-to-level parameter row into seven unsigned values after the base class has read its
 * own columns. Every column goes through GetNotNullUInt32, so none of the properties is nullable.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
    public class GoToLevelParameterDBData : ProcessorDBDataBase
    {
        public GoToLevelParameterDBData(IBelridorDataReader reader) : base(reader)
        {
        }

        public uint Level { get; private set; }

        public uint Fade { get; private set; }

        public uint Delay { get; private set; }

        /// <summary>
        /// The four state values stay the raw numbers stored in the row; nothing here maps them to
        /// named states.
        /// </summary>
        public uint EmergencyState { get; private set; }
        public uint RestoreState { get; private set; }
        public uint LockState { get; private set; }
        public uint PowerLossState { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // Column names come from GoToLevelParamTableColumns members' ToString(), so each enum
            // name has to match its column name exactly.
            Level = reader.GetNotNullUInt32(SQLiteDBInfo.GoToLevelParamTableColumns.Level.ToString());
            Fade = reader.GetNotNullUInt32(SQLiteDBInfo.GoToLevelParamTableColumns.Fade.ToString());
            Delay = reader.GetNotNullUInt32(SQLiteDBInfo.GoToLevelParamTableColumns.Delay.ToString());
            EmergencyState = reader.GetNotNullUInt32(SQLiteDBInfo.GoToLevelParamTableColumns.EmergencyState.ToString());
            RestoreState = reader.GetNotNullUInt32(SQLiteDBInfo.GoToLevelParamTableColumns.RestoreState.ToString());
            LockState = reader.GetNotNullUInt32(SQLiteDBInfo.GoToLevelParamTableColumns.LockState.ToString());
            PowerLossState = reader.GetNotNullUInt32(SQLiteDBInfo.GoToLevelParamTableColumns.PowerLossState.ToString());

        }
    }
}
