/*
 * Describes one button position on a device face: its coordinates, its logical flags and physical
 * type, and references to a wireless transmitter record and an IR code record. Instances are
 * shared through the model-info object cache, keyed by object type and id. CreateNew builds an
 * instance from a row the caller has already read, and Fetch loads one by id; both check the cache
 * first, so one id always yields the same object. Engraving positions are queried the first time
 * their property is read and are kept afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ButtonPositionInfo : ModelInfoObjectBase
    {
        /// <summary>
        /// Private so that instances come only from CreateNew or Fetch, both of which go through
        /// the cache.
        /// </summary>
        private ButtonPositionInfo()
            : base(ModelInfoObjectType.ButtonPositionInfo)
        {
        }

        #region Public Properties
        /// <summary>
        /// Null until the property is first read, then filled once and reused. A button with no
        /// engravings leaves an empty list rather than null, so the query is not repeated.
        /// </summary>
        private List<EngravingPositionInfo> engravingPositionInfoList;
        public ReadOnlyCollection<EngravingPositionInfo> EngravingPositionInfoList
        {
            get
            {
                if (engravingPositionInfoList == null)
                {
                    engravingPositionInfoList = new List<EngravingPositionInfo>();
                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_EngrPosInfosForBtnPosInfo", true))
                    {
                        // Uses this object's Id, so the property is only meaningful after
                        // InitializeFromDatabase has set it.
                        dbProvider.Add("@ButtonPositionInfoID", Id);
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            engravingPositionInfoList.Add(EngravingPositionInfo.CreateNew(reader));
                        }
                    }
                }
                return engravingPositionInfoList.AsReadOnly();
            }
        }

        private float leftPosition;
        /// <summary>
        /// Bit test: true whenever the IR bit is set, whatever other bits the value also carries.
        /// </summary>
        public bool IsIR
        {
            get
            {
                return (LogicalButtonTypes & LogicalButtonTypes.IR) == LogicalButtonTypes.IR;
            }
        }
        public bool IsPhysical
        {
            get
            {
                return (LogicalButtonTypes & LogicalButtonTypes.Physical) == LogicalButtonTypes.Physical;
            }
        }

        public float LeftPosition
        {
            get { return leftPosition; }
        }

        private LogicalButtonTypes logicalButtonTypes;
        public LogicalButtonTypes LogicalButtonTypes
        {
            get { return logicalButtonTypes; }
        }

        private PhysicalButtonType physicalButtonType;
        public PhysicalButtonType PhysicalButtonType
        {
            get { return physicalButtonType; }
        }

        private float topPosition;
        public float TopPosition
        {
            get { return topPosition; }
        }

        /// <summary>
        /// Built from the row's nullable transmitter id together with
        /// WirelessTransmitterInfo.Fetch; the referenced object is obtained through Value rather
        /// than while the row is read.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, WirelessTransmitterInfo> wirelessTransmitterInfo;
        public WirelessTransmitterInfo WirelessTransmitterInfo
        {
            get { return wirelessTransmitterInfo.Value; }
        }
        private ReferenceLazyLoad<uint, ModelInfoObjectType, IRCodeInfo> irCodeInfo;
        public IRCodeInfo IRCodeInfo
        {
            get { return irCodeInfo.Value; }
        }
        #endregion Public Properties

        #region Private/Internal Methods

        /// <summary>
        /// The reader must already be on a row. The cache is checked first, so a button that
        /// appears in several result sets is initialised only once. Unlike Fetch, this path makes
        /// no id validity check.
        /// </summary>
        internal static ButtonPositionInfo CreateNew(IBelridorDataReader reader)
        {
            ButtonPositionInfo buttonPositionInfo = (ButtonPositionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonPositionInfo, reader.GetNotNullUInt32("ButtonPositionInfoID"));
            if (buttonPositionInfo == null)
            {
                buttonPositionInfo = new ButtonPositionInfo();
                buttonPositionInfo.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(buttonPositionInfo);
            }
            return buttonPositionInfo;
        }

        /// <summary>
        /// Returns null when no row matches the id. Such misses are not cached, so a later call
        /// with the same id queries the database again.
        /// </summary>
        public static ButtonPositionInfo Fetch(uint id)
        {

            ButtonPositionInfo retButtonPositionInfo = (ButtonPositionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonPositionInfo, id);
            if (retButtonPositionInfo == null)
            {
                retButtonPositionInfo = new ButtonPositionInfo();
                retButtonPositionInfo.DBFetch(id);
                if (!retButtonPositionInfo.HasValidId)
                {
                    retButtonPositionInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(retButtonPositionInfo);
                }
            }
            return retButtonPositionInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ButtonPositionInfo", true))
            {
                dbProvider.Add("@ButtonPositionInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used. With no row, the object keeps its unset Id, and
                // Fetch then discards it.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ButtonPositionInfoID");
            // Nullable .Value throws if LeftPosition is null, so both positions are required in
            // every row.
            leftPosition = reader.GetFloat("LeftPosition").Value;
            // A null LogicalButtonTypes column becomes None instead of failing the read.
            if (!reader.GetUInt32("LogicalButtonTypes").HasValue)
            {
                logicalButtonTypes = LogicalButtonTypes.None;
            }
            else
            {
                logicalButtonTypes = (LogicalButtonTypes)reader.GetNotNullUInt32("LogicalButtonTypes");
            }
            // The required id is cast straight to the enum, so an unrecognised number becomes an
            // unnamed enum value rather than an error.
            physicalButtonType = (PhysicalButtonType)reader.GetNotNullUInt32("PhysicalButtonTypeID");
            topPosition = reader.GetFloat("TopPosition").Value;
            wirelessTransmitterInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, WirelessTransmitterInfo>(reader.GetUInt32("WirelessTransmitterInfoID"), WirelessTransmitterInfo.Fetch);
            irCodeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, IRCodeInfo>(reader.GetUInt32("IRCodeInfoID"), IRCodeInfo.Fetch);
        }
        #endregion Private/Internal Methods
    }
}
