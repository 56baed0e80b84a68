/*
 * Represents a software license reference record with its project license type, package and
 * QuantumVue flags, and linked model info. Fetch returns the object from the shared model info
 * object cache. On a miss it reads one row through "SEL_SOFTWARELICENSEINFO" and caches only a
 * valid result. GetAllSoftwareLicenseInfo reads every license id once through
 * "SEL_SOFTWARELICENSEINFOS" and resolves each through Fetch. List entries are therefore the same
 * objects Fetch returns, and the list itself is kept static after the first read.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Defines the <see cref="SoftwareLicenseInfo" />
    /// </summary>
    public class SoftwareLicenseInfo : ModelInfoComponentObjectBase
    {
        // private member variables
        private RentaTiawareLicenseType rentaTiawareLicenseType;
        /// <summary>
        /// Read with GetBool from the IsPackage column.
        /// </summary>
        private bool isPackage;
        /// <summary>
        /// Read with GetBool from the IsQuantumVueLicense column.
        /// </summary>
        private bool isQuantumVueLicense;

        /// <summary>
        /// Null until the first read of GetAllSoftwareLicenseInfo, then kept for the process
        /// lifetime.
        /// </summary>
        private static ReadOnlyCollection<SoftwareLicenseInfo> allSoftwareLicenseInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareLicenseInfo"/> class.
        /// </summary>
        private SoftwareLicenseInfo()
            : base(ModelInfoObjectType.SoftwareLicenseInfo)
        {
        }

        /// <summary>
        /// Gets Project Software license type
        /// </summary>
        public RentaTiawareLicenseType RentaTiawareLicenseType
        {
            get { return this.rentaTiawareLicenseType; }
        }

        /// <summary>
        /// Gets a value indicating whether IsPackage
        /// </summary>
        public bool IsPackage
        {
            get { return this.isPackage; }
        }

        /// <summary>
        /// Gets a value indicating whether the license is for QuantumVue.
        /// </summary>
        public bool IsQuantumVueLicense
        {
            get { return this.isQuantumVueLicense; }
        }

        /// <summary>
        /// Gets the List of all SoftwareLicenseInfos.
        /// </summary>
        public static ReadOnlyCollection<SoftwareLicenseInfo> GetAllSoftwareLicenseInfo
        {
            get
            {
                // Only the first call runs the query; later calls return the stored collection.
                if (allSoftwareLicenseInfo == null)
                {
                    List<SoftwareLicenseInfo> softwareLicenseInfoList = new ();

                    // The list query supplies ids only; each object is then loaded by its own
                    // Fetch.
                    using (IDBProvider dBProvider = DataAccessManager.NewModelInfoProvider("SEL_SOFTWARELICENSEINFOS", true))
                    {
                        IBelridorDataReader reader = dBProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each id costs a cache lookup and, on a miss, a second single-row
                            // query; if Fetch returns null, that null is added as an entry.
                            softwareLicenseInfoList.Add(SoftwareLicenseInfo.Fetch(reader.GetNotNullUInt32("SoftwareLicenseID")));
                        }
                    }

                    // Wrapped as read-only before storing, so callers cannot change the shared
                    // list.
                    allSoftwareLicenseInfo = softwareLicenseInfoList.AsReadOnly();
                }

                return allSoftwareLicenseInfo;
            }
        }

        /// <summary>
        /// Create an instance from the database.
        /// </summary>
        /// <param name="id">The SoftwareLicenseInfoID.</param>
        /// <returns>New SoftwareLicenseInfo Instance or null.</returns>
        public static SoftwareLicenseInfo Fetch(uint id)
        {
            // The shared cache is keyed by object type and id.
            SoftwareLicenseInfo softwareLicenseInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SoftwareLicenseInfo, id) as SoftwareLicenseInfo;

            if (softwareLicenseInfo == null)
            {
                softwareLicenseInfo = new SoftwareLicenseInfo();
                softwareLicenseInfo.DBFetch(id);
                // Only an object passing HasValidId is cached; otherwise null is returned and the
                // next Fetch for that id queries again.
                if (!softwareLicenseInfo.HasValidId)
                {
                    softwareLicenseInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(softwareLicenseInfo);
                }
            }

            return softwareLicenseInfo;
        }

        /// <summary>
        /// Database Fetch of the SoftwareLicenseInfo Information.
        /// </summary>
        /// <param name="id">SoftwareLicenseInfoID</param>
        protected void DBFetch(uint id)
        {
            // Single-row query for one license id.
            using (IDBProvider dBProvider = DataAccessManager.NewModelInfoProvider("SEL_SOFTWARELICENSEINFO", true))
            {
                // Fill in the required params and execute
                dBProvider.Add("@INPSOFTWARELICENSEID", id);
                IBelridorDataReader reader = dBProvider.ExecuteReader();

                // Initialize from Database
                if (reader.Read())
                {
                    // With no row, the object keeps its defaults.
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
            this.Id = reader.GetNotNullUInt32("SoftwareLicenseID");
            // The stored unsigned value is cast straight to the enum.
            this.rentaTiawareLicenseType = (RentaTiawareLicenseType)reader.GetNotNullUInt32("SoftwareLicenseType");
            this.isPackage = reader.GetBool("IsPackage");
            this.isQuantumVueLicense = reader.GetBool("IsQuantumVueLicense");
            uint modelInfoID = reader.GetNotNullUInt32("ModelInfoID");
            // Links this license to its model info by id.
            this.SetModelInfo(modelInfoID);
        }
    }
}
