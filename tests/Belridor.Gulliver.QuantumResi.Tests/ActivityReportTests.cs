/*
 * Builds diagnostics zip archives of small processor logs and reads them back through the shell's
 * steps. Those steps pick a strategy for the archive, parse it, find the processor log paths,
 * fetch the logs, then clean the decompressed directory. One test nests an archive inside the
 * uploaded one and expects logs from both levels. The other switches the current culture to a dot
 * date separator and expects slashes in the report. Each test works in its own temporary folder,
 * deleted in finally.
 */
using System.Globalization;
using System.IO.Compression;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Mends of 047's activity report that a run shows without WPF, through the steps the shell takes
/// with an uploaded archive (LogStrategyFactory, ParseFiles, GetProcessorLogFilePaths, FetchProcessorLogs).
/// </summary>
public class ActivityReportTests
{
    /// <summary>
    /// Each log has a MAC and serial header, a column line, one Event row and a closing print line;
    /// only the serial differs between calls.
    /// </summary>
    private static void WriteProcessorLog(ZipArchive zip, string entryName, string serialNumber)
    {
        using var writer = new StreamWriter(zip.CreateEntry(entryName).Open());
        writer.Write($"""
            Mac Address: 00:0F:E7:01:02:03
            Serial Number: {serialNumber}
            INDEX | DATE | TIME | OS TIME | TASK | REPEATS | TYPE | INFORMATION
            ----------------------------------------------------------------
            1 | 03/04/2021 | 14:00:59 | 1234 | R05 | 1 | Event | ID=0AB Button pressed
            Printed on 03/04/2021
            """);
    }

    /// <summary>
    /// The decompressed directory is cleaned in finally, even if fetching throws. The mapping
    /// passed to FetchProcessorLogs pairs the Event type with Button.
    /// </summary>
    private static List<ProcessorLogBase> ReadArchive(string archive)
    {
        ILogStrategy strategy = new LogStrategyFactory().GetLogStrategy(archive);
        ZipResult parsed = strategy.ParseFiles(archive);
        Assert.True(parsed.Success);
        try
        {
            return strategy.FetchProcessorLogs(strategy.GetProcessorLogFilePaths(parsed.FilePaths), new() { ["Event"] = "Button" });
        }
        finally
        {
            strategy.CleanDecompressedFileDirectory();
        }
    }

    [Fact]
    public void TheLogsOfAnArchiveInsideTheUploadedArchiveAreRead()
    {
        string folder = Directory.CreateTempSubdirectory("activity-report").FullName;
        try
        {
            string inner = Path.Combine(folder, "more.zip"), archive = Path.Combine(folder, "diagnostics.zip");
            using (ZipArchive zip = ZipFile.Open(inner, ZipArchiveMode.Create))
                WriteProcessorLog(zip, "processor_2.txt", "22222222");
            using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                WriteProcessorLog(zip, "processor_1.txt", "11111111");
                zip.CreateEntryFromFile(inner, "more.zip");
            }

            // Order sorts the serials, so the result does not depend on which archive's log is
            // read first.
            Assert.Equal(new[] { "11111111", "22222222" }, ReadArchive(archive).Cast<GulliverProcessorLog>().Select(log => log.SerialNumber).Order());
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void TheReportWritesDatesWithSlashesWhateverTheMachinesDateSeparator()
    {
        string folder = Directory.CreateTempSubdirectory("activity-report").FullName;
        // The culture is saved so finally can restore it for other tests.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            string archive = Path.Combine(folder, "diagnostics.zip");
            using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Create))
                WriteProcessorLog(zip, "processor_1.txt", "11111111");
            // A copy of the invariant culture with "." as separator would format the date as
            // 03.04.2021, so slashes here show the report fixes its separator.
            var dotted = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            dotted.DateTimeFormat.DateSeparator = ".";
            CultureInfo.CurrentCulture = dotted;

            var log = Assert.Single(ReadArchive(archive));
            Assert.Equal("03/04/2021 14:00:59", log.DateTimeText);
            // ToString begins with serial, MAC and date-time, comma-separated.
            Assert.StartsWith("11111111, 00:0F:E7:01:02:03, 03/04/2021 14:00:59,", log.ToString());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            Directory.Delete(folder, true);
        }
    }
}
