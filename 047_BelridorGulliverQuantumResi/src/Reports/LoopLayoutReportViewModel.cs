/*
 * View model behind the loop layout report preview. Its overrides give the shared graphical report
 * base the preview data singleton, the preview common data and the LoopLayoutReport layer
 * controller. It also subscribes to the Esc layout-mode event for this report's UI context.
 * Printing and PDF export both pass the base's GetExportPrintParameters to factories for loop
 * layout providers: printing always uses colour, and the PDF export runs on a background thread.
 * That thread reports failures through dialogs on the UI thread and always clears the busy
 * indicator.
 */
using Belridor.Gulliver.CoreInfrastructure;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows.Threading;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using System.ComponentModel;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Loop layout ViewModel for LoopLayoutReportView view binding with ViewModel.
    /// </summary>
    public class LoopLayoutReportViewModel : GraphicalReportViewModel
    {
        #region Constructors

        public LoopLayoutReportViewModel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the graphical layout report data.
        /// </summary>
        /// <value>
        /// The graphical layout report data.
        /// </value>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<LoopLayoutReportDataForView>.Instance;

        /// <summary>
        /// Gets the graphical report common data for view.
        /// </summary>
        /// <value>
        /// The graphical report common data for view.
        /// </value>
        protected override IGraphicalReportCommonDataForView GraphicalReportCommonDataForView => Singleton<LoopLayoutReportCommonDataForView>.Instance;

        /// <summary>
        /// Gets the type of the layer controler.
        /// </summary>
        /// <value>
        /// The type of the layer controler.
        /// </value>
        protected override LayerControlerType LayerControlerType => LayerControlerType.Report;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Configures the event subscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are set up first, and this adds one more.
            base.ConfigureEventSubscriptions();

            // The filter reads the context from the arguments as UIEventArgs<object>, so only
            // events raised for the loop layout report reach ChangeLayoutModeOnEsc.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ChangeLayoutModeOnEsc,
                                            (UICommunicationType)QuantumResiUICommunicationType.ChangeLayoutModeOnEsc,
                                            args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.LoopLayoutReport);
        }

        #endregion

        # region Overriden methods

        protected override void SetupSaveFileServiceForLoopLayoutReportExport(FloorPlanExportType type)
        {
            // The default file name is the localized print dialog title string, not a name derived
            // from the project.
            SaveFileService.FileName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportPrintDialogTitle);
            SaveFileService.OverwritePrompt = true;
            // Filter and default extension both come from the export type, so a Pdf export offers
            // only the PDF filter and extension.
            SaveFileService.Filter = type.GetFileFilter();
            SaveFileService.DefaultExt = type.GetFileExtension();
        }
        /// <summary>
        /// Prints the report.
        /// </summary>
        protected override void OnPrint(object parameter)
        {
            // The print type is always AdobeReader; no other print type is used from this view.
            var provider = LoopLayoutReportPrintProviderFactory.GetProvider(GetExportPrintParameters(), FloorPlanPrintType.AdobeReader);
            provider.Print();
        }

        /// <summary>
        /// Runs PrintToPDF in background thread
        /// </summary>
        protected override void PrintToPDF_DoWork()
        {
            try
            {
                // Exports to whatever SaveFileService.FileName holds when the work runs.
                var provider = LoopLayoutReportExportProviderFactory.GetProvider(GetExportPrintParameters(), FloorPlanExportType.PDF);
                provider.Export(SaveFileService.FileName);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Win32Exception is shown as a "could not save" information message, while every
                // other exception goes through the error path below. Dispatcher.Invoke is used
                // because the dialog must be shown on the UI thread.
                Dispatcher.Invoke(() => MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportMessageCouldNotSaveFileReport)));
            }
            catch (Exception exception)
            {
                // The handler turns the exception into the message text, which is then shown as an
                // error on the UI thread.
                string errorMessage = BelridorExceptionHandler.HandleExportPDFException(exception);
                Dispatcher.Invoke(() => MessageDialogService.ShowError(errorMessage));
            }
            finally
            {
                // Runs on success and on failure alike, so the busy indicator never stays on after
                // the export ends.
                this.GraphicalReportCommonDataForView.SetBusyIndicatorStatus(false);
                UtilityFunctions.DoEventsV2();
            }
        }


        #endregion
    }
}
