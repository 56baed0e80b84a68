/*
 * Supplies the project database version this software expects, fixed by the constants below, and
 * reads the version stored in a project file. Both GetVersion overloads open a sel_Version
 * provider, for the active project or for a given file path. They hand it to the derived class's
 * GetApplicationVersion, which turns the result into an ApplicationVersion.
 */
using System;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Implements Project Database version provider - This is for use in Project files. 
    /// Implementation for other databases should be done accordingly and set up at DBManager (Infrastructure)
    /// for passing it to Versioning module.
    /// </summary>
    public abstract class ProjectDatabaseVersionProviderBase : VersionProviderBase
    {        
        /// <summary>
        /// Database's major number
        /// </summary>
        private const byte majorVersion = 1;
        /// <summary>
        /// Database's minor number
        /// </summary>
        private const byte minorVersion = 140;
        /// <summary>
        /// Database's release number
        /// </summary>
        private const UInt16 releaseVersion = 13;

        /// <summary>
        /// Gets the software application version from database.
        /// Databases that have preceeding product type, should implement this to 
        /// get a version based on that.
        /// </summary>
        /// <param name="provider">db provider</param>
        /// <returns></returns>
        protected abstract ApplicationVersion GetApplicationVersion(IDBProvider provider);
        /// <summary>
        /// Current database's major number
        /// </summary>
        protected sealed override byte MajorVersion
        {
            get
            {
                // Together the constants give the expected version 1.140.13; these properties are
                // sealed, so derived providers cannot change it.
                return majorVersion;
            }
        }

        /// <summary>
        /// Current database's minor number
        /// </summary>
        protected sealed override byte MinorVersion
        {
            get 
            {
                return minorVersion;
            }
        }

        /// <summary>
        /// Current database's release number
        /// </summary>
        protected sealed override UInt16 ReleaseVersion
        {
            get 
            {
                return releaseVersion;
            }
        }
        /// <summary>
        /// Gets the version manager version.
        /// </summary>
        /// <returns></returns>
        protected override ApplicationVersion GetVersion()
        {
            // The provider is disposed when the using block ends, so GetApplicationVersion must
            // finish reading before it returns.
            using (var provider = DataAccessManager.NewProjectProvider("sel_Version"))
            {
                return GetApplicationVersion(provider);
            }
        }
        /// <summary>
        /// Gets the version manager version by file-path.
        /// </summary>
        /// <returns></returns>
        public override ApplicationVersion GetVersion(string filePath)
        {
            // Works like the method above, but reads a file at the given path instead of the
            // active project.
            using (var provider = DataAccessManager.NewProjectProviderForFilePath("sel_Version", filePath))
            {
                return GetApplicationVersion(provider);
            }
        }
    }
}
