/*
 * Base class for fixture finish colours. It adds list prices for each currency, loaded from the
 * database on the first GetListPrice call and kept on the instance afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NStringKey.Color)]
    public class LedClassicFixtureColors : LedClassicFixtureDimension
    {
        /// <summary>
        /// Store the list of prices for this particular color
        /// </summary>
        Dictionary<CurrencyType, double> listPrices;

        protected LedClassicFixtureColors(int id, string code)
            : base(id, code)
        {
        }

        public double GetListPrice(CurrencyType currencyType)
        {
            double returnListPrice;

            // The prices for every currency are loaded together on the first call. Colour
            // instances are shared static objects, so each colour queries the database at most
            // once per process.
            if (listPrices == null)
            {
                Dictionary<CurrencyType, double> loadedPrices = new Dictionary<CurrencyType, double>();

                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_LedClsFixColorListPrices", true))
                {
                    dbProvider.Add("@ColorInfoID", this.ID);

                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        CurrencyType currencyTypeOfList = (CurrencyType)reader.GetNotNullUInt32("CurrencyTypeID");

                        // Dictionary.Add throws if the query returns two rows with the same
                        // currency id for this colour.
                        loadedPrices.Add(currencyTypeOfList, reader.GetDouble("ListPrice"));
                    }
                }

                listPrices = loadedPrices;
            }

            // -1 means this colour has no price row for the requested currency.
            if (listPrices.ContainsKey(currencyType))
                returnListPrice = listPrices[currencyType];
            else
                returnListPrice = -1;

            return returnListPrice;
        }

        /// <summary>
        /// The base cannot tell whether it is a chassis or a shell finish, so each concrete colour
        /// class must override this.
        /// </summary>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            throw new NotImplementedException("Use ShellFinish or ChassisFinish");
        }
    }
}
