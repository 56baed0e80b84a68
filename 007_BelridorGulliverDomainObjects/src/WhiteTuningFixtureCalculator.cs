/*
 * Loads the color-tunable fixture rows once, keeps only those whose color and intensity load types
 * the product supports, and turns those rows into picklist options, a manufacturer-to-model map
 * and per-model brightness and color-temperature data. The singleton's constructor fills the
 * shared row cache, and every other member reads from it. The option arrays and the model map are
 * built on first request and then reused. WhiteTuningFixtureGroupData holds the two fixture
 * records built for one model, keyed by fixture type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// One shared instance holds the filtered rows and the option caches derived from them. Nothing
    /// here clears these caches, so they keep whatever was built first.
    /// </summary>
    public class WhiteTuningFixtureCalculator : Singleton<WhiteTuningFixtureCalculator>
    {
        /// <summary>
        /// Builds each cached array only on its first request for that type. A dimension type other
        /// than Manufacturer or ModelNumber returns null.
        /// </summary>
        public WhiteTuningFixtureDimension[] GetAvailableOptions(WhiteTuningFixtureDimensionType whiteTuningFixtureDimensionType)
        {
            WhiteTuningFixtureDimension[] whiteTuningFixtureDimensions = null;

            switch (whiteTuningFixtureDimensionType)
            {
                case WhiteTuningFixtureDimensionType.Manufacturer:
                    if (availableManufacturers == null)
                    {
                        availableManufacturers = ManufacturerNames.Select(item => new WhiteTuningFixtureDimension(item.Key, item.Value, WhiteTuningFixtureDimensionType.Manufacturer)).ToArray();
                    }

                    whiteTuningFixtureDimensions = availableManufacturers;
                    break;
                case WhiteTuningFixtureDimensionType.ModelNumber:
                    if (availableManufacturerModelNumbers == null)
                    {
                        availableManufacturerModelNumbers = ManufacturerModelNumbers.Select(item => new WhiteTuningFixtureDimension(item.Key, item.Value, WhiteTuningFixtureDimensionType.ModelNumber)).ToArray();
                    }

                    whiteTuningFixtureDimensions = availableManufacturerModelNumbers;
                    break;
            }

            return whiteTuningFixtureDimensions;
        }

        /// <summary>
        /// Rows are loaded on first access if the cache is still empty, so callers never see null.
        /// </summary>
        internal ReadOnlyCollection<DataRow> WhiteTuningFixtureInfoDataRows
        {
            get
            {
                if (whiteTuningFixtureInfoDataRows == null)
                {
                    LoadWhiteTuningFixtureInfos();
                }

                return whiteTuningFixtureInfoDataRows;
            }
        }
        /// <summary>
        /// Rebuilt from the rows on every access. Distinct compares ID and name together, so one
        /// manufacturer ID stored with two different names gives two entries and makes ToDictionary
        /// throw.
        /// </summary>
        public Dictionary<int, string> ManufacturerNames
        {
            get
            {
                return WhiteTuningFixtureInfoDataRows
                    .Select(row => new { ID = row.Field<int>("MANUFACTURERID"), Description = row.Field<string>("Manufacturer_Name") })
                    .Distinct().ToDictionary(obj => obj.ID, obj => obj.Description);
            }
        }
        /// <summary>
        /// Only rows flagged IsConfiguration become model options, and they are rebuilt on every
        /// access. As with the manufacturers, one ID stored with two different model strings makes
        /// ToDictionary throw.
        /// </summary>
        public Dictionary<int, string> ManufacturerModelNumbers
        {
            get
            {
                return WhiteTuningFixtureInfoDataRows.Where(row => row.Field<bool>("IsConfiguration"))
                    .Select(row => new { ID = row.Field<int>("MANUFACTURERMODELNUMBERID"), Description = row.Field<string>("Manufacturer_ModelNumber") })
                    .Distinct().ToDictionary(obj => obj.ID, obj => obj.Description);
            }
        }

        /// <summary>
        /// Groups models under their manufacturer ID. Unlike ManufacturerModelNumbers, this uses
        /// every row and ignores IsConfiguration, so the same model appears once per row that holds
        /// it.
        /// </summary>
        private Dictionary<int, List<WhiteTuningFixtureDimension>> GetManufacturerModelMap()
        {
            Dictionary<int, List<WhiteTuningFixtureDimension>> manufacturerModelMap = new Dictionary<int, List<WhiteTuningFixtureDimension>>();

            foreach (DataRow dataRow in WhiteTuningFixtureInfoDataRows)
            {
                int manufacturerID = dataRow.Field<int>("MANUFACTURERID");
                // Creates the list on the first row seen for a manufacturer, so later rows for
                // that manufacturer append to it.
                if (manufacturerModelMap.ContainsKey(manufacturerID) == false)
                {
                    manufacturerModelMap.Add(manufacturerID, new List<WhiteTuningFixtureDimension>());
                }

                manufacturerModelMap[manufacturerID].Add(new WhiteTuningFixtureDimension(dataRow.Field<int>("MANUFACTURERMODELNUMBERID"), dataRow.Field<string>("Manufacturer_ModelNumber"), WhiteTuningFixtureDimensionType.ModelNumber));
            }

            return manufacturerModelMap;
        }

        /// <summary>
        /// Filters once at load time. Rows that were dropped here never reach the options, the map
        /// or the group-data lookup.
        /// </summary>
        private void LoadWhiteTuningFixtureInfos()
        {

            if (whiteTuningFixtureInfoDataRows == null)
            {
                // The columns are declared up front so LoadDataTable fills a table with known
                // types. LAMPWATTAGE is uint because GetMatchingWhiteTuningFixtureGroupData reads
                // it with Field<uint>.
                DataTable dtWhiteTuningFixtureInfo = new DataTable();
                dtWhiteTuningFixtureInfo.Columns.Add("WHITETUNININGMANUFACTURERLISTID", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("MANUFACTURERID", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("Manufacturer_Name", typeof(string));
                dtWhiteTuningFixtureInfo.Columns.Add("MANUFACTURERMODELNUMBERID", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("Manufacturer_ModelNumber", typeof(string));
                dtWhiteTuningFixtureInfo.Columns.Add("WHITETUNABLELOADSID", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("INTENSITYLOADSID", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("LAMPWATTAGE", typeof(uint));
                dtWhiteTuningFixtureInfo.Columns.Add("COLORTEMPLOWEND", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("COLORTEMPHIGHEND", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("INTENSITYLOWEND", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("INTENSITYHIGHEND", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("VOLTAGEID", typeof(int));
                dtWhiteTuningFixtureInfo.Columns.Add("IsConfiguration", typeof(bool));

                // The provider is disposed as soon as the table is filled, so the rows are used
                // offline from then on.
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoDataSetProvider("Sel_WhiteTuningManufacturerListInfo"))
                {
                    dbProvider.LoadDataTable(dtWhiteTuningFixtureInfo);
                }

                // A row is kept only when both its color-tunable load and its intensity load are
                // in the product's load types. For example, a row whose intensity load is
                // supported but whose color load is not is dropped. A DBNull in either column
                // makes the cast throw.
                whiteTuningFixtureInfoDataRows = dtWhiteTuningFixtureInfo.AsEnumerable().Where(dataRow => ProductInfo.Instance.LoadTypes.Contains((LoadType)dataRow["WHITETUNABLELOADSID"])
                    && ProductInfo.Instance.LoadTypes.Contains((LoadType)dataRow["INTENSITYLOADSID"])).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Loads the rows eagerly, so the shared field is already filled before any method that
        /// reads it directly.
        /// </summary>
        private WhiteTuningFixtureCalculator() : base()
        {
            LoadWhiteTuningFixtureInfos();
        }

        /// <summary>
        /// Builds two records for one model: one for brightness and one for color temperature. Both
        /// use the current project's most common voltage.
        /// </summary>
        public WhiteTuningFixtureGroupData GetMatchingWhiteTuningFixtureGroupData(WhiteTuningFixtureDimension manufactureModelNumberDimension)
        {
            WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = new WhiteTuningFixtureGroupData();
            // Reads the field directly and relies on the constructor having loaded it. Single
            // throws when no row, or more than one row, has this model ID, for example a model
            // that was filtered out at load time.
            DataRow manufacturerDataRow = whiteTuningFixtureInfoDataRows.Single(row => row.Field<int>("MANUFACTURERMODELNUMBERID") == manufactureModelNumberDimension.ID);
            // The intensity record carries the lamp wattage and the intensity low/high range.
            WhiteTuneFixtureData intensityData = new WhiteTuneFixtureData(manufacturerDataRow.Field<string>("Manufacturer_Name"),
                                                                               manufacturerDataRow.Field<string>("Manufacturer_ModelNumber"),
                                                                               Project.Fetch().MostCommonVoltage,
                                                                               manufacturerDataRow.Field<uint>("LAMPWATTAGE"),
                                                                               (LoadType)manufacturerDataRow.Field<int>("INTENSITYLOADSID"),
                                                                               manufacturerDataRow.Field<int>("INTENSITYLOWEND"),
                                                                               manufacturerDataRow.Field<int>("INTENSITYHIGHEND"),
                                                                               1u);
            // The color-temperature record passes 0 for wattage and uses the color-temperature
            // low/high range with the color-tunable load type.
            WhiteTuneFixtureData colorTemperatureData = new WhiteTuneFixtureData(manufacturerDataRow.Field<string>("Manufacturer_Name"),
                                                                               manufacturerDataRow.Field<string>("Manufacturer_ModelNumber"),
                                                                               Project.Fetch().MostCommonVoltage,
                                                                               0u,
                                                                               (LoadType)manufacturerDataRow.Field<int>("WHITETUNABLELOADSID"),
                                                                               manufacturerDataRow.Field<int>("COLORTEMPLOWEND"),
                                                                               manufacturerDataRow.Field<int>("COLORTEMPHIGHEND"),
                                                                               1u);
            
            // Each type can be added only once per group, because a second AddFixtureData for the
            // same type throws.
            whiteTuningFixtureGroupData.AddFixtureData(WhiteTuneFixtureType.Intensity, intensityData);
            whiteTuningFixtureGroupData.AddFixtureData(WhiteTuneFixtureType.ColorTemperature, colorTemperatureData);

            return whiteTuningFixtureGroupData;
        }

        /// <summary>
        /// Built on first access from every loaded row and then reused. Callers receive the same
        /// mutable dictionary and lists.
        /// </summary>
        public Dictionary<int, List<WhiteTuningFixtureDimension>> ManufacturerModelMapping
        {
            get
            {
                if (manufacturerModelMapping == null)
                {
                    manufacturerModelMapping = GetManufacturerModelMap();
                }

                return manufacturerModelMapping;
            }
        }

        private ReadOnlyCollection<DataRow> whiteTuningFixtureInfoDataRows;
        private WhiteTuningFixtureDimension[] availableManufacturers;
        private WhiteTuningFixtureDimension[] availableManufacturerModelNumbers;
        private Dictionary<int, List<WhiteTuningFixtureDimension>> manufacturerModelMapping;
    }

    /// <summary>
    /// Holds at most one fixture record per WhiteTuneFixtureType.
    /// </summary>
    public class WhiteTuningFixtureGroupData
    {
        /// <summary>
        /// Throws KeyNotFoundException for a type that was never added.
        /// </summary>
        public WhiteTuneFixtureData this[WhiteTuneFixtureType fixtureType]
        {
            get
            {
                return fixtureTypeToDataMapping[fixtureType];
            }
        }

        /// <summary>
        /// Dictionary.Add rejects a duplicate type with an ArgumentException rather than replacing
        /// the existing record.
        /// </summary>
        public void AddFixtureData(WhiteTuneFixtureType fixtureType, WhiteTuneFixtureData fixtureData)
        {
            fixtureTypeToDataMapping.Add(fixtureType, fixtureData);
        }

        public WhiteTuningFixtureGroupData()
        {
            fixtureTypeToDataMapping = new Dictionary<WhiteTuneFixtureType, WhiteTuneFixtureData>();
        }

        private Dictionary<WhiteTuneFixtureType, WhiteTuneFixtureData> fixtureTypeToDataMapping;
    }
}
