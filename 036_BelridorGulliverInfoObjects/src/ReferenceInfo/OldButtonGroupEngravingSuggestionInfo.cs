/*
 * Represents a group of suggested button engravings. Loading a group reads only its own id and the
 * id of its engraving description. The description is wrapped with
 * OldEngravingDescriptionInfo.Fetch as its loader, and CodeType, EngravingDescriptionInfo and
 * Description all read through that wrapper. The per-button suggestion list is built on first
 * access from a query that returns ids only. Each id is paired with
 * OldButtonEngravingSuggestionInfo.Fetch, so suggestion objects come from that method and its
 * cache.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class OldButtonGroupEngravingSuggestionInfo : ReferenceInfoObjectBase
    {
        private ReferenceLazyLoadList<uint, ReferenceInfoObjectType, OldButtonEngravingSuggestionInfo> buttonEngravingSuggestionInfo;
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, OldEngravingDescriptionInfo> engravingDescriptionInfo;

        public OldEngravingCodeType CodeType
        {
            get
            {
                // Requires InitializeFromDatabase to have run, because engravingDescriptionInfo is
                // assigned only there.
                return this.EngravingDescriptionInfo.EngravingCode;
            }
        }

        public OldEngravingDescriptionInfo EngravingDescriptionInfo
        {
            get
            {
                return this.engravingDescriptionInfo.Value;
            }
        }

        public override string Description
        {
            get
            {
                return this.EngravingDescriptionInfo.Description;
            }
        }

        public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, OldButtonEngravingSuggestionInfo> ButtonEngravingSuggestionInfoList
        {
            get
            {
                // Built once per instance; later calls reuse the same list without querying again.
                if (this.buttonEngravingSuggestionInfo == null)
                {
                    this.buttonEngravingSuggestionInfo = new ReferenceLazyLoadList<uint, ReferenceInfoObjectType, OldButtonEngravingSuggestionInfo>();

                    using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_BtnEngrSuggestIDsByBtnGrp", true))
                    {
                        dbProvider.Add("BtnGrpEngrSuggestionInfoID", this.Id);

                        IBelridorDataReader reader = dbProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Only the id is taken from the row; the suggestion object itself is
                            // obtained through Fetch when the entry's Value is read.
                            this.buttonEngravingSuggestionInfo.Add(reader.GetNotNullUInt32("ButtonEngrSuggestionInfoID"), OldButtonEngravingSuggestionInfo.Fetch);
                        }
                    }
                }

                return this.buttonEngravingSuggestionInfo.AsReadOnly();
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = reader.GetNotNullUInt32("BtnGrpEngrSuggestionInfoID");
            // Keeps only the description id and its loader; the description object comes from
            // OldEngravingDescriptionInfo.Fetch when Value is read.
            this.engravingDescriptionInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, OldEngravingDescriptionInfo>(reader.GetNotNullUInt32("EngravingDescriptionInfoID"), OldEngravingDescriptionInfo.Fetch);
        }

        public OldButtonEngravingSuggestionInfo GetButtonEngravingSuggestionInfo(int buttonNumber)
        {
            // Reads each entry's Value in list order and returns the first suggestion whose button
            // number matches. It returns null when none matches or the list is empty.
            foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, OldButtonEngravingSuggestionInfo> suggestionInfo in this.ButtonEngravingSuggestionInfoList)
            {
                if (suggestionInfo.Value.ButtonNumber == buttonNumber)
                {
                    return suggestionInfo.Value;
                }
            }

            return null;
        }

        public static OldButtonGroupEngravingSuggestionInfo Fetch(uint id)
        {
            OldButtonGroupEngravingSuggestionInfo info = (OldButtonGroupEngravingSuggestionInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ButtonGroupEngravingSuggestionInfo, id);

            if (info == null)
            {
                info = new OldButtonGroupEngravingSuggestionInfo();
                info.DBFetch(id);

                // A group left with HasValidId false is not cached, so Fetch returns null and the
                // next call with that id queries again.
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
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_BtnGrpEngrSuggestionInfo", true))
            {
                dbProvider.Add("@INPBTNGRPENGRSUGGESTIONINFOID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        public OldButtonGroupEngravingSuggestionInfo() :
            base(ReferenceInfoObjectType.ButtonGroupEngravingSuggestionInfo)
        { }
    }
}
