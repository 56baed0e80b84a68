/*
 * Represents a speaker component of a model with only a component number and the linked model
 * info. Fetch returns it from the shared model info object cache or loads one row through
 * "sel_SpeakerInfo" and caches it when valid.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

    /// <summary>
    /// Class to hold speaker info
    /// </summary>
    public class SpeakerInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Set only from the ComponentNumber column in InitializeFromDatabase.
        /// </summary>
        private uint componentNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpeakerInfo"/> class.
        /// </summary>
        private SpeakerInfo()
            : base(ModelInfoObjectType.SpeakerInfo)
        {
        }

        /// <summary>
        /// Gets the Component Number
        /// </summary>
        public uint ComponentNumber
        {
            get { return this.componentNumber; }
        }

        /// <summary>
        /// Gets the Component Type.
        /// </summary>
        public override ComponentType ComponentType
        {
            // Fixed for every object of this class, whatever the row holds.
            get { return ComponentType.Speaker; }
        }

        /// <summary>
        /// Create an instance from the database.
        /// </summary>
        /// <param name="id">SpeakerInfoID</param>
        /// <returns>SpeakerInfo Instance or null.</returns>
        public static SpeakerInfo Fetch(uint id)
        {
            // The shared cache is keyed by object type and id, so repeated fetches of one id
            // return the same object.
            SpeakerInfo speakerInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SpeakerInfo, id) as SpeakerInfo;
            if (speakerInfo == null)
            {
                speakerInfo = new SpeakerInfo();
                speakerInfo.DBFetch(id);
                // Only an object passing HasValidId is cached; otherwise the caller receives null.
                if (!speakerInfo.HasValidId)
                {
                    speakerInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(speakerInfo);
                }
            }

            return speakerInfo;
        }

        /// <summary>
        /// Database Fetch of the SpeakerInfo
        /// </summary>
        /// <param name="id">SpeakerInfoID</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dBProvider = DataAccessManager.NewModelInfoProvider("sel_SpeakerInfo", true))
            {
                // Fill in the required params and execute
                dBProvider.Add("@SpeakerInfoID", id);
                IBelridorDataReader reader = dBProvider.ExecuteReader();

                // Initialize from Database
                if (reader.Read())
                {
                    // Only the first row is used; with no row, no field is set.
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
            this.Id = reader.GetNotNullUInt32("SpeakerInfoID");
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            // Read as non-null unsigned, after the id and model info link.
            this.componentNumber = reader.GetNotNullUInt32("ComponentNumber");
        }
    }
}
