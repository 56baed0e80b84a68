/*
 * Represents a touchscreen function group from the catalogue: whether it is global, its type, and
 * the keypad it uses by default. Like the other model-info objects, it is created from a row
 * (CreateNew) or by id (Fetch), kept in the shared object cache, and filled in
 * InitializeFromDatabase. Unlike its siblings, DBFetch reports whether a row was found, and Fetch
 * decides on that result instead of an Id check.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TouchscreenFunctionGroupInfo : ModelInfoComponentObjectBase
    {
        #region Member Variables
        /// <summary>
        /// Always created, even when the default keypad column is null; the nullable id is passed
        /// to the lazy reference as it is.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenKeypadInfo> defaultTouchscreenKeypadInfo;
        private bool isGlobal;
        private TouchscreenFunctionGroupType touchscreenFunctionGroupType;
        #endregion
        #region Constructors
        private TouchscreenFunctionGroupInfo()
            : base(ModelInfoObjectType.TouchscreenFunctionGroupInfo)
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Resolves the keypad through TouchscreenKeypadInfo.Fetch when read rather than at load
        /// time.
        /// </summary>
        public TouchscreenKeypadInfo DefaultTouchscreenKeypadInfo
        {
            get
            {
                return defaultTouchscreenKeypadInfo.Value;
            }
        }
        public bool IsGlobal
        {
            get
            {
                return isGlobal;
            }
        }
        public TouchscreenFunctionGroupType TouchscreenFunctionGroupType
        {
            get
            {
                return touchscreenFunctionGroupType;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Cache-first: a cached group with the row's id is returned, and the reader's values are
        /// not applied to it.
        /// </summary>
        internal static TouchscreenFunctionGroupInfo CreateNew(IBelridorDataReader reader)
        {
            TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo = (TouchscreenFunctionGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenFunctionGroupInfo, reader.GetNotNullUInt32("TouchscreenFunctionGroupInfoID"));
            if (touchscreenFunctionGroupInfo == null)
            {
                touchscreenFunctionGroupInfo = new TouchscreenFunctionGroupInfo();
                touchscreenFunctionGroupInfo.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenFunctionGroupInfo);
            }
            return touchscreenFunctionGroupInfo;
        }
        public static TouchscreenFunctionGroupInfo Fetch(uint id)
        {
            TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo = (TouchscreenFunctionGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenFunctionGroupInfo, id);
            if (touchscreenFunctionGroupInfo == null)
            {
                touchscreenFunctionGroupInfo = new TouchscreenFunctionGroupInfo();
                // False means no row matched. The unfilled object is dropped and nothing is
                // cached, so a later call queries again.
                if (touchscreenFunctionGroupInfo.DBFetch(id) == false)
                    touchscreenFunctionGroupInfo = null;
                else
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenFunctionGroupInfo);

            }
            return touchscreenFunctionGroupInfo;
        }
        #endregion


        #region Protected Methods
        /// <summary>
        /// True only when a row was read and applied through InitializeFromDatabase.
        /// </summary>
        protected bool DBFetch(uint id)
        {
            bool status = false;
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscrenFunctionGrpInfo", true))
            {

                provider.Add("@TouchscreenFunctionGroupInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read() == true)
                {
                    InitializeFromDatabase(reader);
                    status = true;
                }
            }
            return status;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("TouchscreenFunctionGroupInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            isGlobal = reader.GetBool("IsGlobal");
            defaultTouchscreenKeypadInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenKeypadInfo>(reader.GetUInt32("DefaultTouchscreenKeypadInfoID"), TouchscreenKeypadInfo.Fetch);
            // The raw number is cast to TouchscreenFunctionGroupType without checking that it
            // names a defined member.
            touchscreenFunctionGroupType = (TouchscreenFunctionGroupType)(int)reader.GetNotNullUInt32("TouchscreenFunctionGroupType");
        }
        #endregion
    }
}
