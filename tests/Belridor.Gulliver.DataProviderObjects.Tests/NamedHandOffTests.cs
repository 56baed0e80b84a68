using System.Globalization;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.DataProviderObjects.Tests;

/// <summary>The settings file and string tables that the program reads at its start (a keypad button registers its rules, whose texts it reads).</summary>
public sealed class ButtonSettingsFolder : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory("dataproviderobjects-tests").FullName;

    public ButtonSettingsFolder()
    {
        File.WriteAllText(Path.Combine(folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-16"?>
            <configuration>
              <appSettings>
                <add key="ApplicationTempDirectory" value="{Path.Combine(folder, "Temp")}" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
              </appSettings>
              <hyperionDefaults />
            </configuration>
            """, System.Text.Encoding.Unicode);
        Environment.CurrentDirectory = folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(folder, true);
    }
}

/// <summary>One settings folder for every class that reads it: the search path and the current directory are the process's.</summary>
[CollectionDefinition(nameof(ButtonSettingsFolder))]
public class ButtonSettingsCollection : ICollectionFixture<ButtonSettingsFolder>
{
}

/// <summary>
/// The button row that the transfer database takes from 007's button actions: 007 collects the actions a button
/// needs, and 014's ButtonData splits them into one column per first-commit action.
/// </summary>
[Collection(nameof(ButtonSettingsFolder))]
public class NamedHandOffTests
{
    [Fact]
    public void UnprogrammedButtonTransmitsItsPressAndReleaseAndNothingElse()
    {
        // A button with no programming model and no button positions (so not a Sunnata load-controller button);
        // its programming and positions come from the project database, which does not load here.
        var button = (KeypadButton)RuntimeHelpers.GetUninitializedObject(typeof(KeypadButton));
        var row = new ButtonData(button);

        Assert.Equal(1, row.TransmitPress);
        Assert.Equal(1, row.TransmitRelease);
        Assert.Equal(0, row.TransmitHold);
        Assert.Equal(0, row.TransmitMultitap);
        Assert.Equal(0, row.TransmitHoldZero);
        Assert.Equal(0, row.TransmitHoldSeven);
    }
}
