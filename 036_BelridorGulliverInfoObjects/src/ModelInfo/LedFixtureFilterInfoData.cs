/*
 * Loads every valid LED fixture option combination into an in-memory table, one int column per
 * option dimension, and answers selection questions against it. IsAllowed and
 * GetListOfPropertiesNeedToBeChanged first export the fixture's current options into a
 * dimension-to-id dictionary and overwrite the changed dimension. They then filter rows by that
 * dimension and either look for an exact match or pick the nearest row by distance. A -1 in a row
 * column acts as a wildcard for that dimension. Family, voltage and control method are also passed
 * to ControlMethodInfo, and option prices are loaded lazily, per currency, on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Shared through the Singleton&lt;T&gt; base; the constructor fills the column map and loads
    /// the table once, and all queries then read ledFixtureInfos without reloading.
    /// </summary>
    public class LedFixtureFilterInfoData : Singleton<LedFixtureFilterInfoData>
    {
        // cache the SQL column names
        private const string familyColumnName = "FAMILYID";
        private const string seriesIdColumnName = "SERIESID";
        private const string flangeColumnName = "FLANGEID";
        private const string sizeColumnName = "SIZEID";
        private const string apperatureColumnName = "APERATUREID";
        private const string housingColumnName = "HOUSINGID";
        private const string colorTempColumnName = "COLORTEMPID";
        private const string beamColumnName = "BEAMID";
        private const string controlMethodColumnName = "CONTROLMETHODID";
        private const string hangingOptionColumnName = "HANGINGOPTIONID";
        private const string ceilingThicknessColumnName = "CEILINGTHICKNESSID";
        private const string colorColumnName = "COLORID";
        private const string lensColumnName = "LENSID";
        private const string optionsColumnName = "OPTIONSID";
        private const string voltagelColumnName = "VOLTAGEID";
        private const string wattageColumnName = "WATTAGEID";
        private const string trimStyleColumnName = "TRIMSTYLEID";

        // holds the led infos retrieved from the database
        private EnumerableRowCollection<DataRow> ledFixtureInfos;

        // fills the dimension types to appropriate sql strings
        // Ex: LedFixtureDimensionType.Options --> optionsColumnName
        private static Dictionary<LedFixtureDimensionType, string> fixtureDimensionToColumnNameMap = new Dictionary<LedFixtureDimensionType, string>();

        /// <summary>
        /// Holds the dimensions which affects the fixture info
        /// </summary>
        private List<LedFixtureDimensionType> dependentLedFixtureDimensionTypes;

        /// <summary>
        /// Holds sum column name
        /// </summary>
        private const string sumColumnName = "SumOfColumns";

        // fills the options, (all) as -1.
        private enum SupportedOptions
        {
            /// <summary>
            /// A row column holding -1 places no restriction on that dimension: IsClone skips it,
            /// the distance ignores it and GetChangingProperties treats it separately.
            /// </summary>
            All = -1
        }

        /// <summary>
        /// contains option attribute prices, key: currency type, value -> (key: option atrribute name, value: price)
        /// </summary>
        private Dictionary<CurrencyType, Dictionary<LedFixtureDimension, double>> ledFixtureDimensionPriceMap;

        /// <summary>
        /// The map must be filled first: GetExpressionForAdditionOfColumns builds the computed
        /// column from its values, and LoadLedFixtureInfos calls it while defining the table.
        /// </summary>
        private LedFixtureFilterInfoData()
        {
            FillFixtureDimensionTypeToColumnNameMap();
            LoadLedFixtureInfos();
        }

        /// <summary>
        /// Lazy initialize fixture dimension price dictionary
        /// </summary>
        private Dictionary<CurrencyType, Dictionary<LedFixtureDimension, double>> LedFixtureDimensionPriceMap
        {
            get
            {
                // The first access triggers the database read; later calls reuse the same
                // dictionary.
                if (ledFixtureDimensionPriceMap == null)
                {
                    LoadFixtureDimensionPriceMapDictionary();
                }
                return ledFixtureDimensionPriceMap;
            }
        }

        /// <summary>
        /// The Dictionary<LedFixtureDimension, double> is created from SEL_LedFixDimensionPrices SQL procedure.
        /// </summary>
        private void LoadFixtureDimensionPriceMapDictionary()
        {
            // Builds a two-level map, currency first and then dimension value, so that
            // GetDimensionOffestPrice can look up a price in two steps.
            Dictionary<CurrencyType, Dictionary<LedFixtureDimension, double>> priceMap = new Dictionary<CurrencyType, Dictionary<LedFixtureDimension, double>>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_LedFixDimensionPrices", true))
            {
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    int dimensionType = reader.GetNotNullInt32("LedFixtureDimensionTypeId");
                    int dimensionId = reader.GetNotNullInt32("LedFixtureDimensionId");
                    // The stored type id is cast to LedFixtureDimensionType, and the dimension
                    // object is built from the type and id, so the keys match the objects
                    // GetDimensionOffestPrice builds the same way.
                    LedFixtureDimension value = ((LedFixtureDimensionType)dimensionType).GetLedFixtureDimensionTypeInstance(dimensionId);

                    CurrencyType currencyType = (CurrencyType)reader.GetNotNullUInt32("CurrencyTypeID");
                    double listPrice = reader.GetDouble("ListPrice");

                    if (!priceMap.ContainsKey(currencyType))
                    {
                        priceMap.Add(currencyType, new Dictionary<LedFixtureDimension, double>());
                    }

                    // When the same currency and dimension appear more than once, only the first
                    // price read is kept and later rows are ignored.
                    if (!priceMap[currencyType].ContainsKey(value))
                    {
                        priceMap[currencyType].Add(value, listPrice);
                    }
                }
            }
            ledFixtureDimensionPriceMap = priceMap;
        }

        /// <summary>
        /// Loads the fixture infos
        /// </summary>
        /// <returns></returns>
        private EnumerableRowCollection<DataRow> LoadLedFixtureInfos()
        {
            // Loads the table only once; repeat calls return the cached row view.
            if (ledFixtureInfos == null)
            {
                // The columns are declared before loading so that every option id is typed as int,
                // which Field<int> in the query methods relies on.
                DataTable table = new DataTable();

                // create each column
                table.Columns.Add(familyColumnName, typeof(int));
                table.Columns.Add(seriesIdColumnName, typeof(int));
                table.Columns.Add(flangeColumnName, typeof(int));
                table.Columns.Add(sizeColumnName, typeof(int));
                table.Columns.Add(apperatureColumnName, typeof(int));
                table.Columns.Add(housingColumnName, typeof(int));
                table.Columns.Add(colorTempColumnName, typeof(int));
                table.Columns.Add(beamColumnName, typeof(int));
                table.Columns.Add(controlMethodColumnName, typeof(int));
                table.Columns.Add(hangingOptionColumnName, typeof(int));
                table.Columns.Add(ceilingThicknessColumnName, typeof(int));
                table.Columns.Add(colorColumnName, typeof(int));
                table.Columns.Add(lensColumnName, typeof(int));
                table.Columns.Add(optionsColumnName, typeof(int));
                table.Columns.Add(voltagelColumnName, typeof(int));
                table.Columns.Add(wattageColumnName, typeof(int));
                table.Columns.Add(trimStyleColumnName, typeof(int));
                // An expression column that the DataTable computes from the other columns: the sum
                // of all dimension ids, with -1 counted as 0.
                table.Columns.Add(sumColumnName, typeof(int), GetExpressionForAdditionOfColumns());

                using (IDBProvider provider = DataAccessManager.NewModelInfoDataSetProvider("SEL_LEDIVALOFIXTUREINFO"))
                {
                    provider.LoadDataTable(table);
                }

                // AsEnumerable gives a queryable view over the table's rows; the LINQ filters
                // built on it are evaluated lazily at each enumeration.
                ledFixtureInfos = table.AsEnumerable();
            }

            return ledFixtureInfos;
        }

        private List<LedFixtureDimensionType> DependentLedFixtureDimensionTypes
        {
            get
            {
                // Computed once and cached; which dimensions count as dependent depends only on
                // the first row of the table.
                if (dependentLedFixtureDimensionTypes == null)
                {
                    dependentLedFixtureDimensionTypes = new List<LedFixtureDimensionType>();
                    // Only the first row is inspected, and an empty table makes ElementAt(0) throw
                    // here.
                    DataRow firstFixtureInfo = ledFixtureInfos.ElementAt(0);
                    foreach (LedFixtureDimensionType type in fixtureDimensionToColumnNameMap.Keys)
                    {
                        // A dimension counts as dependent when the first row holds a real id there
                        // rather than the -1 wildcard.
                        if (firstFixtureInfo.Field<int>(fixtureDimensionToColumnNameMap[type]) != (int)SupportedOptions.All)
                        {
                            dependentLedFixtureDimensionTypes.Add(type);
                        }
                    }
                }
                return dependentLedFixtureDimensionTypes;
            }
        }

        /// <summary>
        /// Gets the expression used for addition of columns in the fixture info table.
        /// </summary>
        /// <returns>returns the expression used for addition of columns</returns>
        private static string GetExpressionForAdditionOfColumns()
        {
            // Produces "IIF(A<>-1,A,0)+IIF(B<>-1,B,0)+..." with one term per mapped column. For
            // A=3 and B=-1 the computed sum is 3+0=3.
            string sumOfColumns = string.Empty;
            foreach (string columnName in fixtureDimensionToColumnNameMap.Values)
            {
                // there are cases where -1 is a valid value, Ex: housing
                // replace "-1" values with 0
                sumOfColumns += string.Format("IIF({0}<>-1,{0},0)+", columnName);
            }
            // Drops the trailing '+'. If the map were empty, the length would be 0 and Remove(-1)
            // would throw, which is why the constructor fills the map first.
            int expressionLength = sumOfColumns.Count();
            sumOfColumns = sumOfColumns.Remove(expressionLength - 1);
            return sumOfColumns;
        }
        /// <summary>
        /// Fills fixture dimension to sql column name map
        /// </summary>
        private void FillFixtureDimensionTypeToColumnNameMap()
        {
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Family, familyColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Series, seriesIdColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Flange, flangeColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Size, sizeColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Aperture, apperatureColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Housing, housingColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.ColorTemp, colorTempColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Beam, beamColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.ControlMethod, controlMethodColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.HangingOptions, hangingOptionColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.CeilingThickness, ceilingThicknessColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Color, colorColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Lens, lensColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Options, optionsColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.Voltage, voltagelColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.LampWattage, wattageColumnName);
            fixtureDimensionToColumnNameMap.Add(LedFixtureDimensionType.TrimStyle, trimStyleColumnName);
        }

        /// <summary>
        /// Returns fixture infos which affects the dimension type
        /// </summary>
        /// <param name="dimType"></param>
        /// <param name="dimValueId"></param>
        /// <returns></returns>
        private EnumerableRowCollection<DataRow> GetFilteredLedFixtureInfos(LedFixtureDimensionType dimType, int dimValueId)
        {
            // Throws KeyNotFoundException for a dimension type that has no column mapping.
            string columnName = fixtureDimensionToColumnNameMap[dimType];
            // Check whether the dimension type is bit flag type
            if (Singleton<LedFixtureDimensionValueList>.Instance.IsLedFixtureDimensionListExist(dimType))
            {
                // For bit-flag dimensions a row matches when any bit is shared; for example,
                // column 5 and id 4 give 5&4=4>0. Because -1 has every bit set, wildcard rows also
                // match any positive id.
                return ledFixtureInfos.Where(info => (info.Field<int>(columnName) & dimValueId) > 0);
            }
            // Non-flag dimensions need the exact id, so wildcard rows with -1 match here only when
            // dimValueId is itself -1.
            return ledFixtureInfos.Where(info => info.Field<int>(columnName) == dimValueId);
        }

        /// <summary>
        /// Returns fixture infos which affects the dimension type
        /// </summary>
        /// <param name="dimValue"></param>
        /// <returns></returns>
        private IEnumerable<DataRow> GetFilteredLedFixtureInfos(LedFixtureDimension dimValue, int sum)
        {
            string columnName = fixtureDimensionToColumnNameMap[dimValue.GetDimensionType()];
            return ledFixtureInfos.Where(info => info.Field<int>(columnName) == (int)dimValue.ID && info.Field<int>(sumColumnName) == sum);
        }

        /// <summary>
        /// Determines wheather the passed row is the clone of current fixture
        /// </summary>
        /// <param name="fixtureInfo">fixture info row</param>
        /// <param name="fixtureProperties">led fixture</param>
        /// <returns></returns>
        private static bool IsClone(DataRow fixtureInfo, Dictionary<LedFixtureDimensionType, int> fixtureProperties)
        {
            // A row matches when every dimension in fixtureProperties is either -1 in the row or
            // agrees with the fixture; the first disagreement stops the loop.
            bool isClone = true;
            foreach (LedFixtureDimensionType property in fixtureProperties.Keys)
            {
                // Every led fixture information contains NULL values.
                // Ex: MEP7430E contains dimmable option, and doesn't contain the 'Center' dimmable option.
                // So the 'Center' dimmable don't have any reference in led fixture info table, it carries -1.
                int valueInSql = fixtureInfo.Field<int>(fixtureDimensionToColumnNameMap[property]);
                int valueInLedFixture = fixtureProperties[property];
                if (valueInSql != (int)SupportedOptions.All)
                {
                    if (Singleton<LedFixtureDimensionValueList>.Instance.IsLedFixtureDimensionListExist(property))
                    {
                        // Flag dimensions agree when any bit overlaps; for example, row 4 and
                        // fixture 6 give 4&6=4, which is non-zero, so the check passes.
                        if ((valueInLedFixture & valueInSql) != 0) continue;
                    }
                    else if (valueInSql == valueInLedFixture) continue; 
                    isClone = false;
                    break;
                }
            }
            return isClone;
        }


        /// <summary>
        /// Exports the led fixture data as dictionary into the dictionary<attribute name, option type>
        /// </summary>
        /// <param name="ledFixture">led fixture object</param>
        /// <returns></returns>
        public static Dictionary<LedFixtureDimensionType, int> ExportFixtureData(ILedFixture ledFixture)
        {
            // Flag-style dimensions (beam, hanging option, ceiling thickness, lens, wattage) are
            // turned into ids through LedFixtureDimensionValueList, and voltage is cast directly;
            // the rest use their ID. The keys match those of fixtureDimensionToColumnNameMap, so
            // the table lookups in the other methods always find a column.
            return new Dictionary<LedFixtureDimensionType, int>
            {
                { LedFixtureDimensionType.Family, ledFixture.Family.ID},
                { LedFixtureDimensionType.Series, ledFixture.Series.ID },
                { LedFixtureDimensionType.Flange, ledFixture.Flange.ID},
                { LedFixtureDimensionType.Size, ledFixture.Size.ID},
                { LedFixtureDimensionType.Aperture, ledFixture.Aperture.ID },
                { LedFixtureDimensionType.Housing, ledFixture.Housing.ID},
                { LedFixtureDimensionType.ColorTemp, ledFixture.ColorTemp.ID},
                { LedFixtureDimensionType.Beam, Singleton<LedFixtureDimensionValueList>.Instance.GetFixtureDimensionId(ledFixture.Beam)},
                { LedFixtureDimensionType.ControlMethod, ledFixture.ControlMethod.ID},
                { LedFixtureDimensionType.HangingOptions, Singleton<LedFixtureDimensionValueList>.Instance.GetFixtureDimensionId(ledFixture.HangingOption)},
                { LedFixtureDimensionType.CeilingThickness, Singleton<LedFixtureDimensionValueList>.Instance.GetFixtureDimensionId(ledFixture.CeilingThickness)},
                { LedFixtureDimensionType.Color, ledFixture.Color.ID},
                { LedFixtureDimensionType.Lens, Singleton<LedFixtureDimensionValueList>.Instance.GetFixtureDimensionId(ledFixture.Lens)},
                { LedFixtureDimensionType.Options, ledFixture.Options.ID},
                { LedFixtureDimensionType.Voltage, (int)ledFixture.Voltage},
                { LedFixtureDimensionType.LampWattage, Singleton<LedFixtureDimensionValueList>.Instance.GetFixtureDimensionId(ledFixture.LedFixtureLampWattage)},
                { LedFixtureDimensionType.TrimStyle, ledFixture.TrimStyle.ID},
            };
        }

        /// <summary>
        /// returns dimension/type dictionary with changing properties
        /// </summary>
        /// <param name="fixtureInfo">desired fixture info object</param>
        /// <param name="originalFixturePropeties">current properties of the fixture</param>
        /// <returns>returns dimension/type dictionary with changing properties</returns>
        private static Dictionary<LedFixtureDimensionType, LedFixtureDimension> GetChangingProperties(DataRow fixtureInfo, Dictionary<LedFixtureDimensionType, int> originalFixturePropeties, List<VoltageTypes> availableVoltages)
        {
            // Only dimensions whose value must change are added; an empty result means the fixture
            // already fits the row.
            Dictionary<LedFixtureDimensionType, LedFixtureDimension> dictionaryToReturn = new Dictionary<LedFixtureDimensionType, LedFixtureDimension>();
            foreach (KeyValuePair<LedFixtureDimensionType, int> dimensionType in originalFixturePropeties)
            {
                LedFixtureDimensionType type = dimensionType.Key;
                int valueFromLedInfo = dimensionType.Value;
                int valueFromSql = fixtureInfo.Field<int>(fixtureDimensionToColumnNameMap[type]);
                // if the 'valueFromSql' == -1, then the properties are dependent and not affected by fixture infos
                // But they are dependent on control method infos.
                if (valueFromSql != (int)SupportedOptions.All)
                {
                    // A fixed value in the row that differs from the fixture's must be adopted.
                    // The value list is tried first, and if it returns null the type's own
                    // instance for that id is used.
                    if (valueFromSql != valueFromLedInfo)
                    {
                        LedFixtureDimension dimission = Singleton<LedFixtureDimensionValueList>.Instance.GetFirstLedFixtureDimension(type, valueFromSql); // For only bit flags this is useful ex: Asian options
                        if (dimission == null) dimission = type.GetLedFixtureDimensionTypeInstance(valueFromSql);
                        dictionaryToReturn.Add(type, dimission);
                    }
                }
                else
                {
                    // For a wildcard column the row demands nothing, but a current value that is
                    // not valid for the product is replaced by the first valid value. This relies
                    // on GetLedFixtureDimensionTypeValues returning at least one entry for
                    // availableVoltages, since [0] is indexed directly.
                    LedFixtureDimension ledFixtureDimension = type.GetLedFixtureDimensionTypeInstance(valueFromLedInfo);
                    if (!ledFixtureDimension.IsValidForCurrentProduct)
                    {
                        LedFixtureDimension firstValidDimension = type.GetLedFixtureDimensionTypeValues(availableVoltages)[0];
                        dictionaryToReturn.Add(type, firstValidDimension);
                    }
                }
            }
            return dictionaryToReturn;
        }

        /// <summary>
        /// returns true, if the passed dimension is dependent on control method attributes
        /// </summary>
        /// <param name="dimValue"></param>
        /// <returns></returns>
        private static bool IsDependentOnControlMethodInfo(LedFixtureDimension dimValue)
        {
            // These three dimension types are routed to ControlMethodInfo by IsAllowed,
            // ContainRestrictionInfo and GetListOfPropertiesNeedToBeChanged.
            return dimValue.GetDimensionType() == LedFixtureDimensionType.ControlMethod ||
                dimValue.GetDimensionType() == LedFixtureDimensionType.Voltage ||
                dimValue.GetDimensionType() == LedFixtureDimensionType.Family;
        }

        /// <summary>
        /// Gets the best possible fixture info by getting the minimum distance between the changed and fixture properties
        /// </summary>
        /// <param name="fixtureProperties">fixture properties</param>
        /// <param name="filteredFixtureInfos">row collection of filtered fixtures</param>
        /// <returns></returns>
        private static DataRow GetBestPossibleMatchForChangedDimension(Dictionary<LedFixtureDimensionType, int> fixtureProperties, EnumerableRowCollection<DataRow> filteredFixtureInfos)
        {
            // Scans every row and keeps the one with the smallest distance. Because the comparison
            // is strict, the earliest row wins a tie, and an empty input returns null.
            double minDistance = double.MaxValue;
            DataRow matchingFixtureInfo = null;
            filteredFixtureInfos.ToList().ForEach((fixtureInfo) =>
            {
                // Find the euclidean distance from the first point(fixture info current properties) to second point(fixture properties)
                // Here we are ignloring the dimensions which have -1s as its values from sql
                double distance = 0;
                foreach (LedFixtureDimensionType dimType in fixtureProperties.Keys)
                {
                    int valueFromSql = fixtureInfo.Field<int>(fixtureDimensionToColumnNameMap[dimType]);
                    int valueFromLedFixture = fixtureProperties[dimType];
                    if (valueFromSql != (int)SupportedOptions.All)
                    {
                        if (Singleton<LedFixtureDimensionValueList>.Instance.IsLedFixtureDimensionListExist(dimType))
                        {
                            // For flags, only the bits the row needs but the fixture lacks count:
                            // row 6 and fixture 2 give (2-6)^2=16, while a fixture holding every
                            // row bit adds 0.
                            distance += Math.Pow((double)((valueFromSql & valueFromLedFixture) - valueFromSql), 2);
                        }
                        else
                        {
                            // Plain ids add their squared difference; for example, row 3 and
                            // fixture 5 add 4. The distance therefore depends on the numeric gap
                            // between ids.
                            distance += Math.Pow((double)(valueFromSql - valueFromLedFixture), 2);
                        }
                    }
                }

                distance = Math.Sqrt(distance);
                // if null or distance is less than the preceeding distance, then assign the current distance as Minimum distance
                if (distance < minDistance)
                {
                    minDistance = distance;
                    matchingFixtureInfo = fixtureInfo;
                }
            });
            return matchingFixtureInfo;
        }

        /// <summary>
        /// Gets the total price offset of the led fixture dimension config currency
        /// </summary>
        /// <param name="ledFixture">fixture dimension</param>
        /// <param name="currencyType">desired currency type</param>
        /// <returns>returns offset price</returns>
        public double GetDimensionOffestPrice(ILedFixture ledFixture, CurrencyType currencyType)
        {
            // If the currency has no prices, the result is 0. Otherwise the price of each exported
            // dimension that appears in the currency's map is added, and unpriced values add
            // nothing.
            double offsetPrice = 0;
            if (LedFixtureDimensionPriceMap.Keys.Contains(currencyType))
            {
                Dictionary<LedFixtureDimensionType, int> ledFixtureInfo = ExportFixtureData(ledFixture);
                foreach (KeyValuePair<LedFixtureDimensionType, int> keyValuePair in ledFixtureInfo)
                {
                    // The dimension object is rebuilt from type and id so that it can be compared
                    // with the keys built in LoadFixtureDimensionPriceMapDictionary.
                    LedFixtureDimension ledFixtureDimension = keyValuePair.Key.GetLedFixtureDimensionTypeInstance(keyValuePair.Value);
                    if (LedFixtureDimensionPriceMap[currencyType].Keys.Contains(ledFixtureDimension))
                    {
                        offsetPrice += LedFixtureDimensionPriceMap[currencyType][ledFixtureDimension];
                    }
                }

                if (LedFixtureDimensionPriceMap[currencyType].Keys.Contains(ledFixture.TrimOption))
                {
                    // Here trim option is not included in the fixture info.
                    // So we need to add other attribute offset.
                    offsetPrice += LedFixtureDimensionPriceMap[currencyType][ledFixture.TrimOption];
                }
            }
            return offsetPrice;
        }

        /// <summary>
        /// returns true if the fixture info has any dependency with the restriction info
        /// </summary>
        /// <param name="fixtureSizeType">size of the fixture</param>
        /// <returns>returns true if dependency exists</returns>
        public bool ContainRestrictionInfo(LedFixtureDimension dimValue, LedFixtureSizeType fixtureSizeType, ILedFixture ledFixture)
        {
            // The fixture table is checked first; ControlMethodInfo is consulted only for family,
            // voltage or control method values that the table does not already restrict.
            bool containFixtureInfoRestriction = DependentLedFixtureDimensionTypes.Contains(dimValue.GetDimensionType()); // fixture info first
            if (!containFixtureInfoRestriction && IsDependentOnControlMethodInfo(dimValue))
            {
                containFixtureInfoRestriction = ControlMethodInfo.ContainRestrictionInfo(dimValue, fixtureSizeType, ledFixture);
            }
            return containFixtureInfoRestriction;
        }

        /// <summary>
        /// Tells whether the passed dimension can be selected or not
        /// </summary>
        /// <param name="changedValue">dimension value object</param>
        /// <param name="ledFixture">current led fixture object</param>
        /// <returns>returns true if context is allowed</returns>
        public bool IsAllowed(LedFixtureDimension changedValue, ILedFixture ledFixture)
        {
            bool isallowed = true;
            // Works on a copy of the fixture's options in which the changed dimension is replaced
            // by the candidate id, so rows are tested against the would-be configuration.
            Dictionary<LedFixtureDimensionType, int> fixtureProperties = ExportFixtureData(ledFixture);
            int dimValueId = Singleton<LedFixtureDimensionValueList>.Instance.GetFixtureDimensionId(changedValue);
            fixtureProperties[changedValue.GetDimensionType()] = dimValueId;
            // Here 'sum' is the sum of columns
            int sum = fixtureProperties.Where(pair => DependentLedFixtureDimensionTypes.Contains(pair.Key)).Sum(pair => pair.Value);

            // get fixture infos which contains dimensions, except control method type.
            // From control method object we will get the fixture info
            if (!IsDependentOnControlMethodInfo(changedValue))
            {
                // Allowed when at least one row carrying the candidate value also agrees with
                // every other current option, or holds -1 for it.
                isallowed = GetFilteredLedFixtureInfos(changedValue.GetDimensionType(), dimValueId)
                                .FirstOrDefault(fixtureInfo => IsClone(fixtureInfo, fixtureProperties)) != null;
            }
            else
            {
                isallowed = ControlMethodInfo.IsAllowed(changedValue, ledFixture);
            }
            return isallowed;
        }

        /// <summary>
        /// Gets list of properties need to changed in current ledFixture to match the changing dimension value
        /// </summary>
        /// <param name="changedValue">changing dimension value</param>
        /// <param name="ledFixture">current led fixture object</param>
        /// <returns></returns>
        public IDictionary<LedFixtureDimensionType, LedFixtureDimension> GetListOfPropertiesNeedToBeChanged(LedFixtureDimension changedValue, ILedFixture ledFixture, List<VoltageTypes> availableVoltages)
        {
            // Produces a dimension-type-to-new-value map for the caller to apply; the changed
            // value itself is always included when any row carries it.
            EnumerableRowCollection<DataRow> filteredFixtureInfos = null;
            int dimValueId = Singleton<LedFixtureDimensionValueList>.Instance.GetFixtureDimensionId(changedValue);
            filteredFixtureInfos = GetFilteredLedFixtureInfos(changedValue.GetDimensionType(), dimValueId);
            Dictionary<LedFixtureDimensionType, LedFixtureDimension> changingProperties = new Dictionary<LedFixtureDimensionType, LedFixtureDimension>();
            Dictionary<LedFixtureDimensionType, int> fixtureProperties = ExportFixtureData(ledFixture);

            // get desired fixture info row, where every property in it
            // either as matching Dimension in ledFixture or -1
            if (filteredFixtureInfos.Count() != 0)
            {
                fixtureProperties[changedValue.GetDimensionType()] = dimValueId;
                DataRow matchingFixtureInfo = GetBestPossibleMatchForChangedDimension(fixtureProperties, filteredFixtureInfos);
                changingProperties = GetChangingProperties(matchingFixtureInfo, fixtureProperties, availableVoltages);
                // Set last so that the caller's chosen object replaces whatever value
                // GetChangingProperties built for that dimension from the row.
                changingProperties[changedValue.GetDimensionType()] = changedValue;
            }
            else
            {
                // check property in fixture, if it is not valid, then change the properity.
                foreach (KeyValuePair<LedFixtureDimensionType, int> keyValuePair in fixtureProperties)
                {
                    LedFixtureDimension ledFixtureDimension = Singleton<LedFixtureDimensionValueList>.Instance.GetFirstLedFixtureDimension(keyValuePair.Key, keyValuePair.Value);
                    if (ledFixtureDimension == null) ledFixtureDimension = keyValuePair.Key.GetLedFixtureDimensionTypeInstance(keyValuePair.Value);
                    if (!ledFixtureDimension.IsValidForCurrentProduct && keyValuePair.Key != changedValue.GetDimensionType())
                    {
                        changingProperties.Add(keyValuePair.Key, keyValuePair.Key.GetLedFixtureDimensionTypeValues(availableVoltages)[0]);
                    }
                }
            }

            // Here MEP7700 fixture will change other fixture properties by changing Control Method.
            // Ex: ADFD is OLV in 7700 fixture, So changing the control method to ADFD will enable DL and Dimming options
            // This will also include changing family, voltage types
            if (IsDependentOnControlMethodInfo(changedValue))
            {
                // ControlMethodInfo results are merged without overwriting, so any value already
                // chosen from the fixture table takes precedence for the same dimension.
                ControlMethodInfo.GetPropertiesNeedToBeChanged(changedValue, ledFixture, availableVoltages).ForEach(dimension =>
                {
                    if (!changingProperties.ContainsKey(dimension.GetDimensionType())) changingProperties.Add(dimension.GetDimensionType(), dimension);
                });
            }
            return changingProperties;
        }
    }
}
