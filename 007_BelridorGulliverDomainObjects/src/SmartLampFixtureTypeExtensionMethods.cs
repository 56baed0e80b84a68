/*
 * Lists fixture types, maps them to and from lamp load types, and picks a default fixture for a
 * load. GetFixtureTypes and GetLoadTypes translate between loads and fixtures through
 * ProductInfoHelper's filtered smart and linear lamp infos. The DefaultSmartLampFixtureType
 * overloads choose a fixture from the product line, project location and feature flags. If that
 * choice has no compatible project voltage or no load type, they fall back to the first fixture
 * the load supports. Wattage and voltage lookups pass straight through to SmartLampDataProvider.
 * Results follow the current project and flag state on every call.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CyteMex;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public static class SmartLampFixtureTypeExtensionMethods
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public static SortedList<string, SmartLampFixtureType> GetSortedFixtureTypes(Predicate<SmartLampFixtureType>? filter = null)
        {
            // Keys are display descriptions, so the list comes back sorted by description under
            // the default string comparer. Two fixture types with the same description would make
            // Add throw on the duplicate key.
            SortedList<string, SmartLampFixtureType> fixtureTypesWithDisplayStrings = new SortedList<string, SmartLampFixtureType>();
            SmartLampDataProvider.GetAllSmartLampFixtureTypes().ForEach(type =>
            {
                // A null filter keeps every fixture type the data provider returns.
                if (filter == null || filter(type))
                {
                    fixtureTypesWithDisplayStrings.Add(type.GetDescription(), type);
                }
            });

            return fixtureTypesWithDisplayStrings;
        }

        public static IEnumerable<uint> GetFixtureWattages(this SmartLampFixtureType fixtureType)
        {
            return SmartLampDataProvider.GetFixtureWattages(fixtureType);
        }

        public static IEnumerable<VoltageTypes> GetFixtureVoltageTypes(this SmartLampFixtureType fixtureType)
        {
            return SmartLampDataProvider.GetFixtureVoltageTypes(fixtureType);
        }

        public static LoadType GetFirstSupportedLoadType(this SmartLampFixtureType fixtureType)
        {
            // When no load type passes IsValidWithCurrentChannel, FirstOrDefault yields the
            // LoadType enum's default value rather than throwing.
            return GetLoadTypes(fixtureType).FirstOrDefault(loadType => loadType.IsValidWithCurrentChannel());
        }

        /// <summary>
        /// Gets Fixture Types for a particular LoadType. 
        /// </summary>
        /// <param name="loadType">Load type for which fixture types need to be obtained</param>
        /// <param name="includeObsolete">If true, all fixture types including obsoleted ones will be returned. </param>
        /// <returns>List of fixture types filtered based on specified load type and obsolete status</returns>
        public static IEnumerable<SmartLampFixtureType> GetFixtureTypes(this LoadType loadType, bool includeObsolete)
        {
            IEnumerable<SmartLampFixtureType> fixtureTypes;

            // Smart lamp loads are matched on each info's SupportedLoadType. Other loads are
            // matched on the linear lamp infos' LoadType, and there LightBarSlim is kept only
            // while the ReactorQ3 flag is on.
            if (loadType.SupportsSmartLamp())
            {
                fixtureTypes = ProductInfoHelper.FilteredSmartLampInfos
                    .Where(smartLampInfo => (includeObsolete || !smartLampInfo.ModelInfo.IsObsolete) && smartLampInfo.SupportedLoadType == loadType)
                    .Select(smartLampInfo => smartLampInfo.FixtureProductType);
            }
            else
            {
                fixtureTypes = ProductInfoHelper.GetFilteredLinearLampInfos()
                    .Where(linearLampInfo => (includeObsolete || !linearLampInfo.ModelInfo.IsObsolete) && linearLampInfo.LoadType == loadType)
                    .Select(linearLampInfo => linearLampInfo.FixtureProductType)
                    .Where(smartLampFixtureType =>
                        smartLampFixtureType != SmartLampFixtureType.LightBarSlim
                        || FeatureFlagType.ReactorQ3.IsFeatureFlagEnabled()
                    );
            }

            // Several model infos can share one fixture type, so duplicates are removed by ID,
            // keeping the first occurrence in info order. The query is deferred and runs again
            // each time the result is enumerated.
            return fixtureTypes.DistinctBy(fi => fi.ID);
        }

        public static SmartLampFixtureType DefaultSmartLampFixtureType()
        {
            var currentProject = Project.Fetch();

            SmartLampFixtureType defaultSmartLampFixtureType;

            // The ThreeSeries product line wins over location. Non-international projects always
            // get Tupperware.
            if (GulliverConfiguration.Instance.ProductType == ProductType.ThreeSeries)
            {
                defaultSmartLampFixtureType = SmartLampFixtureType.RobinBulb;
            }
            else if (!currentProject.IsInternationalLocation)
            {
                defaultSmartLampFixtureType = SmartLampFixtureType.Tupperware;
            }
            else
            {
                // Flags are checked in priority order and the first enabled one wins. For example,
                // with RaniaMiniLed off and A20DimCuvePhase2 on, the result is A20 even if
                // KitKatDownlightSupport is also on. With all four flags off, it is Tupperware.
                if (FeatureFlagType.RaniaMiniLed.IsFeatureFlagEnabled())
                    defaultSmartLampFixtureType = SmartLampFixtureType.Tupperware;
                else if (FeatureFlagType.A20DimCuvePhase2.IsFeatureFlagEnabled())
                    defaultSmartLampFixtureType = SmartLampFixtureType.A20;
                else if (FeatureFlagType.KitKatDownlightSupport.IsFeatureFlagEnabled())
                    defaultSmartLampFixtureType = SmartLampFixtureType.KitKat;
                else if (FeatureFlagType.DTwoRemodelerSupport.IsFeatureFlagEnabled())
                    defaultSmartLampFixtureType = SmartLampFixtureType.DTwoRemodeler;
                else
                    defaultSmartLampFixtureType = SmartLampFixtureType.Tupperware;
            }
            return defaultSmartLampFixtureType;
        }

        /// <summary>
        /// Get Default SmartLamp Fixture Type for specified LoadType. 
        /// If Default Fixture Type for Load Type does not support Project Lamp Voltage, then returns first of supported fixture types
        /// </summary>
        /// <param name="loadType"></param>
        /// <returns>Default smart lamp fixture type for the load type</returns>
        public static SmartLampFixtureType DefaultSmartLampFixtureType(this LoadType loadType)
        {
            // Loads without an explicit arm take the project-wide default from the parameterless
            // overload. That default may not belong to this load at all, and the check below
            // catches that case.
            SmartLampFixtureType defaultSmartLampFixtureType = loadType switch
            {
                LoadType.LoadLumarisWhiteTunable_SmartLamp => SmartLampFixtureType.LumarisWhiteTunable,
                LoadType.LoadSmartBulbS => SmartLampFixtureType.LumarisWhiteTunable,
                LoadType.LoadRania => GetDefaultSmartLampFixtureTypeForRania(),
                LoadType.LoadOmnikeetRGB_SmartLamp => SmartLampFixtureType.OmnikeetRGBWW,
                LoadType.LoadGTwo => SmartLampFixtureType.GTwo,
                LoadType.LoadOrluna => SmartLampFixtureType.LightSource,
                LoadType.LoadLumarisTunableWhiteFixture => GetDefaultFixtureTypeForLumarisTunableWhite(),
                LoadType.LoadOrlunaFloorWash => SmartLampFixtureType.OrlunaFloorWash,
                LoadType.LoadRectoSmartBulb_SmartLamp => SmartLampFixtureType.OmnikeetRGBWW,
                _ => DefaultSmartLampFixtureType()
            };

            // Validate whether default fixture type for the load type and fixture supports project voltages
            if (!ProductInfoHelper.GetProjectVoltagesCompatibleWithSmartLamp(defaultSmartLampFixtureType).Any()
                || !GetLoadTypes(defaultSmartLampFixtureType).Any())
            {
                // Obsolete fixture types are excluded from the fallback. If no supported fixture
                // remains, the original pick is returned even though it failed the check.
                var supportedFixtureTypes = GetFixtureTypes(loadType, false);
                Log.LogInformation("Default Fixture Type {DefaultFixtureType} does not support any load type or for load type {LoadType} does not support Project Voltages. So, changing the fixture type to first of {SupportedFixtureTypes}", defaultSmartLampFixtureType, loadType, string.Join(',', supportedFixtureTypes.Select(x => x.Name)));
                if (supportedFixtureTypes.Any())
                {
                    // The first element follows the order of ProductInfoHelper's infos, not the
                    // alphabetical order used by GetSortedFixtureTypes.
                    defaultSmartLampFixtureType = supportedFixtureTypes.First();
                }
            }

            return defaultSmartLampFixtureType;
        }

        private static SmartLampFixtureType GetDefaultFixtureTypeForLumarisTunableWhite()
        {
            SmartLampFixtureType defaultSmartLampFixtureType = SmartLampFixtureType.RobinBulb;
            // This flag is checked for the project's country rather than globally, so the result
            // can differ between projects under the same flag settings.
            if (Project.Instance.LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsFeatureFlagEnabledForLocation(FeatureFlagType.LumarisHallwayEntrywayWallFixture))
            {
                return SmartLampFixtureType.OrlunaFixture;
            }
            return defaultSmartLampFixtureType;
        }

        private static SmartLampFixtureType GetDefaultSmartLampFixtureTypeForRania()
        {
            SmartLampFixtureType defaultSmartLampFixtureType = SmartLampFixtureType.Tupperware;
            // Rania loads get A20 only when RaniaA20SmartLampSupport is on; otherwise they get
            // Tupperware.
            if (FeatureFlagType.RaniaA20SmartLampSupport.IsFeatureFlagEnabled())
                defaultSmartLampFixtureType = SmartLampFixtureType.A20;
            return defaultSmartLampFixtureType;
        }

        /// <summary>
        /// Gets all LoadTypes for a particular Fixture type
        /// </summary>
        /// <param name="fixtureType">Fixture type for which load type need to be obtained</param>  
        /// <returns>List of load types for specified fixture type</returns>
        public static IEnumerable<LoadType> GetLoadTypes(SmartLampFixtureType fixtureType)
        {
            // Smart lamp fixtures read their loads from the filtered infos, so they can yield an
            // empty sequence. Any non-smart fixture always yields exactly one load:
            // OrlunaFloorWash maps to its own load and every other one maps to LoadGTwo. As a
            // result, the empty-load check in the default selection can only trigger for smart
            // lamp fixtures.
            return fixtureType.IsSmartLamp() ? ProductInfoHelper.FilteredSmartLampInfos.Where(info => info.FixtureProductType == fixtureType).Select(info => info.SupportedLoadType).Distinct()
                : fixtureType == SmartLampFixtureType.OrlunaFloorWash ? [LoadType.LoadOrlunaFloorWash] : [LoadType.LoadGTwo];
        }
    }
}
