/*
 * Describes one schedule-event component info row: how many daily schedules a zone supports, the
 * component number of the first one, and which component number each hardware event of each daily
 * schedule uses. Both entry points end in InitializeFromDatabase. CreateNew takes a reader already
 * positioned on a row, while Fetch runs SEL_SCHEDULEEVENTCOMPINFO itself. InitializeFromDatabase
 * then issues a second query, sel_HvacScheduleEvtCompInfoMap, to fill the two-level map that
 * GetComponentNumber reads. Instances are shared through the model-info cache, keyed by
 * SCHEDULEEVENTCOMPINFOID.
 */
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class HvacScheduleEventComponentInfo : ModelInfoComponentObjectBase
    {
        public uint MaxNumberOfDailySchedules { get; private set; }
        public uint ComponentNumberOfFirstDailySchedule { get; private set; }
        public ObjectType ZoneObjectType { get; private set; } // viz Dim Heat or Cool

        private Dictionary<uint, Dictionary<uint, uint>> componentNumberMap = new Dictionary<uint, Dictionary<uint, uint>>(); // DailyScheduleNumber -> (HardwareEventIndex -> ComponentNumber)

        private HvacScheduleEventComponentInfo() : base( ModelInfoObjectType.HvacScheduleEventComponentInfo )
        {
        }

        /// <summary>
        /// The reader must already be on a row, because the cache key is read from it before
        /// anything else. On a cache hit the row's other columns are ignored and the cached
        /// instance is returned.
        /// </summary>
        public static HvacScheduleEventComponentInfo CreateNew( IBelridorDataReader reader )
        {
            HvacScheduleEventComponentInfo info = ( HvacScheduleEventComponentInfo )ModelInfoController.GetController().ModelInfoObjectCache
                                                                                                       .Get( ModelInfoObjectType.HvacScheduleEventComponentInfo,
                                                                                                             reader.GetNotNullUInt32( "SCHEDULEEVENTCOMPINFOID" ) );

            if ( info == null )
            {
                info = new HvacScheduleEventComponentInfo();
                info.InitializeFromDatabase( reader );
                ModelInfoController.GetController().ModelInfoObjectCache.Add( info );
            }

            return info;
        }

        /// <summary>
        /// Returns null when HasValidId is false after the query. Such results are not cached, so a
        /// repeated Fetch of the same id queries the database again.
        /// </summary>
        public static HvacScheduleEventComponentInfo Fetch( uint id )
        {
            HvacScheduleEventComponentInfo info = ( HvacScheduleEventComponentInfo )ModelInfoController.GetController().ModelInfoObjectCache
                                                                                                       .Get( ModelInfoObjectType.HvacScheduleEventComponentInfo,
                                                                                                             id );

            if ( info == null )
            {
                info = new HvacScheduleEventComponentInfo();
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
            using ( IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "SEL_SCHEDULEEVENTCOMPINFO", true ) )
            {
                m_DBProvider.Add( "@INPSCHEDULEEVENTCOMPINFOID", id );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                // Only the first row is used. With no row, InitializeFromDatabase never runs and
                // the object keeps its initial values.
                if ( reader.Read() )
                {
                    this.InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            this.Id = reader.GetNotNullUInt32( "SCHEDULEEVENTCOMPINFOID" );
            this.MaxNumberOfDailySchedules = reader.GetNotNullUInt32( "MaxNumberOfDailySchedules" );
            this.ComponentNumberOfFirstDailySchedule = reader.GetNotNullUInt32( "CompNumOfFirstDailySchdule" );
            this.ZoneObjectType = ( ObjectType )reader.GetNotNullUInt32( "ObjectType" );
            // Id must be assigned first because the map query is keyed by it. When called from
            // DBFetch, this opens a second provider while the outer reader is still open.
            InitializeComponentNumberMap( this.Id );
        }

        private void InitializeComponentNumberMap( uint hvacScheduleEventComponentInfoID )
        {
            using ( IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "sel_HvacScheduleEvtCompInfoMap", true ) )
            {
                m_DBProvider.Add( "@HvacScheduleEventCompInfoID", hvacScheduleEventComponentInfoID );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                while ( reader.Read() )
                {
                    uint dailyScheduleNumber = reader.GetNotNullUInt32( "DailyScheduleNumber" );
                    uint hardwareEventIndex = reader.GetNotNullUInt32( "HardwareEventIndex" );
                    uint componentNumber = reader.GetNotNullUInt32( "ComponentNumber" );

                    if ( !componentNumberMap.ContainsKey( dailyScheduleNumber ) )
                    {
                        componentNumberMap[dailyScheduleNumber] = new Dictionary<uint, uint>();
                    }

                    // Indexer assignment means a repeated (daily schedule, event index) pair keeps
                    // the last row's component number instead of throwing.
                    componentNumberMap[dailyScheduleNumber][hardwareEventIndex] = componentNumber;
                }
            }
        }

        /// <summary>
        /// Example: rows (1,0,57) and (1,1,58) give GetComponentNumber(1,1) = 58. Calls such as
        /// (2,0) or (1,5) give 0 because the schedule or the index is absent. A stored component
        /// number of 0 therefore cannot be told apart from a missing entry.
        /// </summary>
        public uint GetComponentNumber( uint dailyScheduleNumber, uint hardwareEventIndex )
        {
            if ( componentNumberMap.ContainsKey( dailyScheduleNumber ) && componentNumberMap[dailyScheduleNumber].ContainsKey( hardwareEventIndex ) )
            {
                return componentNumberMap[dailyScheduleNumber][hardwareEventIndex];
            }

            return 0;
        }
    }
}
