/*
 * Runs the hub script under python3 and takes the first line it prints as the port name. A
 * background thread then collects every later line into Output under a lock on that list. Readers
 * lock Output too, and Dispose kills the process and waits for it to exit.
 */
using System.Diagnostics;

namespace QSFlashTool.Tests;

/// <summary>Starts stubs/NwkHub/nwk_hub.py and hands out the pseudo-terminal it serves.</summary>
sealed class NwkHubProcess : IDisposable
{
    readonly Process Hub;
    public string PortName { get; }
    public List<string> Output { get; } = new();

    public NwkHubProcess(params string[] arguments)
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test binaries' folder until a folder containing the script is found.
        while (!File.Exists(Path.Combine(directory.FullName, "stubs", "NwkHub", "nwk_hub.py")))
            directory = directory.Parent;
        var start = new ProcessStartInfo("python3") { RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(Path.Combine(directory.FullName, "stubs", "NwkHub", "nwk_hub.py"));
        foreach (var argument in arguments) start.ArgumentList.Add(argument);
        Hub = Process.Start(start);
        PortName = Hub.StandardOutput.ReadLine();
        new Thread(() =>
        {
            string line;
            while ((line = Hub.StandardOutput.ReadLine()) != null) lock (Output) Output.Add(line);
        }) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        Hub.Kill();
        Hub.WaitForExit();
    }
}
