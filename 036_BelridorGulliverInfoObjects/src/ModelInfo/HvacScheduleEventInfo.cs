/*
 * Holds one predefined climate schedule event read from the model-info database: its number and
 * name, the hour and minute it occurs, the heat and cool set points, and the zone object type it
 * applies to. CreateNew builds it from a reader already on a row, and Fetch runs
 * SEL_SCHEDULEEVENTINFO by id. Both fill the object through InitializeFromDatabase and share it
 * through the model-info cache under SCHEDULEEVENTINFOID.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class HvacScheduleEventInfo : ModelInfoComponentObjectBase
    {
        public int EventNumber { get; private set; }
        public string EventName { get; private set; }
        public byte EventTimeHours { get; private set; }
        public byte EventTimeMinutes { get; private set; }
        public byte HeatSetPoint { get; private set; }
        public byte CoolSetPoint { get; private set; }
        public ObjectType ZoneObjectType { get; private set; } // viz Dim Heat or Cool

        private HvacScheduleEventInfo() : base( ModelInfoObjectType.HvacScheduleEventInfo )
        {
        }

        /// <summary>
        /// Only the id is read before the cache lookup. On a hit, the cached values are returned
        /// even if the current row holds different ones.
        /// </summary>
        public static HvacScheduleEventInfo CreateNew( IBelridorDataReader reader )
        {
            HvacScheduleEventInfo info = ( HvacScheduleEventInfo )ModelInfoController.GetController().ModelInfoObjectCache
                                                                                     .Get( ModelInfoObjectType.HvacScheduleEventInfo,
                                                                                           reader.GetNotNullUInt32( "SCHEDULEEVENTINFOID" ) );

            if ( info == null )
            {
                info = new HvacScheduleEventInfo();
                info.InitializeFromDatabase( reader );
                ModelInfoController.GetController().ModelInfoObjectCache.Add( info );
            }

            return info;
        }

        /// <summary>
        /// A miss that leaves HasValidId false returns null without caching, so every later Fetch
        /// of that id repeats the query.
        /// </summary>
        public static HvacScheduleEventInfo Fetch( uint id )
        {
            HvacScheduleEventInfo info = ( HvacScheduleEventInfo )ModelInfoController.GetController().ModelInfoObjectCache
                                                                                     .Get( ModelInfoObjectType.HvacScheduleEventInfo,
                                                                                           id );

            if ( info == null )
            {
                info = new HvacScheduleEventInfo();
                info.DBFetch( id );

                if ( !info.HasValidId )
                {
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add( info );
                }
            }

            return info;
        }

        protected void DBFetch( uint id )
        {
            using ( IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "SEL_SCHEDULEEVENTINFO", true ) )
            {
                m_DBProvider.Add( "@SCHEDULEEVENTINFOID", id );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                // Only the first row is read; any further rows are ignored.
                if ( reader.Read() )
                {
                    this.InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            this.Id = reader.GetNotNullUInt32( "SCHEDULEEVENTINFOID" );
            this.EventNumber = reader.GetNotNullInt32( "EventNumber" );
            this.EventName = reader.GetString( "EventName" );
            // Hours and minutes are kept as separate bytes, for example 6 and 30 for an event at
            // 06:30. No range check is made here.
            this.EventTimeHours = reader.GetByte( "EventTimeHours" );
            this.EventTimeMinutes = reader.GetByte( "EventTimeMinutes" );
            this.HeatSetPoint = reader.GetByte( "HeatSetPoint" );
            this.CoolSetPoint = reader.GetByte( "CoolSetPoint" );
            // ObjectType is read as a signed integer here and cast to the enum, and no check is
            // made that the value is defined.
            this.ZoneObjectType = ( ObjectType )reader.GetNotNullInt32( "ObjectType" );
        }
    }
}
