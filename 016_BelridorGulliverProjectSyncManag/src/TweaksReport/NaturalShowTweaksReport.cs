/*
 * Builds the natural-show report from the natural-show mock objects held by the sync manager.
 * Execute creates the table first, and the Add methods then append rows to it. Each show's updated
 * steps are listed, and under each step come its updated time and offset lines, each indented one
 * level further. A show name heading is written only for product types without day/night
 * natural-show mode.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ProjectSyncManager.MockObjects;

namespace Belridor.Gulliver.ProjectSyncManager.TweaksReport
{
    internal class NaturalShowTweaksReport : TweaksReportBase
    {
        /// <summary>
        /// Shared by the Add methods. It is set in Execute before they run, so they must not be
        /// called on their own.
        /// </summary>
        private DataTable reportDataTable;

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            reportDataTable = InitializeReturnDataTable(reportTemplate, true);
            AddNaturalShowDetailsInTable();

            return reportDataTable;
        }

        private void AddNaturalShowDetailsInTable()
        {
            // Shows with no report details are filtered out, so the loop never sees a null entry.
            IEnumerable<ReportInformation> naturalShowsReportDetails = ProjectSyncManager.Instance.ProjectMockObjectsCollection
                                                                                          .OfType<NaturalShowMockObject>()
                                                                                          .Select(show => show.ReportDetails)
                                                                                          .Where(reportInfo => reportInfo != null);

            foreach (ReportInformation naturalShow in naturalShowsReportDetails)
            {
                IndentationLevel tweakIndentationLevel = IndentationLevel.Level1;

                string naturalShowDisplayName = naturalShow.DisplayName;

                // Without day/night mode support, the show name is written as a heading at Level1
                // and its steps move one level deeper. With that support, the steps start at
                // Level1 and no heading is written.
                if (!GulliverConfiguration.Instance.ProductType.SupportsDayNightNaturalShowMode())
                {
                    AddFormattedTextToDataRow(reportDataTable, naturalShowDisplayName, tweakIndentationLevel, true);
                    tweakIndentationLevel = tweakIndentationLevel.GetNextLevel();
                }

                AddNaturalShowStepDetailsInTable(naturalShow.ChildReportDetails, tweakIndentationLevel);
            }
        }

        private void AddNaturalShowStepDetailsInTable(Dictionary<TweakType, List<ReportInformation>> childStepsReportInfos, IndentationLevel indentationLevel)
        {
            // Only steps under the Updated key are listed, and other tweak kinds are ignored. If
            // the key is missing, FirstOrDefault yields a default pair whose Value is null, and
            // the method returns without adding rows.
            List<ReportInformation> updatedTweakInformation = childStepsReportInfos.FirstOrDefault(info => info.Key == TweakType.Updated).Value;
            if (updatedTweakInformation == null)
                return;

            foreach (ReportInformation naturalShowStep in updatedTweakInformation)
            {
                AddFormattedTextToDataRow(reportDataTable, naturalShowStep.DisplayName, indentationLevel);
                // Each step's property lines sit one indentation level below the step name.
                AddNaturalShowStepTimeAndOffsetDetailsInTable(naturalShowStep.PropertyReportDetails, indentationLevel.GetNextLevel());
            }
        }

        private void AddNaturalShowStepTimeAndOffsetDetailsInTable(Dictionary<TweakType, List<object>> stepPropertyInfos, IndentationLevel indentationLevel)
        {
            // Works like the step lookup. A missing Updated key gives a null list, and nothing is
            // written.
            List<object> updatedTweakInformation = stepPropertyInfos.FirstOrDefault(propertyInfo => propertyInfo.Key == TweakType.Updated).Value;
            if (updatedTweakInformation == null)
                return;

            // Only string entries are written. Entries of any other type are skipped.
            foreach (string stepPropertyInfo in updatedTweakInformation.OfType<string>())
            {
                AddFormattedTextToDataRow(reportDataTable, stepPropertyInfo, indentationLevel);
            }
        }
    }
}
