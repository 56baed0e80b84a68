/*
 * Drives the engraving order wizard step. A ShowReport event for the engraving manager wizard
 * clears the runtime report cache and refreshes the combined BOM and engraving report. A
 * PrintReport event asks for PDF output of the BOM and engraving files. A command opens the plain
 * engraving report in a modal review dialog. The reportContext field links the two event paths:
 * refresh records the report's UIContext, and print sends its events to that context, so a print
 * goes to the context of the most recent refresh.
 */
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    public class EngravingOrderSubmissionViewModel : ReportContainerViewModel
    {
        public ICommand OpenEngravingReportCommand { get; private set; }

        private UIContext reportContext;

        //Need to set this value to false if BOM or Engraving report is refreshed
        private bool isEngravingOrderReviewed;
        public bool IsEngravingOrderReviewed
        {
            get
            {
                return isEngravingOrderReviewed;
            }
            // WizardFinished is published on every set, carrying the new value, even when the
            // value is unchanged; only the PropertyChanged notification is skipped for equal
            // values.
            set
            {
                if (isEngravingOrderReviewed != value)
                {
                    isEngravingOrderReviewed = value;
                    OnPropertyChanged("IsEngravingOrderReviewed");
                }
                UICommunicationEventArgs args = new(UIContext, QuantumResiUICommunicationType.WizardFinished, value);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
        }

        /// <summary>
        /// Both subscriptions require args.UIContext to equal EngravingManagerWizard, so ShowReport
        /// or PrintReport events raised for any other context never reach these handlers.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Subscribe to UICommunicationEvent for refresh report
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshEngravingBOMReport, QuantumResiUICommunicationType.ShowReport,
                args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard);

            // Subscribe to UICommunicationEvent for print report
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(PrintEngravingBOMReport, QuantumResiUICommunicationType.PrintReport,
                args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            OpenEngravingReportCommand = new DelegateCommand<object>(OpenEngravingReport);
        }


        #region CommandExecuters

        /// <summary>
        /// The order matters. The reviewed flag is cleared first, which also publishes
        /// WizardFinished with false. The runtime report cache is then cleared so the report is
        /// rebuilt rather than served from the cache. Finally the EngravingBomCombined option is
        /// marked visible and sent as a RefreshReport event.
        /// </summary>
        private void RefreshEngravingBOMReport(UICommunicationEventArgs args)
        {
            IsEngravingOrderReviewed = false;
            ReportOption reportOption = null;
            RuntimeReportManager.ClearCache();
            if (UIContext.IsValidForCurrentProduct)
            {
                reportOption = ReportOption.GetReportOption(ReportType.EngravingBomCombined);
                reportOption.IsReportVisible = true;
            }
           
            if (reportOption is null)
            {
                return;
            }
            //// notify View to refresh report
            reportContext = reportOption.ReportType.UIContext;
            UICommunicationEventArgs eventArgs = new(reportContext, QuantumResiUICommunicationType.RefreshReport, reportOption);
            base.RefreshReport(eventArgs);
        }

        /// <summary>
        /// Supplies the engraving specific-field and non-specific-field templates, read from the
        /// current project instance each time the property is read.
        /// </summary>
        protected override ReportTemplateModelView[] ReportTemplates
        {
            get
            {
              
                ProjectModelView currentProject = ProjectModelView.GetInstance;

                return new ReportTemplateModelView[]
                {
                currentProject.GetReportTemplate(ReportFunctionType.EngravingSpecficFieldInfo),
                currentProject.GetReportTemplate(ReportFunctionType.EngravingNonSpecificFieldInfo)
                };
            }
        }

        /// <summary>
        /// The parameter is ignored. The steps run in order: the Engraving report option is flagged
        /// for refresh and made visible, the dialog named "EngravingReportReviewView" is prepared,
        /// and a RefreshReport event carrying that option is published to the EngravingReport
        /// context. Only then is the prepared dialog shown as a non-resizable modal with a
        /// localized title.
        /// </summary>
        private void OpenEngravingReport(object parameter)
        {
            var reportOption = ReportOption.GetReportOption(ReportType.Engraving);
            reportOption.IsReportRefreshRequired = true;
            reportOption.IsReportVisible = true;
            DialogHandle handle = PrepareDialog("EngravingReportReviewView");

            // notify View to refresh report
            UICommunicationEventArgs eventArgs = new(QuantumResiUIContext.EngravingReport, QuantumResiUICommunicationType.RefreshReport, reportOption);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

            /// Show Engraving Report Review View
            base.ShowViewAsModalDialog(handle, languageManager.GetString(I18NStringKey.Smart_PRODUCT_NAME_VUE_ENGRAVING_MANAGER_EngravingReport), /*isResizable*/ false);
        }

        /// <summary>
        /// This does nothing unless the event data is an EngravingOrderDetail. The argument array
        /// holds the non-standard path, the standard path and false. It is first sent with the BOM
        /// paths for StartPrintToPdf. Its first two slots are then replaced by the engraving paths
        /// for StartProcessingEngravingReportPrint, while the third stays false.
        /// </summary>
        private void PrintEngravingBOMReport(UICommunicationEventArgs args)
        {
            EngravingOrderDetail engravingOrderDetails = args.Data as EngravingOrderDetail;
            if (engravingOrderDetails is not null)
            {
                object[] printArguments = new object[] { engravingOrderDetails.NonStandardBomPath, engravingOrderDetails.StandardBomPath, false };
                UICommunicationEventArgs eventArgs = new(reportContext, QuantumResiUICommunicationType.StartPrintToPdf, printArguments);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

                printArguments[0] = engravingOrderDetails.NonStandardEngravingPath;
                printArguments[1] = engravingOrderDetails.StandardEngravingPath;
                eventArgs = new(reportContext, QuantumResiUICommunicationType.StartProcessingEngravingReportPrint, printArguments);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        #endregion
    }
}
