using System;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews.Utilities;
using Xunit;

// GulliverCoreConfiguration's folder getters point the process's current directory elsewhere for a moment, and the
// settings file is looked up through it, so the tests of this assembly run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>The settings file the configuration reads at the program's start, in a folder of the test's own.</summary>
    public sealed class ConfiguredFolder : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("modelviews-tests").FullName;

        public ConfiguredFolder()
        {
            File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
                <?xml version="1.0" encoding="utf-8"?>
                <configuration>
                  <appSettings>
                    <add key="ApplicationTempDirectory" value="{Path.Combine(Folder, "Temp")}" />
                  </appSettings>
                </configuration>
                """);
            Environment.CurrentDirectory = Folder;
            ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Folder, true);
        }
    }

    // Job 6, terminal window: which button actions the terminal may simulate for the configured product.
    [Collection("Settings")]
    public class TerminalWindowActionTests : IClassFixture<ConfiguredFolder>
    {
        public TerminalWindowActionTests(ConfiguredFolder configured) { }

        [Fact]
        public void HoldDoubleTapAndReleaseAreRefusedOnlyForTheRadioRaProduct()
        {
            var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;

            configuration.SetProductType(ProductType.RadioRA2);
            Assert.True(ActionType.ButtonPress.IsSimulateAButtonInteractionSupported());
            Assert.False(ActionType.ButtonHold.IsSimulateAButtonInteractionSupported());
            Assert.False(ActionType.ButtonDoubleTap.IsSimulateAButtonInteractionSupported());
            Assert.False(ActionType.ButtonRelease.IsSimulateAButtonInteractionSupported());

            configuration.SetProductType(ProductType.Quantum);
            Assert.True(ActionType.ButtonHold.IsSimulateAButtonInteractionSupported());
        }
    }
}
