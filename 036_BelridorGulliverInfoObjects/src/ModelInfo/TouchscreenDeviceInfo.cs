/*
 * Holds the per-model limits of a touchscreen device. These are its own component number and, for
 * each kind of touchscreen element, a maximum count and a first component number. Objects come
 * only from Fetch, which checks the shared model-info cache first. Otherwise it runs a single-row
 * query and caches the result only when a row existed. All values are read once in
 * InitializeFromDatabase and exposed through getter-only properties, so they do not change after
 * loading.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TouchscreenDeviceInfo : ModelInfoComponentObjectBase
    {
        #region Member Variables
        private uint componentNumber;
        /// <summary>
        /// Each First field holds a starting component number read from an abbreviated column in
        /// InitializeFromDatabase. All of them except the dynamic button one have a MaxNumberOf
        /// partner for the same element kind.
        /// </summary>
        private uint firstTouchscreenAreaUserInterfaceComponentNumber;
        private uint firstTouchscreenButtonGroupComponentNumber;
        private uint firstTouchscreenButtonUserInterfaceComponentNumber;
        /// <summary>
        /// Unlike the other First fields, this one has no matching maximum count.
        /// </summary>
        private uint firstDynamicButtonComponentNumber;
        private uint firstTouchscreenFunctionGroupComponentNumber;
        private uint firstTouchscreenKeypadUserInterfaceComponentNumber;
        private uint firstTouchscreenLedComponentNumber;
        private uint firstTouchscreenZoneUserInterfaceComponentNumber;
        /// <summary>
        /// Maximum counts, each read next to the First number of the same element kind.
        /// </summary>
        private uint maxNumberOfTouchscreenAreaUserInterfaces;
        private uint maxNumberOfTouchscreenButtonGroups;
        private uint maxNumberOfTouchscreenButtonUserInterfaces;
        private uint maxNumberOfTouchscreenFunctionGroups;
        private uint maxNumberOfTouchscreenKeypadUserInterfaces;
        private uint maxNumberOfTouchscreenLeds;
        private uint maxNumberOfTouchscreenZoneUserInterfaces;
        #endregion
        #region Constructors
        private TouchscreenDeviceInfo() : base(ModelInfoObjectType.TouchscreenDeviceInfo) 
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// The device's own component number, read from the ComponentNumber column.
        /// </summary>
        public uint ComponentNumber
        {
            get
            {
                return componentNumber;
            }
        }

        /// <summary>
        /// Comes from the FirstTscrAreaUiComponentNumber column.
        /// </summary>
        public uint FirstTouchscreenAreaUserInterfaceComponentNumber
        {
            get
            {
                return firstTouchscreenAreaUserInterfaceComponentNumber;
            }
        }

        public uint FirstTouchscreenButtonGroupComponentNumber
        {
            get
            {
                return firstTouchscreenButtonGroupComponentNumber;
            }
        }
        public uint FirstTouchscreenButtonUserInterfaceComponentNumber
        {
            get
            {
                return firstTouchscreenButtonUserInterfaceComponentNumber;
            }
        }
        /// <summary>
        /// Comes from FirstDynamicButtonCompNumber; no dynamic button maximum is loaded with it.
        /// </summary>
        public uint FirstDynamicButtonComponentNumber
        {
            get
            {
                return firstDynamicButtonComponentNumber;
            }
        }
        public uint FirstTouchscreenFunctionGroupComponentNumber
        {
            get
            {
                return firstTouchscreenFunctionGroupComponentNumber;
            }
        }
        public uint FirstTouchscreenKeypadUserInterfaceComponentNumber
        {
            get
            {
                return firstTouchscreenKeypadUserInterfaceComponentNumber;
            }
        }
        /// <summary>
        /// Comes from FirstTscrLedComponentNumber, paired with MaxNumberOfTouchscreenLeds.
        /// </summary>
        public uint FirstTouchscreenLedComponentNumber
        {
            get
            {
                return firstTouchscreenLedComponentNumber;
            }
        }
        public uint FirstTouchscreenZoneUserInterfaceComponentNumber
        {
            get
            {
                return firstTouchscreenZoneUserInterfaceComponentNumber;
            }
        }
        public uint MaxNumberOfTouchscreenAreaUserInterfaces
        {
            get
            {
                return maxNumberOfTouchscreenAreaUserInterfaces;
            }
        }
        public uint MaxNumberOfTouchscreenButtonGroups
        {
            get
            {
                return maxNumberOfTouchscreenButtonGroups;
            }
        }
        /// <summary>
        /// Comes from MaxNumOfTscrBtnUserInterfaces.
        /// </summary>
        public uint MaxNumberOfTouchscreenButtonUserInterfaces
        {
            get
            {
                return maxNumberOfTouchscreenButtonUserInterfaces;
            }
        }
        public uint MaxNumberOfTouchscreenFunctionGroups
        {
            get
            {
                return maxNumberOfTouchscreenFunctionGroups;
            }
        }
        public uint MaxNumberOfTouchscreenKeypadUserInterfaces
        {
            get
            {
                return maxNumberOfTouchscreenKeypadUserInterfaces;
            }
        }
        public uint MaxNumberOfTouchscreenLeds
        {
            get
            {
                return maxNumberOfTouchscreenLeds;
            }
        }
        public uint MaxNumberOfTouchscreenZoneUserInterfaces
        {
            get
            {
                return maxNumberOfTouchscreenZoneUserInterfaces;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// This class has no CreateNew, so every load goes through this id lookup. A missing row
        /// yields null and is not cached.
        /// </summary>
        public static TouchscreenDeviceInfo Fetch(uint id)
        {
            TouchscreenDeviceInfo touchscreenDeviceInfo = (TouchscreenDeviceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenDeviceInfo, id);
            if (touchscreenDeviceInfo == null)
            {
                touchscreenDeviceInfo = new TouchscreenDeviceInfo();
                touchscreenDeviceInfo.DBFetch(id);
                if (touchscreenDeviceInfo.HasValidId == false)
                    touchscreenDeviceInfo = null;
                else
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenDeviceInfo);

            }
            return touchscreenDeviceInfo;
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Reads at most one row. With no row InitializeFromDatabase is skipped, which Fetch then
        /// detects through HasValidId.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchsceenDeviceInfo", true))
            {

                provider.Add("@TouchscreenDeviceInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Column names are abbreviated and differ from the property names; for example,
        /// MaxNumberOfTouchscreenButtonGroups comes from MaxNumOfTscrButtonGroups. Renaming a
        /// column in the query needs the matching string changed here.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("TouchscreenDeviceInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            componentNumber = reader.GetNotNullUInt32("ComponentNumber");
            maxNumberOfTouchscreenAreaUserInterfaces = reader.GetNotNullUInt32("MaxNumOfTscrAreaUserInterfaces");
            firstTouchscreenAreaUserInterfaceComponentNumber = reader.GetNotNullUInt32("FirstTscrAreaUiComponentNumber");
            maxNumberOfTouchscreenFunctionGroups = reader.GetNotNullUInt32("MaxNumOfTscrFunctionGroups");
            firstTouchscreenFunctionGroupComponentNumber = reader.GetNotNullUInt32("FirstTscrFuncGroupCompNumber");
            maxNumberOfTouchscreenKeypadUserInterfaces = reader.GetNotNullUInt32("MaxNumOfTscrKpUserInterfaces");
            firstTouchscreenKeypadUserInterfaceComponentNumber = reader.GetNotNullUInt32("FirstTscrKpUiComponentNumber");
            maxNumberOfTouchscreenZoneUserInterfaces = reader.GetNotNullUInt32("MaxNumOfTscrZoneUserInterfaces");
            firstTouchscreenZoneUserInterfaceComponentNumber = reader.GetNotNullUInt32("FirstTscrZoneUiCompNumber");
            maxNumberOfTouchscreenButtonUserInterfaces = reader.GetNotNullUInt32("MaxNumOfTscrBtnUserInterfaces");
            firstTouchscreenButtonUserInterfaceComponentNumber = reader.GetNotNullUInt32("FirstTscrBtnUiComponentNumber");
            // Read between the button UI values and the button group values, with no maximum
            // column of its own.
            firstDynamicButtonComponentNumber = reader.GetNotNullUInt32("FirstDynamicButtonCompNumber");
            maxNumberOfTouchscreenButtonGroups = reader.GetNotNullUInt32("MaxNumOfTscrButtonGroups");
            firstTouchscreenButtonGroupComponentNumber = reader.GetNotNullUInt32("FirstTscrBtnGroupCompNumber");
            maxNumberOfTouchscreenLeds = reader.GetNotNullUInt32("MaxNumberOfTouchscreenLeds");
            firstTouchscreenLedComponentNumber = reader.GetNotNullUInt32("FirstTscrLedComponentNumber");
        }
        #endregion
    }
}
