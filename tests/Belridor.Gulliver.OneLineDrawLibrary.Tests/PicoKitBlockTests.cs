/*
 * Builds a cord-mount control station from bare objects by reflection and checks the block name
 * that the static GetCordMountComponentName picks for each button count and raise/lower flag. Only
 * the private fields along the composer's path are set: station, then device, then sensor, then
 * Pico filter. Every other field keeps its default.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Xunit;

namespace Belridor.Gulliver.OneLineDrawLibrary.Tests;

/// <summary>
/// The Pico button kit the catalogue's Pico filter gives a cord-mount station's sensor reaches the one-line
/// composer's block switch under the kit names it tests.
/// </summary>
public class PicoKitBlockTests
{
    /// <summary>
    /// Sets one private field by name and makes a bare, uninitialized item when none is passed in.
    /// A misspelled field name gives a null FieldInfo, and the call then throws.
    /// </summary>
    private static T With<T>(string field, object value, T item = null) where T : class
    {
        item ??= (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(item, value);
        return item;
    }

    private static string CordMountBlock(int buttons, bool raiseLower)
    {
        var filter = (PicoFilterInfo)RuntimeHelpers.GetUninitializedObject(typeof(PicoFilterInfo));
        typeof(PicoFilterInfo).GetProperty(nameof(PicoFilterInfo.NumberOfButtons))!.SetValue(filter, buttons);
        typeof(PicoFilterInfo).GetProperty(nameof(PicoFilterInfo.HasRaiseLower))!.SetValue(filter, raiseLower);
        OneLineSensor sensor = With<OneLineSensor>("picoFilterInfo", filter);
        OneLineControlStationDevice device = With<OneLineControlStationDevice>("oneLineSensor", sensor);
        OneLineControlStation station = With<OneLineControlStation>("controlStationDevices", new List<IOneLineControlStationDevice> { device });
        MethodInfo blockName = typeof(DxfDrawFactory).Assembly.GetType("Belridor.Gulliver.OneLineDrawLibrary.Composers.ControlStationCompositionLogic")!
            .GetMethod("GetCordMountComponentName", BindingFlags.NonPublic | BindingFlags.Static)!;
        return (string)blockName.Invoke(null, new object[] { station })!;
    }

    [Fact]
    public void ThePicoFiltersKitsReachTheirCordMountBlocks()
    {
        Assert.Equal("PicoCordMount2B", CordMountBlock(2, false));
        Assert.Equal("PicoCordMount2BRL", CordMountBlock(2, true));
        Assert.Equal("PicoCordMount3BRL", CordMountBlock(3, true));
        // The 4-button kit expects no RL suffix even with raise/lower set, so the flag changes the
        // name only for the 2- and 3-button kits checked here.
        Assert.Equal("PicoCordMount4B", CordMountBlock(4, true));
    }
}
