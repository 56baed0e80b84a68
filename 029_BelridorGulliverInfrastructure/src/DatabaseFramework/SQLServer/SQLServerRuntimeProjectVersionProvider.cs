/*
 * Reads the runtime project's version by running the sel_Version procedure through a
 * runtime-project data provider. The inherited GetApplicationVersion turns that result into an
 * ApplicationVersion.
 */
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    /// <summary>
    /// SQL version provider for runtime project
    /// </summary>
    public class SQLServerRuntimeProjectVersionProvider : SQLServerProjectDBVersionProvider
    {
        #region Overrides

        /// <summary>
        /// Returns version of runtime project
        /// </summary>
        /// <returns>Application Version</returns>
        protected sealed override ApplicationVersion GetVersion()
        {
            // The method is sealed, so subclasses cannot swap the procedure. The provider is
            // disposed only after GetApplicationVersion has returned its result.
            using (var dbProvider = DataAccessManager.NewRuntimeProjectProvider("sel_Version"))
            {
                return GetApplicationVersion(dbProvider);
            }
        }
        #endregion //Overrides
    }
}
