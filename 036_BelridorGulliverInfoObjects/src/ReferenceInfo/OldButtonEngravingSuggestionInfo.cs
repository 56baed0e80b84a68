/*
 * Holds one suggested engraving for a keypad button: its button number, a description string key
 * and an optional icon character. Fetch loads it by id from the reference database and keeps it in
 * the shared reference cache.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class OldButtonEngravingSuggestionInfo : ReferenceInfoObjectBase
    {
        public int ButtonNumber { get; private set; }

        public Char? IconID { get; private set; }

        public OldButtonEngravingSuggestionInfo() :
            base(ReferenceInfoObjectType.ButtonEngravingSuggestionInfo)
        { }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.Id = (uint)reader.GetNotNullInt32("ButtonEngrSuggestionInfoID");
            this.DescriptionStringKey = reader.GetNotNullI18NStringKey("EngravingStringKey", "EngravingStringID");
            this.ButtonNumber = reader.GetNotNullInt32("ButtonNumber");
            // IconKey holds a decimal number that becomes a character code, so "65" becomes 'A'. A
            // null or empty key leaves IconID null, and text that is not a number makes
            // Convert.ToInt32 throw.
            string iconKey = reader.GetString("IconKey");
            if (!string.IsNullOrEmpty(iconKey))
            {
                this.IconID = (char)Convert.ToInt32(iconKey);
            }
        }

        public static OldButtonEngravingSuggestionInfo Fetch(uint id)
        {
            OldButtonEngravingSuggestionInfo info = (OldButtonEngravingSuggestionInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ButtonEngravingSuggestionInfo, id);

            if (info == null)
            {
                info = new OldButtonEngravingSuggestionInfo();
                info.DBFetch(id);

                // Only objects with a valid id are cached; otherwise null is returned, and the
                // next call with that id queries the database again.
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
            using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_BtnEngrSuggestionInfo", true))
            {
                dbProvider.Add("@INPBUTTONENGRSUGGESTIONINFOID", id);
                
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Reads at most one row, so a procedure that returns several rows still yields
                // only the first one.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }
}
