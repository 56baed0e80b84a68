/*
 * Describes a single sensor product: its type flags, mounting, lens count, RF frequency, power
 * drawn from the link, wall angle and relay flag, all set once from a sel_SensorInfo row. Fetch
 * goes through the shared model-info cache, while CreateNew builds an instance from a caller's
 * reader without touching the cache. Color groups are queried lazily on first use, and the flat
 * color list is built from them; both are kept for the instance's lifetime. Several members
 * classify the sensor by its SensorTypes value, some by exact value and some by flag bits.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class SensorInfo : ModelInfoComponentObjectBase
    {
        #region Private Members
        
        private uint numberOfLenses;
        private SensorMountingType sensorMountingType;
        private SensorTypes sensorTypes;
        private uint sensorNumber;
        private RFFrequencyType rfFrequency;
        private double powerDrawFromLink;
        private WallMountedSensorAngle wallMountedSensorAngle;
        private bool isRelay;
        /// <summary>
        /// Both color lists start null and are filled on first access; AvailableColors reads
        /// AvailableColorGroups, so asking for colors also loads the groups.
        /// </summary>
        private List<ColorGroupInfo> availableColorGroups;
        private List<ColorInfo> availableColors;

        #endregion
        
        #region Constructor
        
        private SensorInfo()
            : base(ModelInfoObjectType.SensorInfo)
        {
        }
        
        #endregion

        #region Public Members

        public ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups
        {
            get
            {
                if (availableColorGroups == null)
                {
                    availableColorGroups = new List<ColorGroupInfo>();
                    
                    // Each row yields a group id that is resolved through ColorGroupInfo.Fetch,
                    // not built from the row.
                    using (IDBProvider selectColorGroups = DataAccessManager.NewModelInfoProvider("SEL_COLORGROUPSFORSENSOR", true))
                    {
                        selectColorGroups.Add("@SENSORINFO", Id);
                        IBelridorDataReader reader = selectColorGroups.ExecuteReader();
                        while (reader.Read())
                        {
                            availableColorGroups.Add(ColorGroupInfo.Fetch(reader.GetNotNullUInt32("ColorGroupInfoID")));
                        }
                    }
                }
                
                // Each call returns a new read-only wrapper, but the wrapper is over the cached
                // list, so callers cannot change it.
                return availableColorGroups.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ColorInfo> AvailableColors
        {
            get
            {                
                if(availableColors == null)
                {
                    availableColors = new List<ColorInfo>();
                    // Colors are appended group by group in query order; a color that belongs to
                    // two groups appears twice.
                    foreach (ColorGroupInfo colorGroup in AvailableColorGroups)
                    {
                        foreach (ColorInfo color in colorGroup.Colors)
                        {
                            availableColors.Add(color);
                        }
                    }  
                }
                
                return availableColors.AsReadOnly();
            }
        }

        public uint NumberOfLenses
        {
            get
            {
                return numberOfLenses;
            }
        }

        public SensorMountingType SensorMountingType
        {
            get
            {
                return sensorMountingType;
            }
        }

        public SensorTypes SensorTypes
        {
            get
            {
                return sensorTypes;
            }
        }

        public bool CanSensorBeAssignedWithOtherSensorsOnSameSensorConneciton
        {
            get
            {                
                bool assignable = false;
                 
                // Occupancy and ContactClosureInput are compared exactly, so a sensor that
                // combines either one with another flag fails those tests. MomentarySwitch is a
                // bit test and passes even inside a combination. A ContactClosureInput sensor with
                // myRoomDoorSensor mounting is the one exclusion.
                if ((sensorTypes == SensorTypes.Occupancy ||
                    (sensorTypes & SensorTypes.MomentarySwitch) == SensorTypes.MomentarySwitch ||
                    (sensorTypes == SensorTypes.ContactClosureInput && this.SensorMountingType != SensorMountingType.myRoomDoorSensor))
                    )
                {
                    assignable = true;
                }
                
                return assignable;
            }
        }
        //Method to Check whether the Given Sensor Type is Wired Sensor
        public bool IsWiredSensor()
        {
            // Exact-value switch: a combined value such as Occupancy | LightLevel returns false
            // here, whereas the SensorTypes.IsWired extension tests bits and returns true for it.
            switch (this.SensorTypes)
            {
                case SensorTypes.Occupancy:
                case SensorTypes.LightLevel:
                case SensorTypes.Infrared:
                case SensorTypes.Partition:
                case SensorTypes.ContactClosureInput:
                case SensorTypes.Vacancy:
                case SensorTypes.MomentarySwitch:
                    return true;
                default:
                    return false;
            }
        }

        //Method to Check whether the Given Sensor Type is Wireless Sensor
        public bool IsWirelessSensor()
        {
            // Also exact: combined RF values return false, and RFTemperature is not in this list.
            switch (this.SensorTypes)
            {
                case SensorTypes.RFOccupancy:
                case SensorTypes.RFVacancy:
                case SensorTypes.RFDaylight:
                case SensorTypes.Pico:
                case SensorTypes.RFShadowSensor:
                case SensorTypes.RFMullionSensor:
                    return true;
                default:
                    return false;
            }
        }


        public uint SensorNumber
        {
            get
            {
                return sensorNumber;
            }
        }

        public RFFrequencyType RFFrequency
        {
            get
            {
                return rfFrequency;
            }
        }

        public double PowerDrawFromLink
        {
            get
            {
                return powerDrawFromLink;
            }
        }


        public WallMountedSensorAngle WallMountedSensorAngle
        {
            get
            {
                return wallMountedSensorAngle;
            }
        }

        public bool IsRelay
        {
            get
            {
                return isRelay;
            }
        }

        public bool IsDaylightSensor
        {
            get
            {
                // An exact RFShadowSensor value is always false; any other value counts when it
                // contains the LightLevel or RFDaylight bits.
                return (this.SensorTypes != SensorTypes.RFShadowSensor && ((this.SensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel || (this.SensorTypes & SensorTypes.RFDaylight) == SensorTypes.RFDaylight));
            }
        }

        #endregion

        #region Public Static Fetch Methods

        public static SensorInfo Fetch(uint id)
        {
            // Same cache-first pattern as the other Fetch methods; an id with no row yields null
            // and is not cached.
            SensorInfo sensorInfo = (SensorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SensorInfo, id);

            if (sensorInfo == null)
            {
                sensorInfo = new SensorInfo();
                sensorInfo.DBFetch(id);

                if (!sensorInfo.HasValidId)
                {
                    sensorInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(sensorInfo);
                }
            }

            return sensorInfo;
        }
        
        #endregion

        #region Protected/Private Methods
        
        protected void DBFetch(uint id)
        {
            using (IDBProvider selectSensorInfo = DataAccessManager.NewModelInfoProvider("sel_SensorInfo", true))
            {
                selectSensorInfo.Add("@SensorInfoID", id);

                IBelridorDataReader reader = selectSensorInfo.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("SensorInfoID");
            uint modelInfoId = reader.GetNotNullUInt32("ModelInfoID");
            SetModelInfo(modelInfoId);
            // A null SensorTypes column maps to None. The column is read twice: first as nullable
            // to test it, then as not-null for the cast.
            if (!reader.GetUInt32("SensorTypes").HasValue)
            {
                sensorTypes = SensorTypes.None;
            }
            else
            {
                sensorTypes = (SensorTypes)reader.GetNotNullUInt32("SensorTypes");
            }
            numberOfLenses = reader.GetNotNullUInt32("NumberOfLenses");
            sensorMountingType = (SensorMountingType)reader.GetNotNullUInt32("SensorMountingTypeID");
            sensorNumber = reader.GetNotNullUInt32("SensorNumber");
            // RFFrequency is read as a byte before the cast, whereas the other enum columns are
            // read as UInt32.
            rfFrequency = (RFFrequencyType)reader.GetByte("RFFrequency");
            powerDrawFromLink = reader.GetDouble("PowerDrawnFromLink");
            wallMountedSensorAngle = (WallMountedSensorAngle)reader.GetNotNullUInt32("WallMountedSensorAngleID");
            isRelay = reader.GetBool("IsRelay");
        }
        
        public Image GetImage()
        {
            // Returns the same image whatever the sensor's type or mounting.
            return ModelInfoImages.IR_Controller;
        }
        
        /// <summary>
        /// Unlike Fetch, this neither reads nor fills the cache, so it can produce a second
        /// instance for an id that is already cached. The reader must be on a row that has the
        /// columns InitializeFromDatabase reads.
        /// </summary>
        public static SensorInfo CreateNew(IBelridorDataReader reader)
        {
            SensorInfo sensorInfo = new SensorInfo();
            sensorInfo.InitializeFromDatabase(reader);
            return sensorInfo;
        }
        #endregion
    }
}
