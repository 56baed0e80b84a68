/*
 * Walks every leaf area under a given area and keeps the smart lamps whose ordering preference is
 * not Integrated and that offer a tape option. It then groups those lamps by their fixture's load
 * type. For each load type it sums the multiplier counts of the lamps' own areas and builds one
 * tape-and-reel item from the tape model offered by the group's first lamp. It hands that item to
 * the item adder against the area that was passed in, and the adder decides whether it becomes a
 * report row or a quote entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers
{
    public class TapeReelProcessorManager : IDomainObjectProcessorManager
    {
        private const int TapesPerController = 1;

        public void ProcessDomainObject(DomainObjectBase domainObject, IItemAdder itemAdder, ProcessingContext? processingContext = null)
        {
            if (domainObject is not Area area)
            {
                return;
            }

            // The factory gives each load type an empty list the first time it is indexed, so the
            // loop below can add lamps without checking for the key.
            var lampsByLoadType = new AutoDictionary<LoadType, List<SmartLamp>>(loadType => new List<SmartLamp>());

            // Covers every leaf area of the subtree, not just the area passed in;
            // FindALaCarteSmartLamps runs lazily as this loop pulls lamps from it.
            foreach (var smartLamp in area.GetAllLeafAreas()
                         .SelectMany(FindALaCarteSmartLamps)
                         .Where(lamp => lamp.AssignedFixture != null))
            {
                lampsByLoadType[smartLamp.AssignedFixture.LoadType].Add(smartLamp);
            }

            if (lampsByLoadType.Count == 0)
            {
                return;
            }

            foreach (var (loadType, lamps) in lampsByLoadType)
            {
                // Count the number of tape reels from the multiplier count of the area
                var tapeReelCount = 0;
                // Each lamp adds its own area's MultiplierCount rather than 1. Two lamps in an
                // area with multiplier 3 and one in an area with multiplier 2 give 3 + 3 + 2 = 8
                // reels. The cast throws if a lamp's BelridorParent is not an Area.
                foreach (var lamp in lamps)
                {
                    var lampArea = (Area)lamp.BelridorParent;
                    tapeReelCount += lampArea.MultiplierCount;
                }

                // We only need one specific smart lamp, since the model and category
                // is already known. We arbitrarily source the first smart lamp for this task.
                var smartLampForModelInfo = lamps[0];
                // A null DTO, which happens when the lamp has no SmartLampInfo, means no item is
                // added for this load type.
                var sharedDto = CreateTapeReelDto(smartLampForModelInfo, tapeReelCount);
                if (sharedDto != null)
                {
                    // Pass quantity directly to the item adder
                    itemAdder.CreateItemDto(area, sharedDto);
                }
            }
        }

        /// <summary>
        /// Builds a dependent, non-QTT-specific tape-and-reel DTO whose quantity is the reel count.
        /// Single expects exactly one tape option in the list and throws if there is none or
        /// several.
        /// </summary>
        private SharedDto? CreateTapeReelDto(SmartLamp smartLamp, int tapeReelCount)
        {
            // In the current release, there is just one tape reel supported per load type,
            // which is the one 'offered' by the lamp.
            var availableModel = smartLamp.SmartLampInfo?.ModelInfo.AvailableOptionalModelInfoList
                .Single(av => av.AvailableOptionalModelType == AvailableOptionalModelType.Tape);

            if (availableModel == null)
            {
                return null;
            }

            var tapeReelModel = ModelInfoController.GetController().GetModelInfo(availableModel.AvailableOptionalModelInfoId);

            return new SharedDto
            {
                ModelNumber = tapeReelModel.BelridorModelNumberBase,
                Description = tapeReelModel.Description,
                ModelInfo = tapeReelModel,
                Quantity = tapeReelCount,
                Category = ReportControlCategoryTypeOptions.TapeAndReel,
                Qtt = new QttDto
                {
                    IsDependentProduct = true,
                    IsQttSpecific = false
                }
            };
        }

        /// <summary>
        /// Yields the smart lamps of one area that have a fixture with both a load type and a
        /// product type, whose ordering preference for that pair is not Integrated, and whose info
        /// offers a tape option; every other object is skipped.
        /// </summary>
        private static IEnumerable<SmartLamp> FindALaCarteSmartLamps(Area area)
        {
            foreach (var atomicObject in area.ObservableSmartLamps)
            {
                if (atomicObject as SmartLamp is not {} lamp)
                {
                    continue;
                }

                var loadType = lamp.AssignedFixture?.LoadType;
                var productType = lamp.AssignedFixture?.FixtureProductType;

                if (loadType == null
                    || productType == null
                    || PreferenceHelper.GetOrderingPreference(loadType.Value, productType, Singleton<PreferenceManager>.Instance)
                    == PreferenceEnumerations.DeviceOrderingPreference.Kit)
                {
                    // Integrated Tape and Reel fixtures don't need their own Reels
                    continue;
                }

                var tapeReelModelInfo = lamp.SmartLampInfo?.ModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(av => av.AvailableOptionalModelType == AvailableOptionalModelType.Tape);

                if (tapeReelModelInfo == null)
                {
                    continue;
                }

                yield return lamp;
            }
        }
    }
}
