/*
 * Loads one supported UI culture from the database and caches it, keyed by culture id. Instances
 * are created only through FetchInternal. There are two ways in. Fetch(id) runs the
 * sel_SupportedCultureInfo query, while CreateNewIfNotInCacheElseReturnCachedVersion reuses a row
 * that a caller's reader already holds. Either way, the cache in ReferenceInfoObjectCache is
 * checked first, so each culture id is built once and shared. The localized display name is not
 * stored; it is looked up through the I18N reader from the description key.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// InfoObject to represent SupportedCultureInfo for the software
    /// </summary>
    [BelridorLogging]
    public class SupportedCultureInfo : ReferenceInfoObjectBase, ISupportedCultureInfo
    {
        #region Fields
        /// <summary>
        /// Assigned only in InitializeFromDatabase, so it stays null on an instance whose row was
        /// never read.
        /// </summary>
        private string cultureName;
        #endregion
        #region CTOR
        private SupportedCultureInfo() : base(ReferenceInfoObjectType.SupportedCultureInfo)
        {
        }
        #endregion

        /// <summary>
        /// The reader must already be positioned on a row that has a CultureID column. On a cache
        /// hit, the rest of that row is ignored and the cached object is returned.
        /// </summary>
        internal static SupportedCultureInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return SupportedCultureInfo.FetchInternal(reader.GetNotNullUInt32("CultureID"), reader);
        }
        /// <summary>
        /// The reader may be null. Null forces a database query for the id; non-null means the
        /// current reader row is used and no extra query runs.
        /// </summary>
        private static SupportedCultureInfo FetchInternal(uint id, IBelridorDataReader reader)
        {
            SupportedCultureInfo supportedCultureInfo = (SupportedCultureInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.SupportedCultureInfo, id);
            if (supportedCultureInfo is null)
            {
                supportedCultureInfo = new SupportedCultureInfo();
                // Reusing the caller's row avoids one query per culture when a list of cultures is
                // read in a single result set.
                if (reader is not null)
                {
                    supportedCultureInfo.InitializeFromDatabase(reader);
                }
                else
                {
                    supportedCultureInfo.DBFetch(id);
                }
                // If no row was read, nothing was assigned from the database. Any object that
                // fails HasValidId is discarded and never cached, so a later call with the same id
                // queries again.
                if (!supportedCultureInfo.HasValidId)
                {
                    supportedCultureInfo = null;
                    ILogger<SupportedCultureInfo> Log = BelridorLogging<SupportedCultureInfo>.Log;
                    Log.LogInformation("SupportedCultureInfo : newSupportedCultureInfo is null due to invalid id");
                }
                else
                {
                    // Only valid objects reach the shared cache, so every later lookup of this id
                    // returns this same instance.
                    ReferenceInfoObjectCache.GetCache().Cache.Add(supportedCultureInfo);
                }
            }

            return supportedCultureInfo;
        }
        /// <summary>
        /// Create a new instance of the Supported Culture Info object from the database
        /// </summary>
        /// <param name="id">id of the supported culture Info(CULTUREID) to fetch</param>
        public static SupportedCultureInfo Fetch(uint id) => FetchInternal(id, null);

        /// <summary>
        /// Populate the Supported culture details (items in the query come from the query sel_SupportedCultureInfo)
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataAccess = DataAccessManager.NewReferenceInfoProvider("sel_SupportedCultureInfo"))
            {
                dataAccess.Add("@INPCultureID", id);
                IBelridorDataReader belridorDataReader = dataAccess.ExecuteReader();
                // Only the first row is used. If there is no row, the object stays uninitialized
                // and FetchInternal turns it into null.
                if (belridorDataReader.Read())
                {
                    this.InitializeFromDatabase(belridorDataReader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("CultureID");
            cultureName = reader.GetNotNullString("CultureName");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
        }
        /// <summary>
        /// Get the culture Name for the eg:fr-CA
        /// </summary>
        public string CultureName
        {
            get { return cultureName; }
        }

        /// <summary>
        /// The Display Name (eg: French (Canada))
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The string is resolved on every read rather than stored, so it always comes from
                // whatever instance the I18N reader returns at the time of the call.
                return BelridorI18NReader.GetReader().GetInstance().GetString(DescriptionStringKey);
            }
        }

        #region Properties
        private static ILogger<SupportedCultureInfo> Log { get { return BelridorLogging<SupportedCultureInfo>.Log; } }
        #endregion
    }
}
