/*
 * Represents one integration port of a model and carries only its id and the owning model info.
 * Controllers find their port by matching this id in the model info's port list. Instances come
 * from CreateNew with a reader on a row, or from Fetch through sel_IntegrationPortInfo. They are
 * shared through the model-info cache, keyed by IntegrationPortInfoID.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class IntegrationPortInfo : ModelInfoComponentObjectBase
    {

        private IntegrationPortInfo()
            : base( ModelInfoObjectType.IntegrationPortInfo )
        {
        }

        /// <summary>
        /// The cache key is read from the current row first, so the caller must have advanced the
        /// reader. On a hit the cached instance is returned unchanged.
        /// </summary>
        internal static IntegrationPortInfo CreateNew( IBelridorDataReader reader )
        {
            IntegrationPortInfo info = ( IntegrationPortInfo )ModelInfoController.GetController().ModelInfoObjectCache.Get( ModelInfoObjectType.IntegrationPortInfo, reader.GetNotNullUInt32( "IntegrationPortInfoID" ) );

            if ( info == null )
            {
                info = new IntegrationPortInfo();
                info.InitializeFromDatabase( reader );
                ModelInfoController.GetController().ModelInfoObjectCache.Add( info );
            }

            return info;
        }

        /// <summary>
        /// When HasValidId is false after the query, null is returned and nothing is cached, so a
        /// missing id is queried again on every call.
        /// </summary>
        public static IntegrationPortInfo Fetch( uint id )
        {
            IntegrationPortInfo info = ( IntegrationPortInfo )ModelInfoController.GetController().ModelInfoObjectCache.Get( ModelInfoObjectType.IntegrationPortInfo, id );

            if ( info == null )
            {
                info = new IntegrationPortInfo();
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

        protected void DBFetch( uint id)
        {
            using ( IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "sel_IntegrationPortInfo", true ) )
            {
                m_DBProvider.Add( "@IntegrationPortInfoID", id );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                // Only the first matching row is used.
                if ( reader.Read() )
                {
                    this.InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            this.Id = reader.GetNotNullUInt32( "IntegrationPortInfoID" );
            this.SetModelInfo( reader.GetNotNullUInt32( "ModelInfoID" ) );            
        }

    }
}
