/*
 * Works out list prices and bill-of-materials text for classic and standard LED fixtures through
 * one shared instance. GetPrice first looks in a per-currency table of override prices. That table
 * is read from the database on first access and then kept for the life of the instance. Only when
 * no override matches, or the matching value is zero, does it add the fixture's own list price to
 * a finish price. GetDescription and GetBOMDescription fill fixed comma-separated templates with
 * option descriptions. They swap in localized wording for the two cable suspensions and for
 * fixtures whose chassis and shell finishes differ.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class LedClassicFixtureBOMCalculator : Singleton<LedClassicFixtureBOMCalculator>
    {
        #region Private member variables

        /// <summary>
        /// Keyed by currency, then by model number; stays null until the property is first read,
        /// and is never reloaded afterwards.
        /// </summary>
        private Dictionary<CurrencyType, Dictionary<string, double>> overrideFixtureInfoPriceMap;
        /// <summary>
        /// Ten slots: family, length and fixture type joined by spaces, then seven comma-separated
        /// options ending with the color text.
        /// </summary>
        private const string AlianteDescriptionFormat = "{0} {1} {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}";
        /// <summary>
        /// Same layout as the Aliante template but without light orientation, so nine slots.
        /// </summary>
        private const string LaleDescriptionFormat = "{0} {1} {2}, {3}, {4}, {5}, {6}, {7}, {8}";
        /// <summary>
        /// Seventeen slots: the first four are joined by spaces and the rest by commas, filled in
        /// the order GetBOMDescription passes them.
        /// </summary>
        private const string LedFixtureDescriptionFormat = "{0} {1} {2} {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}";

        /// <summary>
        /// Private, so no outside code can construct this class directly.
        /// </summary>
        private LedClassicFixtureBOMCalculator()
        {
        }

        private Dictionary<CurrencyType, Dictionary<string, double>> OverrideFixtureInfoPriceMap
        {
            get
            {
                // The first read of the map triggers the database load; later reads return the
                // cached table.
                if (overrideFixtureInfoPriceMap == null)
                {
                    LoadOverrideFixtureInfoPriceMapDictionary();
                }

                return overrideFixtureInfoPriceMap;
            }
        }

        #endregion Private member variables

        #region Public APIs

        public double GetPrice(LedClassicFixture ledClassicFixture, CurrencyType currencyType)
        {
            double price = 0;

            if (OverrideFixtureInfoPriceMap.ContainsKey(currencyType))
            {
                // Each override key is passed through GetManufacturerModel and compared with the
                // fixture's own manufacturer model; the first match wins.
                foreach (var dict in OverrideFixtureInfoPriceMap[currencyType])
                {
                    if (ledClassicFixture.GetManufacturerModel(dict.Key).Equals(ledClassicFixture.ManufacturerModel))
                    {
                        price = dict.Value;
                        break;
                    }
                }
            }

            // Zero stands for "no override found", so an override stored as zero also falls
            // through to the computed price.
            if (price == 0)
            {
                // A silver-chassis Aliante interior sconce adds only the shell finish, e.g.
                // fixture 200 plus shell 30 gives 230.
                if (IsAliantInteriorSconeFixture(ledClassicFixture))
                {
                    price = ledClassicFixture.LedClassicFixtureInfo.GetListPrice(currencyType) + ledClassicFixture.ShellFinish.GetListPrice(currencyType);
                }
                else
                {
                    // Every other fixture adds the dearer of its two finishes, e.g. fixture 200,
                    // chassis 20, shell 35 gives 235.
                    price = ledClassicFixture.LedClassicFixtureInfo.GetListPrice(currencyType) + Math.Max(ledClassicFixture.ChassisFinish.GetListPrice(currencyType), ledClassicFixture.ShellFinish.GetListPrice(currencyType));
                }
            }

            return price;
        }

        public string GetDescription(LedClassicFixture ledClassicFixture)
        {
            var description = string.Empty;
            var colorDescription = GetColorDescription(ledClassicFixture);

            // Only the Aliante family includes light orientation; every other family uses the
            // shorter Lale template.
            if (ledClassicFixture.LedClassicFixtureInfo.Family == LedClassicFixtureFamilies.Aliante)
            {
                // Suspension goes through the classic-dimension overload so that cable suspensions
                // get their localized text.
                description = string.Format(AlianteDescriptionFormat, ledClassicFixture.LedClassicFixtureInfo.Family.Description,
                    ledClassicFixture.LedClassicFixtureInfo.Length.Description, ledClassicFixture.LedClassicFixtureInfo.FixtureType.Description,
                    ledClassicFixture.LedClassicFixtureInfo.LightOrientation.Description, ledClassicFixture.LedClassicFixtureInfo.NumberOfLamps.Description,
                    ledClassicFixture.LedClassicFixtureInfo.LampType.Description, ledClassicFixture.LedClassicFixtureVoltage.Description,
                    GetBOMDescription(ledClassicFixture.LedClassicFixtureInfo.Suspension), ledClassicFixture.LedClassicFixtureInfo.ControlOption.Description,
                    colorDescription);
            }
            else
            {
                description = string.Format(LaleDescriptionFormat, ledClassicFixture.LedClassicFixtureInfo.Family.Description,
                    ledClassicFixture.LedClassicFixtureInfo.Length.Description, ledClassicFixture.LedClassicFixtureInfo.FixtureType.Description,
                    ledClassicFixture.LedClassicFixtureInfo.NumberOfLamps.Description, ledClassicFixture.LedClassicFixtureInfo.LampType.Description,
                    ledClassicFixture.LedClassicFixtureVoltage.Description, GetBOMDescription(ledClassicFixture.LedClassicFixtureInfo.Suspension),
                    ledClassicFixture.LedClassicFixtureInfo.ControlOption.Description, colorDescription);
            }

            return description;
        }

        /// <summary>
        /// Each of the seventeen options becomes text through the GetBOMDescription overload that
        /// matches its type, and the results fill the template in this argument order.
        /// </summary>
        public string GetBOMDescription(LedFixture ledFixture)
        {
            var bomDescription = string.Empty;
            bomDescription = string.Format(LedFixtureDescriptionFormat,
                    GetBOMDescription(ledFixture.Family),
                    GetBOMDescription(ledFixture.Size),
                    GetBOMDescription(ledFixture.Aperture),
                    GetBOMDescription(ledFixture.Series),
                    GetBOMDescription(ledFixture.Flange),
                    GetBOMDescription(ledFixture.Housing),
                    GetBOMDescription(ledFixture.LedFixtureLampWattage),
                    GetBOMDescription(ledFixture.ColorTemp),
                    GetBOMDescription(ledFixture.Beam),
                    GetBOMDescription(ledFixture.ControlMethod),
                    GetBOMDescription(ledFixture.LEDVoltageType),
                    GetBOMDescription(ledFixture.HangingOption),
                    GetBOMDescription(ledFixture.CeilingThickness),
                    GetBOMDescription(ledFixture.TrimOption),
                    GetBOMDescription(ledFixture.Color),
                    GetBOMDescription(ledFixture.Lens),
                    GetBOMDescription(ledFixture.Options)
                );
            return bomDescription;
        }

        #endregion Public APIs

        #region Private APIs

        private static string GetColorDescription(LedClassicFixture ledClassicFixture)
        {
            var colorDescription = ledClassicFixture.ShellFinish.Description;

            // Matching finishes give just the shell description; differing ones give the chassis
            // and shell descriptions, each followed by its localized label.
            if (ledClassicFixture.ChassisFinish.Description != ledClassicFixture.ShellFinish.Description)
            {
                colorDescription = string.Format("{0} {1}, {2} {3}", ledClassicFixture.ChassisFinish.Description,
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModCollection_FIXTURE_CONTENT_COLOR_X0C4_KEY),
                    ledClassicFixture.ShellFinish.Description,
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModClsFixInfo_SHELLFINISHDESCRIPTION_X0C5_KEY));
            }

            return colorDescription;
        }

        private static string GetBOMDescription(LedFixtureDimension dimension)
        {
            // Looks up, by reflection, the field on the dimension's runtime type whose name equals
            // ToString(), so the BOMDescriptionAttribute on that field can be read; GetField
            // returns null when no such field exists.
            var enumField = dimension.GetType().GetField(dimension.ToString());
            return I18NInformationAttributeBase.GetI18NString<BOMDescriptionAttribute>(enumField, dimension.Description);
        }

        private static string GetBOMDescription(LedClassicFixtureDimension dimension)
        {
            // Defaults to the plain description; only the two cable-to-ceiling suspensions are
            // replaced with localized strings.
            var bomDescription = dimension.Description;

            if (dimension == LedClassicFixtureSuspensions.CableSixteenInchCeiling)
            {
                bomDescription = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModLedClsFixSuspension_CABLE16INCHCEILING_X6098_KEY);
            }
            else if (dimension == LedClassicFixtureSuspensions.CableTweleveInchCeiling)
            {
                bomDescription = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ModLedClsFixSuspension_CABLE12INCHCEILING_X606A_KEY);
            }

            return bomDescription;
        }

        private static bool IsAliantInteriorSconeFixture(LedClassicFixture ledClassicFixture)
        {
            // All three conditions must hold; any other family, type or chassis finish uses the
            // max-of-finishes rule in GetPrice.
            return ledClassicFixture.LedClassicFixtureInfo.Family == LedClassicFixtureFamilies.Aliante &&
                ledClassicFixture.LedClassicFixtureInfo.FixtureType == LedClassicFixtureTypes.InteriorSconce &&
                ledClassicFixture.ChassisFinish == LedClassicFixtureChassisFinish.Silver;
        }

        private void LoadOverrideFixtureInfoPriceMapDictionary()
        {
            // The map is built locally and published only once every row has been read, so the
            // property never sees a partial map.
            var map = new Dictionary<CurrencyType, Dictionary<string, double>>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_LedClsFixOvrListPrices", true))
            {
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    string modelNumber = reader.GetString("ModelNumber");
                    // The currency id is read as an unsigned value and cast through int to the
                    // enum.
                    CurrencyType currencyTypeId = (CurrencyType)(int)reader.GetNotNullUInt32("CurrencyTypeID");
                    double listPrice = reader.GetDouble("ListPrice");
                    if (!map.ContainsKey(currencyTypeId))
                    {
                        map.Add(currencyTypeId, new Dictionary<string, double>());
                    }

                    // When a model number appears twice for one currency, the first row read is
                    // kept and later rows are ignored.
                    if (!map[currencyTypeId].ContainsKey(modelNumber))
                    {
                        map[currencyTypeId].Add(modelNumber, listPrice);
                    }
                }
            }

            overrideFixtureInfoPriceMap = map;
        }

        #endregion Private APIs
    }
}
