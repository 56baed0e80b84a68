/*
 * Expands every non-advanced natural show over every chroma zone that can run natural shows on the
 * device. For each target system and each show step, it adds a step assignment record followed by
 * a matching go to load state record. Both records of a pair share one id taken from a running
 * counter. The load state converts the step's relative colour temperature and intensity
 * percentages into absolute values, using the curve guide found on the zone or on its nearest
 * ancestor that has one. Everything is built in the constructor, and disposal releases all
 * records.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowStepAssignmentAndGoToLoadStateDataProvider : IDataProvider
    {
        protected bool isDisposed;
        public Dictionary<uint, IList<IDataObject>> SystemDataObjects { get; private set; }

        public NaturalShowStepAssignmentAndGoToLoadStateDataProvider(IEnumerable<uint> systemIds)
        {
            SystemDataObjects = GetData(systemIds);
        }

        private Dictionary<uint, IList<IDataObject>> GetData(IEnumerable<uint> systemIds)
        {
            Dictionary<uint, IList<IDataObject>> systemDataObjects = new Dictionary<uint, IList<IDataObject>>();

            // Advanced shows are left out. Both queries are lazy, so the zone filter is evaluated
            // again for every show in the outer loop.
            IEnumerable<NaturalShow> naturalShows = CacheManager.GetAll(ObjectType.NaturalShow).OfType<NaturalShow>()
                                                                .Where(show => !show.IsAdvancedShow);

  
            IEnumerable<ChromaZone> chromaZones = CacheManager.GetAll(ObjectType.ChromaZone).OfType<ChromaZone>()
                                                     .Where(zone => zone.CanTransferNaturalShowOnDevice());

            // Only the first id comes from the fetcher; the rest are made by adding 1 locally.
            // With 2 shows, 3 zones on one system and 4 steps each, the ids run from the drawn
            // value to that value plus 23.
            uint assignmentID = IdFetcher.GetFetcher().NextId();
            foreach (NaturalShow naturalShow in naturalShows)
            {
                foreach (ChromaZone zone in chromaZones)
                {
                    // The guide is resolved once per show and zone and reused for every system and
                    // step.
                    NaturalShowCurveGuide naturalShowCurveGuide = GetCurveGuideForGivenAssignedObject(zone, naturalShow.ObservableNaturalShowCurveGuides);

                    //get the System(s) to assign to
                    foreach (uint systemID in DataProviderBase.GetTransferToSystemIds(zone, systemIds))
                    {
                        // The key is added before the step loop, so a system may hold an empty
                        // list when the show has no steps.
                        if (!systemDataObjects.ContainsKey(systemID))
                        {
                            systemDataObjects.Add(systemID, new List<IDataObject>());
                        }
                        

                        foreach (NaturalShowStep naturalShowStep in naturalShow.ObservableNaturalShowSteps)
                        {
                            // The step assignment and its load state are added one after the other
                            // and carry the same id.
                            NaturalShowStepAssignmentData naturalShowStepAssignmentData = GetNaturalShowStepAssignmentData(assignmentID, zone, systemID, naturalShowStep);
                            systemDataObjects[systemID].Add(naturalShowStepAssignmentData);

                            NaturalShowAssignmentGoToLoadStateData naturalShowAssignmentGoToLoadStateData =
                                GetNaturalShowAssignmentGoToLoadStateData(assignmentID, naturalShowCurveGuide, naturalShowStep);
                            systemDataObjects[systemID].Add(naturalShowAssignmentGoToLoadStateData);

                            // The counter advances per step and per system, so a zone sent to two
                            // systems gets different ids on each.
                            assignmentID += 1;
                        }

                    }
                }

            }

            return systemDataObjects;
        }

        /// <summary>
        /// The command type is always 0 for these assignments, and the type field holds the zone's
        /// object type number.
        /// </summary>
        private static NaturalShowStepAssignmentData GetNaturalShowStepAssignmentData(uint assignmentID, ChromaZone zone, uint systemId, NaturalShowStep step)
        {
            return new NaturalShowStepAssignmentData
            {
                ObjectID = assignmentID,
                AssignableObjectID = zone.Id,
                AssignableObjectType = (int)zone.ObjectType,
                NaturalShowStepID = step.Id,
                NaturalShowAssignmentCommandType = 0
            };
        }

        /// <summary>
        /// CCT is set before the vibrancy branch because auto vibrancy derives vibrancy from it.
        /// For example, a 3500 K result passes 3500 to the colour conversion.
        /// </summary>
        private NaturalShowAssignmentGoToLoadStateData GetNaturalShowAssignmentGoToLoadStateData(uint stepAssignmentDataID, NaturalShowCurveGuide naturalShowCurveGuide, NaturalShowStep naturalShowStep)
        {
            var result = new NaturalShowAssignmentGoToLoadStateData();

            result.ObjectID = stepAssignmentDataID;
            result.NaturalShowCurveGuideID = naturalShowCurveGuide.Id;
            // Stores the auto vibrancy flag as 1 for true and 0 for false.
            result.GUIAutoVibrancy = Convert.ToInt64(naturalShowCurveGuide.AutoVibrancy);
            result.CCT = GetCCTValueForStep(naturalShowStep, naturalShowCurveGuide);
            result.Intensity = GetIntensityValueForStep(naturalShowStep, naturalShowCurveGuide);
            if (naturalShowCurveGuide.AutoVibrancy)
            {
                result.Vibrancy = ColorConversion.GetVibrancyForOptimalCRIFromCCT((int)result.CCT);
            }
            else
            {
                // Without auto vibrancy, a missing guide vibrancy becomes 0.
                result.Vibrancy = naturalShowCurveGuide.Vibrancy.GetValueOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Walks up through BelridorParent until it finds a curve guide assigned to the object, so a
        /// zone's own guide wins over an ancestor's. This relies on some object in the parent chain
        /// having a guide.
        /// </summary>
        private NaturalShowCurveGuide GetCurveGuideForGivenAssignedObject(DomainObjectBase assignedObject, IEnumerable<NaturalShowCurveGuide> naturalShowCurveGuides)
        {
            NaturalShowCurveGuide result =
                naturalShowCurveGuides.FirstOrDefault(curveGuide => curveGuide.AssignableObject.Id == assignedObject.Id);

            if (result != null)
            {
                return result;
            }

            return GetCurveGuideForGivenAssignedObject(assignedObject.BelridorParent, naturalShowCurveGuides);
        }

        private uint GetCCTValueForStep(NaturalShowStep naturalShowStep,
            NaturalShowCurveGuide naturalShowCurveGuide)
        {
            uint cctAdjustmentResult = 0;

            //The relative CCT value for the step ranges from 0 to 100%.
            //The Zone Natural Show Guide defines an absolute CCT range to convert the relative CCT value to.
            //Calculation Example 1: (1000K-6000K) with 0% CCT => 1000K or (1000K-6000K) with 100% CCT => 6000K.
            //Calculation Example 2: (1000K-6000K) with 50% CCT => ((1000K + (5000K * 50%)) = 3500K
            //Calculation Example 3: (1800K-3000K) with 25% CCT => (1800K + (1200K * 25%)) = 2100K
            if (naturalShowStep.CCTScale != null)
            {
                // Uses unsigned integer math, multiplying before dividing. For 1800 K to 3000 K at
                // 33%, 33 * 1200 / 100 = 396, giving 2196 K. A null scale leaves the guide
                // minimum.
                cctAdjustmentResult = ((naturalShowStep.CCTScale.Value * (naturalShowCurveGuide.MaxCCT - naturalShowCurveGuide.MinCCT)) / 100);
            }

            return naturalShowCurveGuide.MinCCT + cctAdjustmentResult;
        }

        private long? GetIntensityValueForStep(NaturalShowStep naturalShowStep,
            NaturalShowCurveGuide naturalShowCurveGuide)
        {
            long? result = null;

            //The relative Intensity value for the step ranges from 0 to 100%.
            //The Zone Natural Show Guide defines an absolute Intensity range to convert the relative intensity value to.
            //Calculation Example 1: (1-1000) with 0% Intensity => 1 or (1-1000) with 100% Intensity => 1000.
            //Calculation Example 2: (1-1000) with 50% Intensity => (1 + (999 * 50%)) = 500.5 (or 500 rounded down - integer only value)
            //Calculation Example 3: (500-1000) with 50% Intensity => (500 + (500 * 50%)) = 750
            if (naturalShowCurveGuide.MaxIntensity != null)
            {
                uint intensityAdjustmentResult = 0;
                uint minIntensity = naturalShowCurveGuide.MinIntensity.GetValueOrDefault();
                if (naturalShowStep.IntensityScale != null)
                {
                    intensityAdjustmentResult = ((naturalShowStep.IntensityScale.Value * (naturalShowCurveGuide.MaxIntensity.Value - minIntensity)) / 100);
                }
                // The stored value is the processor level that CalculateProcessorLevel returns for
                // the absolute intensity, not the intensity itself.
                result = Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(minIntensity + intensityAdjustmentResult);
            }

            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes every record before clearing and dropping the dictionary; the flag makes repeat
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (SystemDataObjects != null)
                    {
                        foreach (IList<IDataObject> dataObjectList in SystemDataObjects.Values)
                        {
                            foreach (IDataObject dataObject in dataObjectList)
                            {
                                dataObject?.Dispose();
                            }
                        }
                    }
                    SystemDataObjects?.Clear();
                    SystemDataObjects = null;
                }
                isDisposed = true;
            }
        }
    }
}
