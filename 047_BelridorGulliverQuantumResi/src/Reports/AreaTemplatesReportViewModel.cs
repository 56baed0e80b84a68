/*
 * Drives the on-screen area templates report by pointing the graphical report base at the area
 * templates singletons and layer set. It also listens for the escape layout-mode message in this
 * report's UI context and prepares the save dialog. Printing and PDF export run through providers
 * from factories, and both take their settings from GetExportPrintParameters. The PDF work shows
 * any error through the dispatcher and clears the busy indicator whatever the outcome.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;

    /// <summary>ViewModel for AreaTemplates Report - [ Outer Most ]</summary>
    public class AreaTemplatesReportViewModel : GraphicalReportViewModel
    {
        #region GraphicalReportViewModel's overriden methods implementation(s)

        /// <summary>Gets graphical layout data.</summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }

        /// <summary>Gets graphical report data.</summary>
        protected override IGraphicalReportCommonDataForView GraphicalReportCommonDataForView
        {
            get { return Singleton<GraphicalAreaTemplatesCommonDataForView>.Instance; }
        }

        /// <summary>Gets layer controller type.</summary>
        protected override LayerControlerType LayerControlerType
        {
            get { return LayerControlerType.AreaTemplateReport; }
        }

        /// <summary>Configure event subscription(s)</summary>
        protected override void ConfigureEventSubscriptions()
        {
            // base implementation is called first
            base.ConfigureEventSubscriptions();

            // The project's own message type is cast to UICommunicationType so it can use the
            // shared subscription call. The filter drops the message when it comes from any other
            // UI context.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.ChangeLayoutModeOnEsc,
                (UICommunicationType)QuantumResiUICommunicationType.ChangeLayoutModeOnEsc,
                args => args.UIContext == QuantumResiUIContext.GraphicalAreaTemplatesReport);
        }

        #region Save file service methods

        /// <summary>Setup save file service.</summary>
        /// <param name="type">floor plan export type from Export command parameter.</param>
        protected override void SetupSaveFileServiceForLoopLayoutReportExport(FloorPlanExportType type)
        {
            // Set save file dialogue service properties
            this.SaveFileService.FileName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.C28666_AreaTemplates);
            // The suggested file name is the localized report title in the UI culture. The
            // overwrite prompt is on, and the filter and default extension both come from the
            // export type, so the dialog offers the matching format.
            this.SaveFileService.OverwritePrompt = true;
            this.SaveFileService.Filter = type.GetFileFilter();
            this.SaveFileService.DefaultExt = type.GetFileExtension();
        }
        #endregion

        #region Printing methods

        /// <summary>Perform printing operation.</summary>
        /// <param name="parameter">list of parameters required to perform print operation</param>
        protected override void OnPrint(object parameter)
        {
            // A fresh provider is fetched for each print from the current export and print
            // parameters, using the AdobeReader print type.
            AreaTemplatesReportPrintProviderFactory.GetProvider(
                this.GetExportPrintParameters(), FloorPlanPrintType.AdobeReader).Print();
        }

        #endregion

        #region PDF Export Methods

        /// <summary>Print to pdf</summary>
        protected override void PrintToPDF_DoWork()
        {
            // The provider is requested for the PDF export type and writes to the file name held
            // by the save service after the dialog.
            try
            {
                // Get provider
                var provider = AreaTemplatesReportExportProviderFactory.GetProvider(this.GetExportPrintParameters(), FloorPlanExportType.PDF);
                // Initiate export
                provider.Export(this.SaveFileService.FileName);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // A Win32Exception is reported as an information message rather than an error, and
                // Dispatcher.Invoke runs the dialog on the dispatcher's thread.
                this.Dispatcher.Invoke(
                    (Action)(() =>
                    this.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.C24731_RotateCodeUnableToLocateTheFileByName), null, false)));
            }
            catch (Exception ex)
            {
                // Any other failure is turned into a message by the common export handler before
                // it is shown as an error.
                var errorMessage = QuantumResi.Common.BelridorExceptionHandler.HandleExportPDFException(ex);
                this.Dispatcher.Invoke((Action)(() => this.MessageDialogService.ShowError(errorMessage, false)));
            }
            finally
            {
                // The finally block clears the busy indicator whether the export succeeds or
                // throws.
                this.GraphicalReportCommonDataForView.SetBusyIndicatorStatus(false);
                UtilityFunctions.DoEventsV2();
            }
        }
        #endregion
        #endregion
    }
}
