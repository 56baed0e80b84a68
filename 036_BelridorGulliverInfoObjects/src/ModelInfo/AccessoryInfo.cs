/*
 * Holds one accessory from the model catalogue: its accessory type, breaker amperage and parent
 * model. Fetch looks in the model-info cache first. On a miss, it runs a single-row query and
 * fills a new object from it. The object is cached only if it ended up with a valid ID; otherwise
 * Fetch returns null, so a missing ID is queried again on each call.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class AccessoryInfo : ModelInfoComponentObjectBase
    {
        private AccessoryTypes accesoryType;
        private BreakerSizeTypes amperage;

        /// <summary>
        /// Private constructor: instances come only from Fetch.
        /// </summary>
        private AccessoryInfo()
            : base(ModelInfoObjectType.AccessoryInfo)
        {
        }

        public AccessoryTypes AccessoryType
        {
            get { return accesoryType; }
        }
        
        public BreakerSizeTypes Amperage
        {
            get { return amperage; }
        }

        public static AccessoryInfo Fetch(uint id)
        {
            AccessoryInfo componentInfo = (AccessoryInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.AccessoryInfo, id);
            if (componentInfo == null)
            {
                componentInfo = new AccessoryInfo();
                componentInfo.DBFetch(id);

                // With no matching row, Id is never set, so the object is treated as invalid and
                // dropped.
                if (componentInfo.HasValidId)
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(componentInfo);
                }
                else
                {
                    componentInfo = null;
                }
            }

            return componentInfo;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_AccessoryInfo", true))
            {
                provider.Add("@AccessoryInfoID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("AccessoryInfoID");
            // Links the accessory to its parent model by ID.
            SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            // Both casts do no range check, so any stored number becomes an enum value even if the
            // enum does not define it.
            accesoryType = (AccessoryTypes)reader.GetNotNullUInt32("AccessoryTypeId");
            amperage = (BreakerSizeTypes)reader.GetNotNullUInt32("Amperage");
        }
    }
}
