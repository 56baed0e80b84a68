/*
 * Loads one LED controller's component number and default nightlight and status brightness bytes
 * from the model database, and shares loaded instances through the model-info object cache. Fetch
 * is the only way in: it looks the id up in the cache, otherwise builds an instance, runs DBFetch
 * to fill it through InitializeFromDatabase, and caches it only when a valid id came back.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LedControllerInfo : ModelInfoComponentObjectBase
    {
        private uint componentNumber;

        private byte defaultNightlightIntensity;

        private byte defaultStatusOnIntensity;

        private LedControllerInfo() : base(ModelInfoObjectType.LedControllerInfo)
        {
        }

        public uint ComponentNumber => this.componentNumber;

        public byte DefaultNightlightIntensity => this.defaultNightlightIntensity;

        public byte DefaultStatusOnIntensity => this.defaultStatusOnIntensity;

        public bool IsValid => this.ComponentNumber != InvalidComponentNumber;

        public override ComponentType ComponentType
        {
            get { return ComponentType.LedController; }
        }

        /// <summary>
        /// Returns null when the query finds no row, and does not cache that miss, so each later
        /// Fetch for the same id queries the database again.
        /// </summary>
        public static LedControllerInfo Fetch(uint id)
        {
            LedControllerInfo controller = ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.LedControllerInfo, id) as LedControllerInfo;
            if (controller == null)
            {
                controller = new LedControllerInfo();
                controller.DBFetch(id);
                if (!controller.HasValidId)
                {
                    controller = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(controller);
                }
            }

            return controller;
        }

        /// <summary>
        /// Runs sel_LedControllerInfo with the id as its only parameter and reads at most the first
        /// row; with no row, the fields keep their defaults and Id is never assigned.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LedControllerInfo", true))
            {
                provider.Add("@LedControllerInfoId", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Reads both ids and the component number as required unsigned values and each intensity
        /// as a single byte, so both intensities lie between 0 and 255.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("LedControllerInfoID");
            this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            this.componentNumber = reader.GetNotNullUInt32("ComponentNumber");
            this.defaultNightlightIntensity= reader.GetByte("DefaultNightlightIntensity");
            this.defaultStatusOnIntensity = reader.GetByte("DefaultStatusOnIntensity");
        }
    }
}
