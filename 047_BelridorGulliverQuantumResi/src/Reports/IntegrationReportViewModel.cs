/*
 * Chooses which child report templates make up the integration report for the current product.
 * Each read of ReportTemplates fetches eleven templates from the project in a fixed order. It then
 * adds or removes entries by product type and one feature flag, and returns the result as a new
 * array whose order is the list's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// View Model Class for Integration report container
    /// </summary>
    public class IntegrationReportViewModel : ReportContainerViewModel
    {
        #region public_properties

        /// <summary>
        /// Report Templates for all the different child reports for the Integration report container
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
                // Templates are fetched on every read, so the result follows the current project
                // and configuration.
                var projectModelView = ProjectModelView.GetInstance;

                var baseIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.BaseIntegrationReport);
                var deviceManagementIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.DeviceManagementIntegrationReport);
                var deviceAssignmentsIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.DeviceAssignmentsIntegrationReport);
                var timeClockEventsIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.TimeClockIntegrationReport);
                var floorPlanIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.FloorPlanIntegrationReport);
                var sharedScenesIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.SharedScenesIntegrationReport);
                var shadeGroupIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.ShadeGroupIntegrationReport);
                var ledIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.LedIntegrationReport);
                var hvacScheduleIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.HvacScheduleIntegrationReport);
                var daylightIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.DaylightingIntegrationReport);
                var eventLogicIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.EventLogicIntegrationReport);

                // This order carries into the returned array; the keypad template, when added,
                // comes last.
                List<ReportTemplateModelView> reportTemplates = new List<ReportTemplateModelView>
                {
                    baseIntegrationReportTemplate,
                    deviceManagementIntegrationReportTemplate,
                    deviceAssignmentsIntegrationReportTemplate,
                    timeClockEventsIntegrationReportTemplate,
                    floorPlanIntegrationReportTemplate,
                    sharedScenesIntegrationReportTemplate,
                    shadeGroupIntegrationReportTemplate,
                    ledIntegrationReportTemplate,
                    hvacScheduleIntegrationReportTemplate,
                    daylightIntegrationReportTemplate,
                    eventLogicIntegrationReportTemplate
                };

                // The keypad template is added only for products that are not RadioRa3.
                if (!GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                {
                    var keypadIntegrationReportTemplate = projectModelView.GetReportTemplate(ReportFunctionType.KeypadIntegrationReport);

                    reportTemplates.Add(keypadIntegrationReportTemplate);
                }

                if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                {
                    // Standalone products drop device assignments. Only in this branch are null
                    // templates removed; for other products a null returned by GetReportTemplate
                    // stays in the array.
                    reportTemplates.Remove(deviceAssignmentsIntegrationReportTemplate);
                    reportTemplates.RemoveAll(mv => mv == null);
                }

                // List.Remove deletes the first match and does nothing when the item is absent, so
                // no presence checks are needed. For example, if IsRadioRa3Product and
                // IsStandAloneProduct are false but IsQuantumResiOrRadioRa3 is true, 11 templates
                // plus the keypad, minus these 6, leaves 6.
                if(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    reportTemplates.Remove(eventLogicIntegrationReportTemplate);
                    reportTemplates.Remove(daylightIntegrationReportTemplate);
                    reportTemplates.Remove(hvacScheduleIntegrationReportTemplate);
                    reportTemplates.Remove(ledIntegrationReportTemplate);
                    reportTemplates.Remove(shadeGroupIntegrationReportTemplate);
                    reportTemplates.Remove(floorPlanIntegrationReportTemplate);
                }

                // With the flag off, device assignments are dropped too, so the example above ends
                // with 5 templates.
                if (!FeatureFlagType.PowAwarenessPowSystemTypeSettings.IsFeatureFlagEnabled() && (reportTemplates.Contains(deviceAssignmentsIntegrationReportTemplate)))
                {
                    reportTemplates.Remove(deviceAssignmentsIntegrationReportTemplate);
                }

                return reportTemplates.ToArray();
            }
        }
        #endregion public_properties
    }
}
