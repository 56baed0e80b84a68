/*
 * Runs the shade drive layout report screen on top of the shared graphical report view model. It
 * points the base class at the shade drive report data, the view-data singletons and the shade
 * drive drawing layer, and it reacts to Escape layout-mode changes only for this report's context.
 * Printing and PDF export both get their parameters from GetExportPrintParameters and pass them to
 * provider factories. PDF export runs as background work, so its error dialogs are sent to the UI
 * thread, and the busy indicator is cleared however the export ends.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportViewModel : GraphicalReportViewModel
    {
        #region Overrides

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                // This is a process-wide instance, so the title block view models and composers
                // that read the same singleton see the same selected page info.
                return Singleton<ShadeDriveLayoutReportData>.Instance;
            }
        }

        protected override IGraphicalReportCommonDataForView GraphicalReportCommonDataForView
        {
            get
            {
                return Singleton<ShadeDriveLayoutCommonDataForView>.Instance;
            }
        }

        protected override LayerControlerType LayerControlerType
        {
            get
            {
                return LayerControlerType.ShadeDriveLayoutLayer;
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter keeps Escape events raised for other report contexts from changing this
            // report's layout mode.
            SubscribeToUICommunicationEvent(
                ChangeLayoutModeOnEsc,
                QuantumResiUICommunicationType.ChangeLayoutModeOnEsc,
                args => args.UIContext == QuantumResiUIContext.ShadeDriveLayoutReport);
        }

        protected override void SetupSaveFileServiceForLoopLayoutReportExport(FloorPlanExportType type)
        {
            // The suggested file name is the localized shade drive report title; the filter and
            // the extension come from the export type.
            SaveFileService.FileName =
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LaiString_Kanji_ShadeDriveNo);
            SaveFileService.OverwritePrompt = true;
            SaveFileService.Filter = type.GetFileFilter();
            SaveFileService.DefaultExt = type.GetFileExtension();
        }

        protected override void OnPrint(object parameter)
        {
            ShadeDriveLayoutReportPrintProviderFactory.GetProvider(GetExportPrintParameters(), FloorPlanPrintType.AdobeReader).Print();
        }

        protected override void PrintToPDF_DoWork()
        {
            try
            {
                // Writes to the file name already held by SaveFileService. A Win32Exception here
                // is reported with the reader-not-installed message rather than as a general
                // export error.
                ShadeDriveLayoutReportExportProviderFactory.GetProvider(GetExportPrintParameters(), FloorPlanExportType.PDF).Export(this.SaveFileService.FileName);
            }
            catch (Win32Exception ex)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EnglishString_AcroReader_Not_Installed), null);
                }));
            }
            catch (Exception e)
            {
                // Any other failure is turned into a message by the exception handler and shown as
                // an error through the dispatcher.
                string errorMessage = BelridorExceptionHandler.HandleExportPDFException(e);
                this.Dispatcher.Invoke(new Action(() => { this.MessageDialogService.ShowError(errorMessage); }));
            }
            finally
            {
                // Runs after success and after either handled failure, so the busy indicator is
                // always turned off.
                GraphicalReportCommonDataForView.SetBusyIndicatorStatus(false);
                UtilityFunctions.DoEventsV2();
            }
        }
        #endregion
    }
}
