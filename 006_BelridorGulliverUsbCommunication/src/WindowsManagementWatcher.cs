/*
 * Uses WMI event queries in root\CIMV2, polled every 3 seconds, to report when a process whose
 * name contains a dependency's name starts or stops, and when a USB hub instance appears or
 * disappears. Each Add method builds and starts a ManagementEventWatcher, whose EventArrived
 * handler filters the event and invokes the stored callback. The two process watchers share
 * currentDependency, so the latest Add call decides which name both of them match. The USB methods
 * reuse the onProcessStart, onProcessStop, startWatcher and stopWatcher fields, so using them on the same
 * instance as the process watchers replaces the earlier callback or watcher.
 */
using System;
using System.Management;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UsbCommunicationFramework;

[BelridorLogging]
internal class WindowsManagementWatcher : IDisposable
{
    /// <summary>
    /// Holds the creation-event watcher, but the USB attach method also reassigns it. Dispose stops
    /// only the watcher it holds last.
    /// </summary>
    private ManagementEventWatcher startWatcher;
    private ManagementEventWatcher stopWatcher;
    /// <summary>
    /// Dependency whose Name both process handlers match against; either process Add method sets
    /// it.
    /// </summary>
    private Dependency currentDependency;
    private Action onProcessStart;
    private Action onProcessStop;

    internal void AddProcessStartWatcher(Dependency dependency, Action OnProcessStart)
    {
        try
        {
            currentDependency = dependency;
            onProcessStart = OnProcessStart;
            var scope = new ManagementScope("root\\CIMV2");
            var q = new WqlEventQuery();
            q.EventClassName = "__InstanceCreationEvent";
            // WITHIN 3 seconds makes WMI poll for new instances at that interval, so a start can
            // be reported up to about 3 s late.
            q.WithinInterval = new TimeSpan(0, 0, 3);
            q.Condition = "TargetInstance ISA 'Win32_Process'";
            startWatcher = new ManagementEventWatcher(scope, q);
            startWatcher.EventArrived -= new EventArrivedEventHandler(ProcessStarted);
            startWatcher.EventArrived += new EventArrivedEventHandler(ProcessStarted);
            startWatcher.Start();
        }
        catch (Exception ex)
        {
            // On failure the watcher is stopped if it was already created, and the caller gets no
            // exception.
            Log.LogError(ex, "Exception occurred while watching for process status with name: {ProcessName}", dependency.Name);
            if (startWatcher != null)
            {
                startWatcher.Stop();
            }
        }
    }

    internal void AddProcessStopWatcher(Dependency dependency, Action OnProcessStop)
    {
        try
        {
            currentDependency = dependency;
            onProcessStop = OnProcessStop;
            var scope = new ManagementScope("root\\CIMV2");
            var q = new WqlEventQuery();
            q.EventClassName = "__InstanceDeletionEvent";
            q.WithinInterval = new TimeSpan(0, 0, 3);
            q.Condition = "TargetInstance ISA 'Win32_Process'";
            stopWatcher = new ManagementEventWatcher(scope, q);
            stopWatcher.EventArrived -= new EventArrivedEventHandler(ProcessStopped);
            stopWatcher.EventArrived += new EventArrivedEventHandler(ProcessStopped);
            stopWatcher.Start();
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Exception occurred while watching for process status with name: {ProcessName}", dependency.Name);
            if (stopWatcher != null)
            {
                stopWatcher.Stop();
            }
        }
    }

    internal void RemoveStartWatcher()
    {
        if (startWatcher != null)
        {
            startWatcher.Stop();
        }
    }

    internal void RemoveStopWatcher()
    {
        if (stopWatcher != null)
        {
            stopWatcher.Stop();
        }
    }

    /// <summary>
    /// Invokes UsbDeviceAttached for each new Win32_USBHub instance, with no filtering on the event
    /// data. Errors here are not caught and reach the caller.
    /// </summary>
    internal void AddUsbDeviceWatcher(Action UsbDeviceAttached)
    {
        onProcessStart = UsbDeviceAttached;
        var scope = new ManagementScope("root\\CIMV2");
        var q = new WqlEventQuery();
        q.EventClassName = "__InstanceCreationEvent";
        q.WithinInterval = new TimeSpan(0, 0, 3);
        q.Condition = "TargetInstance ISA 'Win32_USBHub'";
        startWatcher = new ManagementEventWatcher(scope, q);
        startWatcher.EventArrived -= new EventArrivedEventHandler(UsbDeviceAdded);
        startWatcher.EventArrived += new EventArrivedEventHandler(UsbDeviceAdded);
        startWatcher.Start();
    }

    /// <summary>
    /// Creates and starts a watcher for Win32_USBHub deletion events that invokes
    /// UsbDeviceDetached. It does not stop the attach watcher, and it replaces the stopWatcher
    /// field.
    /// </summary>
    internal void RemoveUsbDeviceWatcher(Action UsbDeviceDetached)
    {
        onProcessStop = UsbDeviceDetached;
        var scope = new ManagementScope("root\\CIMV2");
        var q = new WqlEventQuery();
        q.EventClassName = "__InstanceDeletionEvent";
        q.WithinInterval = new TimeSpan(0, 0, 3);
        q.Condition = "TargetInstance ISA 'Win32_USBHub'";
        stopWatcher = new ManagementEventWatcher(scope, q);
        stopWatcher.EventArrived -= new EventArrivedEventHandler(UsbDeviceRemoved);
        stopWatcher.EventArrived += new EventArrivedEventHandler(UsbDeviceRemoved);
        stopWatcher.Start();
    }

    private void UsbDeviceAdded(object sender, EventArrivedEventArgs e)
    {
        if (onProcessStart != null)
        {
            onProcessStart.Invoke();
        }
    }

    private void UsbDeviceRemoved(object sender, EventArrivedEventArgs e)
    {
        if (onProcessStop != null)
        {
            onProcessStop.Invoke();
        }
    }

    /// <summary>
    /// Matches case-insensitively by substring: a dependency named "Helper" matches both
    /// "helperservice.exe" and "MyHelper.exe". Any error while reading the event is logged and
    /// stops the start watcher, so later starts are no longer reported.
    /// </summary>
    private void ProcessStarted(object sender, EventArrivedEventArgs e)
    {
        if (currentDependency != null)
        {
            try
            {
                var targetInstance = e.NewEvent["TargetInstance"] as ManagementBaseObject;
                if (targetInstance != null)
                {
                    var currentRunningProcessName = targetInstance["Name"].ToString();
                    if (!string.IsNullOrWhiteSpace(currentRunningProcessName) && currentRunningProcessName.ToLower().Contains(currentDependency.Name.ToLower()))
                    {
                        if (onProcessStart != null)
                        {
                            onProcessStart.Invoke();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while checking if process with name {ProcessName} is running on machine or not", currentDependency.Name);
                if (startWatcher != null)
                {
                    startWatcher.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Mirrors ProcessStarted for deletion events, with the same substring match; an error here
    /// stops the stop watcher.
    /// </summary>
    private void ProcessStopped(object sender, EventArrivedEventArgs e)
    {
        if (currentDependency != null)
        {
            try
            {
                var targetInstance = e.NewEvent["TargetInstance"] as ManagementBaseObject;
                if (targetInstance != null)
                {
                    var currentRunningProcessName = targetInstance["Name"].ToString();
                    if (!string.IsNullOrWhiteSpace(currentRunningProcessName) && currentRunningProcessName.ToLower().Contains(currentDependency.Name.ToLower()))
                    {
                        if (onProcessStop != null)
                        {
                            onProcessStop.Invoke();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while checking if process with name {ProcessName} is running on machine or not", currentDependency.Name);
                if (stopWatcher != null)
                {
                    stopWatcher.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Stops whichever watchers the two fields currently hold.
    /// </summary>
    public void Dispose()
    {
        RemoveStartWatcher();
        RemoveStopWatcher();
    }

    private static ILogger<WindowsManagementWatcher> Log => BelridorLogging<WindowsManagementWatcher>.Log;
}
