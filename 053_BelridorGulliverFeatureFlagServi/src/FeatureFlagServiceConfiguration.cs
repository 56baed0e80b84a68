/*
 * Holds the process-wide choice of feature flag service type in a singleton that is created on
 * first access. Changing that type releases the factory's current service. Cleanup discards the
 * singleton so tests start again from the default service type.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public class FeatureFlagServiceConfiguration
    {
        #region Singleton
        private static FeatureFlagServiceConfiguration? instance;

        public FeatureFlagServiceConfiguration()
        {
        }

        public static FeatureFlagServiceConfiguration Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FeatureFlagServiceConfiguration();
                }

                return instance;
            }
        }

        #endregion Singleton

        #region Private Variables

        private FeatureFlagServiceType currentServiceType;
        #endregion Private Variables

        #region Public methods

        public FeatureFlagServiceType CurrentServiceType
        {
            get
            {
                return currentServiceType;
            }
            set
            {
                // Assigning the value already held keeps the existing service.
                if (currentServiceType != value)
                {
                    currentServiceType = value; // assign the new service type
                    FeatureFlagServiceFactory.DisposeService(); // release the previous service
                }
            }
        }

        /// <summary>
        /// Unit testing reset
        /// </summary>
        public static void Cleanup()
        {
            // The service is not released here; only the configuration object is dropped. The next
            // Instance access creates one whose type is the enum default.
            instance = null;
        }
    }

    #endregion Public methods
}
