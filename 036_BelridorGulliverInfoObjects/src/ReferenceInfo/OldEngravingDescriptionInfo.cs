/*
 * Holds an engraving description read from the reference database: its id, engraving code and
 * localized name key. Fetch returns a cached instance by id, or reads one row and caches the
 * result when its id is valid.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class OldEngravingDescriptionInfo : ReferenceInfoObjectBase
    {
        /// <summary>
        /// Publicly settable, unlike the other loaded values, and instances are shared through the
        /// cache, so a change here is seen by every holder of this instance.
        /// </summary>
        public OldEngravingCodeType EngravingCode { get; set; }

        public OldEngravingDescriptionInfo() :
            base(ReferenceInfoObjectType.EngravingDescriptionInfo)
        { }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("EngravingDescriptionInfoID");
            // The cast from int does not check that the stored value is a defined
            // OldEngravingCodeType member; any integer is kept as it stands.
            this.EngravingCode = (OldEngravingCodeType)reader.GetNotNullInt32("EngravingCodeID");
            this.DescriptionStringKey = reader.GetNotNullI18NStringKey("EngravingNameStringKey", "EngravingNameStringID");
        }

        public static OldEngravingDescriptionInfo Fetch(uint id)
        {
            OldEngravingDescriptionInfo info = (OldEngravingDescriptionInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.EngravingDescriptionInfo, id);

            if (info == null)
            {
                info = new OldEngravingDescriptionInfo();
                info.DBFetch(id);

                if (!info.HasValidId)
                {
                    info = null;
                }
                else
                {
                    ReferenceInfoObjectCache.GetCache().Cache.Add(info);
                }
            }

            return info;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_EngravingDescriptionInfo", true))
            {
                dbProvider.Add("@INPENGRAVINGDESCRIPTIONINFOID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }
}
