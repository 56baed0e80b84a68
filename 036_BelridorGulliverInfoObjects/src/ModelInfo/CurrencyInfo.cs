/*
 * Builds, once per process, a list pairing currency types with cultures from the model database.
 * The list is kept in a static field rather than in the model-info cache. Instances are created
 * only inside CurrencyInfoList, so every CurrencyInfo comes from a database row.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System.Linq;
using System.Collections.ObjectModel;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Globalization;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CurrencyInfo
    {
        private static List<CurrencyInfo> currencyInfoList = null;

        public CurrencyType CurrencyType
        {
            get { return this.currencyType; }
        }

        public CultureInfo CultureInfo
        {
            get { return this.cultureInfo; }
        }

        private CurrencyInfo ()
        {

        }

        private CurrencyInfo (CurrencyType currencyType, CultureInfo cultureInfo)
        {
            this.currencyType = currencyType;
            this.cultureInfo = cultureInfo;
        }

        /// <summary>
        /// The first read runs SEL_CURRENCYTYPECULTUREINFOMAPALL and keeps the result for later
        /// reads. Each row with a known culture adds one entry, so a currency mapped to two cultures appears twice. Each
        /// read returns a new read-only wrapper over the same list.
        /// </summary>
        public static ReadOnlyCollection<CurrencyInfo> CurrencyInfoList
        {
            get
            {
                if (currencyInfoList == null)
                {
                    var list = new List<CurrencyInfo>();
                    var cultureNames = CultureInfo.GetCultures(CultureTypes.AllCultures)
                        .Select(culture => culture.Name)
                        .ToList();

                    using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_CURRENCYTYPECULTUREINFOMAPALL"))
                    {
                        IBelridorDataReader reader = db.ExecuteReader();

                        while (reader.Read())
                        {
                            CurrencyType currencyType = (CurrencyType)reader.GetNotNullUInt32("CurrencyTypeId");
                            // The CultureInfo constructor throws CultureNotFoundException for a
                            // culture name the system does not know.
                            string cultureName = reader.GetNotNullString("CultureInfo");
                            if (!cultureNames.Contains(cultureName, System.StringComparer.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            CultureInfo cultureInfo = new CultureInfo(cultureName);
                            list.Add(new CurrencyInfo(currencyType, cultureInfo));

                        }
                    }
                    currencyInfoList = list;
                }

                return currencyInfoList.AsReadOnly();
            }
        }

        private CurrencyType currencyType;
        private CultureInfo cultureInfo;
    }
}
