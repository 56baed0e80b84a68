/*
 * Probes the model info database by creating a provider for a version procedure, retrying up to
 * six times on connection errors. Static events tell listeners about each retry and about final
 * success. DatabaseChecker subscribes to the failure event to clean up local SQL Server files
 * between attempts. An error that is not a connection error ends the probe at once.
 */
namespace Belridor.Gulliver.DomainObjects.Database
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    using Microsoft.Extensions.Logging;


    /// <summary>
    /// This class is used to Update the user Databases.
    /// </summary>
    [BelridorLogging]
    public class DatabaseUpdateManager
    {
        #region Fields

        /// <summary>
        /// This count represents the number of times we try to connect to the model info applying available connection timeouts.
        /// </summary>
        private const int ModelInfoConnectionAttemptCount = 6;

        #endregion Fields

        #region Events

        /// <summary>
        /// Occurs when [on connection failure].
        /// </summary>
        public static event ConnectionEventHandler OnConnectionFailure;

        /// <summary>
        /// Occurs when [on connection success].
        /// </summary>
        public static event ConnectionEventHandler OnConnectionSuccess;

        #endregion Events

        #region Delegates

        /// <summary>
        /// Connection Event Handler delegate definition.
        /// </summary>
        public delegate void ConnectionEventHandler();

        #endregion Delegates

        #region Methods

        /// <summary>
        /// Checks to see if ModelInfo is Corrupted.
        /// </summary>
        public static void CheckIfModelInfoIsCorrupted()
        {
            CheckCurrentModelInfoDBVersion();
        }

        /// <summary>
        /// Checks the current model info DB version.
        /// </summary>
        private static void CheckCurrentModelInfoDBVersion()
        {
            // Attempts are numbered 1 to 6, and only attempt 6 turns a connection error into a
            // failure, so at most five retry events are raised.
            int maxCount = ModelInfoConnectionAttemptCount;
            try
            {
                for (int i = 1; i <= maxCount; i++)
                {
                    try
                    {
                        // Wire down the UDM here.
                        using (DataAccessManager.NewModelInfoProvider("SEL_VERSIONIFO", true))
                        {
                        }

                        // Creating and disposing the provider is the whole probe; reaching this
                        // line means the attempt succeeded, and no further attempts are made.
                        break; // Get out of the loop if everything is fine.
                    }
                    catch (NonBelridorException ex)
                    {
                        // Only exceptions that DBExceptionChecker classes as connection errors are
                        // retried. With failures on attempts 1 and 2 and success on 3,
                        // OnConnectionFailure is raised twice and OnConnectionSuccess once.
                        if (DBExceptionChecker.IsDBConnectionException(ex))
                        {
                            if (i == maxCount)
                            {
                                Log.LogError(ex);
                                // The last connection failure is logged and reported with the
                                // CheckServerAccess key, without the original as the inner
                                // exception.
                                throw new BelridorPreferencesException(I18NStringKey.CheckServerAccess);
                            }

                            // Fire an event about a re-try
                            if (OnConnectionFailure != null)
                            {
                                // Raised after each failed attempt except the last, before the
                                // loop tries again; a handler that throws ends the probe.
                                OnConnectionFailure();
                            }
                        }
                        else
                        {
                            Log.LogError(ex);
                            // Any other NonBelridorException is logged and rethrown here, then
                            // caught by the outer handler, logged again and wrapped.
                            throw;
                        }
                    }
                }

                // Send a message to the listeners
                if (OnConnectionSuccess != null)
                {
                    // Reached only after a break, since every way out of the loop other than a
                    // break is a throw.
                    OnConnectionSuccess();
                }
            }
            catch (NonBelridorException ex)
            {
                Log.LogError(ex);
                // Wraps a NonBelridorException from the loop or from a success handler in
                // BelridorPreferencesException, keeping it as the inner exception; exceptions that
                // are not NonBelridorException are not caught here.
                throw new BelridorPreferencesException(I18NStringKey.CheckServerAccess, ex);
            }
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>The logger.</value>
        private static ILogger<DatabaseUpdateManager> Log
        {
            get { return BelridorLogging<DatabaseUpdateManager>.Log; }
        }

        #endregion Properties
    }
}
