/*
 * Reads a device's load-interface record from the model database by id, caches the object, and
 * exposes its wattage limits, power draw, chain count and interface type as read-only values. The
 * controllable load types and the power lookup rows are loaded on first access through stored
 * procedures and kept in fields. The lookup methods first narrow the power rows to one voltage,
 * then match load type, power unit and, for driver limits, a ballast. Instances come only from
 * Fetch: it checks the shared object cache, otherwise runs DBFetch, which fills the fields through
 * InitializeFromDatabase, and it caches the object only when HasValidId is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LoadInterfaceInfo : ModelInfoComponentObjectBase
    {
        private int minWattage;
        private int maxWattage;
        private int powerDraw;
        private int maxChainCount;
        /// <summary>
        /// Stays null until ControllableLoadTypeList is first read, then holds the filtered load
        /// types for the life of the object.
        /// </summary>
        private List<LoadType> controllableLoadTypeList;
        /// <summary>
        /// Stays null until PowerLookupInfos is first read; it is loaded again whenever it is still
        /// empty.
        /// </summary>
        private ReferenceLazyLoadList<uint, ModelInfoObjectType, PowerLookupInfo> powerLookupInfos;
        private bool maximumPowerDependsOnDeviceMinimumPower;
        private InterfaceType interfaceType;

        // ******************************************
        //  Begin of User specified properties
        // ******************************************
        public int MinWattage
        {
            get { return minWattage; }
        }

        public bool MaximumPowerDependsOnDeviceMinimumPower
        {
            get { return maximumPowerDependsOnDeviceMinimumPower; }
        }

        public int MaxWattage
        {
            get { return maxWattage; }
        }

        public int PowerDraw
        {
            get { return powerDraw; }
        }

        public int MaxChainCount
        {
            get { return maxChainCount; }
        }

        public InterfaceType InterfaceType
        {
            get { return interfaceType; }
        }

        public ReadOnlyCollection<LoadType> ControllableLoadTypeList
        {
            get
            {
                // Only null triggers a load, so a list left empty by the product filter is kept
                // and the database is not queried again.
                if (controllableLoadTypeList == null)
                {
                    controllableLoadTypeList = new List<LoadType>();
                    using (IDBProvider dataAccess = DataAccessManager.NewModelInfoProvider(
                        "sel_LoadIntfInfoCntlblLoadTypes", true))
                    {
                        dataAccess.Add("@LoadInterfaceInfoId", Id);
                        IBelridorDataReader reader = dataAccess.ExecuteReader();

                        while (reader.Read())
                        {
                            // The ID column is read as an unsigned value and cast through int into
                            // the LoadType enum.
                            LoadType loadTypeValue = (LoadType)(int)reader.GetNotNullUInt32("LoadTypeID");
                            //Added a condition to check product information data here
                            //Because Interface Load Type always associated with different product type
                            //This will filter any unsupported type of Load Type from Interface for that particular product
                            //and created for defect 20448  
                            if (ProductInfo.Instance.LoadTypes.Contains(loadTypeValue))
                                controllableLoadTypeList.Add(loadTypeValue);
                        }
                    }
                }
                // Callers get a read-only wrapper, so they cannot change the list that is held for
                // later calls.
                return controllableLoadTypeList.AsReadOnly();
            }
        }

        public ReferenceLazyLoadReadOnlyCollection<uint, ModelInfoObjectType, PowerLookupInfo> PowerLookupInfos
        {
            get
            {
                // Because an empty list also triggers a reload, an interface with no power lookup
                // rows queries the database on every access.
                if (this.powerLookupInfos == null || this.powerLookupInfos.Count <= 0)
                {
                    this.powerLookupInfos = new ReferenceLazyLoadList<uint, ModelInfoObjectType, PowerLookupInfo>();
                    using (IDBProvider dataAccess = DataAccessManager.NewModelInfoProvider(
                        "Sel_LoadInterfacePwrLookupInfos", true))
                    {
                        dataAccess.Add("@LoadInterfaceInfoId", Id);
                        IBelridorDataReader reader = dataAccess.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each row becomes a PowerLookupInfo in the order the procedure
                            // returns them, and that order decides which row the lookups below
                            // find first.
                            this.powerLookupInfos.Add(PowerLookupInfo.CreateNew(reader));
                        }
                    }
                }
                return this.powerLookupInfos.AsReadOnly();
            }
        }
        // ******************************************
        //  End of User specified properties
        // ******************************************
        
        // ******************************************
        // Hand-coded methods
        // ******************************************

        private IEnumerable<PowerLookupInfo> GetCompatiblePowerLookupInfosFromVoltageGroup(VoltageTypes voltage)
        {
            // The filter is deferred, so each enumeration reads PowerLookupInfos again, which may
            // reload the rows if the list is empty.
            return PowerLookupInfos.Where(
                delegate(PowerLookupInfo powerLookupInfo) { return powerLookupInfo.VoltageTypes == voltage; });
        }

        private PowerLookupInfo GetCompatiblePowerLookupInfo(VoltageTypes voltageType, LoadType loadType, ModelInfo ballastInfo, PowerUnitType powerUnitType)
        {
            PowerLookupInfo info = null;
            // Returns the first row that matches all three fields, or null when none matches.
            // GetMaximumPower and GetMinimumPower pass a null ballast, so they look for rows that
            // have no compatible ballast.
            foreach (PowerLookupInfo powerLookupInfo in GetCompatiblePowerLookupInfosFromVoltageGroup(voltageType))
            {
                if (powerLookupInfo.LoadType == loadType && 
                    powerLookupInfo.PowerUnitType == powerUnitType && 
                    powerLookupInfo.CompatibleBallastInfo == ballastInfo)
                {
                    info = powerLookupInfo;
                    break;
                }
            }
            return info;
        }

        /// <summary>
        /// Returns -1 when no ballast is given or the ballast has no driver limit, null when a
        /// limit applies but no row matches, and otherwise the MaximumPower of the matching row.
        /// For example, a null ballastInfo skips the lookup and yields -1.
        /// </summary>
        public double? GetMaximumDrivers(VoltageTypes voltageType, LoadType loadType, ModelInfo ballastInfo, PowerUnitType powerUnitType)
        {
            double? dimmerDriverLimit = null;
            //added null check for BallastInfo for OX dimmer since it doesn't have associated ballast info
            if (ballastInfo != null && ballastInfo.BallastInfo.HasDriverLimit)
            {
                // The ballast is part of the match, so only rows tied to this ballast can supply
                // the limit.
                PowerLookupInfo powerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, loadType, ballastInfo, powerUnitType);
                if (powerLookupInfo != null)
                    dimmerDriverLimit = powerLookupInfo.MaximumPower;
            }
            else
                dimmerDriverLimit = -1;
            return dimmerDriverLimit;
        }

        /// <summary>
        /// Returns null when no row for this voltage, load type and power unit has a null ballast.
        /// </summary>
        public double? GetMaximumPower(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType)
        {
            PowerLookupInfo powerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, loadType, null, powerUnitType);
            if (powerLookupInfo != null)
                return powerLookupInfo.MaximumPower;
            return null;
        }

        public double? GetMinimumPower(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType)
        {
            PowerLookupInfo powerLookupInfo = GetCompatiblePowerLookupInfo(voltageType, loadType, null, powerUnitType);
            if (powerLookupInfo != null)
                return powerLookupInfo.MinimumPower;
            return null;
        }

        /// <summary>
        /// Unlike the other getters, this one ignores the ballast, so the first row with the same
        /// voltage, load type and power unit is used, whether or not it is tied to a ballast.
        /// </summary>
        public double? GetPowerDraw(VoltageTypes voltageType, LoadType loadType, PowerUnitType powerUnitType)
        {
            PowerLookupInfo powerLookupInfo = null;
            foreach (PowerLookupInfo info in GetCompatiblePowerLookupInfosFromVoltageGroup(voltageType))
            {
                if (info.LoadType == loadType && info.PowerUnitType == powerUnitType)
                {
                    powerLookupInfo = info;
                    break;
                }
            }
            if (powerLookupInfo != null)
                return powerLookupInfo.PowerDraw;
            return null;
        }

        /// <summary>
        /// The private constructor makes Fetch the only way to create an instance and tags it with
        /// its model-info object type.
        /// </summary>
        private LoadInterfaceInfo()
            : base(ModelInfoObjectType.LoadInterfaceInfo)
        {
        }

        /// <summary>
        /// Hides the base Fetch and returns the cached instance for this id when there is one.
        /// </summary>
        public new static LoadInterfaceInfo Fetch(uint id)
        {
            LoadInterfaceInfo loadInterfaceInfo =
               (LoadInterfaceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(
               ModelInfoObjectType.LoadInterfaceInfo, id);
            if (loadInterfaceInfo == null)
            {
                loadInterfaceInfo = new LoadInterfaceInfo();
                loadInterfaceInfo.DBFetch(id);
                // When no row was found, InitializeFromDatabase never ran and HasValidId is false.
                // Fetch then returns null and caches nothing, so a later call queries the database
                // again.
                if (!loadInterfaceInfo.HasValidId)
                    loadInterfaceInfo = null;
                else
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(loadInterfaceInfo);
            }
            return loadInterfaceInfo;
        }
        // ******************************************
        // Framework Code below - Do not modify 
        // *******************************************
        
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataAccess = DataAccessManager.NewModelInfoProvider(
                "sel_LoadInterfaceInfo", true))
            {
                dataAccess.Add("@LoadInterfaceInfoID", id);
                IBelridorDataReader reader = dataAccess.ExecuteReader();

                // Only the first row is used; any further rows are ignored.
                if (reader.Read())
                    this.InitializeFromDatabase(reader);
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The column names must match what sel_LoadInterfaceInfo returns.
            Id = reader.GetNotNullUInt32("LoadInterfaceInfoId");
            minWattage = reader.GetNotNullInt32("MinWattage");
            maxWattage = reader.GetNotNullInt32("MaxWattage");
            powerDraw = reader.GetNotNullInt32("PowerDraw");
            maxChainCount = reader.GetNotNullInt32("MaxChainCount");
            // The interface type is read and cast the same way as the load type IDs.
            interfaceType = (InterfaceType)(int)reader.GetNotNullUInt32("INTERFACETYPEID");
            // Links this object to its parent model by id.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoId"));
            maximumPowerDependsOnDeviceMinimumPower = reader.GetBool("MaxPowerDependsOnDeviceMinPower");
        }
    }
}
