namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    #region using directives...

    using InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion using directives

    /// <summary>
    /// Class representing Shade Modelinfo.
    /// </summary>
    public class ShadeTypeInfo : ModelInfoComponentObjectBase
    {
        #region private variables

        private ShadeType shadeType;
        private uint? modelInfoId;
        private string modelNumber;
        private string description;
        private string family;
        private List<FabricType> shadeFabricTypeList;
        private List<DriveType> shadeDriveTypeList;
        private List<ShadeDrawSide> shadeDrawSideList;
        private List<ShadeCommunicationType> shadeCommunicationTypeList;

        private MultiKeyDictionary<ShadeCommunicationType, ShadeOperatorType, List<PowerType>> powerTypeMappingWithCommunicationType;
        #endregion private variables

        #region private methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ShadeTypeInfo"/> class.
        /// </summary>
        private ShadeTypeInfo()
            : base(ModelInfoObjectType.ShadeTypeInfo)
        {
        }

        /// <summary>
        /// Fetches the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>Shade Object</returns>
        public static ShadeTypeInfo Fetch(uint id)
        {
            ShadeTypeInfo shadeTypeInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ShadeTypeInfo, id) as ShadeTypeInfo;
            if (shadeTypeInfo == null)
            {
                shadeTypeInfo = new ShadeTypeInfo();
                shadeTypeInfo.DBFetch(id);
                if (!shadeTypeInfo.HasValidId)
                {
                    shadeTypeInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(shadeTypeInfo);
                }
            }

            return shadeTypeInfo;
        }

        /// <summary>
        /// DBs the fetch.
        /// </summary>
        /// <param name="id">The id.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ShadeTypeInfo", true))
            {
                provider.Add("@ShadeTypeID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes from database.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("SHADETYPEID");
            this.ShadeType = (ShadeType)Enum.GetValues(typeof(ShadeType)).GetValue((long)this.Id);
            this.ShadeGroupType = (ShadeGroupType)reader.GetNotNullInt32("SHADEGROUPTYPE");
            this.IsIHASupported = reader.GetBool("ISIHASUPPORTEDSHADE");
            this.ModelAppearance = reader.GetString("MODELAPPEARANCE");
        }

        /// <summary>
        /// Gets or sets the type of the shade.
        /// </summary>
        /// <value>
        /// The type of the shade.
        /// </value>
        public ShadeType ShadeType
        {
            get { return this.shadeType; }
            set { this.shadeType = value; }
        }

        /// <summary>
        /// Gets the model info id.
        /// </summary>
        /// <value>
        /// The model info id.
        /// </value>
        public uint? ModelInfoId
        {
            get
            {
                if (this.modelInfoId == null)
                {
                    FillShadeTypeInfoModelInfoValues();
                }

                return this.modelInfoId;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {
                if (this.description == null)
                {
                    FillShadeTypeInfoModelInfoValues();
                }

                return this.description;
            }
        }

        /// <summary>
        /// Gets the shade group type (Roller, Cellular, Horizontal Venetian or Vertical Vanes).
        /// </summary>
        /// <value>The shade group type.</value>
        public ShadeGroupType ShadeGroupType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ShadeTypeInfo"/> is IHA Supported.
        /// </summary>
        /// <value><c>true</c> if IHA supported; otherwise, <c>false</c>.</value>
        public bool IsIHASupported { get; private set; }

        /// <summary>
        /// Gets the family.
        /// </summary>
        /// <value>
        /// The family.
        /// </value>
        public string Family
        {
            get
            {
                if (this.family == null)
                {
                    FillShadeTypeInfoModelInfoValues();
                }

                return this.family;
            }
        }

        /// <summary>
        /// Gets the model number.
        /// </summary>
        /// <value>
        /// The model number.
        /// </value>
        public string ModelNumber
        {
            get
            {
                if (this.modelNumber == null)
                {
                    FillShadeTypeInfoModelInfoValues();
                }

                return this.modelNumber;
            }
        }

        /// <summary>
        /// Gets the model appearance.
        /// </summary>
        /// <value>
        /// The model appearance.
        /// </value>
        public string ModelAppearance { get; private set; }

        /// <summary>
        /// Gets the model appearance enum.
        /// </summary>
        public object GetModelAppearanceEnum()
        {
            object modelAppearanceType = ModelAppearanceType.ShadeKits.Unknown;
            ModelAppearanceType.VenetianBlindsKits venetianBlindType;
            if (this.shadeType == ShadeType.VenetianBlinds && Enum.TryParse(this.ModelAppearance, out venetianBlindType))
            {
                return venetianBlindType;
            }
            else
            {
                ModelAppearanceType.ShadeKits shadeKits;
                if (Enum.TryParse(this.ModelAppearance, out shadeKits))
                {
                    return shadeKits;
                }
            }

            return modelAppearanceType;
        }

        /// <summary>
        /// Gets the fabric types.
        /// </summary>
        /// <value>
        /// The fabric types.
        /// </value>
        public List<FabricType> FabricTypes
        {
            get
            {
                if (this.shadeFabricTypeList == null)
                {
                    this.shadeFabricTypeList = this.GetShadeFabricTypeList(this.ShadeType);
                }

                return this.shadeFabricTypeList;
            }
        }

        /// <summary>
        /// Gets the drive type list.
        /// </summary>
        /// <value>
        /// The drive type list.
        /// </value>
        public List<DriveType> DriveTypes
        {
            get
            {
                if (this.shadeDriveTypeList == null)
                {
                    this.shadeDriveTypeList = this.GetShadeDriveTypeList(this.ShadeType);
                }

                return this.shadeDriveTypeList;
            }
        }

        /// <summary>
        /// Gets the draw side list.
        /// </summary>
        /// <value>
        /// The draw side list.
        /// </value>
        public List<ShadeDrawSide> DrawSides
        {
            get
            {
                if (this.shadeDrawSideList == null)
                {
                    this.shadeDrawSideList = this.GetShadeDrawSideList(this.ShadeType);
                }

                return this.shadeDrawSideList;
            }
        }

        /// <summary>
        /// Gets the communication type list.
        /// </summary>
        /// <value>
        /// The communication type list.
        /// </value>
        public List<ShadeCommunicationType> ShadeCommunicationTypes
        {
            get
            {
                List<ShadeCommunicationType> communicationTypes = this.AllShadeCommunicationTypes.Where(communicationType => communicationType.IsAccessibleInUserChannel() && ProductInfo.Instance.ShadeCommunicationTypes.Contains(communicationType)).ToList();

                if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    communicationTypes.Remove(ShadeCommunicationType.Animation);
                }

                return communicationTypes;
            }
        }

        /// <summary>
        /// Gets all shade communication types.
        /// </summary>
        /// <value>
        /// All shade communication types.
        /// </value>
        public List<ShadeCommunicationType> AllShadeCommunicationTypes
        {
            get
            {
                if (this.shadeCommunicationTypeList == null)
                {
                    this.shadeCommunicationTypeList = this.GetShadeCommunicationTypeList(this.ShadeType);
                }

                return this.shadeCommunicationTypeList;
            }
        }

        /// <summary>
        /// Conatins power types list for the Communication Types
        /// </summary>
        /// <value>
        /// The power type mapping with communication type.
        /// </value>
        private MultiKeyDictionary<ShadeCommunicationType, ShadeOperatorType, List<PowerType>> PowerTypeMappingWithCommunicationType
        {
            get
            {
                if (this.powerTypeMappingWithCommunicationType == null)
                {
                    this.FetchPowerTypeList();
                }

                return this.powerTypeMappingWithCommunicationType;
            }
        }

        /// <summary>
        /// Gets the power types.
        /// </summary>
        /// <param name="communicationType">Type of the communication.</param>
        public IEnumerable<PowerType> GetPowerTypes(ShadeCommunicationType communicationType)
        {
            List<PowerType> powerTypes = new List<PowerType>();

            if (this.PowerTypeMappingWithCommunicationType.ContainsKey(communicationType))
            {
                powerTypes.AddRange(this.PowerTypeMappingWithCommunicationType[communicationType].Values.SelectMany(v => v));
            }

            return powerTypes;
        }

        /// <summary>
        /// Gets the power types from Communication & Operator Type
        /// </summary>
        /// <param name="communicationType">Type of the communication.</param>
        /// <param name="shadeOperatorType">Type of the shade operator permissible for the shade.</param>
        internal IEnumerable<PowerType> GetPowerTypes(ShadeCommunicationType communicationType, ShadeOperatorType shadeOperatorType)
        {
            List<PowerType> powerTypes = new List<PowerType>();

            if (this.PowerTypeMappingWithCommunicationType.ContainsKey(communicationType, shadeOperatorType))
            {
                powerTypes.AddRange(this.PowerTypeMappingWithCommunicationType[communicationType][shadeOperatorType]);
            }

            return powerTypes;
        }

        /// <summary>
        /// Gets the compatible operator types with power.
        /// </summary>
        internal IEnumerable<ShadeOperatorType> GetCompatibleOperatorTypes()
        {
            return this.PowerTypeMappingWithCommunicationType.GetKeys().SelectMany(key => this.PowerTypeMappingWithCommunicationType[key].Keys).Distinct();
        }

        /// <summary>
        /// Gets the type of the shade communication.
        /// </summary>
        /// <returns>CommunicationType</returns>
        private List<ShadeCommunicationType> GetShadeCommunicationTypeList(ShadeType shadeType)
        {
            List<ShadeCommunicationType> communicationTypeList = new List<ShadeCommunicationType>();

            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_SHADECOMNTYPEFORSHADETYPE", true))
            {
                provider.Add("@ShadeTypeInfoID", (int)shadeType);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    ShadeCommunicationType communicationType = (ShadeCommunicationType)(byte)reader.GetNotNullUInt32("ShadeComnTypeID");
                    communicationTypeList.Add(communicationType);
                }
            }

            return communicationTypeList;
        }

        /// <summary>
        /// Fetches the power type list.
        /// </summary>
        private void FetchPowerTypeList()
        {
            this.powerTypeMappingWithCommunicationType = new MultiKeyDictionary<ShadeCommunicationType, ShadeOperatorType, List<PowerType>>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_POWERTYPEFORSHADE", true))
            {
                provider.Add("@ShadeTypeInfoID", (int)this.ShadeType);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    ShadeCommunicationType commType = (ShadeCommunicationType)(byte)(reader.GetNotNullUInt32("COMMUNICATIONTYPEID"));
                    ShadeOperatorType opratorType = (ShadeOperatorType)(byte)(reader.GetNotNullUInt32("SHADEOPERATORTYPEID"));
                    PowerType powerType = (PowerType)(int)(reader.GetNotNullUInt32("POWERTYPEID"));

                    if (this.powerTypeMappingWithCommunicationType.ContainsKey(commType, opratorType))
                    {
                        this.powerTypeMappingWithCommunicationType[commType][opratorType].Add(powerType);
                    }
                    else
                    {
                        this.powerTypeMappingWithCommunicationType.Add(commType, opratorType, new List<PowerType> { powerType });
                    }
                }
            }
        }

        /// <summary>
        /// Gets the shade fabric type list.
        /// </summary>
        /// <returns>FabricType</returns>
        private List<FabricType> GetShadeFabricTypeList(ShadeType shadetype)
        {
            this.shadeFabricTypeList = new List<FabricType>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FabricTypesForShadeType", true))
            {
                provider.Add("@ShadeTypeInfoID", (int)shadetype);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    FabricType fabricType = (FabricType)(int)reader.GetNotNullUInt32("FabricTypeID");
                    if (ProductInfo.Instance.FabricTypes.Contains(fabricType))
                    {
                        this.shadeFabricTypeList.Add(fabricType);
                    }
                }
            }

            return this.shadeFabricTypeList;
        }

        /// <summary>
        /// Gets the shade drive type list.
        /// </summary>
        /// <returns>DriveType</returns>
        private List<DriveType> GetShadeDriveTypeList(ShadeType shadetype)
        {
            this.shadeDriveTypeList = new List<DriveType>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_DriveTypesForShadeType", true))
            {
                provider.Add("@ShadeTypeInfoID", (int)shadetype);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    DriveType driveType = (DriveType)(int)reader.GetNotNullUInt32("DriveTypeID");
                    this.shadeDriveTypeList.Add(driveType);
                }
            }

            return this.shadeDriveTypeList;
        }

        /// <summary>
        /// Gets the shade draw side list.
        /// </summary>
        /// <returns>ShadeDrawSide</returns>
        private List<ShadeDrawSide> GetShadeDrawSideList(ShadeType shadetype)
        {
            this.shadeDrawSideList = new List<ShadeDrawSide>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_DRAWSIDESFORSHADETYPE", true))
            {
                provider.Add("@ShadeTypeInfoID", (int)shadetype);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    ShadeDrawSide drawSide = (ShadeDrawSide)(int)reader.GetNotNullUInt32("DRAWSIDEID");
                    this.shadeDrawSideList.Add(drawSide);
                }
            }

            return this.shadeDrawSideList;
        }

        /// <summary>
        /// Clears the shade model information.
        /// </summary>
        private void ClearModelInfoDetails()
        {
            this.modelInfoId = null;
            this.modelNumber = null;
            this.description = null;
            this.family = null;
        }
        #endregion private methods

        /// <summary>
        /// Clears the model info detailsfor shade type.
        /// </summary>
        /// <param name="shadeType">Type of the shade.</param>
        public static void ClearModelInfoDetailsForShadeType(ShadeType shadeType)
        {
            var shadeTypeInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ShadeTypeInfo, (uint)shadeType) as ShadeTypeInfo;
            if (shadeTypeInfo != null)
            {
                shadeTypeInfo.ClearModelInfoDetails();
            }
        }

        /// <summary>
        /// Fills the shade type information model information values.
        /// </summary>
        private void FillShadeTypeInfoModelInfoValues()
        {
            var modelInfosForCurrentMode = ProductInfo.Instance.GetFilteredModelsForCurrentProductMode();
            using (var dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ALLMDLINFOSFORSHADETYPEINFO ", true))
            {
                dbProvider.Add("@ShadeTypeID", (int)this.shadeType);
                var reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
                    if (modelInfosForCurrentMode.Contains(modelInfo))
                    {
                        this.modelInfoId = modelInfo.Id;
                        this.modelNumber = reader.GetString("ModelNumber");
                        this.description = BelridorI18NReader.GetReader().GetInstance().GetString(reader.GetNotNullI18NStringKey("DESCRIPTIONSTRINGKEY", "DESCRIPTION"), null);
                        this.family = BelridorI18NReader.GetReader().GetInstance().GetString(reader.GetNotNullI18NStringKey("SHADEFAMILYSTRINGKEY", "FAMILY"), null);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the new if not in cache else return cached version.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>Shade Type Info</returns>
        internal static ShadeTypeInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("SHADETYPEID").Value, reader);
        }

        /// <summary>
        /// Fetches the internal.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>Shade Type Info</returns>
        private static ShadeTypeInfo FetchInternal(uint id, IBelridorDataReader reader)
        {
            ShadeTypeInfo shadeTypeInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ShadeTypeInfo, id) as ShadeTypeInfo;

            if (shadeTypeInfo == null)
            {
                shadeTypeInfo = new ShadeTypeInfo();

                if (reader == null)
                {
                    shadeTypeInfo.DBFetch(id);
                }
                else
                {
                    shadeTypeInfo.InitializeFromDatabase(reader);
                }

                ModelInfoController.GetController().ModelInfoObjectCache.Add(shadeTypeInfo);
            }

            return shadeTypeInfo;
        }
    }
}
