/*
 * Represents one touchscreen button from the catalogue: its number, its slot in the template, its
 * button type, its owning group and an optional LED. Instances come from CreateNew (row already
 * read) or Fetch (by id). Both share the model-info object cache and both fill fields in
 * InitializeFromDatabase. The group and the LED are held as lazy references, resolved through
 * TouchscreenButtonGroupInfo.Fetch and TouchscreenLedInfo.Fetch only when read. This lets a group
 * list its buttons and a button point back to its group without either loading the other up front.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TouchscreenButtonInfo : ModelInfoComponentObjectBase
    {
        #region Member Variables
        private uint positionInTemplate;
        /// <summary>
        /// Always set by InitializeFromDatabase, because the group id column is read as not-null.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenButtonGroupInfo> touchscreenButtonGroupInfoAssignedTo;
        /// <summary>
        /// Null when the row had no LED id; TouchLedInfo and HasLed both depend on this.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenLedInfo> touchscreenLedInfo;
        private uint buttonNumber;
        private TouchscreenButtonType tsButtonType;
        #endregion
        #region Constructors
        private TouchscreenButtonInfo() : base(ModelInfoObjectType.TouchscreenButtonInfo)
        {
        }
        #endregion
        #region Properties

        public uint ButtonNumber
        {
            get
            {
                return buttonNumber;
            }
        }
        /// <summary>
        /// Returns null for buttons without an LED reference instead of resolving anything.
        /// </summary>
        public TouchscreenLedInfo TouchLedInfo
        {
            get
            {
                if (touchscreenLedInfo == null)
                    return null;

                return touchscreenLedInfo.Value;
            }
        }
        /// <summary>
        /// Goes through TouchLedInfo, so it is false when no LED id was stored and also when the
        /// reference resolves to null.
        /// </summary>
        public bool HasLed
        {
            get
            {
                return TouchLedInfo != null;
            }
        }
        public uint PositionInTemplate
        {
            get
            {
                return positionInTemplate;
            }
        }

        public TouchscreenButtonGroupInfo TouchscreenButtonGroupInfoAssignedTo
        {
            get
            {
                return touchscreenButtonGroupInfoAssignedTo.Value;
            }
        }

        public TouchscreenButtonType TouchButtonType
        {
            get
            {
                return this.tsButtonType;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Cache-first, like the group's CreateNew: an already cached button with this id is
        /// returned and the reader's row is not applied.
        /// </summary>
        internal static TouchscreenButtonInfo CreateNew(IBelridorDataReader reader)
        {
            TouchscreenButtonInfo touchscreenButtonInfo = (TouchscreenButtonInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenButtonInfo, reader.GetNotNullUInt32("TouchscreenButtonInfoID"));
            if (touchscreenButtonInfo == null)
            {
                touchscreenButtonInfo = new TouchscreenButtonInfo();
                touchscreenButtonInfo.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenButtonInfo);
            }
            return touchscreenButtonInfo;
        }
        /// <summary>
        /// Returns null for an id with no row, because HasValidId is false in that case. Only found
        /// buttons are cached.
        /// </summary>
        public static TouchscreenButtonInfo Fetch(uint id)
        {
            TouchscreenButtonInfo touchscreenButtonInfo = (TouchscreenButtonInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TouchscreenButtonInfo, id);
            if (touchscreenButtonInfo == null)
            {
                touchscreenButtonInfo = new TouchscreenButtonInfo();
                touchscreenButtonInfo.DBFetch(id);
                if (touchscreenButtonInfo.HasValidId == false)
                    touchscreenButtonInfo = null;
                else
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenButtonInfo);

            }
            return touchscreenButtonInfo;
        }
        #endregion
        #region Protected Methods
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenButtonInfo", true))
            {

                provider.Add("@TouchscreenButtonInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("TouchscreenButtonInfoID");
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            touchscreenButtonGroupInfoAssignedTo = new ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenButtonGroupInfo>(reader.GetNotNullUInt32("TscrButtonGroupInfoAssignedToID"), TouchscreenButtonGroupInfo.Fetch);
            // The LED reference is created only when TouchLedInfoID is non-null.
            if (reader.GetUInt32("TouchLedInfoID").HasValue == true)
                touchscreenLedInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenLedInfo>(reader.GetNotNullUInt32("TouchLedInfoID"), TouchscreenLedInfo.Fetch);
            positionInTemplate = reader.GetNotNullUInt32("PositionInTemplate");
            buttonNumber = reader.GetNotNullUInt32("ButtonNumber");
            // The raw number is cast to TouchscreenButtonType without checking that it names a
            // defined member.
            this.tsButtonType = (TouchscreenButtonType)reader.GetNotNullUInt32("ButtonType");
        }
        #endregion
    }
}
