/*
 * Runs the homeowner edits dialog. A ShowReport message for the homeowner edit context rebuilds
 * the list of report templates and, when asked, puts the generic listing first. It then opens the
 * standalone report window as a modeless dialog, marks the homeowner edits report option visible
 * and publishes a refresh event for it. A CloseReport message for the same context closes that
 * window. ReportTemplates gives the base class an array copy of the current list.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Linq;
using System.Collections.Generic;
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class HomeOwnerEditReportViewModel : ReportContainerViewModel
    {
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent(ShowReport, QuantumResiUICommunicationType.ShowReport,
                (args) => args.UIContext == QuantumResiUIContext.HomeOwnerEditReport);

            SubscribeToUICommunicationEvent(CloseReport, QuantumResiUICommunicationType.CloseReport,
                (args) => args.UIContext == QuantumResiUIContext.HomeOwnerEditReport);

        }
        public HomeOwnerEditReportViewModel()
            : base()
        {

        }

        /// <summary>
        /// Replaced whole on each show, so a generic listing inserted by an earlier show never
        /// carries over.
        /// </summary>
        List<ReportTemplateModelView> reportTemplates = new List<ReportTemplateModelView>();
        protected override ReportTemplateModelView[] ReportTemplates 
        { 
            get {return reportTemplates.ToArray(); } 
        }
        private void ShowReport(UIEventArgs args)
        {
            FillReportTemplates();
            // Only a boxed true adds the generic listing; false, null or a non-bool payload leave
            // the nine edit templates as they are.
            if (args.Data is bool && (bool)args.Data)
            {
                ReportTemplateModelView rtmv = ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.GenericListing);
                reportTemplates.Insert(0, rtmv);
            }
            // The window is shown before the refresh event is published, so the refresh goes out
            // with the dialog already open.
            DialogHandle dialogHandle = PrepareDialog("StandaloneReportWindow");
            ShowViewAsModelessDialog(dialogHandle, languageManager.GetString(I18NStringKey.LaiString_Kanji_HomeOwnerEdits));


            UIContext uiContext = QuantumResiUIContext.HomeOwnerEditReport;
            ReportOption reportOption = null;
            // Takes the first standalone option whose type is HomeOwnerEdits; if there is none,
            // the refresh event is published with null data.
            foreach (ReportOption temp in ReportOption.GetStandaloneReportOptions())
            {
                if (temp.ReportType == ReportType.HomeOwnerEdits)
                {
                    reportOption = temp;
                    // Marked visible before publishing, so handlers that check IsReportVisible act
                    // on it.
                    reportOption.IsReportVisible = true;
                    break;
                }
            }
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(uiContext, QuantumResiUICommunicationType.RefreshReport, reportOption);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        private void CloseReport(UIEventArgs args)
        {
            CloseDialog("StandaloneReportWindow");
        }

        private void FillReportTemplates()
        {
            ProjectModelView projectModelView = ProjectModelView.GetInstance;
            ReportTemplateModelView circuitNumbers = projectModelView.GetReportTemplate(ReportFunctionType.CircuitNumbers);
            ReportTemplateModelView sceneEdits = projectModelView.GetReportTemplate(ReportFunctionType.SceneGroup);
            ReportTemplateModelView areaEdits = projectModelView.GetReportTemplate(ReportFunctionType.Area);
            ReportTemplateModelView sceneAndCircuitEdits = projectModelView.GetReportTemplate(ReportFunctionType.SceneAndCircuitEdits);
            ReportTemplateModelView areaPreferredSceneEdits = projectModelView.GetReportTemplate(ReportFunctionType.AreaPreferredSceneEdits);
            ReportTemplateModelView deviceParameterPageEdits = projectModelView.GetReportTemplate(ReportFunctionType.DeviceParameterPageEdits);
            ReportTemplateModelView dimmingEdits = projectModelView.GetReportTemplate(ReportFunctionType.DimmingEdits);
            ReportTemplateModelView deviceEdits = projectModelView.GetReportTemplate(ReportFunctionType.DeviceEdits);
            ReportTemplateModelView tweaksEdits = ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.Tweaks);

            // Fixed order: circuit numbers, scene, area, scene and circuit, area preferred scene,
            // device parameter page, dimming, device, then tweaks.
            reportTemplates = new List<ReportTemplateModelView> { circuitNumbers, sceneEdits, areaEdits, sceneAndCircuitEdits, areaPreferredSceneEdits, 
                deviceParameterPageEdits, dimmingEdits, deviceEdits, tweaksEdits};
        }
    }
}
