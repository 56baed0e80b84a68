/*
 * Holds the client's startup settings as an immutable snapshot made from a mutable builder. The
 * constructor copies each builder value once, so changing the builder afterwards does not affect
 * options already created. ClientCore reads Freeze, BaseCachePath, Logger and VerboseLevel from it
 * during setup.
 */
using System;
using System.Net;
using Io.Braledex.Rox.Client.Flags;
using Io.Braledex.Rox.Client.Logging;
using Io.Braledex.Rox.Core;
using Io.Braledex.Rox.Core.Client;
using Io.Braledex.Rox.Core.Configuration;
using Io.Braledex.Rox.Core.CustomProperties;
using Io.Braledex.Rox.Core.Impression;
using Io.Braledex.Rox.Core.Logging;

namespace Io.Braledex.Rox.Client
{
    /// <summary>
    /// Client additions to the shared options; ClientCore's setup casts its options to this
    /// interface.
    /// </summary>
    public interface IClientRoxOptions : IRoxOptions
    {
        string Platform { get; }
        public Freeze? Freeze { get; }
        public string BaseCachePath { get; }
    }

    public class RoxOptions : IClientRoxOptions
    {

        public string Version { get; }
        public string DevModeKey { get; }
        public string Platform { get; }
        public string Environment { get; }
        public Freeze? Freeze { get; }
        public ILogger Logger { get; }
        public VerboseLevel VerboseLevel { get; }
        public EventHandler<ImpressionArgs> ImpressionHandler { get; }
        public EventHandler<ConfigurationFetchedArgs> ConfigurationFetchedHandler { get; }
        public string Hosting { get; }
        public Uri RoxyURL { get; }
        public DynamicPropertiesRule DynamicPropertiesRule { get; }
        public NetworkConfigurationsOptions NetworkConfigurationsOptions { get; }
        public bool DisableSignatureVerification { get; }
        public SelfManagedOptions SelfManagedOptions { get; }
        public IWebProxy Proxy { get; }
        public string BaseCachePath { get; }

        public RoxOptions(RoxOptionsBuilder builder)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));

            // Every other builder value is copied unchanged; DevModeKey alone falls back to a
            // fixed built-in key when it is null or empty.
            Version = builder.Version;
            DevModeKey = !string.IsNullOrEmpty(builder.DevModeKey) ? builder.DevModeKey : "stam";
            Platform = builder.Platform;
            Environment = builder.Environment;
            // Null means ClientCore never pushes a level, so each flag keeps the level given to
            // its own constructor.
            Freeze = builder.Freeze;
            VerboseLevel = builder.VerboseLevel;
            ImpressionHandler = builder.ImpressionHandler;
            ConfigurationFetchedHandler = builder.ConfigurationFetchedHandler;
            RoxyURL = builder.RoxyUrl;
            Hosting = builder.Hosting;
            DynamicPropertiesRule = builder.DynamicPropertiesRule;
            SelfManagedOptions = builder.SelfManagedOptions;
            NetworkConfigurationsOptions = builder.NetworkConfigurationsOptions;
            // When this is null, ClientCore logs through a Serilog-based logger at VerboseLevel.
            Logger = builder.Logger;
            Proxy = builder.Proxy;
            // Null selects memory-only override storage in ClientCore; any other value becomes the
            // base path for file storage.
            BaseCachePath = builder.BaseCachePath;
            DisableSignatureVerification = builder.DisableSignatureVerification;
        }

        public class RoxOptionsBuilder
        {
            public string Version { get; set; }
            public string DevModeKey { get; set; }
            public string Platform { get; set; }
            public string Environment { get; set; }
            public Freeze? Freeze { get; set; }
            public ILogger Logger { get; set; }
            public VerboseLevel VerboseLevel { get; set; }
            public EventHandler<ImpressionArgs> ImpressionHandler { get; set; }
            public EventHandler<ConfigurationFetchedArgs> ConfigurationFetchedHandler { get; set; }

            // These should be left empty in most cases.
            public Uri RoxyUrl;
            public string Hosting;

            public DynamicPropertiesRule DynamicPropertiesRule { get; set; }
            public SelfManagedOptions SelfManagedOptions { get; set; }
            public NetworkConfigurationsOptions NetworkConfigurationsOptions { get; set; }
            public IWebProxy Proxy { get; set; }
            public string BaseCachePath { get; set; }
            public bool DisableSignatureVerification { get; set; }

            public RoxOptionsBuilder()
            {
                // Defaulting to the local application data folder makes overrides survive
                // restarts; assign null for memory-only overrides.
                BaseCachePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            }
        }
    }
}
