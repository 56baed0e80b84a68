/*
 * The members of VersionProviderBase that its callers and subclasses use and that the first commit
 * does not declare: the version of a database named by its path (ConverterBase), and the version a
 * database had before any conversion (CurrentDatabaseOriginalVersion). Project providers override
 * both; a provider of one fixed database keeps no conversion history, so its original version is
 * its current one.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public abstract partial class VersionProviderBase
    {
        /// <summary>
        /// Gets the version of the database at the given path.
        /// </summary>
        /// <param name="databasePath">path of the database file</param>
        /// <returns>version</returns>
        public virtual ApplicationVersion GetVersion(string databasePath)
        {
            throw new NotSupportedException(this.GetType().Name + " reads only its own database, not one named by path.");
        }

        /// <summary>
        /// Gets the version the database had before any conversion.
        /// </summary>
        /// <returns>version</returns>
        protected virtual ApplicationVersion GetOriginaApplicationlVersion()
        {
            return this.GetVersion();
        }
    }
}
