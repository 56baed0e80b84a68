/*
 * Looks up list prices by catalog model number and currency. Prices are held in a static
 * dictionary keyed by the model number, a dash and the numeric currency id. The first time a model
 * is seen, one query loads its prices in every currency. A model with no prices, or a currency
 * with no price, gives -1.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CatalogInfo
    {
        /// <summary>
        /// Shared by all callers for the life of the process. Example: model X in currency 2 is
        /// stored under the key X-2.
        /// </summary>
        private static Dictionary<string, double> catalogListPrices;
        private static Dictionary<string, double> CatalogListPrices
        {
            get
            {
                if (catalogListPrices == null)
                {
                    catalogListPrices = new Dictionary<string, double>();
                }
                return catalogListPrices;
            }

            set
            {
                catalogListPrices = value;
            }
        }

        /// <summary>
        /// An obsolete model always returns -1 without touching the cache; a null modelInfo counts
        /// as not obsolete.
        /// </summary>
        public static double GetListPrice(string catalogModelNumber, CurrencyType currencyType, ModelInfo modelInfo)
        {
            if (modelInfo?.IsObsolete == true)
            {
                return -1;
            }
            return GetListPrice(catalogModelNumber, currencyType);
        }


        public static double GetListPrice(string catalogModelNumber, CurrencyType currencyType)
        {
            double retValue;

            bool priceFound = false;
            // A key for this model in any currency means its prices were already loaded, so the
            // database is not asked again even when the wanted currency is missing.
            foreach (CurrencyType item in Enum.GetValues(typeof(CurrencyType)))
            {
                if (CatalogListPrices.ContainsKey(catalogModelNumber + "-" + ((int)item).ToString()))
                {
                    priceFound = true;
                    break;
                }
            }

            if (!priceFound)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_CatalogListPrices", true))
                {
                    dbProvider.Add("@CatalogModelNumber", catalogModelNumber);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    if (reader.Read())
                    {
                        do
                        {
                            // The key uses the decimal text of the currency id, which matches the
                            // (int) cast used for lookups.
                            CatalogListPrices.Add(catalogModelNumber + "-" + reader.GetNotNullUInt32("CurrencyTypeID").ToString(), reader.GetDouble("ListPrice"));
                        }
                        while (reader.Read());
                    }
                    else
                    {
                        // With no rows, -1 is stored under the requested currency so that the
                        // model counts as loaded and is not queried again.
                        CatalogListPrices.Add(catalogModelNumber + "-" + ((int)currencyType).ToString(), -1);
                    }
                }
            }

            // Example: the query returned currencies 1 and 2, and currency 3 is asked for. The
            // load adds is absent, and -1 is returned.
            if (CatalogListPrices.ContainsKey(catalogModelNumber + "-" + ((int)currencyType).ToString()))
            {
                retValue = CatalogListPrices[catalogModelNumber + "-" + ((int)currencyType).ToString()];
            }
            else
            {
                retValue = -1;
            }

            return retValue;
        }
    }
}
