using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ProjectSyncManager.Tests;

/// <summary>The tests share one settings folder: the settings file's place is read once per process.</summary>
[Xunit.CollectionDefinition("Sync")]
public sealed class SyncCollection : Xunit.ICollectionFixture<SyncFolder>
{
}

/// <summary>
/// The settings the program reads at its start (the SQLite connection-string formats, the string tables) and the
/// transfer folder, where a processor's extracted data files lie, in a folder of the test's own.
/// </summary>
public sealed class SyncFolder : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("projectsync-tests").FullName;

    public SyncFolder()
    {
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="ApplicationTempDirectory" value="{Path.Combine(Folder, "Temp")}" />
                <add key="SQLiteDatabaseConnectionString" value="Data Source={"{0}"}" />
                <add key="WhereClauseFormat" value="{"{0}"} Where {"{1}"} = {"{2}"}" />
                <add key="IsI18NFeatureBeingTested" value="false" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
              </appSettings>
            </configuration>
            """);
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.GulliverConfigurationResolver = new Resolver(new TransferFolder(Folder));
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }

    private sealed class TransferFolder(string folder) : GulliverCoreConfiguration
    {
        public override string TransferLogFileDirectory => folder;
    }

    private sealed class Resolver(IGulliverCoreConfiguration configuration) : IGulliverConfigurationResolver
    {
        public IGulliverCoreConfiguration ResolveGulliverConfiguration() => configuration;
    }
}
