/*
 * Exercises ClientCore from start to finish. Flags in a registered container begin with their
 * defaults. Setup then reads a JSON configuration from the folder named by an environment variable
 * and applies it, taking custom properties, freeze levels and overrides into account. Each test
 * writes "<key>.json" into its own temporary folder and points Core.ConfigurationFolderVariable at
 * that folder, and Dispose deletes the folder. Flag names are the registration namespace, a dot
 * and the container property name, such as "app.Enabled".
 */
using Io.Braledex.Rox.Client;
using Io.Braledex.Rox.Client.Client;
using Io.Braledex.Rox.Client.Flags;
using Io.Braledex.Rox.Core.Configuration;
using Io.Braledex.Rox.Core.CustomProperties;
using Io.Braledex.Rox.Core.Entities;
using Io.Braledex.Rox.Core.Logging;
using Xunit;

// The configuration folder is a process-wide environment variable.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Io.Braledex.Rox.Client.Tests;

public class ClientCoreTests : IDisposable
{
    /// <summary>
    /// Each property becomes the flag "app." plus its name. Broken defaults to true, so a rejected
    /// value shows up as no change. Color is given the options red and blue, and Foreground sets
    /// its own freeze level.
    /// </summary>
    private class Container : IRoxContainer
    {
        public RoxFlag Enabled { get; } = new RoxFlag(false);
        public RoxFlag Broken { get; } = new RoxFlag(true);
        public RoxString Color { get; } = new RoxString("red", new[] { "red", "blue" });
        public RoxDouble Ratio { get; } = new RoxDouble(1.5);
        public RoxString Launch { get; } = new RoxString("d");
        public RoxString Foreground { get; } = new RoxString("d", null, Freeze.UntilForeground);
    }

    /// <summary>
    /// Keeps every message and drops the exceptions, so a test can check that a log line named a
    /// flag.
    /// </summary>
    private class RecordingLogger : ILogger
    {
        public List<string> Messages { get; } = new();
        public void Debug(string message) => Messages.Add(message);
        public void Debug(string message, Exception ex) => Messages.Add(message);
        public void Warn(string message) => Messages.Add(message);
        public void Warn(string message, Exception ex) => Messages.Add(message);
        public void Error(string message) => Messages.Add(message);
        public void Error(string message, Exception ex) => Messages.Add(message);
    }

    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(folder, true);

    /// <summary>
    /// The file name must match the SDK key passed to Setup, "test-env" by default. The variable is
    /// set only after the file is written.
    /// </summary>
    private void WriteConfiguration(string json)
    {
        File.WriteAllText(Path.Combine(folder, "test-env.json"), json);
        Environment.SetEnvironmentVariable(Core.Core.ConfigurationFolderVariable, folder);
    }

    /// <summary>
    /// Builds the options from the builder and runs Setup. The default key matches the file that
    /// WriteConfiguration writes.
    /// </summary>
    private static Task Setup(ClientCore core, RoxOptions.RoxOptionsBuilder builder, string key = "test-env")
    {
        var options = new RoxOptions(builder);
        var sdkSettings = new SdkSettings(key);
        return core.Setup(sdkSettings, new DeviceProperties(sdkSettings, options), options);
    }

    [Fact]
    public async Task Setup_EvaluatesFetchedConfigurationAgainstCustomProperties()
    {
        WriteConfiguration("""
            { "flags": {
              "app.Enabled": { "value": false, "rules": [ { "property": "systemType", "in": ["myroom"], "value": true } ] },
              "app.Broken": { "value": "yes" },
              "app.Color": { "value": "blue" },
              "app.Ratio": { "value": 2.5 },
              "app.Unknown": { "value": "x" } } }
            """);
        var container = new Container();
        var core = new ClientCore();
        var logger = new RecordingLogger();
        core.Register("app", container);
        // "MyRoom" differs in case from the rule's "myroom", yet the rule is still expected to
        // match.
        core.SetCustomProperty("systemType", CustomPropertyType.STRING, "MyRoom");

        // The configuration makes Enabled false by default and true under the systemType rule.
        // app.Unknown has no registered flag and is expected to be logged by name.
        await Setup(core, new RoxOptions.RoxOptionsBuilder { BaseCachePath = null, Logger = logger });

        Assert.True(container.Enabled.IsEnabled());
        Assert.Equal("blue", container.Color.GetValue());
        Assert.Equal(2.5, container.Ratio.GetValue());
        // "yes" does not fit a boolean flag, so its default stays.
        Assert.True(container.Broken.IsEnabled());
        Assert.Contains(logger.Messages, message => message.Contains("app.Unknown"));

        // A custom property changed after Setup is evaluated again at once. "Homeworks" is not in
        // the rule's list, so Enabled falls back to the configured false.
        core.SetCustomProperty("systemType", CustomPropertyType.STRING, "Homeworks");
        Assert.False(container.Enabled.IsEnabled());
    }

    [Fact]
    public async Task Setup_RejectsBadKeyAndKeepsDefaultsWhenConfigurationIsMissing()
    {
        Environment.SetEnvironmentVariable(Core.Core.ConfigurationFolderVariable, folder);
        // A key containing a space and "!" is refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => Setup(new ClientCore(), new RoxOptions.RoxOptionsBuilder { BaseCachePath = null }, "bad key!"));

        var container = new Container();
        var core = new ClientCore();
        core.Register("app", container);
        ConfigurationFetchedArgs fetched = null;
        // No test-env.json exists in the folder, so the fetch reports failure through the handler,
        // which is expected to run before Setup completes, and Color keeps "red".
        await Setup(core, new RoxOptions.RoxOptionsBuilder { BaseCachePath = null, ConfigurationFetchedHandler = (_, args) => fetched = args });

        Assert.False(fetched.Succeeded);
        Assert.Equal("red", container.Color.GetValue());
    }

    [Fact]
    public async Task Resume_ThawsOnlyFlagsFrozenUntilForeground()
    {
        WriteConfiguration("""{ "flags": { "app.Launch": { "value": "v1" }, "app.Foreground": { "value": "v1" } } }""");
        var container = new Container();
        var core = new ClientCore();
        core.Register("app", container);
        // Launch has no level of its own and takes this one; Foreground keeps its own.
        await Setup(core, new RoxOptions.RoxOptionsBuilder { BaseCachePath = null, Freeze = Freeze.UntilLaunch });
        Assert.Equal("v1", container.Launch.GetValue());
        Assert.Equal("v1", container.Foreground.GetValue());

        WriteConfiguration("""{ "flags": { "app.Launch": { "value": "v2" }, "app.Foreground": { "value": "v2" } } }""");
        // Resume fetches again. Launch, which takes UntilLaunch from the options, keeps v1.
        // Foreground, frozen only until foreground, takes v2.
        await core.Resume();

        Assert.Equal("v1", container.Launch.GetValue());
        Assert.Equal("v2", container.Foreground.GetValue());

        // An override thaws the flag it changes; clearing it evaluates the configuration again.
        core.Overrides.SetOverride("app.Launch", "o");
        Assert.Equal("o", container.Launch.GetValue());
        core.Overrides.ClearOverride("app.Launch");
        // v2 rather than v1 shows that clearing the override evaluates the latest fetched
        // configuration, not the frozen value.
        Assert.Equal("v2", container.Launch.GetValue());
    }

    [Fact]
    public async Task FlagOverrides_ChangeCurrentValueAndPersistInTheCache()
    {
        WriteConfiguration("""{ "flags": { } }""");
        var container = new Container();
        var core = new ClientCore();
        core.Register("app", container);
        // The cache path is the temp folder, so the override is stored where a second ClientCore
        // can find it.
        await Setup(core, new RoxOptions.RoxOptionsBuilder { BaseCachePath = folder });

        core.Overrides.SetOverride("app.Enabled", "true");

        Assert.True(container.Enabled.IsEnabled());
        Assert.Equal("true", core.Overrides.GetCurrentValue("app.Enabled"));
        // The current value includes the override, while the original value is the flag's own. An
        // unregistered name is refused.
        Assert.Equal("false", core.Overrides.GetOriginalValue("app.Enabled"));
        Assert.Throws<ArgumentException>(() => core.Overrides.SetOverride("app.Missing", "true"));

        // A new ClientCore with the same key and cache path stands in for a restart, and it picks
        // up the stored override.
        var restarted = new ClientCore();
        var again = new Container();
        restarted.Register("app", again);
        await Setup(restarted, new RoxOptions.RoxOptionsBuilder { BaseCachePath = folder });
        Assert.True(again.Enabled.IsEnabled());

        // After ClearOverride with no name, Enabled is back to its default false.
        restarted.Overrides.ClearOverride();
        Assert.False(again.Enabled.IsEnabled());
    }

    [Fact]
    public void FlagNames_AreGroupedByNamespaceAndShownAsWords()
    {
        // FlagOverrides works on its own with a FlagFreezeManager and needs no ClientCore.
        var overrides = new FlagOverrides(new FlagFreezeManager());
        overrides.RegisterFlag("ui.checkout.newFlow", new RoxFlag());
        overrides.RegisterFlag("flow.enabled", new RoxFlag());
        overrides.RegisterFlag("plain", new RoxFlag());

        // Filtering by "flow" keeps only "ui.checkout", whose flag "newFlow" matches. The "flow"
        // namespace does not, so the match is made on the part after the namespace, and "Flow"
        // still matches regardless of case.
        var groups = overrides.GetFlagNamesGroupedByNamespace("flow");

        Assert.Equal(new[] { "ui.checkout" }, groups.Keys);
        // The namespace is everything before the last dot, so "ui.checkout.newFlow" groups under
        // "ui.checkout". A name with no dot goes under "Default Namespace".
        Assert.Equal(new[] { "Default Namespace", "flow", "ui.checkout" }, overrides.GetFlagNamesGroupedByNamespace().Keys.OrderBy(k => k));
        // ToDisplayName splits at capitals, keeps a run of capitals together, and leaves a
        // trailing space.
        Assert.Equal("Is New UI ", "isNewUI".ToDisplayName());
    }
}
