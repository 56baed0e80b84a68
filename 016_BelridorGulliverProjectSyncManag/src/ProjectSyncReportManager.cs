/*
 * Picks the tweak report class that matches the template's function type, runs its ExecuteDataset,
 * and returns the table stored under the function type's name.
 */
using System.Collections.Generic;
using System.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Project Sync Report Manager class.
    /// </summary>
    public static class ProjectSyncReportManager
    {
        /// <summary>Gets report data.</summary>
        /// <param name="reportTemplate">The report template.</param>
        /// <returns>The report data.</returns>
        public static DataTable GetReportData(ReportTemplate reportTemplate)
        {
            // Stays null for any function type not listed below, and the method then returns null
            // without running any report.
            TweaksReportBase tweakReportHandler = null;
            DataTable dataTable = null;

            // Each case creates a new handler, so no report state carries over between calls.
            switch (reportTemplate.ReportFunction.FunctionType)
            {
                case ReportFunctionType.ButtonTweakReport:
                    tweakReportHandler = new ButtonTweaksReport();
                    break;

                case ReportFunctionType.AreaTweakReport:
                    tweakReportHandler = new AreaTweaksReport();
                    break;

                case ReportFunctionType.ZoneTweakReport:
                    tweakReportHandler = new ZoneTweaksReport();
                    break;

                case ReportFunctionType.TimeClockEventTweakReport:
                    tweakReportHandler = new TimeClockEventTweakReport();
                    break;

                case ReportFunctionType.SharedScenesTweakReport:
                    tweakReportHandler = new SharedSceneTweaksReport();
                    break;

                case ReportFunctionType.ShadeGroupsTweakReport:
                    tweakReportHandler = new ShadeGroupTweaksReport();
                    break;

                case ReportFunctionType.HvacScheduleTweaksReport:
                    tweakReportHandler = new HvacScheduleTweaksReport();
                    break;

                case ReportFunctionType.DomainObjectNameTweakReport:
                    tweakReportHandler = new DomainObjectNameTweakReport();
                    break;
                case ReportFunctionType.NaturalShowTweak:
                    tweakReportHandler = new TweaksReport.NaturalShowTweaksReport();
                    break;
                case ReportFunctionType.ArdModification:
                    tweakReportHandler = new TweaksReport.ArdModificationReport();
                    break;
            }

            if (tweakReportHandler != null)
            {
                // ExecuteDataset returns tables keyed by name. The one wanted is keyed by the
                // function type's enum name, for example HvacScheduleNameTweaks, and the indexer
                // throws KeyNotFoundException if that key is missing.
                Dictionary<string, DataTable> dataTableCollection = tweakReportHandler.ExecuteDataset(reportTemplate);
                dataTable = dataTableCollection[reportTemplate.ReportFunction.FunctionType.ToString()];
            }

            return dataTable;
        }
    }
}
