/*
 * Holds a smart lamp's reference attributes and links them to a model info record. These are
 * fixture product type, device class, form factor, channel config, warm-dim curve group and
 * supported load type. Objects are built in two ways. SmartLampInfoList reads every row once
 * through "SEL_SMARTLAMPINFOALL" and wraps each row with CreateNew. Fetch first looks in the
 * shared model info object cache and otherwise reads one row through "SEL_SMARTLAMPINFO". Both
 * paths fill fields only in InitializeFromDatabase. Objects built for the list are not added to
 * the cache, so Fetch for the same id makes a separate object. Emitter properties and dual CCT
 * config are queried lazily, per object, on first access.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// This class stores the SmartLamp Device related information.
    /// </summary>
    public class SmartLampInfo : ModelInfoComponentObjectBase
    {
        // Private Member Variables.
        private static List<SmartLampInfo> smartLampInfoList;
        /// <summary>
        /// Filled by SmartLampFixtureType.FromID from the stored fixture product type id.
        /// </summary>
        private SmartLampFixtureType fixtureProductType;
        /// <summary>
        /// Stored integer cast straight to the enum.
        /// </summary>
        private DeviceClass deviceClassType;
        /// <summary>
        /// Stored integer cast straight to the enum.
        /// </summary>
        private DeviceFormFactor formFactorType;
        /// <summary>
        /// Null until first read of DeviceEmitterPropertiesInfo; loaded by model info id.
        /// </summary>
        private DeviceEmitterPropertiesInfo deviceEmitterPropertiesInfo;
        /// <summary>
        /// Read from the nullable ChannelConfigType column; a row must hold a value there.
        /// </summary>
        private ChannelConfig channelConfig;
        /// <summary>
        /// Null until first read of DualCCTConfigInfo; loaded by channelConfigID.
        /// </summary>
        private DualCCTConfigInfo dualCCTConfigInfo;
        /// <summary>
        /// Read from the nullable WarmDimCurveGroupID column; a row must hold a value there.
        /// </summary>
        private WarmDimCurveGroupType warmDimCurveGroupType;
        /// <summary>
        /// Stays null when the row's ChannelConfigID column is null.
        /// </summary>
        private int? channelConfigID;
        /// <summary>
        /// Stored integer cast straight to the enum.
        /// </summary>
        private LoadType supportedLoadType;

        /// <summary>
        /// Private, so objects only come from CreateNew or Fetch, both of which initialize from a
        /// database row.
        /// </summary>
        private SmartLampInfo()
            : base(ModelInfoObjectType.SmartLampInfo)
        {
        }

        /// <summary>
        /// Gets Fixture Product Type.
        /// </summary>
        public SmartLampFixtureType FixtureProductType
        {
            get { return this.fixtureProductType; }
        }

        /// <summary>
        /// Gets Device Class Type.
        /// </summary>
        public DeviceClass DeviceClassType
        {
            get { return this.deviceClassType; }
        }

        /// <summary>
        /// Gets Device FormFactor
        /// </summary>
        public DeviceFormFactor FormFactor
        {
            get { return this.formFactorType; }
        }

        /// <summary>
        /// Gets Device ChannelConfig type
        /// </summary>
        public ChannelConfig ChannelConfig
        {
            get { return this.channelConfig; }
        }

        /// <summary>
        /// Gets Device WarmDimCurveGroup type
        /// </summary>
        public WarmDimCurveGroupType WarmDimCurveGroupType
        {
            get { return this.warmDimCurveGroupType; }
        }

        /// <summary>
        /// Gets the CCTConfig Info ID
        /// </summary>
        public int? ChannelConfigID
        {
            get { return this.channelConfigID; }
        }

        /// <summary>
        /// Gets Device Supported Type for this LoadType.
        /// </summary>
        public LoadType SupportedLoadType
        {
            get { return this.supportedLoadType; }
        }

        /// <summary>
        /// Gets the List of all SmartLamp Device Information.
        /// </summary>
        public static ReadOnlyCollection<SmartLampInfo> SmartLampInfoList
        {
            get
            {
                // Filled on first read only; later reads skip the query.
                if (smartLampInfoList == null)
                {
                    // A new list is filled before it is assigned, and rows are appended in result
                    // order.
                    List<SmartLampInfo> list = new ();

                    // One query returns all smart lamp rows, instead of one Fetch per id.
                    using (IDBProvider dBProvider = DataAccessManager.NewModelInfoProvider("SEL_SMARTLAMPINFOALL", true))
                    {
                        IBelridorDataReader reader = dBProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // CreateNew initializes each object from the current row; none is
                            // added to the model info object cache.
                            list.Add(CreateNew(reader));
                        }
                    }

                    smartLampInfoList = list;
                }

                // Each call returns a new read-only wrapper over the same list, so callers cannot
                // add or remove entries.
                return smartLampInfoList.AsReadOnly();
            }
        }

        /// <summary>
        /// Device Emitter Properties Info
        /// </summary>
        public DeviceEmitterPropertiesInfo DeviceEmitterPropertiesInfo
        {
            get
            {
                // A null field triggers the query again, so a model with no emitter row is queried
                // on every access.
                if (this.deviceEmitterPropertiesInfo == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_DeviceEmitterPropertiesInfos", true))
                    {
                          // Keyed by the linked model info's id, which SetModelInfo set during
                          // initialization.
                          dbProvider.Add("@ModelInfoID", this.ModelInfo.Id);
                          IBelridorDataReader reader = dbProvider.ExecuteReader();
                          // Only the first row is used; with no row the property returns null.
                          if (reader.Read())
                          {
                              this.deviceEmitterPropertiesInfo = DeviceEmitterPropertiesInfo.CreateNew(reader);
                          }
                    }
                }

                return this.deviceEmitterPropertiesInfo;
            }
        }

        /// <summary>
        /// Dual CCTConfig Info
        /// </summary>
        public DualCCTConfigInfo DualCCTConfigInfo
        {
            get
            {
                if (this.dualCCTConfigInfo == null)
                {
                    // Same lazy pattern as emitter properties, but keyed by the channel config id
                    // read from the lamp's row.
                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_DualCCTConfigInfo", true))
                    {
                        // Passes channelConfigID, which is null when the lamp row had no
                        // ChannelConfigID.
                        dbProvider.Add("@CCTConfigInfoID", this.channelConfigID);
                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        if (reader.Read())
                        {
                            this.dualCCTConfigInfo = DualCCTConfigInfo.CreateNew(reader);
                        }
                    }
                }

                return this.dualCCTConfigInfo;
            }
        }

        /// <summary>
        /// Creates the SmartLamp Info.
        /// </summary>
        /// <param name="reader">Reader for the Result Set.</param>
        /// <returns>New SmartLamp Info Instance.</returns>
        public static SmartLampInfo CreateNew(IBelridorDataReader reader)
        {
            // The reader must already be positioned on a row; CreateNew does not call Read.
            SmartLampInfo smartLampInfo = new SmartLampInfo();
            smartLampInfo.InitializeFromDatabase(reader);
            return smartLampInfo;
        }

        /// <summary>
        /// Create an instance from the database.
        /// </summary>
        /// <param name="id">SmartLampInfoID</param>
        /// <returns>New SmartLampInfo Instance or null.</returns>
        public static SmartLampInfo Fetch(uint id)
        {
            // The shared cache is keyed by object type and id, so a cached lamp is returned
            // without a query.
            SmartLampInfo smartLampInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SmartLampInfo, id) as SmartLampInfo;
            // Only a cache miss reaches the database.
            if (smartLampInfo == null)
            {
                smartLampInfo = new SmartLampInfo();
                smartLampInfo.DBFetch(id);
                // Only an object that passes HasValidId is cached and returned; otherwise the
                // caller receives null.
                if (!smartLampInfo.HasValidId)
                {
                    smartLampInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(smartLampInfo);
                }
            }

            return smartLampInfo;
        }

        /// <summary>
        /// Database Fetch of the SmartLamp Information.
        /// </summary>
        /// <param name="id">SmartLampInfoID</param>
        protected void DBFetch(uint id)
        {
            // Single-row query for the given SmartLampInfoID.
            using (IDBProvider dBProvider = DataAccessManager.NewModelInfoProvider("SEL_SMARTLAMPINFO", true))
            {
                // Fill in the required params and execute
                dBProvider.Add("@SmartLampInfoID", id);
                IBelridorDataReader reader = dBProvider.ExecuteReader();

                // Initialize from Database
                if (reader.Read())
                {
                    // With no row, no field is set and the object keeps its defaults.
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes from the Database.
        /// </summary>
        /// <param name="reader">Reader to the Results set from the Database.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // From the base class.
            this.Id = reader.GetNotNullUInt32("SMARTLAMPINFOID");
            // Links this record to its model info by id.
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));

            // Converted from an id through FromID rather than by a cast.
            this.fixtureProductType = SmartLampFixtureType.FromID(reader.GetNotNullInt32("FIXTUREPRODUCTTYPEID"));
            this.deviceClassType = (DeviceClass)reader.GetNotNullInt32("DEVICECLASSTYPEID");
            this.formFactorType = (DeviceFormFactor)reader.GetNotNullInt32("FORMFACTORID");

            // Read as nullable, because this column may be null in the data.
            int? channelConfigValue = reader.GetInt32("ChannelConfigID");
            if (channelConfigValue.HasValue)
            {
                this.channelConfigID = channelConfigValue.Value;
            }

            // These two read nullable values and take .Value, so a null in either column throws
            // InvalidOperationException during initialization.
            this.channelConfig = (ChannelConfig)reader.GetInt32("ChannelConfigType").Value;
            this.warmDimCurveGroupType = (WarmDimCurveGroupType)reader.GetInt32("WarmDimCurveGroupID").Value;
            // Stored integer cast straight to the enum.
            this.supportedLoadType = (LoadType)reader.GetNotNullInt32("LoadTypeID");
        }
    }
}
