/*
 * Keeps the process-wide logger factory, with NLog as its only provider, and lets the NLog
 * configuration be adjusted at runtime. The initial factory uses the default setup, which takes
 * NLog rules from a per-user file, else from the entry assembly's resource, else from this
 * assembly's resource. InitializeLogging and SetLoggerFactory replace that factory.
 * BelridorLogging<T>.Log builds typed loggers from the holder's factory, while
 * SetLogConfigVariables and AppLogPath write and read variables of the live NLog configuration.
 */
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;
using NLog.Layouts;
using NLog.Targets;
using System;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.CoreInfrastructure.Logging
{
    public static class BelridorLogging<T>
    {
        private static VersionedCache<ILogger<T>> LoggerCache;

        public static ILogger<T> Log
        {
            get
            {
                // The cache is tied to the shared FactoryHolder and is given CreateLogger<T> as
                // the way to build a logger from its factory.
                return LoggerCache.GetValue(BelridorLogging.FactoryHolder, factory => factory.CreateLogger<T>());
            }
        }
    }

    [BelridorLoggingAttribute]
    public static partial class BelridorLogging
    {
        internal static VersionedValue<ILoggerFactory> FactoryHolder { get; }
            = new VersionedValue<ILoggerFactory>(() => LoggerFactory.Create(ConfigureBelridorDefaultLogging));

        public static ILoggerFactory Factory => FactoryHolder.Value;

        public static void SetLoggerFactory(ILoggerFactory factory)
        {
            FactoryHolder.Set(factory);
        }

        public static ILogger<T> GetLogger<T>() => BelridorLogging<T>.Log;

        public static Microsoft.Extensions.Logging.ILogger GetLogger(Type type) => Factory.CreateLogger(type);

        public static void InitializeLogging(Action<ILoggingBuilder> configure = null)
        {
            // With no action, the default NLog setup is used again.
            configure ??= ConfigureBelridorDefaultLogging;
            SetLoggerFactory(LoggerFactory.Create(configure));
        }

        private static string UserConfigFilePath
        {
            get
            {
                // For a process at C:\Apps\Viewer.exe this is
                // LocalApplicationData\Belridor\Viewer.exe.nlog.
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Belridor", System.IO.Path.GetFileName(Environment.ProcessPath) + ".nlog");
            }
        }

        private static readonly object nLogConfigLock = new();

        /// <summary>
        /// Initializes NLog. This method must be called before any logging occurs. Supports thread-safe initialization.
        /// </summary>
        /// <param name="builder"> This is the actual logging builder that gets the NLog extension to handle logging.</param>
        /// <param name="configure">Inorder to set variables and configuration settings, use this method. Below is an example of how to use it.
        /// <code>
        /// builder.ConfigureNLog(c =>
        /// {
        ///     c.LoadConfigurationFromAssemblyResource(Assembly.GetEntryAssembly());
        /// });
        /// </code>
        /// </param>
        public static void ConfigureNLog(this ILoggingBuilder builder, Action<ISetupBuilder> configure)
        {
            // Providers are cleared first so that NLog is the only provider on this builder.
            builder.ClearProviders();
            // LogManager is process-wide, so setup and provider registration are serialized with
            // the same lock that SetLogConfigVariables uses.
            lock (nLogConfigLock)
            {
                configure(LogManager.Setup());
                builder.AddNLog();
            }
        }

        public static void AddBelridorNLogExtensions(ISetupExtensionsBuilder builder)
        {
            // Lets NLog configuration use a condition isMSIX() that returns
            // CoreInfrastructureUtilities.IsRunningAsWindowsPackage.
            builder.RegisterConditionMethod("isMSIX", _ => CoreInfrastructureUtilities.IsRunningAsWindowsPackage);
        }

        private static ISetupBuilder FallbackToNLogConfig(this ISetupBuilder builder, Action<ISetupBuilder> loadAction)
        {
            // Runs the load only when nothing loaded so far produced a logging rule, so each
            // fallback step is skipped once an earlier source has worked.
            if (LogManager.Configuration?.LoggingRules is null or { Count: 0 })
            {
                loadAction(builder);
            }
            return builder;
        }

        public static void ConfigureBelridorDefaultNLog(this ISetupBuilder builder)
        {
            // The per-user file is loaded as optional, so a missing file leaves no rules and the
            // entry assembly's resource is tried next.
            builder
                .SetupExtensions(AddBelridorNLogExtensions)
                .LoadConfigurationFromFile(UserConfigFilePath, true)
                .FallbackToNLogConfig(c => c.LoadConfigurationFromAssemblyResource(Assembly.GetEntryAssembly()!))
                .FallbackToNLogConfig(c => c.LoadConfigurationFromAssemblyResource(Assembly.GetExecutingAssembly()));
            // Keeps variables set at runtime, such as subdir and suffix, when NLog reloads the
            // configuration.
            LogManager.KeepVariablesOnReload = true;
        }

        public static void ConfigureBelridorDefaultLogging(this ILoggingBuilder builder)
        {
            builder.ConfigureNLog(ConfigureBelridorDefaultNLog);
        }

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <param name="values">A collection of log configuration variable names and values.</param>
        public static void SetLogConfigVariables(params (string Name, string Value)[] values)
        {
            var logConfiguration = LogManager.Configuration;
            foreach ((var name, var value) in values)
            {
                // A null value is stored as an empty string.
                logConfiguration.Variables[name] = value ?? "";
            }
            // Reload builds a new configuration from the same source, and only a distinct result
            // is activated.
            var newConfig = logConfiguration.Reload();
            if (newConfig != null && newConfig != logConfiguration)
            {
                LogManager.Configuration = newConfig;
            }
            else
            {
                // Otherwise the rules are loaded again from the entry assembly's resource, falling
                // back to this assembly's resource when that yields no rules.
                lock (nLogConfigLock)
                {
                    LogManager.Setup().SetupExtensions(AddBelridorNLogExtensions).LoadConfigurationFromAssemblyResource(Assembly.GetEntryAssembly());
                    if (LogManager.Configuration?.LoggingRules is null or { Count: 0 })
                    {
                        LogManager.Setup().LoadConfigurationFromAssemblyResource(Assembly.GetExecutingAssembly());
                    }
                }
            }
        }

        /// <summary>
        /// A subdirectory of "/Reports/" becomes subdir "\Reports"; a null or empty subdirectory,
        /// like a null suffix, becomes an empty string.
        /// </summary>
        public static void SetCustomPathParameters(string subDirectoryName, string suffix) =>
            SetLogConfigVariables(
                ("subdir", string.IsNullOrEmpty(subDirectoryName) ? null : @"\" + subDirectoryName.Trim('/', '\\')),
                ("suffix", suffix)
            );

        public static string AppLogPath => GetAppLogPath(LogManager.Configuration);

        private static string Render(this Layout layout) => layout.Render(LogEventInfo.CreateNullEvent());

        private static string GetAppLogPath(this LoggingConfiguration config)
        {
            // An applogs variable takes precedence; otherwise the folder of the infolog file
            // target is used, or the folder of the first file target.
            if (config.Variables.TryGetValue("applogs", out var applogs))
            {
                return applogs.Render();
            }
            // First throws InvalidOperationException when the configuration has no file target.
            var infoLog = config.FindTargetByName<FileTarget>("infolog") ?? config.AllTargets.OfType<FileTarget>().First();
            return System.IO.Path.GetDirectoryName(infoLog.FileName.Render());
        }

        public static void ShutdownLogging()
        {
            LogManager.Shutdown();
        }
    }
}
