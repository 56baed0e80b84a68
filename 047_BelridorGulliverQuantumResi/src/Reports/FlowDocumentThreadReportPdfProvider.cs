/*
 * Turns the viewer data context's event-driven PDF export into an awaitable task. The method
 * subscribes to PropertyChanged, registers a cancellation callback and passes an error callback to
 * PrintPDFReport. Whichever of completion (WorkInProgress turning false), cancellation or error
 * fires first unhooks the others and settles the TaskCompletionSource. The Try* setters make any
 * later signal a no-op. IsReady is false while an export runs and true once it ends by any path.
 */
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

    [BelridorLogging]
    internal class FlowDocumentThreadReportPdfProvider : IReportPdfProvider
    {
        public bool IsReady { get; private set; }

        /// <summary>
        /// Wire up from the event to TCS and return a Task that completes when the PDF report has been generated
        /// </summary>
        public async Task<Task> InitiateGenerationAsync(DocumentViewerDataContext dvDataContext, string outputPath, bool openPdf, CancellationToken ct)
        {
            var tcs = new TaskCompletionSource();
            var registration = default(CancellationTokenRegistration);

            // Declared before it is assigned so the lambda can refer to itself and unsubscribe
            // when the export completes.
            PropertyChangedEventHandler workCompleteHandler = null!;
            workCompleteHandler = (_, e) =>
            {
                if (e.PropertyName == nameof(DocumentViewerDataContext.WorkInProgress)
                    && !dvDataContext.WorkInProgress)
                {
                    dvDataContext.PropertyChanged -= workCompleteHandler;
                    // If the token could not be canceled, this is the default registration, whose
                    // Dispose does nothing.
                    registration.Dispose();
                    IsReady = true;
                    tcs.TrySetResult();
                }
            };

            if (ct.CanBeCanceled)
            {
                registration = ct.Register(() =>
                {
                    dvDataContext.PropertyChanged -= workCompleteHandler;
                    dvDataContext.CancelReport();
                    IsReady = true;
                    tcs.TrySetCanceled(ct);
                });
            }

            // A token that was already cancelled runs the callback at once; do not start the export.
            if (tcs.Task.IsCompleted)
            {
                await tcs.Task;
            }

            // Subscribing before PrintPDFReport starts means a WorkInProgress change raised during
            // that call is not missed.
            dvDataContext.PropertyChanged += workCompleteHandler;
            Log.LogInformation("Starting FlowDocument PDF export to {OutputPath} (openPdf={OpenPdf})", outputPath,
                openPdf);
            IsReady = false;
            dvDataContext.PrintPDFReport(outputPath, errorDesc =>
            {
                dvDataContext.PropertyChanged -= workCompleteHandler;
                registration.Dispose();
                IsReady = true;
                // A null error description becomes an empty exception message.
                tcs.TrySetException(new InvalidOperationException(errorDesc ?? ""));
            }, openPdf);
            // Faults with InvalidOperationException on an export error and with cancellation when
            // ct fires, so the lines below run only on success.
            await tcs.Task;
            IsReady = true;
            Log.LogInformation("FlowDocument PDF export to {OutputPath} complete", outputPath);
            return Task.CompletedTask;
        }

        private static ILogger<FlowDocumentThreadReportPdfProvider> Log =>
            BelridorLogging<FlowDocumentThreadReportPdfProvider>.Log;
    }
