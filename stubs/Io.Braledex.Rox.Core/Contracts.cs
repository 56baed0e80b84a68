/*
 * Stand-in for the feature-flag SDK core: the contracts that the client layer (026) implements or
 * passes in. Only the members that the client calls are declared.
 */
using Io.Braledex.Rox.Core.Configuration;
using Io.Braledex.Rox.Core.Impression;
using Io.Braledex.Rox.Core.Logging;

namespace Io.Braledex.Rox.Core
{
    /// <summary>Options the core reads during setup and evaluation.</summary>
    public interface IRoxOptions
    {
        ILogger Logger { get; }
        VerboseLevel VerboseLevel { get; }
        EventHandler<ImpressionArgs> ImpressionHandler { get; }
        EventHandler<ConfigurationFetchedArgs> ConfigurationFetchedHandler { get; }
        /// <summary>Folder for the client's caches; null keeps them in memory.</summary>
        string BaseCachePath { get; }
    }

    /// <summary>Options for a self-managed installation; the stand-in has none to read.</summary>
    public class SelfManagedOptions { }
}

namespace Io.Braledex.Rox.Core.Client
{
    /// <summary>The key of the environment whose configuration is served.</summary>
    public interface ISdkSettings
    {
        string ApiKey { get; }
    }

    public interface IDeviceProperties
    {
        IDictionary<string, string> GetAllProperties();
    }

    /// <summary>A store for one value, such as the map of developer overrides.</summary>
    public interface ICache<T>
    {
        T Read();
        void Save(T value);
    }
}

namespace Io.Braledex.Rox.Core.Configuration
{
    /// <summary>Network options of the real service; the stand-in reads from a local file instead.</summary>
    public class NetworkConfigurationsOptions { }

    /// <summary>Raised after each fetch, telling whether the configuration was applied.</summary>
    public class ConfigurationFetchedArgs : EventArgs
    {
        public ConfigurationFetchedArgs(bool succeeded, string errorMessage)
        {
            Succeeded = succeeded;
            ErrorMessage = errorMessage;
        }

        public bool Succeeded { get; }
        public string ErrorMessage { get; }
    }
}

namespace Io.Braledex.Rox.Core.Impression
{
    /// <summary>Raised when a flag value is evaluated for use.</summary>
    public class ImpressionArgs : EventArgs
    {
        public ImpressionArgs(string flagName, string value)
        {
            FlagName = flagName;
            Value = value;
        }

        public string FlagName { get; }
        public string Value { get; }
    }
}

namespace Io.Braledex.Rox.Core.CustomProperties
{
    public enum CustomPropertyType
    {
        STRING,
        BOOL,
        INT,
        DOUBLE,
        SEMVER,
        DATE
    }

    /// <summary>A rule for properties computed on demand; declared for the options only.</summary>
    public delegate object DynamicPropertiesRule(string propName, Context.IContext context);
}

namespace Io.Braledex.Rox.Core.Context
{
    /// <summary>Properties given for one evaluation; they take precedence over custom properties.</summary>
    public interface IContext
    {
        object Get(string key);
    }
}

namespace Io.Braledex.Rox.Core.Roxx
{
    /// <summary>How one evaluation runs: whether its value may freeze, whether it raises an
    /// impression, and whether developer overrides apply.</summary>
    public class EvaluationContext
    {
        public EvaluationContext(bool shouldFreeze, bool shouldRaiseImpression, bool useOverrides)
        {
            ShouldFreeze = shouldFreeze;
            ShouldRaiseImpression = shouldRaiseImpression;
            UseOverrides = useOverrides;
        }

        public bool ShouldFreeze { get; }
        public bool ShouldRaiseImpression { get; }
        public bool UseOverrides { get; }
    }
}

namespace Io.Braledex.Rox.Core.Consts
{
    /// <summary>Names of the device properties.</summary>
    public static class PropertyType
    {
        public const string PLATFORM = "platform";
        public const string APP_RELEASE = "app_release";
        public const string DISTINCT_ID = "distinct_id";
        public const string LIB_VERSION = "lib_version";
        public const string API_VERSION = "api_version";
    }

    public static class Build
    {
        public const string API_VERSION = "1.0.0";
    }
}

namespace Io.Braledex.Rox.Core.Logging
{
    public enum VerboseLevel
    {
        Silent,
        Debug
    }

    public interface ILogger
    {
        void Debug(string message);
        void Debug(string message, Exception ex);
        void Warn(string message);
        void Warn(string message, Exception ex);
        void Error(string message);
        void Error(string message, Exception ex);
    }

    /// <summary>The logger the core writes to; none until SetLogger is called.</summary>
    public static class Logging
    {
        internal static ILogger Logger { get; private set; }

        public static void SetLogger(ILogger logger) => Logger = logger;
    }
}
