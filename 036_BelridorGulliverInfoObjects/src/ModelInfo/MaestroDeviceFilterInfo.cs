/*
 * Answers catalogue questions about one Maestro device type and about model, load type and voltage
 * combinations, by running stored queries through DataAccessManager and keeping the results in
 * memory. Fetch hands out one instance per device type through the shared ModelInfoObjectCache.
 * That instance's LoadType, HasNeutral, MaestroCategoryType and voltage map are filled lazily by a
 * single query the first time any of them is read. The static lookups keep two process-wide
 * dictionaries, one keyed by model id and load type and one by primary device type and alternate
 * model. Every model list is narrowed to the models ProductInfo reports for the current product
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// The constructor is private, so instances are made only inside Fetch, and callers asking for
    /// the same device type share the cached object.
    /// </summary>
    public class MaestroDeviceFilterInfo : FilterInfoBase
    {
        MaestroDeviceType maestroDeviceType;
        /// <summary>
        /// Maps a model id to a load type and then to a device type id. It is filled by
        /// GetMaestroDeviceTypeForModelInfoAndLoadType and shared by all callers for the life of
        /// the process.
        /// </summary>
        static Dictionary<uint, Dictionary<LoadType, uint>> maestroDevicesToModelInfoLoadTypeMap = new Dictionary<uint, Dictionary<LoadType, uint>>();
        /// <summary>
        /// Maps a primary device type to an alternate model and then to an alternate device type.
        /// An entry is added only when the database returns a row, so a miss is asked again on
        /// every call.
        /// </summary>
        static Dictionary<MaestroDeviceType, Dictionary<ModelInfo, MaestroDeviceType>> maestroDeviceTypeToModelInfoAlternateMaestroDeviceTypeMap = new Dictionary<MaestroDeviceType, Dictionary<ModelInfo, MaestroDeviceType>>();
        private LoadType? loadType;
        private bool? hasNeutral;
        private MaestroCategoryType maestroCategoryType;
        private Dictionary<ModelInfo, MaestroDeviceType> alternateMaestroDevices;
        /// <summary>
        /// Maps a model id to the voltage list read for it. It stays null until the first lazy
        /// fill, then holds one entry per accepted model.
        /// </summary>
        private Dictionary<uint, List<VoltageTypes>> modelInfoVoltageTypeListMap;

        private MaestroDeviceFilterInfo() : base(ModelInfoObjectType.MaestroDeviceFilterInfo)
        {

        }

        public MaestroDeviceType MaestroDeviceType
        {
            get
            {
                return maestroDeviceType;
            }
            set
            {
                this.maestroDeviceType = value;
            }
        }

        public MaestroCategoryType MaestroCategoryType
        {
            get
            {
                // Unknown stands for "not loaded yet" here, so a device whose stored category is
                // Unknown, or that matched no rows, runs the query on every read.
                if (this.maestroCategoryType == MaestroCategoryType.Unknown)
                {
                    FillMaestroDeviceInfoForMaestroDeviceType();
                }
                return maestroCategoryType;
            }
        }

        private Dictionary<uint, List<VoltageTypes>> ModelInfoVoltageTypeListMap
        {
            get
            {
                // The fill creates this map before querying, so after one call it is non-null even
                // when no rows matched, and this getter does not repeat the query.
                if (this.modelInfoVoltageTypeListMap == null)
                {
                    FillMaestroDeviceInfoForMaestroDeviceType();
                }
                return modelInfoVoltageTypeListMap;
            }
        }

        public LoadType? LoadType
        {
            get
            {
                // If no row passed the product filter, loadType stays null and every read repeats
                // the query. The same holds for HasNeutral below.
                if (!loadType.HasValue)
                {
                    FillMaestroDeviceInfoForMaestroDeviceType();
                }
                return loadType;
            }
        }

        public bool? HasNeutral
        {
            get
            {
                if (!hasNeutral.HasValue)
                {
                    FillMaestroDeviceInfoForMaestroDeviceType();
                }
                return hasNeutral;
            }
        }

        public Dictionary<ModelInfo, MaestroDeviceType> AlternateMaestroDevices
        {
            get
            {
                // GetAlternateDeviceList assigns the field itself, so its return value is not
                // needed here.
                if (alternateMaestroDevices == null)
                {
                    GetAlternateDeviceList(this.maestroDeviceType);
                }
                return alternateMaestroDevices;
            }
        }

        public Dictionary<ModelInfo, MaestroDeviceType> AlternateActiveMaestroDevices
        {
            get
            {
                // Built afresh on each read from the cached alternate list, dropping models
                // flagged inactive. Editing the returned dictionary does not change the cache.
                return this.AlternateMaestroDevices.Where(item => !item.Key.IsModelInactive).ToDictionary(item => item.Key, item => item.Value);
            }
        }

        public bool? IsRemote
        {
            get
            {
                // Reading MaestroCategoryType here can trigger the lazy database fill. The result
                // is never null, even though the type is nullable.
                return this.MaestroCategoryType == MaestroCategoryType.RemoteDeviceControl;
            }
        }


        /// <summary>
        /// Left empty because the fields are filled by the lazy queries below rather than from a
        /// reader passed in by the base class.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {

        }

        /// <summary>
        /// Loads the filter of the device type whose number is the id, through the same query as the
        /// lazy properties.
        /// </summary>
        protected override void DBFetch(uint id)
        {
            this.maestroDeviceType = (MaestroDeviceType)id;
            this.Id = id;
            FillMaestroDeviceInfoForMaestroDeviceType();
        }

        public static MaestroDeviceFilterInfo Fetch(MaestroDeviceType maestroDeviceType)
        {
            // The cache lookup uses the numeric device type as the id, which matches the Id
            // assigned below, so later calls reuse this instance.
            MaestroDeviceFilterInfo maestroDeviceFilterInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.MaestroDeviceFilterInfo, (uint)maestroDeviceType) as MaestroDeviceFilterInfo;

            if (maestroDeviceFilterInfo == null)
            {
                maestroDeviceFilterInfo = new MaestroDeviceFilterInfo();
                maestroDeviceFilterInfo.MaestroDeviceType = (MaestroDeviceType)Enum.GetValues(typeof(MaestroDeviceType)).GetValue((uint)maestroDeviceType);
                // Id must equal the numeric device type so that the lookup in the next Fetch finds
                // this object.
                maestroDeviceFilterInfo.Id = (uint)maestroDeviceFilterInfo.MaestroDeviceType;
                ModelInfoController.GetController().ModelInfoObjectCache.Add(maestroDeviceFilterInfo);
            }

            return maestroDeviceFilterInfo;
        }

        /// <summary>
        /// Walks the voltage map, loading it on first use, and returns the first model id found
        /// whose list contains the voltage. A result of 0 means no model in the current product
        /// mode supports that voltage.
        /// </summary>
        public uint GetModelInfoId(VoltageTypes voltageType)
        {
            foreach (KeyValuePair<uint, List<VoltageTypes>> item in this.ModelInfoVoltageTypeListMap)
            {
                if (item.Value.Contains(voltageType))
                {
                    return item.Key;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds combo-box items pairing each device type with its category. A device is included
        /// when its model is in the current product mode and its voltage list contains either
        /// voltage. Each device type appears once, carrying the category of the first row seen for
        /// it.
        /// </summary>
        public static List<GroupedComboBoxItemType<MaestroDeviceType, MaestroCategoryType>> GetFilteredMaestroDevicesForCurrentProduct(VoltageTypes commonVoltage, VoltageTypes alternateVoltage)
        {
            uint tempValue;

            List<GroupedComboBoxItemType<MaestroDeviceType, MaestroCategoryType>> maestroDevicesCategoryTypes = new List<GroupedComboBoxItemType<MaestroDeviceType, MaestroCategoryType>>();

            using (var provider = DataAccessManager.NewModelInfoProvider("SEL_MODELINFOTOMAESTRODEVICEMAP", true))
            {
                var reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    tempValue = reader.GetNotNullUInt32("MODELINFOID");
                    List<VoltageTypes> tempVoltageTypes = (List<VoltageTypes>)ModelInfoController.GetController().VoltageInfos[reader.GetNotNullUInt32("VoltageTypeListId")];
                    // The filtered model list is requested again for every row read.
                    if (ProductInfo.Instance.GetFilteredModelsForCurrentProductMode().Select(modelInfo => modelInfo.Id).Contains(tempValue)
                        && (tempVoltageTypes.Contains(commonVoltage) || tempVoltageTypes.Contains(alternateVoltage)))
                    {
                        MaestroDeviceType maestroDeviceType = (MaestroDeviceType)reader.GetNotNullUInt32("MAESTRODEVICETYPEID");
                        MaestroCategoryType maestroCategoryType = (MaestroCategoryType)reader.GetNotNullUInt32("MAESTROCATEGORYTYPEID");
                        // For example, rows for device 3 with category 1, device 5 with category
                        // 1, then device 3 with category 2 yield two items: 3 with 1 and 5 with 1.
                        if (!maestroDevicesCategoryTypes.Any(deviceType => deviceType.ItemValue == maestroDeviceType))
                        {
                            maestroDevicesCategoryTypes.Add(new GroupedComboBoxItemType<MaestroDeviceType, MaestroCategoryType>(maestroDeviceType, maestroCategoryType));
                        }
                    }
                }
            }

            return maestroDevicesCategoryTypes;
        }

        /// <summary>
        /// Returns the device type for a model id and load type, and asks the database only when
        /// the static map has no entry for them. When no row exists it returns Unknown, and that
        /// miss is not cached.
        /// </summary>
        public static MaestroDeviceType GetMaestroDeviceTypeForModelInfoAndLoadType(uint modelInfo, LoadType loadType)
        {
            MaestroDeviceType maestroDeviceType = MaestroDeviceType.Unknown;
            if (!maestroDevicesToModelInfoLoadTypeMap.ContainsKey(modelInfo) || !maestroDevicesToModelInfoLoadTypeMap[modelInfo].ContainsKey(loadType))
            {
                using (var provider = DataAccessManager.NewModelInfoProvider("SEL_MSTROFORMDLINFOANDLOADTYP", true))
                {
                    provider.Add("@MODELINFOID", modelInfo);
                    provider.Add("@LOADTYPEID", (uint)loadType);

                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        Dictionary<LoadType, uint> loadTypeToDeviceTypeMapping = new Dictionary<LoadType, uint>();
                        uint type = reader.GetNotNullUInt32("MAESTRODEVICETYPEID");
                        loadTypeToDeviceTypeMapping.Add(loadType, type);
                        if (maestroDevicesToModelInfoLoadTypeMap.ContainsKey(modelInfo))
                        {
                            maestroDevicesToModelInfoLoadTypeMap[modelInfo] = loadTypeToDeviceTypeMapping;
                        }
                        else
                        {
                            maestroDevicesToModelInfoLoadTypeMap.Add(modelInfo, loadTypeToDeviceTypeMapping);
                        }
                        maestroDeviceType = (MaestroDeviceType)type;
                        // Only the first row counts; any further rows are ignored.
                        break;
                    }
                }
            }
            else
            {
                maestroDeviceType = (MaestroDeviceType)maestroDevicesToModelInfoLoadTypeMap[modelInfo][loadType];
            }
            return maestroDeviceType;
        }

        /// <summary>
        /// Follows the same caching pattern, keyed by primary device type and then by the alternate
        /// model object. A missing row returns Unknown and leaves the cache unchanged.
        /// </summary>
        public static MaestroDeviceType GetMaestroDeviceTypeForModelInfoAndAlternateMaestroDeviceType(MaestroDeviceType primaryMaestroDeviceType, ModelInfo alternateDeviceModelinfo)
        {
            MaestroDeviceType maestroDeviceType = MaestroDeviceType.Unknown;
            if (!maestroDeviceTypeToModelInfoAlternateMaestroDeviceTypeMap.ContainsKey(primaryMaestroDeviceType) || !maestroDeviceTypeToModelInfoAlternateMaestroDeviceTypeMap[primaryMaestroDeviceType].ContainsKey(alternateDeviceModelinfo))
            {
                using (var provider = DataAccessManager.NewModelInfoProvider("SEL_ALTERNATEMAESTRODEVICETYPE", true))
                {
                    provider.Add("@PRIMARYMAESTRODEVICETYPE", (int)primaryMaestroDeviceType);
                    provider.Add("@ALTMAESTRODEVICEMODELINFOID", alternateDeviceModelinfo.Id);

                    var reader = provider.ExecuteReader();
                    if (reader.Read())
                    {
                        Dictionary<ModelInfo, MaestroDeviceType> modelinfoToDeviceTypeMapping = new Dictionary<ModelInfo, MaestroDeviceType>();
                        MaestroDeviceType type = (MaestroDeviceType)reader.GetNotNullUInt32("ALTERNATEMAESTRODEVICETYPEID");
                        modelinfoToDeviceTypeMapping.Add(alternateDeviceModelinfo, type);
                        if (maestroDeviceTypeToModelInfoAlternateMaestroDeviceTypeMap.ContainsKey(primaryMaestroDeviceType))
                        {
                            // The guard above showed this model is not yet in the inner map, so
                            // this Add cannot hit a duplicate key.
                            maestroDeviceTypeToModelInfoAlternateMaestroDeviceTypeMap[primaryMaestroDeviceType].Add(alternateDeviceModelinfo, type);
                        }
                        else
                        {
                            maestroDeviceTypeToModelInfoAlternateMaestroDeviceTypeMap.Add(primaryMaestroDeviceType, modelinfoToDeviceTypeMapping);
                        }
                        maestroDeviceType = type;
                    }
                }
            }
            else
            {
                maestroDeviceType = maestroDeviceTypeToModelInfoAlternateMaestroDeviceTypeMap[primaryMaestroDeviceType][alternateDeviceModelinfo];
            }
            return maestroDeviceType;
        }

        /// <summary>
        /// Queries again on every call and replaces alternateMaestroDevices with a new map, so the
        /// property and callers of this method see the latest result. Only alternates whose model
        /// is in the current product mode are kept.
        /// </summary>
        public Dictionary<ModelInfo, MaestroDeviceType> GetAlternateDeviceList(MaestroDeviceType maestroDeviceType)
        {
            alternateMaestroDevices = new Dictionary<ModelInfo, MaestroDeviceType>();
            using (var provider = DataAccessManager.NewModelInfoProvider("SEL_MAESTROALTERNATEDEVICEINFO", true))
            {
                provider.Add("@MAESTRODEVICETYPE", (int)maestroDeviceType);

                var reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    ModelInfo alternateDeviceModelinfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ALTERNATEDEVICEMODELINFOID"));

                    // The filtered model list is rebuilt for each row before the membership test.
                    if (ProductInfo.Instance.GetFilteredModelsForCurrentProductMode().Select(modelInfo => modelInfo.Id).ToList().Contains(alternateDeviceModelinfo.Id))
                    {
                        MaestroDeviceType type = (MaestroDeviceType)reader.GetNotNullInt32("AlternateMaestroDeviceType");

                        alternateMaestroDevices.Add(alternateDeviceModelinfo, type);
                    }
                }
            }
            return alternateMaestroDevices;
        }

        /// <summary>
        /// Runs an uncached query for the primary device type of a model and load type. It uses
        /// only the first row and returns Unknown when no row is found.
        /// </summary>
        public static MaestroDeviceType GetPrimaryMaestroDeviceType(uint modelInfoId, LoadType loadType)
        {
            MaestroDeviceType maestroDeviceType = MaestroDeviceType.Unknown;
            using (var provider = DataAccessManager.NewModelInfoProvider("SEL_PRIMARYMAESTRODEVICETYPE", true))
            {
                provider.Add("@modelInfoId", modelInfoId);
                provider.Add("@loadType", (int)loadType);

                var reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    maestroDeviceType = (MaestroDeviceType)reader.GetNotNullUInt32("MaestroDeviceType");
                }
            }
            return maestroDeviceType;
        }

        /// <summary>
        /// The single query behind the lazy getters. With an Unknown device type it only makes sure
        /// the voltage map exists and leaves the other fields unset.
        /// </summary>
        private void FillMaestroDeviceInfoForMaestroDeviceType()
        {
            if (this.modelInfoVoltageTypeListMap == null)
            {
                this.modelInfoVoltageTypeListMap = new Dictionary<uint, List<VoltageTypes>>();
            }

            if (this.maestroDeviceType != MaestroDeviceType.Unknown)
            {
                uint tempValue;
                using (var provider = DataAccessManager.NewModelInfoProvider("SEL_MDLINFOFORMAESTRODEVICETYPE", true))
                {
                    provider.Add("@MAESTRODEVICETYPEID", (int)this.maestroDeviceType);

                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        tempValue = reader.GetNotNullUInt32("MODELINFOID");
                        // Rows for models outside the current product mode are skipped entirely,
                        // so they change neither the map nor the scalar fields.
                        if (ProductInfo.Instance.GetFilteredModelsForCurrentProductMode().Select(modelInfo => modelInfo.Id).Contains(tempValue))
                        {
                            List<VoltageTypes> tempVoltageTypes = (List<VoltageTypes>)ModelInfoController.GetController().VoltageInfos[reader.GetNotNullUInt32("VoltageTypeListId")];
                            this.modelInfoVoltageTypeListMap[tempValue] = tempVoltageTypes;
                            // Each accepted row overwrites the load type, neutral flag and
                            // category, so the values kept are those from the last accepted row.
                            this.loadType = (LoadType)reader.GetInt32("LOADTYPEID").Value;
                            hasNeutral = reader.GetBool("HASNEUTRAL");
                            this.maestroCategoryType = (MaestroCategoryType)reader.GetNotNullUInt32("MAESTROCATEGORYTYPEID");
                        }
                    }
                }
            }
        }
    }
}
