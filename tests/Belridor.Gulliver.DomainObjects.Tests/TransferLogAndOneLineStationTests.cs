/*
 * Uses reflection on objects built without their constructors to test two separate things: how the
 * transfer logger writes a CSV tuple when one logged value is an empty byte array, and a one-line
 * control station's list of active devices. The logger test swaps the static cached CSV writer for
 * a memory stream and sets the configuration's cached logging mode. It restores both afterwards,
 * because other tests in the collection share those statics.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.Configuration;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A CSV transfer log row holding an empty value (Logger), and the active devices of a one-line
/// control station (OneLineControlStation).
/// </summary>
[Collection("Configured")]
public class TransferLogAndOneLineStationTests
{
    [Fact]
    public void A_csv_log_row_with_an_empty_value_before_the_last_is_written()
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        var logger = (Logger)RuntimeHelpers.GetUninitializedObject(typeof(Logger));
        // Skipping the constructor leaves the logging mode unset, so it is set to CSV files by
        // hand.
        typeof(Logger).GetField("loggingMode", Instance)!.SetValue(logger, NetworkWriterLoggingMode.CSVFiles);
        // The settings file's NetworkWriterLoggingMode value, which the configuration caches on first read.
        FieldInfo configuredMode = typeof(GulliverConfiguration).GetField("networkWriterLoggingMode", Instance)!;
        configuredMode.SetValue(GulliverConfiguration.Instance, "CSVFiles");
        var saved = Logger.cachedCSVWriter;
        var output = new MemoryStream();
        try
        {
            Logger.cachedCSVWriter = new StreamWriter(output);
            // An integration command set without a terminator logs its terminator bytes as an empty array.
            logger.Log("RSTerminatorString", []);
            logger.Log("SortOrder", [0x01]);

            Logger.writeCSVTuple(false);
            Logger.cachedCSVWriter.Flush();

            // The empty terminator array writes nothing before the comma, and the single byte 0x01
            // is written as its two hex digits followed by a space.
            Assert.Equal(",01 " + Environment.NewLine, Encoding.UTF8.GetString(output.ToArray()));
        }
        finally
        {
            Logger.cachedCSVWriter = saved;
            configuredMode.SetValue(GulliverConfiguration.Instance, null);
        }
    }

    [Fact]
    public void A_control_station_whose_devices_are_all_inactive_cannot_be_placed_indirectly()
    {
        // The station's only device is left uninitialized, and IsActive is never set to true.
        var station = StationWith(new OneLineControlStationDevice[] { Uninitialized<OneLineControlStationDevice>() });

        Assert.False(station.CanBePlacedIndirectlyOnLink);
    }

    [Fact]
    public void Reading_the_active_devices_again_leaves_the_list_read_before()
    {
        var device = Uninitialized<OneLineControlStationDevice>();
        device.IsActive = true;
        var station = StationWith(new[] { device });
        // The list is taken before the second read, so the assertion checks that reading again
        // does not change or empty the list already handed out.
        var activeDevices = station.ActiveControlStationDevices;

        _ = station.ActiveControlStationDevices;

        Assert.Same(device, Assert.Single(activeDevices));
    }

    private static T Uninitialized<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

    private static OneLineControlStation StationWith(IEnumerable<IOneLineControlStationDevice> devices)
    {
        var station = Uninitialized<OneLineControlStation>();
        typeof(OneLineControlStation).GetField("controlStationDevices", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(station, devices.ToList());
        return station;
    }
}
