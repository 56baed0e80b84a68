/*
 * Cached record giving the component number and total fan speed count of a fan configuration
 * linked to a model. It is loaded by id from the model database. Fetch checks
 * ModelInfoObjectCache, otherwise fills a new instance through DBFetch and InitializeFromDatabase,
 * and caches it only when a valid id was read. The constructor is private, so Fetch is the only
 * way to obtain an instance.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// This is data for the fan configuration.
    /// </summary>
    public class FanConfigurationInfo : ModelInfoComponentObjectBase
    {
        #region Variable

        /// <summary>
        /// Both numbers come only from the database row and stay 0 when no row was read.
        /// </summary>
        private UInt32 componentNumber;
        private UInt32 totalFanSpeeds;

        #endregion Variable

        #region Constructor

        /// <summary>
        /// Constructor 
        /// </summary>
        private FanConfigurationInfo()
            : base(ModelInfoObjectType.FanConfigurationInfo)
        {
           
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Component Number Property
        /// </summary>
        public UInt32 ComponentNumber
        {
            get
            {
                return this.componentNumber;
            }
        }

        /// <summary>
        /// Total Fan Speed Property
        /// </summary>
        public UInt32 TotalFanSpeeds
        {
            get
            {
                return this.totalFanSpeeds;
            }
        }

        #endregion Public Properties

        #region Public Static Methods

        /// <summary>
        /// Populates data into fan configuration UI class from database 
        /// </summary>
        /// <param name="id">Primary key</param>
        public static FanConfigurationInfo Fetch(UInt32 id)
        {
            // Lookup is keyed by the FanConfigurationInfo object type plus id, shared with the
            // other model-info records in the same cache.
            FanConfigurationInfo obj = (FanConfigurationInfo)(ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.FanConfigurationInfo, id));
            if (obj == null)
            {
                obj = new FanConfigurationInfo();
                obj.DBFetch(id);

                // Ids with no matching row yield null and are not cached, so each later call for
                // them hits the database again.
                if (!obj.HasValidId)
                {
                    obj = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
                }
            }
            return obj;
        }


        /// <summary>
        ///  Call the sproc to populate the data
        /// </summary>
        protected void DBFetch(UInt32 id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Sel_FanConfigurationInfo", true))
            {
                provider.Add("@fanConfigurationinfoId", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                // Reads at most the first returned row; any extra rows are ignored.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        ///  populate data into class variables.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The id is assigned from the row before anything else, which is what HasValidId later
            // checks in Fetch.
            Id = reader.GetNotNullUInt32("FanConfigurationInfoId");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            // Values are copied as stored; no range check is made on the fan speed count or the
            // component number.
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
            totalFanSpeeds = reader.GetNotNullUInt32("TotalFanSpeeds");
        }
        #endregion Public Static Methods
    }
}
