/*
 * Loads one currency reference record, with its description and format string keys, by id and
 * keeps it in the shared reference cache. Fetch checks the cache first. On a miss it runs
 * sel_CurrencyInfo through DBFetch and caches the result only when the row produced a valid id.
 * The private constructor means Fetch is the only way to create an instance.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class CurrencyInfo : ReferenceInfoObjectBase
    {
        private I18NStringKey formatStringKey;

        private CurrencyInfo()
            : base(ReferenceInfoObjectType.CurrencyInfo)
        {
        }

        public I18NStringKey FormatStringKey
        {
            get { return formatStringKey; }
        }

        public static CurrencyInfo Fetch(uint id)
        {
            CurrencyInfo currencyInfo;

            currencyInfo = (CurrencyInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.CurrencyInfo, id);

            if (currencyInfo == null)
            {
                currencyInfo = new CurrencyInfo();
                currencyInfo.DBFetch(id);

                // When the query returns no row, InitializeFromDatabase never runs and the Id
                // stays unset, so Fetch returns null. Nothing is cached, so each later call for
                // that id queries the database again.
                if (!currencyInfo.HasValidId)
                {
                    currencyInfo = null;
                }
                else
                {
                    ReferenceInfoObjectCache.GetCache().Cache.Add(currencyInfo);
                }
            }

            return currencyInfo;
        }

        /// <summary>
        /// Reads only the first row of the result.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider db = DataAccessManager.NewReferenceInfoProvider("sel_CurrencyInfo", true))
            {
                db.Add("@InpCurrencyInfoID", id);
                IBelridorDataReader reader = db.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("CurrencyInfoID");
            DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
            formatStringKey = reader.GetNotNullI18NStringKey("FormatStringKey", "FormatStringId");
        }
    }
}
