/*
 * Describes in-wall sensor models for filtering: sensor type, family category, tech type, pole
 * type and sort order, keyed by the id of the model info they belong to.
 * GetInWallSensorFilterInfosForFamilyGroup runs Sel_InWallSFIsOfSameType for one model and builds
 * the related filter infos through Fetch. Fetch either returns the cached object or runs
 * sel_InWallSensorFilterInfo and fills the object through InitializeFromDatabase. Each filled
 * instance also fetches its ModelInfo using the same id.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class InWallSensorFilterInfo : FilterInfoBase
    {
        private InWallSensorFilterInfo()
            : base( ModelInfoObjectType.InWallSensorFilterInfo )
        {
        }

        public SensorTypes SensorType { get; private set; }
        public FamilyCategoryType FamilyCategoryType { get; private set; }
        public TechType TechType { get; private set; }
        public PoleType PoleType { get; private set; }

        /// <summary>
        /// Each row's ModelInfoID goes through Fetch, which may open its own provider while this
        /// reader is still open. A row whose Fetch returns null adds a null entry. The result keeps
        /// the query's row order and is a read-only wrapper over the list.
        /// </summary>
        public static ReadOnlyCollection<InWallSensorFilterInfo> GetInWallSensorFilterInfosForFamilyGroup( uint modelInfoID )
        {
            List<InWallSensorFilterInfo> sensorFilterInfoCollection = new List<InWallSensorFilterInfo>();

            using ( IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "Sel_InWallSFIsOfSameType", true ) )
            {
                m_DBProvider.Add( "@ModelInfoID", modelInfoID );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();
                while ( reader.Read() )
                {
                    sensorFilterInfoCollection.Add( Fetch( reader.GetNotNullUInt32( "ModelInfoID" ) ) );
                }
            }

            return sensorFilterInfoCollection.AsReadOnly();
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            // The filter info's Id is the model info id itself, so this object and ModelInfo.Fetch
            // use the same key value.
            Id = reader.GetNotNullUInt32( "ModelInfoID" );
            ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch( Id );
            this.FamilyCategoryType = (Belridor.Gulliver.InfoObjects.ModelInfo.FamilyCategoryType)reader.GetNotNullUInt32( "FamilyCategoryTypeID" );
            // Each enum is cast from its stored number, and no check is made that the value is
            // defined.
            SensorType = ( Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes )reader.GetNotNullUInt32( "SensorTypeId" );
            this.TechType = (Belridor.Gulliver.InfoObjects.ModelInfo.TechType)reader.GetNotNullUInt32( "TechTypeId" );
            this.PoleType = (Belridor.Gulliver.InfoObjects.ModelInfo.PoleType)reader.GetNotNullUInt32( "PoleTypeId" );
            SortOrder = reader.GetNotNullUInt32( "SortOrder" );
        }

        /// <summary>
        /// Returns null and caches nothing when HasValidId is false after the query, so a missing
        /// id is queried again on each call.
        /// </summary>
        public static InWallSensorFilterInfo Fetch( uint id )
        {
            InWallSensorFilterInfo info = ( InWallSensorFilterInfo )ModelInfoController.GetController().ModelInfoObjectCache
                                                                                                .Get( ModelInfoObjectType.InWallSensorFilterInfo, id );

            if ( info == null )
            {
                info = new InWallSensorFilterInfo();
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

        protected override void DBFetch( uint id )
        {
            using ( IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "sel_InWallSensorFilterInfo", true ) )
            {
                m_DBProvider.Add( "@ModelInfoID", id );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                if ( reader.Read() )
                {
                    this.InitializeFromDatabase( reader );
                }
            }
        }
    }
}
