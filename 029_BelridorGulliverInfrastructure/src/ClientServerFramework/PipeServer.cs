/*
 * Answers local named-pipe clients with two lines: the configured communication mode, then the
 * instance suffix, written as "0" when the suffix is empty. StartServer runs the serving loop on a
 * static BackgroundWorker. The loop serves one client at a time and disconnects after each, so the
 * same pipe stream can accept the next client. StopServer only requests cancellation. The worker
 * checks that request once, before opening the pipe, so a loop that is already running keeps
 * serving.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Timers;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    [BelridorLogging]
    public class PipeServer
    {
        /// <summary>
        /// Pipe name that clients connect to.
        /// </summary>
        private const string PipeServerName = "PipeServer";

        // Background worker for writing communication mode into named pipe.
        private static BackgroundWorker backgroundWorker = new BackgroundWorker();

        private static ILogger<PipeServer> Log => BelridorLogging<PipeServer>.Log;

        public static void StartServer()
        {
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.WorkerReportsProgress = false;
            backgroundWorker.DoWork -= backgroundWorker_DoWork;
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted -= backgroundWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            // The IsBusy check keeps RunWorkerAsync from throwing InvalidOperationException when
            // the loop is already running.
            if (!backgroundWorker.IsBusy)
                backgroundWorker.RunWorkerAsync();
        }

        static void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception that escapes DoWork arrives here as e.Error and is only logged. The
            // loop is not started again.
            if (e.Error != null)
                Log.LogError(e.Error);
        }

        static void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The only cancellation check. Once the loop below starts, it never reads
            // CancellationPending again.
            if ((sender as BackgroundWorker).CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }
            // At most four server instances of this pipe name may exist at once; this loop uses
            // one of them.
            using (var namedPipeServer = new NamedPipeServerStream(PipeServerName, PipeDirection.InOut, 4))
            {
                using (var namedPipeWriter = new StreamWriter(namedPipeServer))
                {

                    while (true)
                    {
                        try
                        {
                            // Blocks the worker thread until a client connects.
                            namedPipeServer.WaitForConnection();

                            namedPipeWriter.WriteLine(GulliverConfiguration.Instance.CommunicationMode);

                            // WriteLine was crashing when instance was null
                            string instance = GulliverConfiguration.Instance.GetInstanceSuffix();
                            // A null or empty suffix is sent as "0", so the client always receives
                            // a second line.
                            if (string.IsNullOrEmpty(instance))
                            {
                                instance = "0";
                            }

                            namedPipeWriter.WriteLine(instance);

                            // Flush moves the StreamWriter's buffered text into the pipe.
                            // WaitForPipeDrain then waits until the client has read it.
                            namedPipeWriter.Flush();

                            if (OperatingSystem.IsWindows())
                                namedPipeServer.WaitForPipeDrain();

                        }
                        catch (Exception ex)
                        {
                            Log.LogError(ex);
                        }
                        finally
                        {
                            // Disconnecting after each client lets WaitForConnection be called
                            // again on the same stream in the next loop pass.
                            if (OperatingSystem.IsWindows())
                            {
                                try
                                {
                                    namedPipeServer.WaitForPipeDrain();
                                }
                                catch (Exception)
                                {
                                }
                            }
                            try
                            {
                                namedPipeServer.Disconnect();
                            }
                            catch (InvalidOperationException)
                            {
                            }
                        }
                    }

                }
            }
        }

        public static void StopServer()
        {
            // CancelAsync only sets CancellationPending, which DoWork reads just once, at its
            // start.
            if (backgroundWorker.WorkerSupportsCancellation == true)
            {
                // Cancel the asynchronous operation.
                backgroundWorker.CancelAsync();
            }
        }
    }
}
