/*
 * Checks that the testpoint CSV writer refuses to be fetched before it has been opened on a file.
 * It then queues two daylight readings and waits for its timer to write them out. The file should
 * then hold a header row and one row per reading, with the missing value written as NULL.
 */
using Belridor.Gulliver.DomainObjects.Testpoint;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

[Collection("Configured")]
public class TestpointLogTests
{
    [Fact]
    public void DaylightReadingsAreWrittenAsCsvRowsUnderAHeader()
    {
        // The writer must be opened on a file before it is asked for.
        Assert.Throws<BelridorException>(() => CSVWriter.Instance());

        string file = Path.Combine(Directory.CreateTempSubdirectory("testpoints").FullName, "log", "daylight.csv");
        CSVWriter writer = CSVWriter.Instance(file);
        writer.LogDayLightCommisioning("Window TP", "Sensor 1", ObjectType.Sensor, 42, new DateTime(2026, 3, 1, 9, 30, 5));
        writer.LogDayLightCommisioning("Window TP", "Sensor 1", ObjectType.Sensor, null, new DateTime(2026, 3, 1, 9, 30, 6));

        // The timer writes the queue out about once a second.
        string[] lines = [];
        // The loop polls at most 50 times, 100 ms apart, so the test waits about five seconds at
        // most for the header and both rows. The file is opened with FileShare.ReadWrite because
        // the writer still holds it open.
        for (int wait = 0; wait < 50 && lines.Length < 3; wait++)
        {
            Thread.Sleep(100);
            using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            lines = reader.ReadToEnd().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }
        writer.Dispose();

        Assert.Equal(
            ["TestPointName,ObjectName,ObjectType,Value,TimeStamp",
             "Window TP,Sensor 1,Sensor,42,2026-03-01 09:30:05",
             "Window TP,Sensor 1,Sensor,NULL,2026-03-01 09:30:06"],
            lines);
    }
}
