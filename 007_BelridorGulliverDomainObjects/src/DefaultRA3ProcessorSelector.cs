/*
 * Chooses the default RA3 processor model for a project. It builds a list of candidate model
 * numbers, resolves each to its ModelInfo and returns the first one the project's model filter
 * admits. Without the location override it tries the UK model and then the US model. With the
 * override it offers only the model whose RF frequency the project supports. IsHiddenByLocation
 * uses this to tell whether a processor appears only once the override is on.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The <see cref="DefaultRA3ProcessorSelector"/>  class is a utility class that selects
    /// the most appropriate "default" processor for an RA3.  RA3 prefilters models using
    /// two parameters in the model info controller, RFSupport flag, and
    /// the location of its manufacture, which is fixed at UK or US parameter specified at compile-time
    /// in MobileApp/HomeworksApp.  This normally would be sufficient for RA3 (choosing the RA3JANUSDZ1US)
    /// but this system allows sites to override the rf and location parameters.  The override occurs if both product pickers (the US and UK one)
    /// have exactly zero or 2 candidates.
    /// If there are two candidates, then the one that coresponds to location associated with the select project
    /// is chosen as the default.
    /// If there are zero candidates, then it instructs the controller to filter the candidates using its rfsupport
    /// flag, and the candidates are sorted by locale prefering en-US to en-GB in the case of ties.
    /// If there are zero candidates after this operation as well, then no processor is recommended, and the RA3
    /// product picker is disabled.
    /// </summary>
    public static class DefaultRA3ProcessorSelector
    {
        /// <summary>
        /// The model number for JanusDZ1US.
        /// </summary>
        private static readonly uint Janus_RA3_US = 5093;       // JanusDZ1US == RA3JANUSDZ1US

        /// <summary>
        /// The model number for JanusDZ1UK.
        /// </summary>
        private static readonly uint Janus_RA3_UK = 5291;       // JanusDZ1UK == RA3JANUSDZ1UK

        public static ModelInfo GetProcessor(Project project)
        {
            // Uses the project's current filter parameters, so the result follows the project's
            // location and RF settings.
            return GetProcessor(project, project.GetModelFilterParameters());
        }

        /// <summary>
        /// Returns true only when normal filtering finds no processor but filtering with the
        /// override switched on does.
        /// </summary>
        public static bool IsHiddenByLocation(Project project)
        {
            ModelFilterParameters filterParams = project.GetModelFilterParameters();

            if (filterParams.IsLocationOverrideEnabled)
            {
                return false;
            }
            if (GetProcessor(project, filterParams) is not null)
            {
                return false;
            }
            else
            {
                // Switches the override on in the parameter object just obtained, then retries the
                // selection.
                filterParams.IsLocationOverrideEnabled = true;
                return GetProcessor(project, filterParams) is not null;
            }
        }

        private static ModelInfo GetProcessor(Project project, ModelFilterParameters modelFilterParameters)
        {
            // The candidate order matters because the first admitted model wins. The result is
            // null when no candidate passes the filter.
            return GetCandidates(project, modelFilterParameters.IsLocationOverrideEnabled)
                   .Select(proc => ModelInfoController.GetController().GetModelInfo(proc))
                   .FirstOrDefault(modelInfo => ProductInfoHelper.IsModelFiltered(modelInfo, modelFilterParameters));
        }

        private static List<uint> GetCandidates(Project project, bool isShowAllDevicesOn)
        {
            if (!isShowAllDevicesOn)
            {
                // The UK model is listed first, so it wins when the filter admits both.
                return [Janus_RA3_UK, Janus_RA3_US];
            }
            else if (ProductInfoHelper.ISRFFrequencySupportedInProject(RFFrequencyType.FourHundredThirtyFourMHz, project.RfProductFrequency))
            {
                return [Janus_RA3_US];
            }
            else if (ProductInfoHelper.ISRFFrequencySupportedInProject(RFFrequencyType.EightHundredSixtyEightMHz, project.RfProductFrequency))
            {
                return [Janus_RA3_UK];
            }
            return [];
        }
    }
}
