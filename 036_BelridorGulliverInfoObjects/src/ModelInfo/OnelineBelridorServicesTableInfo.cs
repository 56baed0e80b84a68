/*
 * Holds one service table entry per model info id, with localized name and description string
 * keys. The static GetAllOnelineBelridorServicesTableInfos runs one query for all model ids, then
 * calls Fetch for each id, which runs a second query per row. The resulting read-only list is kept
 * for the life of the process. These objects are not placed in the shared model info cache.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Passes ModelInfoObjectType.Unknown to the base rather than a type of its own.
    /// </summary>
    public class OnelineBelridorServicesTableInfo: ModelInfoComponentObjectBase
    {
        #region Private Members

        /// <summary>
        /// Keys into localized text; the public methods below resolve them for a culture.
        /// </summary>
        I18NStringKey serviceNameStringKey;
        I18NStringKey serviceDescriptionStringKey;
        /// <summary>
        /// Static, so it is shared by every caller and filled only once. Nothing here clears it.
        /// </summary>
        private static ReadOnlyCollection<OnelineBelridorServicesTableInfo> allOnelineBelridorServicesTableInfos;

        #endregion  // Private Members

        #region Properties

        public I18NStringKey ServiceNameStringKey { get { return this.serviceNameStringKey; } }
        public I18NStringKey ServiceDescriptionStringKey { get { return this.serviceDescriptionStringKey; } }

        /// <summary>
        /// With N rows in the list query, the first read runs N + 1 queries. Later reads return the
        /// stored collection.
        /// </summary>
        public static ReadOnlyCollection<OnelineBelridorServicesTableInfo> GetAllOnelineBelridorServicesTableInfos
        {
            get
            {
                if (allOnelineBelridorServicesTableInfos == null)
                {
                    List<OnelineBelridorServicesTableInfo> OnelineBelridorServicesTableInfos = new List<OnelineBelridorServicesTableInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_ONELINELUTRONSERVICESTABLEINFOS", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each entry comes from Fetch, so a model id whose detail query
                            // returns no row still adds an object whose fields were never set.
                            OnelineBelridorServicesTableInfos.Add(OnelineBelridorServicesTableInfo.Fetch(reader.GetNotNullUInt32("MODELINFOID")));
                        }
                    }
                    allOnelineBelridorServicesTableInfos = OnelineBelridorServicesTableInfos.AsReadOnly();
                }
                    
                return allOnelineBelridorServicesTableInfos;
            }
        }
        #endregion  // Properties

        #region Constructors
        /// <summary>
        /// Private, so instances come only from Fetch.
        /// </summary>
        private OnelineBelridorServicesTableInfo()
            : base(ModelInfoObjectType.Unknown)
        {
        }
        #endregion  // Constructors

        #region Factory Methods
        /// <summary>
        /// Always builds a new object and never checks a cache. It returns the object even when no
        /// row was found, never null.
        /// </summary>
        public static OnelineBelridorServicesTableInfo Fetch(uint modelInfoId)
        {
            OnelineBelridorServicesTableInfo onelineBelridorServicesTableInfo = new OnelineBelridorServicesTableInfo();
            onelineBelridorServicesTableInfo.DBFetch(modelInfoId);
            return onelineBelridorServicesTableInfo;
        }


        /// <summary>
        /// Fetch object data from the database.
        /// </summary>
        protected void DBFetch(uint modelInfoId)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_ONELINELUTRONSERVICESTABLEINFO", true))
            {
                // The parameter named as the table info id receives the model info id.
                provider.Add("@INPONELINELUTRONSERVICESTABLEINFOID", modelInfoId);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }


        /// <summary>
        /// Initializes the object from a reader.
        /// </summary>
        /// <param name="reader">A reader with data.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {

            // Id and the model info id are the same value here.
            this.Id = reader.GetNotNullUInt32("MODELINFOID");
            SetModelInfo(Id);
            // Each key is built from a pair of columns, a string key column and a string id
            // column.
            this.serviceNameStringKey = reader.GetNotNullI18NStringKey("SERVICENAMESTRINGKEY", "SERVICENAMESTRINGID");
            this.serviceDescriptionStringKey = reader.GetNotNullI18NStringKey("SERVICEDESCRIPTIONSTRINGKEY", "SERVICEDESCRIPTIONSTRINGID");
        }
        #endregion  // Factory Methods

        #region Public Methods
        /// <summary>
        /// Looks the key up through VisualIdManager for the given culture on each call. Nothing is
        /// cached here.
        /// </summary>
        public string GetServiceName(System.Globalization.CultureInfo cultureInfo)
        {
            return VisualIdManager.GetManager().GetString(ServiceNameStringKey, cultureInfo);
        }

        public string GetServiceDescription(System.Globalization.CultureInfo cultureInfo)
        {
            return VisualIdManager.GetManager().GetString(ServiceDescriptionStringKey, cultureInfo);
        }



        #endregion  // Public Methods
    }
}
