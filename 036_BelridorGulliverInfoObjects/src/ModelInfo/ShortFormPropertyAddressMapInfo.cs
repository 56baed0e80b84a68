namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// ShortFormPropertyAddressMapInfo
    /// </summary>
    public class ShortFormPropertyAddressMapInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// The ComponentNumber
        /// </summary>
        private uint componentNumber;

        /// <summary>
        /// The ReferenceComponentNumber
        /// </summary>
        private uint referenceComponentNumber;

        /// <summary>
        /// TheRuntimePropertyNumber
        /// </summary>
        private RuntimePropertyNumberEnum runtimePropertyNumber;

        /// <summary>
        /// The propertySize
        /// </summary>
        private ShortFormPropertyAddressSize propertySize = ShortFormPropertyAddressSize.Eight;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortFormPropertyAddressMapInfo" /> class.
        /// </summary>
        private ShortFormPropertyAddressMapInfo()
            : base(ModelInfoObjectType.ShortFormPropertyAddressMapInfo)
        {
        }

        /// <summary>
        /// Gets a value indicating the ComponentNumber.
        /// </summary>
        public uint ComponentNumber
        {
            get { return this.componentNumber; }
        }

        /// <summary>
        /// Gets a value indicating the ReferenceComponentNumber.
        /// </summary>
        public uint ReferenceComponentNumber
        {
            get { return this.referenceComponentNumber; }
        }

        /// <summary>
        /// Gets a value indicating the RuntimePropertyNumber.
        /// </summary>
        public RuntimePropertyNumberEnum RuntimePropertyNumber
        {
            get { return this.runtimePropertyNumber; }
        }

        /// <summary>
        /// Gets the size of the property.
        /// </summary>
        /// <value>
        /// The size of the property.
        /// </value>
        public ShortFormPropertyAddressSize PropertySize
        {
            get { return this.propertySize; }
        }

        /// <summary>
        /// Gets the component type.
        /// </summary>
        /// <value>
        /// The component type.
        /// </value>
        public override ComponentType ComponentType
        {
            get { return ComponentType.ShortFormPropertyAddressMapInfo; }
        }

        /// <summary>
        /// Creates the new.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>ShortFormPropertyAddressMapInfo</returns>
        internal static ShortFormPropertyAddressMapInfo CreateNew(IBelridorDataReader reader)
        {
            ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfoObject = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ShortFormPropertyAddressMapInfo, reader.GetNotNullUInt32("ShrtFrmPropertyAddressMapInfoId")) as ShortFormPropertyAddressMapInfo;
            if (shortFormPropertyAddressMapInfoObject == null)
            {
                shortFormPropertyAddressMapInfoObject = new ShortFormPropertyAddressMapInfo();
                shortFormPropertyAddressMapInfoObject.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(shortFormPropertyAddressMapInfoObject);
            }

            return shortFormPropertyAddressMapInfoObject;
        }

        /// <summary>
        /// Fetches the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>ShortFormPropertyAddressMapInfo</returns>
        public static ShortFormPropertyAddressMapInfo Fetch(uint id)
        {
            ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfoObject = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ShortFormPropertyAddressMapInfo, id) as ShortFormPropertyAddressMapInfo;
            if (shortFormPropertyAddressMapInfoObject == null)
            {
                shortFormPropertyAddressMapInfoObject = new ShortFormPropertyAddressMapInfo();
                shortFormPropertyAddressMapInfoObject.DBFetch(id);
                if (!shortFormPropertyAddressMapInfoObject.HasValidId)
                {
                    shortFormPropertyAddressMapInfoObject = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(shortFormPropertyAddressMapInfoObject);
                }
            }

            return shortFormPropertyAddressMapInfoObject;
        }

        /// <summary>
        /// DBs the fetch.
        /// </summary>
        /// <param name="id">The id.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ShrtFrmPropAddrMapInfo", true))
            {
                provider.Add("@InpShrtFrmPropertyAddrMapInfoId", id);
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
            this.Id = reader.GetNotNullUInt32("ShrtFrmPropertyAddressMapInfoId");
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            this.componentNumber = reader.GetNotNullUInt32("ComponentNumber");
            this.referenceComponentNumber = reader.GetNotNullUInt32("ReferenceComponentNumber");
            this.runtimePropertyNumber = (RuntimePropertyNumberEnum)(int)reader.GetNotNullUInt32("RuntimePropertyNumber");
            this.propertySize = (ShortFormPropertyAddressSize)reader.GetNotNullInt32("PropertySizeListID");
        }
    }
}
