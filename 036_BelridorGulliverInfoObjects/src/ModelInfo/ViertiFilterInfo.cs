/*
 * Loads filter records keyed by model info id and returns cached instances, either singly through
 * Fetch or as the set that a query groups with a given model. Fetch checks the model info object
 * cache; otherwise DBFetch reads the row and InitializeFromDatabase sets the id, the model with
 * that same id, and the family and family group. Only objects with a valid id are cached.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ViertiFilterInfo : FilterInfoBase
    {
        #region Ctor
        private ViertiFilterInfo() : base(ModelInfoObjectType.ViertiFilterInfo)
        { }
        #endregion Ctor

        #region Helper Methods

        /// <summary>
        /// Reads the contents of a data reader in order to populate the ViertiFilterInfo.
        /// </summary>
        /// <param name="reader">The database reader from which the ViertiFilterInfo 
        /// will be initialized.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The filter's id is the model info id, so the ModelInfo fetched on the next line uses
            // the same number.
            Id = reader.GetNotNullUInt32("ModelInfoID");
            this.ModelInfo = InfoObjects.ModelInfo.ModelInfo.Fetch(Id);
            this.Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID"); 
            this.FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID"); 
        }

        public static ReadOnlyCollection<ViertiFilterInfo> GetViertiFilterInfosForFamilyGroup(uint modelInfoID)
        {
            List<ViertiFilterInfo> viertiFilterInfos ;
            viertiFilterInfos = new List<ViertiFilterInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ViertiFltrIdsInSameFamGrp"))
            {
                // Each returned row's ModelInfoID is passed to Fetch, so an entry comes from the
                // cache when it is already loaded.
                provider.Add("@ModelInfoID", modelInfoID);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    uint id = reader.GetNotNullUInt32("ModelInfoID");
                    // Fetch returns null for an id without a valid filter row, and that null is
                    // added to the list as it is.
                    viertiFilterInfos.Add(ViertiFilterInfo.Fetch(id));
                }
            }
            // An empty query result yields an empty read-only collection, never null.
            return viertiFilterInfos.AsReadOnly();

        }

        #endregion Helper Methods

        #region Interface Methods
        /// <summary>
        /// Gets an existing ViertiFilterInfo, or fetches a new one from the database given an id.
        /// </summary>
        /// <param name="id">The id of the ViertiFilterInfo to fetch.</param>
        /// <returns></returns>
        public static ViertiFilterInfo Fetch(uint id)
        {
            // A cached filter for this id is returned without touching the database.
            var viertiFilterInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ViertiFilterInfo, id) as ViertiFilterInfo;
            if (null == viertiFilterInfo)
            {
                viertiFilterInfo = new ViertiFilterInfo();
                viertiFilterInfo.DBFetch(id);
                // No matching row leaves Id unset, so null is returned and nothing is cached; a
                // later call queries again.
                if (!viertiFilterInfo.HasValidId)
                {
                    viertiFilterInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(viertiFilterInfo);
                }

            }
            return viertiFilterInfo;
        }
        /// <summary>
        /// Loads a ViertiFilterInfo from the database.
        /// </summary>
        /// <param name="id">The id of the ViertiFilterInfo to load from the database.</param>
        protected override void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ViertiFilterInfo"))
            {
                provider.Add("@ModelInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                // Only the first row initialises the object; extra rows are ignored.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion Interface Methods

        
    }
}
