/*
 * Serializes launches through a named semaphore, then lists every process with the helper's image
 * name and keeps at most one copy: it must be at least this process's version, be in this session
 * and not be suspended. It kills the rest. After a refetch it either trusts the survivor, launches
 * a fresh copy when none remain, or kills everything and relaunches. It reports success only if
 * exactly one copy is then running. The version, session and last logged best version are static
 * state shared by every call, and whoever fetches a process listing disposes it.
 */
#region Imports

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

#endregion Imports

namespace Belridor.Gulliver.Infrastructure.ConnectSyncService
{
    [BelridorLogging]
    public static partial class ConnectSyncServiceManager
    {
        /// <summary>
        /// Read once at type initialization; copies in any other session are never kept.
        /// </summary>
        private static readonly int currentSession = Process.GetCurrentProcess().SessionId;
        /// <summary>
        /// Computed once at type initialization; if it falls back to 0.0, every running copy passes
        /// the version filter, because any version compares at or above 0.0.
        /// </summary>
        private static readonly Version currentVersion = GetCurrentVersion();

        /// <summary>
        /// An initial and maximum count of 1 makes this a mutex, and because it is named, processes
        /// opening the same name share it, so only one launch sequence runs at a time. Named
        /// semaphores exist only on Windows; elsewhere it serializes the launches of this process.
        /// </summary>
        private static readonly Semaphore launchSemaphore = new Semaphore(1, 1, OperatingSystem.IsWindows() ? "ConnectSyncServiceLaunchLock" : null);

        /// <summary>
        /// Milliseconds passed to WaitForExit after a kill.
        /// </summary>
        private const int processKillWaitTime = 3000;

        /// <summary>
        /// Starts null, so the first successful choice always logs at information level; later
        /// choices log there only when the best version changes.
        /// </summary>
        private static Version previousHighestRunningVersion;

        private static ILogger Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Returns true only when exactly one copy is running afterwards; any other count, or an
        /// exception (logged, not thrown), gives false. The caller blocks on the semaphore and then
        /// on kill waits and the post-launch poll.
        /// </summary>
        public static bool LaunchConnectSyncService()
        {
            launchSemaphore.WaitOne();
            try
            {
                using (var allRunningSyncServices = GetAllRunningConnectSyncServiceProcesses())
                {
                    // Null when no running copy passes all the filters.
                    var runningSyncService = ChooseEligibleRunningSyncService(allRunningSyncServices);

                    // Everything except the chosen copy; with copies of versions 2.0 and 1.0, both
                    // in this session and not suspended, while this process is 2.0, the 1.0 copy
                    // is killed here.
                    var processesToKill = allRunningSyncServices.Except(runningSyncService);
                    processesToKill.ForEach(KillProcess);

                    // Refetch the list of running processes since we may have just killed some.
                    using (var oldSyncServices = processesToKill.Any() ? GetAllRunningConnectSyncServiceProcesses() : allRunningSyncServices)
                    {
                        // Continuing that example, a refetch that finds only the 2.0 copy matches
                        // the second case and returns early; if the killed copy has not gone yet,
                        // the count is 2 and the default case runs.
                        switch (oldSyncServices.Count)
                        {
                            // Reached when nothing was running or every copy was killed above; it
                            // then falls through to the final count.
                            case 0:
                                // No existing service, create one.
                                LaunchLocalService();
                                break;
                            // The lone survivor must be the chosen copy, matched by PID; a lone
                            // copy that failed the filters goes to the default case instead.
                            case 1 when runningSyncService != null
                                        && runningSyncService.Id == oldSyncServices[0].Id:
                                Log.LogDebug("ConnectSyncService is already running, so no need to launch anything");
                                return true;
                            // Covers a survivor that was not chosen and any leftover extra copies;
                            // the chosen copy is killed too, so one fresh copy replaces them all.
                            default:
                                Log.LogWarning("Found a running ConnectSyncService process that wasn't the expected version");

                                oldSyncServices.ForEach(KillProcess);
                                LaunchLocalService();
                                break;
                        }

                        // Refetch the list of running processes since we just launched it ourselves.
                        using (var currentSyncServices = GetAllRunningConnectSyncServiceProcesses())
                        {
                            Log.LogDebug("Launched ConnectSyncService without encountering errors (number now running: {ProcessesAfterLaunch})", currentSyncServices.Count);
                            // Only paths that launched reach here; a count of 0, when the launch
                            // failed or the copy already exited, or more than 1, returns false.
                            return (currentSyncServices.Count == 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from listing, killing or launching end here, and the method then
                // returns false below.
                Log.LogError(ex);
            }
            finally
            {
                // Released in finally so a failed attempt never leaves the next caller blocked.
                launchSemaphore.Release();
            }

            return false;
        }

        private static Version GetVersionOfProcess(Process runningProcess)
        {
            var versionString = runningProcess.MainModule?.FileVersionInfo.FileVersion;
            return versionString != null ? new Version(versionString) : new Version();
        }

        /// <summary>
        /// Any failure is logged and yields 0.0 instead of failing type initialization.
        /// </summary>
        private static Version GetCurrentVersion()
        {
            try
            {
                using (var currentProcess = Process.GetCurrentProcess())
                {
                    var version = GetVersionOfProcess(currentProcess);
                    Log.LogInformation("Current process version is {Version}", version);
                    return version;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Failed to get current process's version");
                return new Version();
            }
        }

        /// <remarks>Caller is responsible for disposing each individual returned process.</remarks>
        private static Process[] GetConnectSyncServiceProcesses()
        {
            // GetProcessesByName expects a name without its extension, so splitting at the first
            // dot gives "ConnectSyncService".
            return Process.GetProcessesByName("ConnectSyncService.exe".Split('.')[0]);
        }

        /// <remarks>
        /// Caller is responsible for disposing the list and each individual process within it.
        /// </remarks>
        private static DisposableCollection<Process> GetAllRunningConnectSyncServiceProcesses()
        {
            // A failure reading one process's details costs only its log line, and the array is
            // wrapped so that one using disposes every process.
            var connectSyncServiceProcesses = GetConnectSyncServiceProcesses();
            Log.LogDebug("ConnectSyncService is running {AllCount} times in total", connectSyncServiceProcesses.Length);

            connectSyncServiceProcesses.ForEach(process =>
            {
                try
                {
                    Log.LogDebug("Found ConnectSyncService {Version} running with PID {ProcessId} in session {SessionId}",
                            GetVersionOfProcess(process), process.Id, process.SessionId);

                }
                catch (Exception ex)
                {
                    Log.LogDebug(ex, "Found a ConnectSyncService process but encountered an error while getting information about it");
                }
            });
            return new DisposableCollection<Process>(connectSyncServiceProcesses);
        }

        /// <summary>
        /// Candidates must pass the version, session and suspension checks in that order; the
        /// highest version wins, and among equal versions the earliest in the listing wins because
        /// OrderByDescending is stable.
        /// </summary>
        private static Process ChooseEligibleRunningSyncService(Collection<Process> runningSyncServices)
        {
            var highestRunningSyncService =
                runningSyncServices
                    .Where(ProcessIsCurrentVersionOrHigher)
                    .Where(ProcessIsInCurrentSession)
                    .Where(ProcessIsNotSuspended)
                    .OrderByDescending(GetVersionOfProcess)
                    .FirstOrDefault();
            if (highestRunningSyncService == null)
            {
                Log.LogDebug("Found no eligible ConnectSyncService processes running");
                return null;
            }

            var highestRunningVersion = GetVersionOfProcess(highestRunningSyncService);
            Log.LogDebug("Best running ConnectSyncService is version {CssVersion}", highestRunningVersion);
            // Version's inequality compares by value, so the information line appears only when
            // the best version differs from the last one logged.
            if (highestRunningVersion != previousHighestRunningVersion)
            {
                Log.LogInformation("Highest running ConnectSyncService is {HighestRunningVersion}; current process version is {CurrentVersion}", highestRunningVersion, currentVersion);
                previousHighestRunningVersion = highestRunningVersion;
            }

            return highestRunningSyncService;
        }

        private static bool ProcessIsInCurrentSession(Process process)
        {
            return process.SessionId == currentSession;
        }

        /// <summary>
        /// One thread waiting with reason Suspended is enough to treat the whole copy as suspended.
        /// </summary>
        private static bool ProcessIsNotSuspended(Process process)
        {
            try
            {
                return process.Threads.Cast<ProcessThread>()
                    .All(thread => !(thread.ThreadState == System.Diagnostics.ThreadState.Wait
                                     && thread.WaitReason == ThreadWaitReason.Suspended));
            }
            catch (Exception exception)
            {
                // Conservative on failure, since we'd rather relaunch (i.e., treat as suspended) than keep a stale service alive.
                Log.LogWarning(exception, "An error occurred while fetching the suspended status of a ConnectSyncService process, so is not eligible to keep");
                return false;
            }
        }

        /// <summary>
        /// A version equal to the current one is accepted; a version that cannot be read
        /// disqualifies the copy.
        /// </summary>
        private static bool ProcessIsCurrentVersionOrHigher(Process process)
        {
            try
            {
                return GetVersionOfProcess(process).CompareTo(currentVersion) >= 0;
            }
            catch (Exception ex)
            {
                Log.LogWarning(ex, "An error occurred while fetching the version of a ConnectSyncService process, so is not eligible to keep");
                return false;
            }
        }

        /// <summary>
        /// Starts the helper from this assembly's directory with one argument, "True" or "False",
        /// telling whether this app runs as a Windows package, then blocks until the new PID shows
        /// up or the wait times out.
        /// </summary>
        private static void LaunchLocalService()
        {
            Log.LogInformation("Launching Sync Service as {UserName}", Environment.UserName);
            var pid = 0;

            using (var process = new Process())
            {
                // note: the AssemblyDirectory should Not be used here as this is a Relative Path to this Dlls location. In Windows Store Apps the relative location of
                // some dlls may be different.
                process.StartInfo.FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", "ConnectSyncService.exe");
                // Arguments starts empty, so the appended text is the whole argument string.
                process.StartInfo.Arguments += CoreInfrastructureUtilities.IsRunningAsWindowsPackage.ToString();
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.UseShellExecute = false;
                process.Start();
                // Taken before the using block disposes the Process object.
                pid = process.Id;
                Log.LogInformation("Started ConnectSyncService {CurrentVersion} with PID {ProcessId}", currentVersion, pid);
            }

            // Blocks on the async poll, so the caller, still holding the launch semaphore, can
            // wait about 5 seconds.
            WaitForProcessToBeObservableAsync(pid).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Lists helper processes every 100 ms for up to 5 s and stops at the first listing
        /// containing the PID, counting it as observed only if it has not already exited; found on
        /// the third listing means about 200 ms elapsed. The outcome is only logged.
        /// </summary>
        private static async Task WaitForProcessToBeObservableAsync(int pid)
        {
            const int pollingInterval = 100;
            const int maximumWaitTimeInMilliseconds = 5 * 1000;
            bool processObserved = false;

            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < maximumWaitTimeInMilliseconds)
            {
                using (var processes = new DisposableCollection<Process>(GetConnectSyncServiceProcesses()))
                {
                    var process = processes.FirstOrDefault(p => p.Id == pid);
                    if (process != null)
                    {
                        processObserved = !process.HasExited;
                        break;
                    }
                    await Task.Delay(pollingInterval).ConfigureAwait(false);
                }
            }
            if (processObserved)
            {
                Log.LogInformation("Connect sync service with PID {ProcessId} is observable after {ElapsedMs} ms", pid, stopwatch.ElapsedMilliseconds);
            }
            else
            {
                Log.LogWarning("Process {ProcessId} was not observable within {WaitTime} ms", pid, maximumWaitTimeInMilliseconds);
            }
        }

        /// <remarks>
        /// Caller is responsible for disposing the process.
        /// </remarks>
        private static void KillProcess(Process process)
        {
            // Placeholders keep the log lines usable when querying the process throws, for example
            // after it has exited.
            string processId = "(PID unknown)";
            string version = "(version unknown)";
            string session = "(session unknown)";
            try
            {
                processId = process.Id.ToString();
                version = GetVersionOfProcess(process).ToString();
                session = process.SessionId.ToString();
            }
            catch (Exception exception)
            {
                Log.LogWarning(exception, "Unable to fetch information about Connect Sync Service before killing");
            }
            Log.LogInformation("Attempting to kill Connect Sync Service {Version} with PID {ProcessId}", version, processId);
            var currentProcessSessionId = Process.GetCurrentProcess().SessionId;
            // Compared as strings, so an unknown session also triggers the warning.
            if (session != currentProcessSessionId.ToString())
            {
                Log.LogWarning("GUI running in session {GuiSessionId} attempting to kill Connect Sync Service {Version} with PID {ProcessId} running in different session {CssSessionId}",
                    currentProcessSessionId, version, processId, session);
            }
            // Exceptions from Kill are not caught here and reach the launch method's handler.
            process.Kill();
            // Waits up to 3000 ms; a timeout only logs, and disposal is left to the caller.
            if (process.WaitForExit(processKillWaitTime))
            {
                Log.LogInformation("Killed Connect Sync Service {Version} with PID {ProcessId}.", version, processId);
            }
            else
            {
                Log.LogWarning("Tried to kill Connect Sync Service {Version} with PID {ProcessId}, but it did not exit within {WaitTime} seconds.", version, processId, processKillWaitTime);
            }
        }
    }
}
