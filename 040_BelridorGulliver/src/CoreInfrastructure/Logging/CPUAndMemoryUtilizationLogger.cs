/*
 * Samples Windows performance counters for total processor time and available memory on the
 * machine, and for processor time and private bytes of this process. It writes them as one
 * information log line, together with the free and total space of each ready fixed drive. One
 * lazily created shared instance owns the counters: the constructor primes them, and each
 * LogCPUAndMemoryUsage call samples them once. Dispose releases the counters and clears the shared
 * instance, so the next Instance access builds a fresh set.
 */
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.CoreInfrastructure.Logging
{
    [BelridorLoggingAttribute]
    public class CPUAndMemoryUtilizationLogger : IDisposable
    {
        /// <summary>
        /// These stay null if the constructor fails part way; later samples then throw, and the
        /// failure is logged as an error.
        /// </summary>
        private readonly PerformanceCounter cpuCounterForMachine;
        private readonly PerformanceCounter ramCounterForMachine;
        private readonly PerformanceCounter cpuCounterForApplication;
        private readonly PerformanceCounter ramCounterForApplication;
        private readonly string processName;
        private static CPUAndMemoryUtilizationLogger instance;
        /// <summary>
        /// Divisor for drive sizes: 536870912 free bytes logs as 0.5 GB.
        /// </summary>
        private const int NumberOfBytesInGB = 1073741824; // There are 1073741824 bytes in 1GB.
        private static readonly object instanceLocker = new object();

        /// <remarks><inheritdoc cref="IDisposable" path="/remarks"/></remarks>
        private CPUAndMemoryUtilizationLogger()
        {
            try
            {
                processName = Process.GetCurrentProcess().ProcessName;
                cpuCounterForMachine = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                ramCounterForMachine = new PerformanceCounter("Memory", "Available MBytes");
                cpuCounterForApplication = new PerformanceCounter("Process", "% Processor Time", processName, true);
                ramCounterForApplication = new PerformanceCounter(@"Process", "Private Bytes", processName, true);
                // The first NextValue of a rate counter such as % Processor Time returns 0, so
                // each counter is read once here to give the next sample a baseline.
                cpuCounterForMachine.NextValue();
                ramCounterForMachine.NextValue();
                cpuCounterForApplication.NextValue();
                ramCounterForApplication.NextValue();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        ///  Implementation of singleton - to ensure only one instance of the CPUAndMemoryUtilizationLogger class is
        ///  created when the service runs.
        /// </summary>
        public static CPUAndMemoryUtilizationLogger Instance
        {
            get
            {
                // The outer test skips the lock once an instance exists; the ??= inside the lock
                // stops two racing threads from each creating one.
                if (instance == null)
                {
                    lock (instanceLocker)
                    {
                        instance ??= new CPUAndMemoryUtilizationLogger();
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// Logs the CPU, Memory, and disk details used the service.
        /// </summary>
        public void LogCPUAndMemoryUsage()
        {
            LogSystemResourceInformation();
        }

        /// <summary>
        /// Disposes the resources used by the service for logging CPU, memory, and disk information.
        /// </summary>
        public void Dispose()
        {
            cpuCounterForMachine?.Dispose();
            ramCounterForMachine?.Dispose();
            cpuCounterForApplication?.Dispose();
            ramCounterForApplication?.Dispose();
            Cleanup();
        }

        /// <summary>
        /// Cleans up the object and clears the instance of the CPUAndMemoryUtilizationLogger class.
        /// </summary>
        private static void Cleanup()
        {
            instance = null;
        }

        /// <summary>
        /// Logs the information related to machine, CPU, and memory usage. Also, logs information
        /// from the Performance Counters that get the same information from OS Performance objects.
        /// </summary>
        private void LogSystemResourceInformation()
        {
            try
            {
                // Rate counters report the average since the previous NextValue call, whether that
                // call was here or in the constructor.
                var machineCPUUsed = Math.Round(cpuCounterForMachine.NextValue(), 3);

                // Available MBytes divided by 1024 gives GB: 8192 becomes 8.
                var machineMemoryAvailable = Math.Round(ramCounterForMachine.NextValue() / 1024, 3);

                // Process processor time counts up to 100 per core, so dividing by the core count
                // gives a share of the whole machine: 200 on 8 cores logs 25.
                var applicationCPUUsage = Math.Round(cpuCounterForApplication.NextValue() / Environment.ProcessorCount, 3);

                // Private Bytes divided by 1048576 gives MB: 52428800 becomes 50.
                var applicationMemoryUsed = Math.Round(ramCounterForApplication.NextValue() / (1048576), 3);

                // Drives that are not ready are skipped because reading their sizes throws.
                var drives = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady).ToArray();

                StringBuilder logOutput = new();
                logOutput.Append($"{Environment.MachineName} Machine is consuming {machineCPUUsed}% CPU and {machineMemoryAvailable} GB memory is available for use.");
                logOutput.Append($" {processName} application is consuming {applicationCPUUsage}% CPU and {applicationMemoryUsed} MB memory.");
                foreach (var d in drives)
                {
                    logOutput.Append($" Drive {d.Name}: {Math.Round((double)d.AvailableFreeSpace / NumberOfBytesInGB, 3)} GB space available out of {Math.Round((double)d.TotalSize / NumberOfBytesInGB, 3)} GB total.");
                }

                // The whole text goes into one structured property, so each call produces a single
                // log event.
                Log.LogInformation("{LogMessage}", logOutput.ToString());
            }
            catch (Exception exception)
            {
                // Failures are logged and swallowed, so callers never see an exception from a
                // sample.
                Log.LogError(exception, "Error while getting CPU, Memory, or Disk usage");
            }
        }

        private static Microsoft.Extensions.Logging.ILogger<CPUAndMemoryUtilizationLogger> Log => BelridorLogging<CPUAndMemoryUtilizationLogger>.Log;
    }
}
