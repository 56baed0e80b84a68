/*
 * Represents one integration port controller component of a model: its component number and the
 * integration port it belongs to. CreateNew (with a reader already on a row) and Fetch (which runs
 * sel_IntegrationPortCntlrInfo) both go through InitializeFromDatabase. That method stores the
 * port only as an id and attaches the owning model info by id. The IntegrationPortInfo property
 * later resolves that id against the model info's IntegrationPortInfoList, so the link resolves
 * only if that list contains the port.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class IntegrationPortControllerInfo : ModelInfoComponentObjectBase
    {
        private uint componentNumber;
        private IntegrationPortInfo integrationPortInfo;
        /// <summary>
        /// Raw port id from the row; the IntegrationPortInfo property turns it into an object on
        /// demand.
        /// </summary>
        private uint integrationPortInfoId;

        private IntegrationPortControllerInfo()
            : base( ModelInfoObjectType.IntegrationPortControllerInfo )
        {
        }

        public uint ComponentNumber
        {
            get
            {
                return this.componentNumber;
            }
        }

        /// <summary>
        /// Linear search over ModelInfo.IntegrationPortInfoList that keeps the first port whose Id
        /// matches. If none matches, null is returned and nothing is remembered, so the next access
        /// searches again.
        /// </summary>
        public IntegrationPortInfo IntegrationPortInfo
        {
            get
            {
                if ( this.integrationPortInfo == null )
                {
                    foreach ( IntegrationPortInfo integrationPortInfo in this.ModelInfo.IntegrationPortInfoList )
                    {
                        if ( integrationPortInfo.Id == this.integrationPortInfoId )
                        {
                            this.integrationPortInfo = integrationPortInfo;
                            break;
                        }
                    }
                }

                return this.integrationPortInfo;
            }
        }

        /// <summary>
        /// Always IntegrationPortController for this type, whatever the data row holds.
        /// </summary>
        public override Belridor.Gulliver.InfoObjects.ModelInfo.ComponentType ComponentType
        {
            get
            {
                return Belridor.Gulliver.InfoObjects.ModelInfo.ComponentType.IntegrationPortController;
            }
        }

	    /// <summary>
	    /// Expects the reader already on a row, because the cache key is read first. A cache hit
	    /// ignores the rest of the row.
	    /// </summary>
	    internal static IntegrationPortControllerInfo CreateNew( IBelridorDataReader reader )
        {
            IntegrationPortControllerInfo info = ( IntegrationPortControllerInfo )ModelInfoController.GetController().ModelInfoObjectCache.Get( ModelInfoObjectType.IntegrationPortControllerInfo, reader.GetNotNullUInt32( "IntegrationPortControllerInfoID" ) );

            if ( info == null )
            {
                info = new IntegrationPortControllerInfo();
                info.InitializeFromDatabase( reader );
                ModelInfoController.GetController().ModelInfoObjectCache.Add( info );
            }

            return info;
        }

        /// <summary>
        /// Returns null and caches nothing when HasValidId is false after the query.
        /// </summary>
        public static IntegrationPortControllerInfo Fetch( uint id )
        {
            IntegrationPortControllerInfo info = ( IntegrationPortControllerInfo )ModelInfoController.GetController().ModelInfoObjectCache.Get( ModelInfoObjectType.IntegrationPortControllerInfo, id );

            if ( info == null )
            {
                info = new IntegrationPortControllerInfo();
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
            using ( IDBProvider m_DBProvider = DataAccessManager.NewModelInfoProvider( "sel_IntegrationPortCntlrInfo", true ) )
            {
                m_DBProvider.Add( "@IntegrationPortControllerInfoID", id );
                IBelridorDataReader reader = m_DBProvider.ExecuteReader();

                if ( reader.Read() )
                {
                    this.InitializeFromDatabase( reader );
                }
            }
        }

        protected override void InitializeFromDatabase( IBelridorDataReader reader )
        {
            this.Id = reader.GetNotNullUInt32( "IntegrationPortControllerInfoID" );
            // SetModelInfo receives only the id. The ModelInfo it yields is the one the
            // IntegrationPortInfo property searches.
            this.SetModelInfo( reader.GetNotNullUInt32( "ModelInfoID" ) );
            this.componentNumber = reader.GetNotNullUInt32( "ComponentNumber" );
            this.integrationPortInfoId = reader.GetNotNullUInt32( "IntegrationPortInfoID" );
        }

    }
}
