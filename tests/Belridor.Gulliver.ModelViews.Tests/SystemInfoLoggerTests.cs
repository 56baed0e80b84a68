/*
 * Checks the report SystemInfoLogger.Log writes. A report into a writable temporary folder has its
 * header line and named sections. A report into a folder that does not exist is not written, and a
 * Critical exception reaches ExceptionProcessor.ExceptionEventHandler instead. Each test instance
 * makes its own folder and subscribes OnException in its constructor, collecting every processed
 * exception. Dispose unsubscribes and deletes the folder with its contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.ModelViews.Utilities;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    // Job 6, PC diagnostics: the system report the support tools write. The program hands every processed
    // exception to ExceptionProcessor.ExceptionEventHandler (047's App shows it); the tests listen there.
    [Collection("ExceptionProcessor")]
    public class SystemInfoLoggerTests : IDisposable
    {
        /// <summary>
        /// Filled by OnException; the missing-folder test reads it to see that the failure was
        /// reported rather than thrown.
        /// </summary>
        private readonly List<ExceptionEventArgs> processed = new List<ExceptionEventArgs>();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "h033-systeminfo-" + Guid.NewGuid().ToString("N"));

        public SystemInfoLoggerTests()
        {
            Directory.CreateDirectory(folder);
            // Subscribed per instance and removed in Dispose, so the static event does not keep
            // earlier instances and their lists reachable.
            ExceptionProcessor.ExceptionEventHandler += OnException;
        }

        public void Dispose()
        {
            ExceptionProcessor.ExceptionEventHandler -= OnException;
            Directory.Delete(folder, true);
        }

        private void OnException(ExceptionEventArgs e) => processed.Add(e);

        [Fact]
        public void ReportHoldsTheMachinesSummaryAndItsAdapters()
        {
            string report = Path.Combine(folder, "SystemInfo.txt");

            SystemInfoLogger.Log(report);

            string[] lines = File.ReadAllLines(report);
            Assert.StartsWith("System Information report written at", lines[0]);
            Assert.Contains("[System Summary]", lines);
            Assert.Contains("[Adapter Information]", lines);
            Assert.Contains("[.Net framework Information]", lines);
            // Single fails if the OS Name line is missing or appears more than once.
            string osName = lines.Single(line => line.StartsWith("OS Name "));
            Assert.DoesNotContain("<<Not Available>>", osName);
            Assert.Contains(lines, line => line.StartsWith("Time Zone "));
        }

        [Fact]
        public void AReportIntoAMissingFolderIsRefusedAndReportedNotThrown()
        {
            string report = Path.Combine(folder, "no-such-folder", "SystemInfo.txt");

            SystemInfoLogger.Log(report);

            Assert.False(File.Exists(report));
            Assert.Contains(processed, e => e.Severity == ExceptionSeverity.Critical);
        }
    }
}
