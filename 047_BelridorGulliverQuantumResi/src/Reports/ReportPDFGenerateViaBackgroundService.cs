/*
 * The headless report run ("-report"): the helper process that BackgroundServiceReportPdfProvider launches with a copy of
 * the open project. It reads the arguments that provider passes (-project, -product, -type, -path, -original,
 * -progresspipe, -openpdf), sets up the report generation's services (BackgroundServiceReportGenerationBootstrapper: the
 * container with the in-process PDF converter, the messaging and dispatch services, the application context), opens the
 * project copy under the original project's path and file name (which the reports print), builds the report's document
 * as the report centre does (DocumentViewerDataContextProvider) and prints it to the PDF path through
 * FlowDocumentThreadReportPdfProvider, telling the parent its progress over the progress pipe. Cleanup drops the copy's
 * database (IsProjectLoadAttempted).
 */
using System;
using System.IO;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.Gulliver.QuantumResi.Reports.Core.Generation;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    [BelridorLogging]
    public class ReportPDFGenerateViaBackgroundService : DesignerAsBackgroundServiceBase
    {
        private static ILogger<ReportPDFGenerateViaBackgroundService> Log => BelridorLogging<ReportPDFGenerateViaBackgroundService>.Log;

        private readonly string projectPath;
        private readonly string reportTypeName;
        private readonly string outputPath;
        private readonly string originalProjectPath;
        private readonly string progressPipeName;
        private readonly bool openPdf;

        public ReportPDFGenerateViaBackgroundService(string[] args, IUserManager userManager)
            : base(args, userManager)
        {
            OperationName = "Report PDF";
            LogDirectoryName = "ReportGeneration";
            projectPath = Args.GetArgument<string>("-project=");
            reportTypeName = Args.GetArgument<string>("-type=");
            outputPath = Args.GetArgument<string>("-path=");
            originalProjectPath = Args.GetOptionalArgument("-original=", projectPath);
            progressPipeName = Args.GetOptionalArgument<string>("-progresspipe=");
            openPdf = Args.HasFlag("-openpdf");
            ProductType = Args.GetOptionalArgument("-product=", GulliverConfiguration.Instance.ProductType);
        }

        protected override void InitializeContainers()
        {
            new BackgroundServiceReportGenerationBootstrapper().Run();
        }

        protected override void Execute()
        {
            IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
            try
            {
                ReportType reportType = ReportType.FromName(reportTypeName);
                Log.LogInformation("Report PDF | {ReportType} of {Project} to {OutputPath}", reportTypeName, projectPath, outputPath);
                SendProgress(languageManager.GetString("reports.export.preparingMessage"));

                IsProjectLoadAttempted = true;
                AsBuiltUtility.OpenProjectFile(projectPath, true, null, null);
                ProjectModelView.GetInstance.ProjectSavePath = originalProjectPath;
                ProjectModelView.GetInstance.CurrentFileName = Path.GetFileName(originalProjectPath);

                DocumentViewerDataContext documentViewerDataContext = new DocumentViewerDataContextProvider().GetDocumentViewerDataContext(reportType);
                // As the report screen's own PDF exports do: the count the paginator's start raised is cleared before
                // PrintPDFReport, so the export's TaskDone brings WorkInProgress to false.
                documentViewerDataContext.WorkInProgress = false;
                Task export = new FlowDocumentThreadReportPdfProvider()
                    .InitiateGenerationAsync(documentViewerDataContext, outputPath, openPdf, CancellationToken.None)
                    .Unwrap();
                // This runs on the application's dispatcher, where the export ends (the provider's await resumes there,
                // and a report package builds its fixed sections there): the dispatcher keeps running until the export
                // itself (the inner task) ends, and then the export's own failure, if any, is thrown.
                export.ContinueWith(_ => { }, TaskScheduler.Default).WaitWithPumping();
                export.GetAwaiter().GetResult();

                SendProgress(outputPath);
                Environment.ExitCode = 0;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Report PDF | {ReportType} failed", reportTypeName);
                SendProgress(ex.Message);
                ReportFailure(ex);
                Environment.ExitCode = 1;
            }
        }

        private void SendProgress(string message)
        {
            if (!string.IsNullOrEmpty(progressPipeName))
            {
                SendPipeMessage(progressPipeName, message);
            }
        }
    }
}
