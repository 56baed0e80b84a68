/*
 * Represents a zone colour entry: background and font colour strings plus a linked fixture colour.
 * All paths go through FetchInternal. It checks the shared model info cache by id, then builds the
 * object either from a row the caller already has or by running its own query. It caches the
 * object only when a valid Id was loaded. Fetch is the public entry by id, and
 * CreateNewIfNotInCacheElseReturnCachedVersion is the internal entry for callers that are already
 * reading rows.
 */
using System.Linq;
using System.Text;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents a ZoneColor
    /// </summary>
    public class ZoneColorInfo : ModelInfoComponentObjectBase
    {
        #region Private Members

        /// <summary>
        /// Raw strings from the row; nothing here parses or validates them.
        /// </summary>
        string backgroundColor;
        string fontColor;
        /// <summary>
        /// Loaded eagerly during initialization, not lazily.
        /// </summary>
        FixtureColorInfo fixtureColor;
        #endregion  // Private Members

        #region Properties
        public string BackgroundColor { get { return this.backgroundColor; } }
        public string FontColor { get { return this.fontColor; } }
        public FixtureColorInfo FixtureColor { get { return this.fixtureColor; } }
        #endregion //Properties

        #region Factory Methods
        /// <summary>
        /// Internal constructor: the factory methods and 007's Zone (its blank colour) create it.
        /// </summary>
        internal ZoneColorInfo()
            : base(ModelInfoObjectType.ZoneColorInfo) 
        { 
        }

        /// <summary>
        /// Calling .Value on the nullable id means a row with a null ZoneColorInfoID throws
        /// InvalidOperationException. When the id is already cached, the rest of the row is ignored
        /// and the cached object is returned.
        /// </summary>
        internal static ZoneColorInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader )
		{
            return ZoneColorInfo.FetchInternal(reader.GetUInt32("ZoneColorInfoID").Value, reader);
		}

        /// <summary>
        /// Factory method to fetch a single instance of the object given an id.
        /// </summary>
        /// <param name="id">The unique id for the object to be fetched</param>
        /// <returns>The fetches object.  If none was found, then null is returned; if multiple instances are found,
        /// then a multiple value exception is thrown.</returns>
        public static ZoneColorInfo Fetch(uint id)
        {
            // A null reader makes FetchInternal run its own database query.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Factory method to fetch a single instance of the object given an id.
        /// </summary>
        /// <param name="id">The unique id for the object to be fetched</param>
        /// <param name="reader">An optional data reader with the data.  If none is provided, one will be created.</param>
        /// <returns>The fetches object.  If none was found, then null is returned; if multiple instances are found,
        /// then a multiple value exception is thrown.</returns>
        private static ZoneColorInfo FetchInternal(uint id, IBelridorDataReader reader)
        {
            // First check to see if the object is already in the cache
            ZoneColorInfo newObject = (ZoneColorInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ZoneColorInfo, id);
            
            // If it was not in the cache, attempt to find the object on disk
            if (newObject == null)
            {
                newObject = new ZoneColorInfo();

                // The reader argument chooses the source: a null reader triggers a query by id,
                // and otherwise the caller's current row is used as is.
                if (reader == null)
                {
                    newObject.DBFetch(id);
                }
                else
                {
                    // Assumes the supplied row is for the same id that was looked up in the cache.
                    // The row's own ZoneColorInfoId becomes the object's Id.
                    newObject.InitializeFromDatabase(reader);
                }
                // If the object id is still zero after the fetch, then null is returned
                if (!newObject.HasValidId)
                {
                    // On the query path, a missing row leaves Id unset. Null is then returned and
                    // nothing is cached, so a later Fetch of the same id queries again.
                    newObject = null;
                }
                else
                {
                    // Add the object to the cache
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(newObject);
                }
            }

            // return the reference.
            return newObject;
        }

        /// <summary>
        /// Initializes the object from the database
        /// </summary>
        /// <param name="reader">A data reader positioned on the current row</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("ZoneColorInfoId");
            this.backgroundColor = reader.GetString("BackgroundColor");
            this.fontColor = reader.GetString("FontColor");
            // The fixture colour is fetched while this object is still being built, before it is
            // added to the cache.
            this.fixtureColor = FixtureColorInfo.Fetch(reader.GetNotNullUInt32("FixtureColorInfoId"));
        }

        /// <summary>
        /// Fetch a zone color info by the given id and initialize the object from the 
        /// database.
        /// </summary>
        /// <param name="id">The id of the zone color info</param>
        protected void DBFetch(uint id)
        {
            // Only the first returned row is used. No row leaves the object uninitialized, which
            // FetchInternal detects through HasValidId.
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ZoneColorInfo", true))
            {
                provider.Add("@InpZoneColorInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion  // Factory Methods
    }
}
