using Belridor.Gulliver.DomainObjects.Testpoint;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Issue 114: an afternoon hour turned into a time of day (TimeCalculatorUtility), and a testpoint log
/// opened again after the last one was closed (CSVWriter).
/// </summary>
[Collection("Configured")]
public class Issue114MendsTests_h4
{
    [Fact]
    public void An_afternoon_hour_gives_the_afternoon_time_of_day()
    {
        // The natural-light optimizer's start hour 13 with 15 minutes is 13:15, minute 795 of the day.
        Assert.Equal(795u, TimeCalculatorUtility.TimeOfDay(13 * 60, 15, "PM"));
    }

    [Fact]
    public void A_testpoint_log_opened_after_the_last_was_closed_writes_to_its_own_file()
    {
        string folder = Directory.CreateTempSubdirectory("testpoints").FullName;
        CSVWriter.Instance(Path.Combine(folder, "first.csv")).Dispose();

        string second = Path.Combine(folder, "second.csv");
        CSVWriter writer = CSVWriter.Instance(second);
        writer.LogDayLightCommisioning("Window TP", "Sensor 1", ObjectType.Sensor, 7, new DateTime(2026, 3, 2, 8, 0, 0));

        // The timer writes the queue out about once a second.
        string[] lines = [];
        for (int wait = 0; wait < 50 && lines.Length < 2; wait++)
        {
            Thread.Sleep(100);
            if (!File.Exists(second)) continue;
            using var reader = new StreamReader(new FileStream(second, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            lines = reader.ReadToEnd().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }
        writer.Dispose();

        Assert.Equal(["TestPointName,ObjectName,ObjectType,Value,TimeStamp", "Window TP,Sensor 1,Sensor,7,2026-03-02 08:00:00"], lines);
    }
}
