/*
 * Loads a certification record, made of an agency name and a certificate type, by id and shares it
 * through the model-info object cache. Fetch checks the cache first and otherwise runs DBFetch.
 * When no row comes back, the Id stays unset, so Fetch returns null without caching anything and a
 * later call queries again.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CertificateInfo : ModelInfoObjectBase
    {
        private string agencyName;
        private CertificateType certificateType;

        #region Constructors

        /// <summary>
        /// Private so that instances come only from Fetch, which routes them through the cache.
        /// </summary>
        private CertificateInfo()
            : base(ModelInfoObjectType.CertificateInfo)
        {
        }

        #endregion Constructors

        #region Public Properties

        public string AgencyName
        {
            get { return agencyName; }
        }

        public CertificateType CertificateType
        {
            get { return certificateType; }
        }

        #endregion Public Properties
        #region Public Statics

        public static CertificateInfo Fetch(uint id)
        {
            CertificateInfo retCertificateInfo = (CertificateInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CertificateInfo, id);
            if (retCertificateInfo == null)
            {
                retCertificateInfo = new CertificateInfo();
                retCertificateInfo.DBFetch(id);
                // A valid id is set only by InitializeFromDatabase, so this check separates a
                // found row from a missing one.
                if (!retCertificateInfo.HasValidId)
                {
                    retCertificateInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(retCertificateInfo);
                }
            }
            return retCertificateInfo;
        }
        #endregion Public Statics

        #region Private/Internal Methods

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_Certificate", true))
            {
                dbProvider.Add("@InpCertificateInfoId", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used, even if the procedure returns more.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("CertificateInfoId");
            agencyName = reader.GetString("AgencyName");
            // The type comes from a single byte and is cast without a range check, so unknown
            // values pass through as unnamed enum values.
            certificateType = (CertificateType)reader.GetByte("CertificateType");
        }

        #endregion Private/Internal Methods
    }
}
