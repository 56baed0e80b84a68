/*
 * Hands out one shared feature flag service, created lazily from the configured service type and
 * reused until DisposeService releases it. Setup is not called on it here, so callers must do that
 * themselves.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public static class FeatureFlagServiceFactory
    {
        private static IFeatureFlagService service;
        private static readonly object serviceLock = new object();

        public static IFeatureFlagService GetService()
        {
            lock (serviceLock)
            {
                if (service == null)
                {
                    switch (FeatureFlagServiceConfiguration.Instance.CurrentServiceType)
                    {
                        case FeatureFlagServiceType.CloudBeesService:
                            service = new CloudBeesFeatureFlagService();
                            break;
                        case FeatureFlagServiceType.MockService:
                            service = new MockFeatureFlagService();
                            break;
                    }
                }

                return service;
            }
        }

        public static void DisposeService()
        {
            if(service != null)
            {
                service.Dispose();
                // Clearing the field makes the next GetService build a new instance, reading the
                // configured type again.
                service = null;
            }
        }
    }
}
