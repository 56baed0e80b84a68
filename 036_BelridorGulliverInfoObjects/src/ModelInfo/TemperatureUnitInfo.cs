/*
 * Maps a temperature-unit id to its unit type, loading from the database once per id and caching
 * the result. Fetch checks the shared model-info cache. On a miss it runs DBFetch, which fills the
 * object from the first row, and caches it only if a valid id was read.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TemperatureUnitInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Temperature Unit.
        /// </summary>
        private TemperatureUnitType temperatureUnitType;

        /// <summary>
        /// Gets Temperature Unit
        /// </summary>
        public TemperatureUnitType TemperatureUnit
        {
            get { return this.temperatureUnitType; }
        }

        /// <summary>
        /// Initializes a new instance of the ModelInfoTemperatureUnitInfo class
        /// </summary>
        private TemperatureUnitInfo() : base(ModelInfoObjectType.TemperatureUnitInfo)
        {
        }

        /// <summary>
        /// Returns null when the id has no row. Null results are not cached, so repeated misses hit
        /// the database each time.
        /// </summary>
        public static TemperatureUnitInfo Fetch(uint id)
        {
            TemperatureUnitInfo temperatureUnitInfo = (TemperatureUnitInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TemperatureUnitInfo, id);

            if (temperatureUnitInfo == null)
            {
                temperatureUnitInfo = new TemperatureUnitInfo();
                // A missing row leaves Id at its default, which the HasValidId check below
                // rejects.
                temperatureUnitInfo.DBFetch(id);

                // valid ids are always > 0
                if (!temperatureUnitInfo.HasValidId)
                {
                    temperatureUnitInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(temperatureUnitInfo);
                }
            }

            return temperatureUnitInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider(
                "sel_TemperatureUnitInfo", true))
            {
                provider.Add("@InpTemperatureUnitInfoID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("TemperatureUnitInfoID");
            // The raw database value is cast straight to the enum. Values with no named member are
            // kept as they are.
            this.temperatureUnitType = (TemperatureUnitType)reader.GetNotNullUInt32("TemperatureUnitTypeID");
        }
    }
}
