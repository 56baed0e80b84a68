/*
 * Loads outlet-filter records from the model database and keeps them in the shared model-info
 * object cache, keyed by the model info id, so repeated Fetch calls for one id return the same
 * instance. Fetch checks the cache first. On a miss, DBFetch runs a single-row query and fills the
 * properties through InitializeFromDatabase, and the object is cached only when HasValidId holds.
 * GetReceptacleFilterInfoListForFamilyGroup resolves the ids of related records through Fetch.
 * GetAllRecepticleFilterInfo builds its own static list without using the cache, keeps only models
 * allowed in the current product mode, and sorts that list by wire-type text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ReceptacleFilterInfo : ModelInfoObjectBase
    {
        #region Private Methods
        /// <summary>
        /// Private, so instances are only created inside this class, by Fetch or
        /// GetAllRecepticleFilterInfo.
        /// </summary>
        private ReceptacleFilterInfo(): base(ModelInfoObjectType.ReceptacleFilterInfo)
        {
        }
        #endregion
        #region Public Properties
        public ModelInfo ModelInfo { get; private set; }
        public FamilyType Family { get; private set; }
        public FamilyGroupType FamilyGroup
        {
            get;
            private set;
        }
        public ReceptacleType ReceptacleType { get; private set; }

        public int Current { get; private set; }

        public WallboxWireType WallboxSensorWireType { get; private set; }

        public WallboxCapacityType WallboxSensorCapacityType { get; private set; }

        public SensorTypes SensorTypes { get; private set; }

        #endregion
        #region Public Methods
        /// <summary>
        /// Each returned ModelInfoID goes through Fetch, so cached instances are reused. An id for
        /// which Fetch finds no valid record is added to the list as null.
        /// </summary>
        public static ReadOnlyCollection<ReceptacleFilterInfo> GetReceptacleFilterInfoListForFamilyGroup(uint modelInfoID)
        {
            List<ReceptacleFilterInfo> list = new List<ReceptacleFilterInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_RcptlFltrInfosInSameFamGrp"))
            {
                provider.Add("@ModelInfoID", modelInfoID);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                while (reader.Read())
                {
                    list.Add(ReceptacleFilterInfo.Fetch(reader.GetNotNullUInt32("ModelInfoID")));
                }
            }
            // The wrapper is over a list made for this call, so callers cannot add or remove
            // entries.
            return list.AsReadOnly();
        }

        /// <summary>
        /// Id is set first because the next line passes it to ModelInfo.Fetch: the filter record
        /// and its model share one key. The enum casts take the stored numbers as they are, with no
        /// range check.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ModelInfoID");
            ModelInfo = ModelInfo.Fetch(Id);
            Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
            FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
            ReceptacleType = (ReceptacleType)reader.GetNotNullUInt32("ReceptacleTypeID");
            Current = reader.GetNotNullInt32("Current");
            WallboxSensorWireType = (WallboxWireType)reader.GetNotNullInt32("WALLBOXWIRETYPEID");
            WallboxSensorCapacityType = (WallboxCapacityType)reader.GetNotNullInt32("WALLBOXCAPACITYID");
            SensorTypes = (SensorTypes)reader.GetNotNullUInt32("SensorTypes");
        }

        /// <summary>
        /// Only records with a valid id are cached. An id with no matching row is queried again on
        /// every call and yields null each time.
        /// </summary>
        public static ReceptacleFilterInfo Fetch(uint id)
        {
            ReceptacleFilterInfo receptacleFilterInfo = (ReceptacleFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ReceptacleFilterInfo, id);
            if (receptacleFilterInfo == null)
            {
                receptacleFilterInfo = new ReceptacleFilterInfo();
                receptacleFilterInfo.DBFetch(id);

                if (!receptacleFilterInfo.HasValidId)
                {
                    receptacleFilterInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(receptacleFilterInfo);
                }
            }
            return receptacleFilterInfo;
        }

        /// <summary>
        /// When the query returns no row, every property keeps its default and Fetch sees an
        /// invalid id.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ReceptacleFilterInfo"))
            {
                provider.Add("@ModelInfoID", id);
                IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion
        
        /// <summary>
        /// This one list is shared by every caller and filled at most once while it is non-empty.
        /// </summary>
        private static List<ReceptacleFilterInfo> allReceptacleFilterInfos;
        public static List<ReceptacleFilterInfo> GetAllRecepticleFilterInfo()
        {
            if (allReceptacleFilterInfos == null)
                allReceptacleFilterInfos = new List<ReceptacleFilterInfo>();
            // The list is reloaded only while it is empty. If no record passes the product-mode
            // filter, the query runs again on every call. A product-mode change after the list has
            // been filled does not reload it.
            if (allReceptacleFilterInfos.Count == 0)
            {
                using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_ALLRECEPTACLEFILTERINFO"))
                {
                    IBelridorDataReader reader = (IBelridorDataReader)provider.ExecuteReader();
                    // The allowed models are read once, before the loop, and every row is checked
                    // against that same list.
                    IList<ModelInfo> filteredModels = ProductInfo.Instance.GetFilteredModelsForCurrentProductMode();
                    while (reader.Read())
                    {
                        ReceptacleFilterInfo receptacleFilterInfo = new ReceptacleFilterInfo();
                        // These objects do not go through Fetch or the cache, so they are separate
                        // instances from the ones Fetch returns for the same id.
                        receptacleFilterInfo.InitializeFromDatabase((IBelridorDataReader)reader);
                        if (filteredModels.Contains(receptacleFilterInfo.ModelInfo))
                        {
                            allReceptacleFilterInfos.Add(receptacleFilterInfo);
                        }
                    }
                }
            }
            // The sort runs on every call, including calls that skip the load. The shared list
            // itself is returned, so a caller that changes it changes what later callers get.
            allReceptacleFilterInfos.Sort((x, y) => { return string.Compare(x.WallboxSensorWireType.GetValueString(), y.WallboxSensorWireType.GetValueString()); });
            return allReceptacleFilterInfos;
        }
    }
}
