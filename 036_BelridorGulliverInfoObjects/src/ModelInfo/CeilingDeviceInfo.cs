/*
 * Describes a ceiling-mounted device model: its ceiling type, device class, number of components,
 * manual-programming flag, optional faceplate system, RF frequency and smart ballast setting.
 * Fetch returns the cached instance or loads one row through DBFetch, and it caches the object
 * only when that row set a valid id. Family and product are not stored; they are derived from the
 * device class on demand through base-class helpers.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CeilingDeviceInfo : ModelInfoComponentObjectBase
    {
        #region Constructors
        private CeilingDeviceInfo()
            : base(ModelInfoObjectType.CeilingDeviceInfo)
        {
        }
        #endregion Constructors

        #region Public Properties

        CeilingDeviceType ceilingDeviceType;
        public CeilingDeviceType CeilingDeviceType
        {
            get { return ceilingDeviceType; }
        }

        private DeviceClass deviceClassType;
        public DeviceClass DeviceClassType
        {
            get { return deviceClassType; }
        }

        /// <summary>
        /// Computed from the device class on every read rather than stored, so it always follows
        /// DeviceClassType.
        /// </summary>
        public DeviceFamily DeviceFamilyType
        {
            get { return GetDeviceFamilyType((uint)DeviceClassType); }
        }

        /// <summary>
        /// Derived the same way as the family, from the device class on every read.
        /// </summary>
        public DeviceProduct DeviceProductType
        {
            get { return GetDeviceProduct((uint)DeviceClassType); }
        }

        uint numberOfComponents;
        public uint NumberOfComponents
        {
            get { return numberOfComponents; }
        }

        bool canBeManuallyProgrammed;
        public bool CanBeManuallyProgrammed
        {
            get { return canBeManuallyProgrammed; }
        }

        private FaceplateSystemInfo faceplateSystemInfo;
        public FaceplateSystemInfo FaceplateSystemInfo
        {
            get { return faceplateSystemInfo; }
        }

        RFFrequencyType rfFrequency;
        public RFFrequencyType RFFrequency
        {
            get { return rfFrequency; }
        }

        SmartLoadBallast smartLoadBallast;
        public SmartLoadBallast SmartLoadBallast
        {
            get { return this.smartLoadBallast; }
        }
        #endregion Public Properties

        #region Private/Internal Methods
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("CeilingDeviceInfoID");
            // Links this record to its owning model by that model's id.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            ceilingDeviceType = (CeilingDeviceType)reader.GetNotNullUInt32("CeilingDeviceTypeID");
            numberOfComponents = reader.GetNotNullUInt32("NumberOfComponents");
            // The class id is read as a signed value, unlike the other ids here, and then cast to
            // DeviceClass.
            deviceClassType = (DeviceClass)reader.GetNotNullInt32("QSDeviceClassTypeID");
            // The faceplate is optional, and a null id leaves the property null. Otherwise it is
            // fetched now, through its own cache, rather than on first use.
            if (reader.GetUInt32("FaceplateSystemInfoID").HasValue)
            {
                faceplateSystemInfo = FaceplateSystemInfo.Fetch(reader.GetNotNullUInt32("FaceplateSystemInfoID"));
            }
            canBeManuallyProgrammed = reader.GetBool("CanBeManuallyProgrammed");
            // Byte columns are cast directly, so any stored value becomes an enum value even if it
            // has no name.
            rfFrequency = (RFFrequencyType)(reader.GetByte("RFFrequency"));
            smartLoadBallast = (SmartLoadBallast)(reader.GetByte("SmartBallastController"));
        }

        /// <summary>
        /// Checks the cache first. A miss loads the row; if no row set a valid id the result is
        /// null and nothing is cached, so the next call queries again.
        /// </summary>
        public static CeilingDeviceInfo Fetch(uint id)
        {
            CeilingDeviceInfo retObj = (CeilingDeviceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.CeilingDeviceInfo, id);
            if (retObj == null)
            {
                retObj = new CeilingDeviceInfo();
                retObj.DBFetch(id);
                if (!retObj.HasValidId)
                {
                    retObj = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(retObj);
                }
            }
            return retObj;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_CeilingDeviceInfo", true))
            {
                dbProvider.Add("@CeilingDeviceInfoID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Only the first row is read; with none, the object keeps an invalid Id.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion Private/Internal Methods
    }
}
