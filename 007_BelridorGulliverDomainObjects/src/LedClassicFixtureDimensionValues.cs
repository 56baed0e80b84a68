/*
 * Works out, for each fixture dimension, which catalogue options occur in at least one fixture
 * row, then caches the result on the singleton instance sorted by Description. Most dimensions
 * take the distinct IDs found in one column of the calculator's fixture rows and keep the
 * dimension values whose ID is among them. Voltages and finishes go one step further: their column
 * holds a list key, which is looked up in a map to reach the actual values. Each cache field is
 * filled on the first request, so later calls return the same array without reading the rows
 * again.
 */
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public class LedClassicFixtureDimensionValues : Singleton<LedClassicFixtureDimensionValues>
    {
        #region Fields
        /// <summary>
        /// One cache per dimension. Null means not yet computed, while an empty array counts as
        /// computed and is kept.
        /// </summary>
        LedClassicFixtureFamilies[]? availableFamilys;
        LedClassicFixtureTypes[]? availableFixtureTypes;
        LedClassicFixtureLightOrientations[]? availableLightOrienations;
        LedClassicFixtureLengths[]? availableLengths;
        LedClassicFixtureNumberOfLamps[]? availableLampQuantities;
        LedClassicFixtureLampTypes[]? availableLampTypes;
        LedClassicFixtureVoltages[]? availableVoltages;
        LedClassicFixtureSuspensions[]? availableSupensions;
        LedClassicFixtureControlOptions[]? availableControlOptions;
        LedClassicFixtureChassisFinish[]? availableChassisFinishs;
        LedClassicFixtureShellFinish[]? avialableShellFinishs;
        #endregion

        #region Constructor

        private LedClassicFixtureDimensionValues()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the cached array for the requested dimension, computing it on first use. Region
        /// returns the full static list without filtering or caching, and a type with no case
        /// returns null.
        /// </summary>
        internal static LedClassicFixtureDimension[]? GetAvailableOptions(LedClassicFixtureDimensionType ledClassicFixtureDimensionType)
        {
            List<uint> distinctColumnOptions;

            switch (ledClassicFixtureDimensionType)
            {
                case LedClassicFixtureDimensionType.Family:
                    {
                        // The ??= runs the filter and sort only while the field is null. For
                        // example, rows with FAMILYID 3, 3 and 7 keep just the families with ID 3
                        // and 7.
                        Instance.availableFamilys ??= Sort(FilterOptions(LedClassicFixtureFamilies.Values, "FAMILYID"));
                        return Instance.availableFamilys;
                    }

                case LedClassicFixtureDimensionType.FixtureType:
                    {
                        Instance.availableFixtureTypes ??= Sort(FilterOptions(LedClassicFixtureTypes.Values, "FIXTURETYPEID"));
                        return Instance.availableFixtureTypes;
                    }

                case LedClassicFixtureDimensionType.LightOrientation:
                    {
                        Instance.availableLightOrienations ??= Sort(FilterOptions(LedClassicFixtureLightOrientations.Values, "LIGHTORIENTATIONID"));
                        return Instance.availableLightOrienations;
                    }

                case LedClassicFixtureDimensionType.Length:
                    {
                        Instance.availableLengths ??= Sort(FilterOptions(LedClassicFixtureLengths.Values, "LENGTHID"));
                        return Instance.availableLengths;
                    }

                case LedClassicFixtureDimensionType.NumberOfLamps:
                    {
                        Instance.availableLampQuantities ??= Sort(FilterOptions(LedClassicFixtureNumberOfLamps.Values, "NUMBEROFLAMPSID"));
                        return Instance.availableLampQuantities;
                    }

                case LedClassicFixtureDimensionType.LampTypes:
                    {
                        Instance.availableLampTypes ??= Sort(FilterOptions(LedClassicFixtureLampTypes.Values, "LAMPTYPESID"));
                        return Instance.availableLampTypes;
                    }

                case LedClassicFixtureDimensionType.Voltage:
                    {
                        if (Instance.availableVoltages == null)
                        {
                            // VOLTAGELISTID holds a list key rather than a voltage, so the
                            // distinct keys are looked up in the calculator's
                            // ProjectBaseVoltageTypeList.
                            distinctColumnOptions = GetDistinctOptions<uint>("VOLTAGELISTID");
                            // Flattens the voltage sets of every key present and removes
                            // duplicates: keys 1→{A,B} and 2→{B,C} give {A,B,C}.
                            var distinctVoltage = LedClassicFixtureCalculator.Instance.ProjectBaseVoltageTypeList
                                .Where(pair => distinctColumnOptions.Contains(pair.Key))
                                .SelectMany(pair => pair.Value)
                                .Distinct()
                                .ToList();
                            // Matches by casting each dimension ID to VoltageTypes, and draws from
                            // AllValues rather than Values as the other dimensions do.
                            Instance.availableVoltages = Sort(LedClassicFixtureVoltages.AllValues.Where(dimension => distinctVoltage.Contains((VoltageTypes)dimension.ID)).ToArray());
                        }
                        return Instance.availableVoltages;
                    }

                case LedClassicFixtureDimensionType.Suspension:
                    {
                        Instance.availableSupensions ??= Sort(FilterOptions(LedClassicFixtureSuspensions.Values, "SUSPENSIONID"));
                        return Instance.availableSupensions;
                    }

                case LedClassicFixtureDimensionType.ControlOption:
                    {
                        Instance.availableControlOptions ??= Sort(FilterOptions(LedClassicFixtureControlOptions.Values, "CONTROLOPTIONID"));
                        return Instance.availableControlOptions;
                    }

                case LedClassicFixtureDimensionType.Region:
                    return LedClassicFixtureRegions.Values;

                case LedClassicFixtureDimensionType.ChassisFinish:
                    {
                        if (Instance.availableChassisFinishs == null)
                        {
                            // Finishes come from colour combinations: each distinct
                            // COLORCOMBINATIONLISTID selects a list of combinations in the
                            // controller's map, and only their chassis finish IDs are kept.
                            distinctColumnOptions = GetDistinctOptions<uint>("COLORCOMBINATIONLISTID");
                            var distinctChassisFinishIds = ModelInfoController.GetController().LedClassicFixtureColorCombinationMap
                                .Where(pair => distinctColumnOptions.Contains(pair.Key))
                                .SelectMany(pair => pair.Value)
                                .Select(combination => combination.ChassisFinishId)
                                .Distinct()
                                .ToList();
                            Instance.availableChassisFinishs = Sort(LedClassicFixtureChassisFinish.Values.Where(dimension => distinctChassisFinishIds.Contains(dimension.ID)).ToArray());
                        }
                        return Instance.availableChassisFinishs;
                    }

                case LedClassicFixtureDimensionType.ShellFinish:
                    {
                        if (Instance.avialableShellFinishs == null)
                        {
                            // Same lookup as the chassis case, but keeps shell finish IDs and
                            // fills a separate cache, so the rows are scanned a second time.
                            distinctColumnOptions = GetDistinctOptions<uint>("COLORCOMBINATIONLISTID");
                            var distinctShellFinishIds = ModelInfoController.GetController().LedClassicFixtureColorCombinationMap
                                .Where(pair => distinctColumnOptions.Contains(pair.Key))
                                .SelectMany(pair => pair.Value)
                                .Select(combination => combination.ShellFinishId)
                                .Distinct()
                                .ToList();
                            Instance.avialableShellFinishs = Sort(LedClassicFixtureShellFinish.Values.Where(dimension => distinctShellFinishIds.Contains(dimension.ID)).ToArray());
                        }
                        return Instance.avialableShellFinishs;
                    }
            }
            // Reached only for dimension types that have no case above.
            return null;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Lets code in this assembly call the inherited Cleanup.
        /// </summary>
        internal static void Reset()
        {
            Cleanup();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Projects every fixture row to the value of the named column as T and removes duplicates.
        /// The list is rebuilt on every call.
        /// </summary>
        private static List<T> GetDistinctOptions<T>(string columnName)
        {
            return LedClassicFixtureCalculator.Instance.LedClassicFixtureInfoDataRows
                .Select(dataRow => dataRow.Field<T>(columnName))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Keeps, in their original order, the options whose ID occurs in the named column. An
        /// option that no row uses is dropped, and with no rows the result is empty.
        /// </summary>
        private static T[] FilterOptions<T>(T[] options, string columnName) where T : LedClassicFixtureDimension
        {
            List<int> distinctColumnOptions = GetDistinctOptions<int>(columnName);
            return [.. options.Where(dimension => distinctColumnOptions.Contains(dimension.ID))];
        }

        /// <summary>
        /// Returns a new array ordered by Description. OrderBy is stable, so entries with equal
        /// descriptions keep their input order.
        /// </summary>
        private static T[] Sort<T>(T[] options) where T : LedClassicFixtureDimension
        {
            return [.. options.OrderBy(fixtureDimension => fixtureDimension.Description)];
        }

        #endregion
    }
}
