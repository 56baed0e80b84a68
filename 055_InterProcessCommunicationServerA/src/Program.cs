/*
 * Starts the server as a child process. It applies optional startup flags from the command line,
 * parses the parent process id and pipe handles from an environment variable, opens anonymous pipe
 * client ends on those handles, and builds a CommunicationServer on them. The main thread then
 * blocks on a reset event that only the parent's Exited handler sets, after which the server and
 * event are disposed. If the variable is absent or empty, the program exits without starting. A
 * malformed value, or any other startup exception, is logged and cleanup still runs.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Text.RegularExpressions;
using System.Threading;
using InterProcessCommunicationUtility;

namespace InterProcessCommunicationServerApp
{
    [BelridorLogging]
    class Program
    {
        /// <summary>
        /// Main's wait on this keeps the process alive while the server's read task runs in the
        /// background.
        /// </summary>
        static ManualResetEvent resetEvent = new ManualResetEvent(false);

        private static ILogger<Program> Log => BelridorLogging<Program>.Log;

        static void Main(string[] args)
        {
            CommunicationServer? communicationServer = null;
            try
            {
                if (args != null && args.Length >= 1)
                {
                    // Convert.ToBoolean accepts only "True" or "False", ignoring case. Any other
                    // value throws, which is logged, and startup stops.
                    CoreInfrastructureUtilities.IsRunningAsWindowsPackage = Convert.ToBoolean(args[0]);
                    if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage && args.Length >= 2)
                    {
                        ((MSIXGulliverConfiguration)GulliverCoreConfiguration.Instance).CurrentPackageName = args[1];
                    }
                }

                //example : pid=5076&write=32&read=44&eventRead=48&
                string? connectionArg = Environment.GetEnvironmentVariable(Utility.InterprocessCommunicationVarName);
                // All four fields must appear in this order, each followed by "&", including the
                // last one. Key names match without regard to case.
                Match m = Regex.Match(connectionArg ?? "", @"^pid=(?<pid>\d+)&write=(?<write>\d+)&read=(?<read>\d+)&eventRead=(?<eventRead>\d+)&$", RegexOptions.IgnoreCase);
                if (!m.Success)
                {
                    // An absent or empty variable returns quietly. A non-empty value that does not
                    // match throws so it gets logged.
                    if(!string.IsNullOrEmpty(connectionArg))
                        throw new InvalidOperationException("Invalid connection string from parent: " + Environment.GetEnvironmentVariable(Utility.InterprocessCommunicationVarName));

                    return; // and exit
                }

                //monitor parent process and self-terminate if parent exits first
                Process parent = Process.GetProcessById(Convert.ToInt32(m.Groups["pid"].Value));
                // Exited is raised only when EnableRaisingEvents is true. GetProcessById throws if
                // the parent is already gone, which ends startup through the catch.
                parent.EnableRaisingEvents = true;
                parent.Exited += (object? sender, EventArgs eventArgs) =>
                {
                    //exit because parent exited
                    resetEvent.Set();
                };

                // Group names are from the parent's side: its "write" handle is this process's
                // input and its "read" handle is this process's output.
                AnonymousPipeClientStream dataReader = new AnonymousPipeClientStream(PipeDirection.In, m.Groups["write"].Value);
                AnonymousPipeClientStream dataWriter = new AnonymousPipeClientStream(PipeDirection.Out, m.Groups["read"].Value);
                AnonymousPipeClientStream eventReader = new AnonymousPipeClientStream(PipeDirection.Out, m.Groups["eventRead"].Value);
                // The constructor starts reading at once and sends the startup message before Main
                // reaches the wait.
                communicationServer = new CommunicationServer(new CommunicationServerConfiguration(dataReader, dataWriter, eventReader));

                resetEvent.WaitOne(); //leave this app running until main app exits
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
            finally
            {
                // Still null if startup failed before the server was constructed.
                communicationServer?.Dispose();
                resetEvent?.Dispose();
            }
        }
    }
}
