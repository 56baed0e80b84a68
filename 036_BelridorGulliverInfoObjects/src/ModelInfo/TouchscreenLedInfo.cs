/*
 * Represents a touchscreen LED record that carries only its id and owning model, obtained either
 * from an open reader via CreateNew or by id via Fetch. Both paths consult the model info object
 * cache first so each id maps to one shared instance; Fetch runs DBFetch, which reads at most one
 * row, and caches the result only when a valid id came back.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a touchscreen LED in the app.
    /// </summary>
    public class TouchscreenLedInfo : ModelInfoComponentObjectBase
    {
        #region Ctor
        /// <summary>
        /// Constructor for TouchscreenLedInfo.
        /// </summary>
        private TouchscreenLedInfo()
                        : base(ModelInfoObjectType.TouchscreenLedInfo)
        { }
        #endregion Ctor

        #region Interface Methods
        /// <summary>
        /// Gets an existing TouchscreenLedInfo, or creates a new one from an IBelridorDataReader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static TouchscreenLedInfo CreateNew(IBelridorDataReader reader)
        {
            // Looking up the cache before initialising means a cached instance wins and the
            // current reader row is not used.
            var touchscreenLedInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(
                                                          ModelInfoObjectType.TouchscreenLedInfo,
                                                          reader.GetNotNullUInt32("TouchscreenLedInfoID")) as TouchscreenLedInfo;
            if (null == touchscreenLedInfo)
            {
                touchscreenLedInfo = new TouchscreenLedInfo();
                touchscreenLedInfo.InitializeFromDatabase(reader);

                // No validity check is made here; the id comes straight from the row.
                ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenLedInfo);
            }
            return touchscreenLedInfo;
        }

        /// <summary>
        /// Gets an existing TouchscreenLedInfo, or fetches a new one from the database given an id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TouchscreenLedInfo Fetch(uint id)
        {
            var touchscreenLedInfo = ModelInfoController.GetController().ModelInfoObjectCache.Get(
                                            ModelInfoObjectType.TouchscreenLedInfo, id) as TouchscreenLedInfo;
            if (null == touchscreenLedInfo)
            {
                touchscreenLedInfo = new TouchscreenLedInfo();
                // When the query finds no row, InitializeFromDatabase is skipped and Id is left
                // unassigned.
                touchscreenLedInfo.DBFetch(id);

                // An unassigned id yields null and nothing enters the cache, so a later Fetch for
                // the same id queries the database again.
                if (!touchscreenLedInfo.HasValidId)
                {
                    touchscreenLedInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(touchscreenLedInfo);
                }
            }

            return touchscreenLedInfo;
        }
        /// <summary>
        /// Used only by Fetch; CreateNew initialises from the caller's reader instead.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TouchscreenLedInfo"))
            {
                provider.Add("@InpTouchscreenLedInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                // Only the first row is used; any further rows are ignored.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion Interface Methods

        #region Helper Methods
        /// <summary>
        /// Reads the contents of a data reader in order to populate the TouchscreenLedInfo.
        /// </summary>
        /// <param name="reader">The database reader from which to initialize TouchscreenLedInfo.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("TouchscreenLedInfoID");
            // Resolves the owning model from its id through the base class.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        }
        #endregion Helper Methods
    }
}
