/*
 * Represents one startup and warranty option: its startup type, warranty duration and localized
 * description, linked to a model info. Fetch returns the object from the shared model info object
 * cache. On a miss it reads one row through "sel_tblwarrantydurationmapinfo" and caches only a
 * valid result. GetAllStartupAndWarrantyTypes reads every map id once and resolves each through
 * Fetch, keeping the list for the process lifetime. The international list is derived from that
 * full list on every call by dropping phone startup options.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

    /// <summary>
    /// This class stores the WarrantyDurationMap Device related information.
    /// </summary>
    public class StartupWarrantyAndDurationInfo : ModelInfoComponentObjectBase
    {
        // Private Member Variables.
        private StartupAndWarrantyType startupAndWarrantyType;
        /// <summary>
        /// Stored unsigned value cast straight to the enum.
        /// </summary>
        private WarrantyDurationType warrantyDurationType;
        /// <summary>
        /// Built from the key and id columns; resolved to text only when Description is read.
        /// </summary>
        private I18NStringKey descriptionStringKey;

        /// <summary>
        /// Null until the first read of GetAllStartupAndWarrantyTypes.
        /// </summary>
        private static ReadOnlyCollection<StartupWarrantyAndDurationInfo> allStartupAndWarrantyTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="StartupWarrantyAndDurationInfo"/> class.
        /// </summary>
        private StartupWarrantyAndDurationInfo()
            : base(ModelInfoObjectType.StartupWarrantyAndDurationInfo)
        {
        }

        /// <summary>
        /// Gets the StartupAndWarrantyType
        /// </summary>
        public StartupAndWarrantyType StartupAndWarrantyType
        {
            get { return this.startupAndWarrantyType; }
        }

        /// <summary>
        /// Gets the WarrantyDurationType.
        /// </summary>
        public WarrantyDurationType WarrantyDurationType
        {
            get { return this.warrantyDurationType; }
        }

        /// <summary>
        /// Gets the description of the startup and warranty option
        /// </summary>
        public string Description
        {
            // Looked up anew on each read, with no culture and an empty argument array.
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(this.descriptionStringKey, null, new object[0]); }
        }

        /// <summary>
        /// Gets the List of all startup and warranty options.
        /// </summary>
        public static ReadOnlyCollection<StartupWarrantyAndDurationInfo> GetAllStartupAndWarrantyTypes
        {
            get
            {
                // Only the first call runs the query; later calls return the stored collection.
                if (allStartupAndWarrantyTypes == null)
                {
                    List<StartupWarrantyAndDurationInfo> startupWarrantyAndDurationInfoList = new ();

                    // The list query supplies ids only; each option is loaded by its own Fetch.
                    using (IDBProvider dBProvider = DataAccessManager.NewModelInfoProvider("sel_tblwarrantydurationmapinfos", true))
                    {
                        IBelridorDataReader reader = dBProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each id costs a cache lookup and, on a miss, a single-row query; if
                            // Fetch returns null, that null is added as an entry.
                            startupWarrantyAndDurationInfoList.Add(StartupWarrantyAndDurationInfo.Fetch(reader.GetNotNullUInt32("WarrantyDurationMapID")));
                        }
                    }

                    // Wrapped as read-only before storing, so callers cannot change the shared
                    // list.
                    allStartupAndWarrantyTypes = startupWarrantyAndDurationInfoList.AsReadOnly();
                }

                return allStartupAndWarrantyTypes;
            }
        }

        /// <summary>
        /// Gets the List of startup and warranty options available for international locations.
        /// </summary>
        public static ReadOnlyCollection<StartupWarrantyAndDurationInfo> GetAllStartupAndWarrantyTypesForInternationalLocations
        {
            get
            {
                // Builds a new list on every call from the cached full list, keeping result order
                // and every option whose type is not PhoneStartup; for example, three options with
                // one phone startup yield two.
                return GetAllStartupAndWarrantyTypes
                    .Where(startupWarrantyAndDurationInfo => startupWarrantyAndDurationInfo.StartupAndWarrantyType != StartupAndWarrantyType.PhoneStartup)
                    .ToList()
                    .AsReadOnly();
            }
        }

        /// <summary>
        /// Create an instance from the database.
        /// </summary>
        /// <param name="id">The Warranty Map ID.</param>
        /// <returns>New StartupWarrantyAndDurationInfo Instance or null.</returns>
        public static StartupWarrantyAndDurationInfo Fetch(uint id)
        {
            // The shared cache is keyed by object type and id.
            StartupWarrantyAndDurationInfo startupWarrantyAndDurationInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.StartupWarrantyAndDurationInfo, id) as StartupWarrantyAndDurationInfo;

            if (startupWarrantyAndDurationInfo == null)
            {
                startupWarrantyAndDurationInfo = new StartupWarrantyAndDurationInfo();
                startupWarrantyAndDurationInfo.DBFetch(id);
                // Only an object passing HasValidId is cached; otherwise null is returned.
                if (!startupWarrantyAndDurationInfo.HasValidId)
                {
                    startupWarrantyAndDurationInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(startupWarrantyAndDurationInfo);
                }
            }

            return startupWarrantyAndDurationInfo;
        }

        /// <summary>
        /// Database Fetch of the StartupWarrantyAndDurationInfo Information.
        /// </summary>
        /// <param name="id">WarrantyDurationMapID</param>
        protected void DBFetch(uint id)
        {
            // Single-row query for one warranty duration map id.
            using (IDBProvider dBProvider = DataAccessManager.NewModelInfoProvider("sel_tblwarrantydurationmapinfo", true))
            {
                // Fill in the required params and execute
                dBProvider.Add("@InpWarrantyDurationMapID", id);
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
            this.Id = reader.GetNotNullUInt32("WarrantyDurationMapID");
            // Stored unsigned value cast straight to the enum.
            this.startupAndWarrantyType = (StartupAndWarrantyType)reader.GetNotNullUInt32("StartupAndWarrantyTypeID");
            this.warrantyDurationType = (WarrantyDurationType)reader.GetNotNullUInt32("WarrantyDurationTypeID");
            // Links this option to its model info by id.
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));

            // GetNotNullI18NStringKey combines the key and id columns into one localization key
            // for Description.
            this.descriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
        }
    }
}
