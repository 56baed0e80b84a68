/*
 * Tests core infrastructure against a configuration file written in a temp folder: settings
 * lookup, XML validation, NLog logging, exception processing, localized strings, the queue
 * processor, temp directories, singletons and file copying. ConfiguredFolder writes the config
 * once per test class, makes the folder current, limits the config search to it, and points I18N
 * at the shipped resources in en-US. Tests in the assembly run one at a time because the current
 * directory and these static settings are process-wide.
 */
using System.Collections.Concurrent;
using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The configuration file the program looks for in the current directory, made once for all
/// tests: its temp folder is the test's own.
/// </summary>
public sealed class ConfiguredFolder : IDisposable
{
    /// <summary>
    /// The folder is a fresh temp subfolder with the prefix gulliver-core-.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("gulliver-core-").FullName;

    public ConfiguredFolder()
    {
        // ApplicationTempDirectory is the parent that TempDirectory uses, and GreetingForTest is
        // the key that the settings test reads back.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="ApplicationTempDirectory" value="{Path.Combine(Folder, "Temp")}" />
                <add key="GreetingForTest" value="hello" />
                <add key="IsI18NFeatureBeingTested" value="false" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
              </appSettings>
            </configuration>
            """);
        Environment.CurrentDirectory = Folder;
        // The search is limited to the current directory, which was set on the line above.
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // String tables are read from the resource folder copied next to the test assembly.
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    /// <summary>
    /// The delete is recursive, so files that tests left in the folder go with it.
    /// </summary>
    public void Dispose() => Directory.Delete(Folder, true);
}

public enum Season
{
    /// <summary>
    /// AllYear carries the string key that BelridorEnum.GetValueString looks up.
    /// </summary>
    [I18NInformation("SchEveryYearString")]
    AllYear,
    NoText,
}

/// <summary>
/// With its constructor private, Registry is reached only through the Instance property of
/// Singleton&lt;Registry&gt;.
/// </summary>
public sealed class Registry : Singleton<Registry>
{
    private Registry() { }
}

public class CoreTests : IClassFixture<ConfiguredFolder>
{
    /// <summary>
    /// The fixture is held so tests can build paths in its folder.
    /// </summary>
    private readonly ConfiguredFolder configured;

    public CoreTests(ConfiguredFolder configured) => this.configured = configured;

    [Fact]
    public void SettingsComeFromTheConfigurationFileThatTheSearchFinds()
    {
        // Not running as a Windows package, so the resolver gives the classic configuration.
        IGulliverCoreConfiguration configuration = GulliverCoreConfiguration.Instance;

        Assert.IsType<GulliverCoreConfiguration>(configuration);
        // A key that is in the file returns its value, and an absent key returns null rather than
        // throwing.
        Assert.Equal("hello", configuration.GetAppSettingKeyValue("GreetingForTest"));
        Assert.Null(configuration.GetAppSettingKeyValue("NoSuchKey"));
        Assert.Equal(ConfigFileStatus.fileOK, ConfigAgent.GetConfigFilePath(out string path));
        // The path found must be the fixture's file, which shows the search used the current
        // directory.
        Assert.Equal(Path.Combine(configured.Folder, ConfigAgent.MultipleInstanceConfigurationFileName), path);
    }

    [Fact]
    public void AMalformedConfigurationFileIsRefused()
    {
        string broken = Path.Combine(configured.Folder, "broken.config");
        // The XML is left unclosed, so ValidXML returns null for it and a document for the good
        // file.
        File.WriteAllText(broken, "<configuration><appSettings>");

        Assert.Null(ConfigAgent.ValidXML(broken));
        Assert.NotNull(ConfigAgent.ValidXML(Path.Combine(configured.Folder, ConfigAgent.MultipleInstanceConfigurationFileName)));
    }

    [Fact]
    public void ALoggedLineReachesTheConfiguredLogFile()
    {
        string logFile = Path.Combine(configured.Folder, "test.log");
        var config = new NLog.Config.LoggingConfiguration();
        // The layout is level|logger|message, so the assert can match one exact line.
        config.AddRuleForAllLevels(new NLog.Targets.FileTarget("file") { FileName = logFile, Layout = "${level}|${logger}|${message}" });

        // Logging is re-initialised with this configuration before the log call.
        BelridorLogging.InitializeLogging(builder => builder.ConfigureNLog(setup => NLog.SetupBuilderExtensions.LoadConfiguration(setup, config)));
        // The {Count} placeholder renders as 3. The logger name is CoreTests because the class has
        // no namespace.
        BelridorLogging<CoreTests>.Log.LogWarning("Processed {Count} items", 3);
        // Flushing writes the line to disk before the file is read.
        NLog.LogManager.Flush();

        Assert.Contains("Warn|CoreTests|Processed 3 items", File.ReadAllText(logFile));
    }

    [Fact]
    public void ProcessedExceptionsReachSubscribersWrappedAndLogOnlyStaysInTheLog()
    {
        var seen = new List<ExceptionEventArgs>();
        ExceptionEventDelegate handler = seen.Add;
        // The handler list is static, so the finally block must remove the handler.
        ExceptionProcessor.ExceptionEventHandler += handler;
        try
        {
            var cause = new InvalidOperationException("disk gone");
            // LogOnly is logged but not raised to subscribers.
            ExceptionProcessor.ProcessException(cause, ExceptionSeverity.LogOnly);
            Assert.Empty(seen);

            // ApplicationFatal is raised. The exception arrives wrapped in NonBelridorException,
            // with the cause as InnerException and the caption Error.
            ExceptionProcessor.ProcessException(cause, ExceptionSeverity.ApplicationFatal, isBlocking: true);
            ExceptionEventArgs args = Assert.Single(seen);
            Assert.IsType<NonBelridorException>(args.Exception);
            Assert.Same(cause, args.Exception.InnerException);
            Assert.True(args.IsBlocking);
            Assert.Equal("Error", args.MessageBoxCaption);

            // BusinessRule is raised with the caption Warning.
            ExceptionProcessor.ProcessException(cause, ExceptionSeverity.BusinessRule);
            Assert.Equal("Warning", seen[1].MessageBoxCaption);

            var own = new BelridorInvalidArgumentException(I18NStringKey.ErrorCannotOpenFileMessage);
            // An exception that is already a Belridor one is returned as the same object, not
            // wrapped.
            Assert.Same(own, ExceptionProcessor.ConvertToBelridorException(string.Empty, own));
        }
        finally
        {
            ExceptionProcessor.ExceptionEventHandler -= handler;
        }
    }

    [Fact]
    public void LocalizedTextComesFromTheStringTableAndMissingKeysAreMarked()
    {
        IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();

        Assert.Equal("Every Year", reader.GetString(I18NStringKey.SchEveryYearString));
        // A missing key returns its name inside {[missing]...} instead of throwing.
        Assert.Equal("{[missing]NoSuchKey}", reader.GetString(I18NStringKey.Get("NoSuchKey")));
        Assert.Equal("Every Year", BelridorEnum.GetValueString(Season.AllYear));
        // Casting an int gives the key named migrated.<number>. Get(0) returns null, and parsing
        // blank text throws FormatException.
        Assert.Equal(I18NStringKey.Get("migrated.42"), (I18NStringKey)42);
        Assert.Null(I18NStringKey.Get(0));
        Assert.Throws<FormatException>(() => I18NStringKey.Parse("   "));
    }

    [Fact]
    public void QueuedItemsAreProcessedInTheBackground()
    {
        var processed = new ConcurrentBag<int>();
        // The countdown starts at 3 and is signalled once per processed item.
        using var done = new CountdownEvent(3);
        using var queue = new QueueProcessor<string>(item => { processed.Add(int.Parse(item)); done.Signal(); }, name: "test");
        queue.Start();

        queue.Enqueue(new[] { "1", "2", "3" });

        // The 10-second wait stops a stalled queue from hanging the run. The bag has no order, so
        // the values are sorted before comparing.
        Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(new[] { 1, 2, 3 }, processed.OrderBy(x => x));
    }

    [Fact]
    public void TempDirectoryLivesUnderTheConfiguredTempFolderUntilDisposed()
    {
        string name;
        using (var temp = new TempDirectory())
        {
            // The directory must be under the configured Temp folder while in use, and it is gone
            // once disposed.
            name = temp.DirectoryName;
            File.WriteAllText(Path.Combine(name, "a.txt"), "x");
            Assert.StartsWith(Path.Combine(configured.Folder, "Temp"), name);
        }

        Assert.False(Directory.Exists(name));
        // Reading Instance twice returns one object.
        Assert.Same(Registry.Instance, Registry.Instance);
    }

    [Fact]
    public void FileCopyFindsTheNextFreeName()
    {
        string source = Path.Combine(configured.Folder, "plan.txt");
        File.WriteAllText(source, "plan");
        FileManager.Copy(source, Path.Combine(configured.Folder, "copy.txt"));

        Assert.Equal("plan", File.ReadAllText(Path.Combine(configured.Folder, "copy.txt")));
        // plan.txt already exists in the folder, so the next free name must differ from it.
        Assert.NotEqual("plan.txt", FileManager.GetNextAvailableFileName("plan.txt", configured.Folder));
    }
}
