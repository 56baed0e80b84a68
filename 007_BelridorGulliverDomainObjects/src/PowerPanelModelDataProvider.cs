/*
 * Memoizes the option lists that PowerPanelCalculator.Instance computes for a panel model id and a
 * panel type. Each getter looks in a two-level map keyed first by the uint model id and then by
 * PanelType, creates the inner map the first time it sees an id, asks the calculator only on a
 * miss, and returns the stored value from then on. Nine static maps hold this state for the life
 * of the process and are shared by every caller. Reset empties all of them, so the next call for
 * any pair computes its value again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// All results live in the static fields at the bottom, so two callers asking for the same
    /// model id and panel type get the same stored object.
    /// </summary>
    internal static class PowerPanelModelDataProvider
    {
        internal static bool IsCircuitBreakerSupported(uint modelInfoId, PanelType modularPanelType)
        {
            // The inner map for a model id is created before the panel type is checked, so every
            // id seen once keeps an entry, and later calls only add panel types to it.
            if (!availableCircuitBreakerSupportedMap.ContainsKey(modelInfoId))
            {
                availableCircuitBreakerSupportedMap.Add(modelInfoId, new Dictionary<PanelType, bool>());
            }
            if (!availableCircuitBreakerSupportedMap[modelInfoId].ContainsKey(modularPanelType))
            {
                // Reached once per id and panel type pair until Reset; the calculator's answer,
                // true or false, is stored and reused.
                availableCircuitBreakerSupportedMap[modelInfoId].Add(modularPanelType, PowerPanelCalculator.Instance.IsCircuitBreakerSupported(modelInfoId, modularPanelType));
            }
            return availableCircuitBreakerSupportedMap[modelInfoId][modularPanelType];
        }

        /// <summary>
        /// The supportedVoltages list is not part of the cache key: the first call for a given id
        /// and panel type decides the cached model numbers, and later calls with a different list
        /// get that same result until Reset.
        /// </summary>
        internal static ReadOnlyCollection<string> GetAvailablePowerPanelModels(uint modelInfoId, PanelType modularPanelType, List<VoltageBreakerSizePair> supportedVoltages)
        {
            if (!availablePowerPanelModelsMap.ContainsKey(modelInfoId))
            {
                availablePowerPanelModelsMap.Add(modelInfoId, new Dictionary<PanelType, ReadOnlyCollection<string>>());
            }
            if (!availablePowerPanelModelsMap[modelInfoId].ContainsKey(modularPanelType))
            {
                // ToList hands the calculator a new list with the same elements rather than the
                // caller's list; on a miss a null supportedVoltages makes ToList throw, while on a
                // hit the argument is never read.
                availablePowerPanelModelsMap[modelInfoId].Add(modularPanelType, PowerPanelCalculator.Instance.GetAvailableModelNumbers(modelInfoId, modularPanelType, supportedVoltages.ToList<VoltageBreakerSizePair>()));
            }
            return availablePowerPanelModelsMap[modelInfoId][modularPanelType];
        }

        /// <summary>
        /// Same lookup-then-fill pattern as the other getters; the calculator is consulted only
        /// when the pair is missing.
        /// </summary>
        internal static ReadOnlyCollection<PowerPanelSize> GetAvailablePowerPanelSize(uint modelInfoId, PanelType modularPanelType)
        {
            if (!availablePowerPanelSizeMap.ContainsKey(modelInfoId))
            {
                availablePowerPanelSizeMap.Add(modelInfoId, new Dictionary<PanelType, ReadOnlyCollection<PowerPanelSize>>());
            }
            if (!availablePowerPanelSizeMap[modelInfoId].ContainsKey(modularPanelType))
            {
                availablePowerPanelSizeMap[modelInfoId].Add(modularPanelType, PowerPanelCalculator.Instance.GetAvailablePanelSize(modelInfoId, modularPanelType));
            }
            return availablePowerPanelSizeMap[modelInfoId][modularPanelType];
        }

        /// <summary>
        /// Returns the list of load counts the calculator offers for the pair, not the single
        /// ceiling that GetMaxLoadsSupported gives per panel type.
        /// </summary>
        internal static ReadOnlyCollection<int> GetMaximumLoadsSupported(uint modelInfoId, PanelType modularPanelType)
        {
            if (!maximumLoadsSupportedByPowerPanelMap.ContainsKey(modelInfoId))
            {
                maximumLoadsSupportedByPowerPanelMap.Add(modelInfoId, new Dictionary<PanelType, ReadOnlyCollection<int>>());
            }
            if (!maximumLoadsSupportedByPowerPanelMap[modelInfoId].ContainsKey(modularPanelType))
            {
                maximumLoadsSupportedByPowerPanelMap[modelInfoId].Add(modularPanelType, PowerPanelCalculator.Instance.GetSupportedNumberOfLoadsList(modelInfoId, modularPanelType));
            }
            return maximumLoadsSupportedByPowerPanelMap[modelInfoId][modularPanelType];
        }

        /// <summary>
        /// Builds and caches a map from each supported link count to a display label; callers
        /// receive the cached Dictionary itself, so any change one of them makes to it is seen by
        /// every later caller.
        /// </summary>
        internal static Dictionary<int, string> GetNumberOfLinksSupported(uint modelInfoId, PanelType modularPanelType)
        {
            if (!numberOfLinksSupportedByPowerPanelMap.ContainsKey(modelInfoId))
            {
                numberOfLinksSupportedByPowerPanelMap.Add(modelInfoId, new Dictionary<PanelType, Dictionary<int, string>>());
            }
            if (!numberOfLinksSupportedByPowerPanelMap[modelInfoId].ContainsKey(modularPanelType))
            {
                // Both labels are read once per cache miss, so the cached text keeps the language
                // that was current when the entry was built until Reset clears it.
                string linkString = Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.Link);
                string linksString = Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.Links);
                Dictionary<int, string> totalLinksSupportedByLPPowerPanel = new Dictionary<int, string>();
                // Example: counts 1 and 4 give keys 1 and 4, labelled "1 " plus the Link string
                // and "4 " plus the Links string; any count other than 1, including 0, takes the
                // plural string. Dictionary.Add throws on a repeated count, so each count must
                // appear only once in the calculator's list.
                PowerPanelCalculator.Instance.GetNumberOfLinksSupportedByModels(modelInfoId, modularPanelType).ToList().ForEach((int numberOflinks) =>
                {
                    if (numberOflinks == 1)
                    {
                        totalLinksSupportedByLPPowerPanel.Add(numberOflinks, numberOflinks.ToString() + " " + linkString);
                    }
                    else
                    {
                        totalLinksSupportedByLPPowerPanel.Add(numberOflinks, numberOflinks.ToString() + " " + linksString);
                    }
                });
                // The entry is stored only after every label has been added; if Add throws above,
                // nothing is cached and the next call builds the map again.
                numberOfLinksSupportedByPowerPanelMap[modelInfoId].Add(modularPanelType, totalLinksSupportedByLPPowerPanel);
            }
            return numberOfLinksSupportedByPowerPanelMap[modelInfoId][modularPanelType];
        }

        /// <summary>
        /// Feeds are cached per pair just like sizes; the calculator is called only on the first
        /// request for the pair.
        /// </summary>
        internal static ReadOnlyCollection<PowerPanelFeed> GetAvailableFeeds(uint modelInfoId, PanelType modularPanelType)
        {
            if (!availablePowerPanelFeedsMap.ContainsKey(modelInfoId))
            {
                availablePowerPanelFeedsMap.Add(modelInfoId, new Dictionary<PanelType, ReadOnlyCollection<PowerPanelFeed>>());
            }
            if (!availablePowerPanelFeedsMap[modelInfoId].ContainsKey(modularPanelType))
            {
                availablePowerPanelFeedsMap[modelInfoId].Add(modularPanelType, PowerPanelCalculator.Instance.GetAvailablePowerPanelFeeds(modelInfoId, modularPanelType));
            }
            return availablePowerPanelFeedsMap[modelInfoId][modularPanelType];
        }

        /// <summary>
        /// Feed types are cached independently of feeds, so resetting or filling one map never
        /// affects the other.
        /// </summary>
        internal static ReadOnlyCollection<PowerPanelFeedType> GetAvailableFeedTypes(uint modelInfoId, PanelType modularPanelType)
        {
            if (!availablePowerPanelFeedTypesMap.ContainsKey(modelInfoId))
            {
                availablePowerPanelFeedTypesMap.Add(modelInfoId, new Dictionary<PanelType, ReadOnlyCollection<PowerPanelFeedType>>());
            }
            if (!availablePowerPanelFeedTypesMap[modelInfoId].ContainsKey(modularPanelType))
            {
                availablePowerPanelFeedTypesMap[modelInfoId].Add(modularPanelType, PowerPanelCalculator.Instance.GetAvailablePowerPanelFeedTypes(modelInfoId, modularPanelType));
            }
            return availablePowerPanelFeedTypesMap[modelInfoId][modularPanelType];
        }

        /// <summary>
        /// The breaker size list is fetched once per pair and returned as the same
        /// ReadOnlyCollection on every later call.
        /// </summary>
        internal static ReadOnlyCollection<int> GetAvailableCustomBreakerSize(uint modelInfoId, PanelType modularPanelType)
        {
            if (!availableCustomBreakerSizeForPanelsMap.ContainsKey(modelInfoId))
            {
                availableCustomBreakerSizeForPanelsMap.Add(modelInfoId, new Dictionary<PanelType, ReadOnlyCollection<int>>());
            }
            if (!availableCustomBreakerSizeForPanelsMap[modelInfoId].ContainsKey(modularPanelType))
            {
                availableCustomBreakerSizeForPanelsMap[modelInfoId].Add(modularPanelType, PowerPanelCalculator.Instance.GetCustomBreakerSize(modelInfoId, modularPanelType));
            }
            return availableCustomBreakerSizeForPanelsMap[modelInfoId][modularPanelType];
        }

        internal static ReadOnlyCollection<VoltageBreakerSizePair> GetAvailableVoltageBreakerSizePairs(uint modelInfoId, PanelType modularPanelType)
        {
            // Uses a MultiKeyDictionary that takes both keys at once, so unlike the nested maps
            // there is no inner map to create first.
            if (!availableVoltageBreakerSizePairForPanelsMap.ContainsKey(modelInfoId, modularPanelType))
            {
                availableVoltageBreakerSizePairForPanelsMap.Add(modelInfoId, modularPanelType, PowerPanelCalculator.Instance.GetVoltageBreakerSizePairs(modelInfoId, modularPanelType));
            }
            return availableVoltageBreakerSizePairForPanelsMap[modelInfoId][modularPanelType];
        }
        /// <summary>
        /// Clears every cache, including the circuit breaker map; collections handed out earlier
        /// are not touched, so callers that kept one still hold the old values.
        /// </summary>
        internal static void Reset()
        {
            availablePowerPanelModelsMap.Clear();
            availablePowerPanelSizeMap.Clear();
            maximumLoadsSupportedByPowerPanelMap.Clear();
            numberOfLinksSupportedByPowerPanelMap.Clear();
            availablePowerPanelFeedsMap.Clear();
            availablePowerPanelFeedTypesMap.Clear();
            availableCustomBreakerSizeForPanelsMap.Clear();
            availableVoltageBreakerSizePairForPanelsMap.Clear();
            availableCircuitBreakerSupportedMap.Clear();
        }

        /// <summary>
        /// Each field maps a model id to a per-panel-type map of one computed result; being static,
        /// they are shared by all callers and persist until Reset.
        /// </summary>
        private static Dictionary<uint, Dictionary<PanelType, bool>> availableCircuitBreakerSupportedMap = new Dictionary<uint, Dictionary<PanelType, bool>>();
        private static Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<string>>> availablePowerPanelModelsMap = new Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<string>>>();
        private static Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<PowerPanelSize>>> availablePowerPanelSizeMap = new Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<PowerPanelSize>>>();
        private static Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<int>>> maximumLoadsSupportedByPowerPanelMap = new Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<int>>>();
        private static Dictionary<uint, Dictionary<PanelType, Dictionary<int, string>>> numberOfLinksSupportedByPowerPanelMap = new Dictionary<uint, Dictionary<PanelType, Dictionary<int, string>>>();
        private static Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<PowerPanelFeed>>> availablePowerPanelFeedsMap = new Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<PowerPanelFeed>>>();
        private static Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<PowerPanelFeedType>>> availablePowerPanelFeedTypesMap = new Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<PowerPanelFeedType>>>();
        private static Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<int>>> availableCustomBreakerSizeForPanelsMap = new Dictionary<uint, Dictionary<PanelType, ReadOnlyCollection<int>>>();
        private static MultiKeyDictionary<uint, PanelType, ReadOnlyCollection<VoltageBreakerSizePair>> availableVoltageBreakerSizePairForPanelsMap = new MultiKeyDictionary<uint, PanelType, ReadOnlyCollection<VoltageBreakerSizePair>>();
    }
}
