/*
 * Reports software and database versions from three version parts supplied by a subclass.
 * CurrentSoftwareVersion is built once and cached by pairing those parts with the running
 * program's version and the configured product type. It reads the entry assembly's version, or
 * parses the Windows Forms product version string when there is no entry assembly.
 * CurrentDatabaseVersion and CurrentDatabaseOriginalVersion are read anew on every access, while
 * AssemblyDatabaseVersion is cached.
 */
using System;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// The class VersionProviderBase
    /// </summary>
    public abstract partial class VersionProviderBase : IVersionProvider
    {

        /// <summary>
        /// Both caches stay null until first read and are never reset, so the three abstract
        /// properties are read once for each cache.
        /// </summary>
        private ApplicationVersion currentSoftwareVersion;
        private DatabaseVersion assemblyDatabaseVersion;

        /// <summary>
        /// Gets the major version.
        /// </summary>
        /// <value>
        /// The major version.
        /// </value>
        protected abstract byte MajorVersion { get; }

        /// <summary>
        /// Gets the minor version.
        /// </summary>
        /// <value>
        /// The minor version.
        /// </value>
        protected abstract byte MinorVersion { get; }

        /// <summary>
        /// Gets the release version.
        /// </summary>
        /// <value>
        /// The release version.
        /// </value>
        protected abstract ushort ReleaseVersion { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <returns>version</returns>
        protected abstract ApplicationVersion GetVersion();

        /// <summary>
        /// Gets the software version.
        /// </summary>
        /// <value>
        /// The software version.
        /// </value>
        public ApplicationVersion CurrentSoftwareVersion
        {
            get
            {
                if (this.currentSoftwareVersion == null)
                {
                    // GetEntryAssembly returns null when the process was not started from a
                    // managed executable, so the version comes from the Windows Forms product
                    // version string instead.
                    if (Assembly.GetEntryAssembly() == null)
                    {
                        var productVersion = WindowsFormsProductVersion().Split('.');
                        DatabaseVersion softwareVersion;
                        if (productVersion.Length > 0)
                        {
                            byte major = 0;
                            byte minor = 0;
                            ushort build = 0;
                            byte.TryParse(productVersion[0], out major);
                            if (productVersion.Length > 1)
                            {
                                byte.TryParse(productVersion[1], out minor);
                            }

                            if (productVersion.Length > 2)
                            {
                                ushort.TryParse(productVersion[2], out build);
                            }

                            softwareVersion = new DatabaseVersion(major, minor, build);

                        }
                        else
                        {
                            softwareVersion = new DatabaseVersion(0, 0, 0);
                        }

                        this.currentSoftwareVersion = new ApplicationVersion(
                            new DatabaseVersion(this.MajorVersion, this.MinorVersion, this.ReleaseVersion),
                            softwareVersion,
                            GulliverConfiguration.Instance.ProductType);
                    }
                    else
                    {
                        // Here Convert.ToByte and Convert.ToUInt16 throw OverflowException for
                        // parts outside their ranges, so this branch fails where the fallback
                        // branch would use 0.
                        this.currentSoftwareVersion = new ApplicationVersion(
                        new DatabaseVersion(this.MajorVersion, this.MinorVersion, this.ReleaseVersion),
                        new DatabaseVersion(
                            Convert.ToByte(Assembly.GetEntryAssembly().GetName().Version.Major),
                            Convert.ToByte(Assembly.GetEntryAssembly().GetName().Version.Minor),
                            Convert.ToUInt16(Assembly.GetEntryAssembly().GetName().Version.Build)),
                        GulliverConfiguration.Instance.ProductType);
                    }
                }

                return this.currentSoftwareVersion;
            }
        }

        // Kept apart so that Windows Forms is loaded only when this fallback runs (it is not on Linux).
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string WindowsFormsProductVersion() => System.Windows.Forms.Application.ProductVersion;

        /// <summary>
        /// Gets the current database version.
        /// </summary>
        /// <value>
        /// The current database version.
        /// </value>
        public ApplicationVersion CurrentDatabaseVersion
        {
            get
            {
                // Not cached: every read calls GetVersion again.
                return this.GetVersion();
            }
        }

        /// <summary>
        /// Gets the version of the original database.
        /// </summary>
        /// <value>
        /// The original database version.
        /// </value>
        public ApplicationVersion CurrentDatabaseOriginalVersion
        {
            get
            {
                // Delegates to GetOriginaApplicationlVersion on each read, with no caching.
                return this.GetOriginaApplicationlVersion();
            }
        }

        /// <summary>
        /// Gets the version of the original database.
        /// </summary>
        /// <value>
        /// The database version.
        /// </value>
        public DatabaseVersion AssemblyDatabaseVersion
        {
            get
            {
                if (this.assemblyDatabaseVersion == null)
                {
                    // Built from the same three parts that form the first argument of
                    // CurrentSoftwareVersion.
                    this.assemblyDatabaseVersion = new DatabaseVersion(this.MajorVersion, this.MinorVersion, this.ReleaseVersion);
                }

                return this.assemblyDatabaseVersion;
            }
        }
    }
}
