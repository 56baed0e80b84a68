/*
 * Loads one power rating record and shares it through the model-info cache. The record holds
 * voltage, load and unit types, breaker size, minimum, maximum and derated maximum power, power
 * draw and an optional compatible driver model. Fetch looks a record up by id and queries the
 * database when it is not cached. CreateNew builds the object from a reader already positioned on
 * a row. Both check the cache first and add an object only when its id came out valid.
 * InitializeFromDatabase is the one place that maps columns to fields, so both entry points
 * produce the same object for a given id.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class PowerLookupInfo : ModelInfoObjectBase
    {
        private VoltageTypes voltageTypes;
        private LoadType loadType;
        private PowerUnitType powerUnitType;
        private BreakerSizeTypes breakerSizeTypes;
        private double maximumPower;
        private double maximumPowerOneFinBroken;
        private double maximumPowerTwoFinsBroken;
        private double minimumPower;
        private double powerDraw;
        /// <summary>
        /// Null when the DriverModelInfoID column is null; otherwise it is resolved through
        /// ModelInfo.Fetch while this record is being read, not on first access.
        /// </summary>
        private ModelInfo compatibleBallastInfo;

        /// <summary>
        /// Private, so instances come only from Fetch or CreateNew and always go through the cache.
        /// </summary>
        private PowerLookupInfo() : base(ModelInfoObjectType.PowerLookupInfo)
        {
        }

        public ModelInfo CompatibleBallastInfo
        {
            get { return compatibleBallastInfo; }
        }

        public VoltageTypes VoltageTypes
        {
            get { return voltageTypes; }
        }

        public LoadType LoadType
        {
            get { return loadType; }
        }

        public PowerUnitType PowerUnitType
        {
            get { return powerUnitType; }
        }

        public double MaximumPower
        {
            get { return maximumPower; }
        }

        public double MaximumPowerOneFinBroken
        {
            get { return maximumPowerOneFinBroken; }
        }

        public double MaximumPowerTwoFinsBroken
        {
            get { return maximumPowerTwoFinsBroken; }
        }

        public double MinimumPower
        {
            get { return minimumPower; }
        }

        public double PowerDraw
        {
            get { return powerDraw; }
        }

        public BreakerSizeTypes BreakerSizeTypes 
        {
            get { return breakerSizeTypes; }
        }

        /// <summary>
        /// Returns the cached instance for id if there is one; otherwise reads it, and returns null
        /// without caching when no row set a valid id.
        /// </summary>
        public static PowerLookupInfo Fetch(uint id)
        {
            PowerLookupInfo info = (PowerLookupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PowerLookupInfo, id);
            if (info == null)
            {
                info = new PowerLookupInfo();
                info.DBFetch(id);
                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
                }
            }
            return info;
        }

        /// <summary>
        /// Reads only the id column before the cache check, so a cache hit ignores the rest of the
        /// current row; the reader must already be on a row.
        /// </summary>
        public static PowerLookupInfo CreateNew(IBelridorDataReader reader)
        {
            PowerLookupInfo info = (PowerLookupInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PowerLookupInfo, reader.GetNotNullUInt32("PowerLookupInfoID"));
            if (info == null)
            {
                info = new PowerLookupInfo();
                info.InitializeFromDatabase(reader);
                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
                }
            }
            return info;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_PowerLookupInfo"))
            {
                dbProvider.Add("@PowerLookupInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is used; with no row the fields keep their defaults and the
                // caller's HasValidId check rejects the object.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("PowerLookupInfoID");
            // Integer columns are cast straight to the enums, so a value with no named member is
            // kept as is rather than rejected.
            voltageTypes = (VoltageTypes)reader.GetNotNullInt32("VoltageTypeID");
            powerUnitType = (PowerUnitType)reader.GetNotNullInt32("PowerUnitTypeID");
            maximumPower = reader.GetDouble("MaximumPower");
            loadType = (LoadType)reader.GetNotNullInt32("LoadTypeID");
            minimumPower = reader.GetDouble("MinimumPower");
            maximumPowerOneFinBroken = reader.GetDouble("MaximumPowerOneFinBroken");
            maximumPowerTwoFinsBroken = reader.GetDouble("MaximumPowerTwoFinsBroken");
            powerDraw = reader.GetDouble("PowerDraw");
            breakerSizeTypes = (BreakerSizeTypes)reader.GetNotNullInt32("BreakerSize");
            uint? powerLookupModelId = reader.GetUInt32("DriverModelInfoID");

            if (powerLookupModelId != null)
                compatibleBallastInfo = ModelInfo.Fetch(powerLookupModelId.Value);
        }
    }
}
