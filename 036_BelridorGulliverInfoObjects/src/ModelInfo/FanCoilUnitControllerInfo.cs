/*
 * Read-only record tying a fan-coil unit controller id to a model and a controller type. It is
 * loaded from the model database and then served from the shared ModelInfoObjectCache. Fetch
 * checks the cache first; on a miss it builds a fresh object, DBFetch runs the selection procedure
 * for that id, and InitializeFromDatabase copies the first row into it. Only objects that end with
 * a valid id are cached and returned.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// This is the data for FanCoilUnitController.
    /// </summary>
    public class FanCoilUnitControllerInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Set only by InitializeFromDatabase. With no setter, it keeps the enum's default value
        /// until a row has been read.
        /// </summary>
        private FanCoilUnitControllerType fanCoilUnitControllerType;

        /// <summary>
        /// To obtain FanCoilUnitController type
        /// </summary>
        public FanCoilUnitControllerType FanCoilUnitControllerType
        {
            get { return fanCoilUnitControllerType; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FanCoilUnitControllerInfo()
            : base(ModelInfoObjectType.FanCoilUnitController)
        {
        }

        /// <summary>
        /// Populates data into FanCoilUnitController UI class from database 
        /// </summary>
        /// <param name="id">Primary key</param>
        public static FanCoilUnitControllerInfo Fetch(UInt32 id)
        {
            // The cache is keyed by object type and id, so ids belonging to other model-info types
            // do not collide with this one.
            FanCoilUnitControllerInfo obj = (FanCoilUnitControllerInfo)(ModelInfoController.GetController().ModelInfoObjectCache
                                                                                            .Get(ModelInfoObjectType.FanCoilUnitController, id));

            if (obj == null)
            {
                obj = new FanCoilUnitControllerInfo();
                obj.DBFetch(id);

                // A miss is not cached: when HasValidId is false the caller gets null, and a later
                // Fetch for the same id queries the database again.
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
        /// Populates data into FanCoilUnitController UI class from database 
        /// </summary>
        /// <param name="id">Primary key</param>
        protected void DBFetch(UInt32 id)
        {
            // The provider is disposed when the block ends, so the reader is only used inside it.
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FanCoilUnitControllerInfo", true))
            {
                provider.Add("@FanCoilUnitControllerId", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                // Only the first row is read; any further rows are ignored. If there is no row,
                // the object keeps its default values.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Database Initialize 
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("FanCoilUnitControllerId");
            // Links this record to its model by the ModelInfoId column.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoId"));
            // Casts the stored number straight to the enum without checking that it names a
            // defined member.
            this.fanCoilUnitControllerType = (FanCoilUnitControllerType)reader.GetNotNullUInt32("FanCoilUnitControllerType");
        }
    }
}
