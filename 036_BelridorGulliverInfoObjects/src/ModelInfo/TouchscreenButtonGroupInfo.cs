/*
 * Represents one touchscreen button group from the product catalogue. An instance is built either
 * from a row a caller already holds (CreateNew) or by id (Fetch). Both paths go through the shared
 * model-info object cache, so each id maps to one instance, and both fill fields in
 * InitializeFromDatabase. That method records the owning model, the parent kind and, when present,
 * the parent keypad id. Member buttons are queried once on first access and kept as lazy
 * references that TouchscreenButtonInfo.Fetch resolves. GetDeviceButtonGroupInfo finds the group
 * that belongs directly to a device model.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TouchscreenButtonGroupInfo : ModelInfoComponentObjectBase
    {
        #region Member Variables
        /// <summary>
        /// Null when the row had no parent keypad id; TouchscreenKeypadInfoParent then returns
        /// null.
        /// </summary>
        private uint? touchscreenKeypadInfoParentID;
        /// <summary>
        /// Stays null until TouchscreenButtonInfos is first read. After that it holds the button
        /// ids in the order the query returned them.
        /// </summary>
        private ReferenceLazyLoadList<uint, ModelInfoObjectType, TouchscreenButtonInfo> touchscreenButtonInfos;
        private TouchscreenButtonGroupInfoParentType touchscreenButtonGroupInfoParentType;
        #endregion
        #region Constructors        
        private TouchscreenButtonGroupInfo() : base(ModelInfoObjectType.TouchscreenButtonGroupInfo)
        {
        }
        #endregion
        #region Properties        
        /// <summary>
        /// The keypad object is not stored: each read calls TouchscreenKeypadInfo.Fetch with the
        /// saved id.
        /// </summary>
        public TouchscreenKeypadInfo TouchscreenKeypadInfoParent
        {
            get
            {
                if (touchscreenKeypadInfoParentID.HasValue == true)
                    return TouchscreenKeypadInfo.Fetch(touchscreenKeypadInfoParentID.Value);

                return null;
            }
        }
        public TouchscreenButtonGroupInfoParentType TouchscreenButtonGroupInfoParentType
        {
            get
            {
                return touchscreenButtonGroupInfoParentType;
            }
        }

        public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, TouchscreenButtonInfo> TouchscreenButtonInfos
        {
            get
            {
                // Loaded once per instance. The query is filtered by both the model id and this
                // group's id. Each button id is stored together with TouchscreenButtonInfo.Fetch,
                // so a button object is only built when it is touched.
                if (touchscreenButtonInfos == null)
                {
                    touchscreenButtonInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, TouchscreenButtonInfo>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TscrBtnInfoForTscrBtnGrp", true))
                    {
                        provider.Add("@ModelInfoID", this.ModelInfo.Id);
                        provider.Add("@TscrButtonGroupInfoAssignedToId", this.Id);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            touchscreenButtonInfos.Add(reader.GetNotNullUInt32("TouchscreenButtonInfoID"), TouchscreenButtonInfo.Fetch);
                        }
                    }
                }
                // Callers get a read-only view, so the list kept in the field cannot be changed
                // through this property.
                return touchscreenButtonInfos.AsReadOnly();
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Used when a query has already returned the row. The cache is checked first, so a later
        /// row with the same TouchscreenButtonGroupInfoID returns the existing instance and the
        /// row's values are ignored.
        /// </summary>
        internal static TouchscreenButtonGroupInfo CreateNew(IBelridorDataReader reader)
        {
            TouchscreenButtonGroupInfo touchscreenButtonGroupInfo = (TouchscreenButtonGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenButtonGroupInfo, reader.GetNotNullUInt32("TouchscreenButtonGroupInfoID"));
            if (touchscreenButtonGroupInfo == null)
            {
                touchscreenButtonGroupInfo = new TouchscreenButtonGroupInfo();
                touchscreenButtonGroupInfo.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenButtonGroupInfo);
            }
            return touchscreenButtonGroupInfo;
        }
        /// <summary>
        /// When no row matches, DBFetch assigns nothing and Fetch returns null through the
        /// HasValidId check. Misses are not cached, so each retry queries the database again.
        /// </summary>
        public static TouchscreenButtonGroupInfo Fetch(uint id)
        {
            TouchscreenButtonGroupInfo touchscreenButtonGroupInfo = (TouchscreenButtonGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenButtonGroupInfo, id);
            if (touchscreenButtonGroupInfo == null)
            {
                touchscreenButtonGroupInfo = new TouchscreenButtonGroupInfo();
                touchscreenButtonGroupInfo.DBFetch(id);
                if (touchscreenButtonGroupInfo.HasValidId == false)
                    touchscreenButtonGroupInfo = null;
                else
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenButtonGroupInfo);

            }
            return touchscreenButtonGroupInfo;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Reads at most one row; with no row the object keeps its constructed state.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenButtonGroupInfo", true))
            {

                provider.Add("@InpTouchscreenButtonGroupInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("TouchscreenButtonGroupInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            // The stored number is cast directly to the enum; GetDeviceButtonGroupInfo filters on
            // the Device member of the same enum.
            touchscreenButtonGroupInfoParentType = (TouchscreenButtonGroupInfoParentType)reader.GetNotNullUInt32("TscrButtonGroupInfoParentType");
            // Assigned only for a non-null column, which leaves the field null for groups that
            // have no parent keypad.
            if (reader.GetUInt32("TouchscreenKeypadInfoParentID").HasValue == true)
                touchscreenKeypadInfoParentID = reader.GetUInt32("TouchscreenKeypadInfoParentID");
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Queries the groups of the given model whose parent type is Device and returns the first
        /// id the query yields; any further device-level groups are skipped.
        /// </summary>
        public static TouchscreenButtonGroupInfo GetDeviceButtonGroupInfo(uint modelInfoId)
        {
            ReferenceLazyLoadList<uint, ModelInfoObjectType,
                    TouchscreenButtonGroupInfo> touchscreenButtonGroupInfolisting = null;
            touchscreenButtonGroupInfolisting =
                new ReferenceLazyLoadList<uint, ModelInfoObjectType, TouchscreenButtonGroupInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TBGInfosForDevice", true))
            {
                provider.Add("@InpModelInfoID", modelInfoId);
                provider.Add("@InpTscrBtnGroupInfoParentType", (byte)TouchscreenButtonGroupInfoParentType.Device);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    touchscreenButtonGroupInfolisting.Add(reader.GetNotNullUInt32("TouchscreenButtonGroupInfoID"),
                                                    TouchscreenButtonGroupInfo.Fetch);
                }
            }
            // Only the first listed entry is returned; the list exists just to hold the ids read
            // above.
            if (touchscreenButtonGroupInfolisting.Count == 0)
                return null;
            return touchscreenButtonGroupInfolisting[0];
        }

        #endregion
    }
}
