/*
 * Represents a sensor group product read from the model database. Fetch first checks the shared
 * model-info cache; otherwise DBFetch loads one row through InitializeFromDatabase, and the object
 * is cached only if it got a valid id. Member rows load lazily the first time
 * SensorGroupMemberInfos is read. SensorTypes, RFFrequencyType, AvailableColors and
 * IsDaylightSensor are all derived from that member list. Each member resolves its own SensorInfo
 * through the same cache, so groups that include the same sensor share one SensorInfo object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class SensorGroupInfo : ModelInfoComponentObjectBase
    {
        #region Private Members
        
        /// <summary>
        /// Read from the group row in InitializeFromDatabase and exposed unchanged; nothing else
        /// assigns it.
        /// </summary>
        private bool allSensorsAssignedOnSameDevice;
        /// <summary>
        /// Null until SensorGroupMemberInfos is first read; after that it holds the loaded members
        /// and is never reloaded, so this instance does not see later database changes.
        /// </summary>
        private IList<SensorGroupMemberInfo> sensorGroupMemberInfos;
        private SensorTypes sensorTypesforGroup;
        
        #endregion
        
        #region Constructor
        
        private SensorGroupInfo()
            : base(ModelInfoObjectType.SensorGroupInfo)
        {
        }
        
        #endregion

        #region Public Members

        public bool AllSensorsAssignedOnSameDevice
        {
            get { return allSensorsAssignedOnSameDevice; }
        }

        public IList<SensorGroupMemberInfo> SensorGroupMemberInfos
        {
            get
            {
                if (sensorGroupMemberInfos == null)
                {
                    IList<SensorGroupMemberInfo> loadedMemberInfos = new List<SensorGroupMemberInfo>();
                    // Each row of sel_SnsrGrpMemberInfos for this group's Id becomes one member,
                    // in reader order; an empty result leaves an empty list that is still kept, so
                    // the query is not repeated.
                    using (IDBProvider selSensorGroupMemberInfos = DataAccessManager.NewModelInfoProvider("sel_SnsrGrpMemberInfos", true))
                    {
                        selSensorGroupMemberInfos.Add("@SensorGroupInfoID", Id);
                        IBelridorDataReader reader = selSensorGroupMemberInfos.ExecuteReader();
                        while (reader.Read())
                        {
                            loadedMemberInfos.Add(SensorGroupMemberInfo.CreateNew(this, reader));
                        }
                    }
                    sensorGroupMemberInfos = loadedMemberInfos;
                }
                
                return sensorGroupMemberInfos;
            }
        }

        public SensorTypes SensorTypes
        {
            get
            {
                // None doubles as "not yet computed": the members' flags are OR-ed together, e.g.
                // an Occupancy member and a LightLevel member give Occupancy | LightLevel. If
                // every member reports None, the result stays None and the loop runs again on each
                // call.
                if (sensorTypesforGroup == SensorTypes.None)
                {
                    foreach (SensorGroupMemberInfo sensorGroupMemberInfo in SensorGroupMemberInfos)
                    {
                        sensorTypesforGroup |= sensorGroupMemberInfo.SensorTypes;
                    }
                }
                return sensorTypesforGroup;
            }
        }

        public RFFrequencyType RFFrequencyType
        {
            get
            {
                // Taken from the first member only, so the group needs at least one member; with
                // an empty list the index throws ArgumentOutOfRangeException.
                return SensorGroupMemberInfos[0].SensorInfo.RFFrequency;
            }
        }

        public ReadOnlyCollection<ColorInfo> AvailableColors
        {
            get
            {
                // Same first-member rule as RFFrequencyType: the colors of any other member are
                // not consulted.
                return SensorGroupMemberInfos[0].SensorInfo.AvailableColors;
            }
        }

        public bool IsDaylightSensor
        {
            get
            {
                // Tests the combined flags of all members, so a single daylight member makes the
                // whole group count; unlike SensorInfo.IsDaylightSensor, there is no exclusion for
                // RFShadowSensor.
                return ((this.SensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel || (this.SensorTypes & SensorTypes.RFDaylight) == SensorTypes.RFDaylight);
            }
        }

        #endregion

        #region Public Static Fetch Methods

        public static SensorGroupInfo Fetch(uint id)
        {
            // The cache is looked up by object type and id first, so repeated fetches of one id
            // return the same instance.
            SensorGroupInfo sensorGroupInfo = (SensorGroupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SensorGroupInfo, id);

            if (sensorGroupInfo == null)
            {
                sensorGroupInfo = new SensorGroupInfo();
                sensorGroupInfo.DBFetch(id);

                // When sel_SensorGroupInfo returns no row, InitializeFromDatabase never runs and
                // Id is not set; the object is dropped and null is returned, so an unknown id is
                // not cached and is queried again next time.
                if (!sensorGroupInfo.HasValidId)
                {
                    sensorGroupInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(sensorGroupInfo);
                }
            }

            return sensorGroupInfo;
        }
        
        #endregion

        #region Protected/Private Methods
        
        protected void DBFetch(uint id)
        {
            using (IDBProvider selSensorGroupInfo = DataAccessManager.NewModelInfoProvider("sel_SensorGroupInfo", true))
            {
                selSensorGroupInfo.Add("@SensorGroupInfoId", id);

                IBelridorDataReader reader = selSensorGroupInfo.ExecuteReader();

                // Only the first row is used; any further rows are ignored.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("SensorGroupInfoID");
            uint ModelInfo = reader.GetNotNullUInt32("ModelInfoID");
            SetModelInfo(ModelInfo);
            allSensorsAssignedOnSameDevice = reader.GetBool("AllSnsrsAssignedOnSameDevice");
        }
        
        #endregion
    }
}
