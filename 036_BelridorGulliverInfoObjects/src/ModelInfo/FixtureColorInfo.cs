/*
 * Cached colour record holding the background, font and emergency colour strings for a fixture,
 * loaded by id from the model database. Fetch goes through FetchInternal, which checks
 * ModelInfoObjectCache first. On a miss it either queries with DBFetch or reads a row the caller
 * already holds, and it caches the result only when a valid id was read.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Newtonsoft.Json;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class FixtureColorInfo : ModelInfoComponentObjectBase
    {
        #region Private variables
        string backgroundColor;
        string fontColor;
        string emergencyColor;
        #endregion

        #region Public properties
        public string BackgroundColor { get { return this.backgroundColor; } }
        public string FontColor { get { return this.fontColor; } }
        public string EmergencyColor { get { return this.emergencyColor; } }
        #endregion

        #region private constructor

        /// <summary>
        /// Private, so instances are created only inside FetchInternal.
        /// </summary>
        private FixtureColorInfo()
            : base(ModelInfoObjectType.FixtureColorInfo)
        {
        }

        #endregion

        #region Public Fetch Methods

        public static FixtureColorInfo Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Either reads the current row of a reader the caller has already positioned, or, when
        /// reader is null, runs its own query. In both cases only an object with a valid id is
        /// cached and returned.
        /// </summary>
        private static FixtureColorInfo FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            FixtureColorInfo obj = (FixtureColorInfo)(ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.FixtureColorInfo, id));

            if (obj == null)
            {
                obj = new FixtureColorInfo();

                if (reader == null)
                {
                    obj.DBFetch(id);
                }
                else
                {
                    // Reads the reader's current row as-is, without calling Read, so the caller
                    // must have advanced it first.
                    obj.InitializeFromDatabase(reader);
                }

                // An id with no row gives null and leaves the cache unchanged.
                if (!obj.HasValidId)
                {
                    obj = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(obj);
                }
            }
            return obj;
        }

        protected void DBFetch(UInt32 id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_FixtureColorInfo", true))
            {
                provider.Add("@InpFixtureColorInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region InitializeFromDatabase

        /// <summary>
        /// Unlike the fan records, no model link is set: only the id and the three colour strings
        /// are read, and the strings are stored exactly as returned, without parsing.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("FixtureColorInfoId");
            this.backgroundColor = reader.GetString("BackgroundColor");
            this.fontColor = reader.GetString("FontColor");
            this.emergencyColor = reader.GetString("EmergencyColor");
        }

        #endregion
    }

}
