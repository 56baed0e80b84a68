using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

// 029's TypeSafeEnum registers each value in one process-wide dictionary as its class is first used; the classes
// here run one at a time, so no two threads register values at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>The tests share one settings folder: the settings file's place is read once per process.</summary>
[Xunit.CollectionDefinition("Configured")]
public sealed class ConfiguredCollection : Xunit.ICollectionFixture<ConfiguredFolder>
{
}

/// <summary>The settings file and string tables that the program reads at its start, in a folder of the test's own.</summary>
public sealed class ConfiguredFolder : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("domainobjects-tests").FullName;

    public ConfiguredFolder()
    {
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-16"?>
            <configuration>
              <appSettings>
                <add key="ApplicationTempDirectory" value="{Path.Combine(Folder, "Temp")}" />
                <add key="IsI18NFeatureBeingTested" value="false" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
                <add key="DelayToUpdateGUIForTelemetry" value="20" />
              </appSettings>
              <hyperionDefaults />
            </configuration>
            """, System.Text.Encoding.Unicode);
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}
