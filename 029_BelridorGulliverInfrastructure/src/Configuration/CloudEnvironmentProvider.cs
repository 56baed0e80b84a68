/*
 * Exposes, through ICloudEnvironmentProvider, whether the cloud configuration is production or a
 * stage or sandbox environment.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Instance to provide either device team cloud configuration is production or not.
    /// </summary>
    public class CloudEnvironmentProvider : ICloudEnvironmentProvider
    {
        /// <summary>
        /// Determine the device team cloud configuration is production or not
        /// "False" means stage or sandbox environment
        /// "True" means production environment
        /// </summary>
        /// <returns>"True" if device team cloud configuration is production else "False" for stage or sandbox</returns>
        public bool IsInProductionEnvironment()
        {
            // The answer comes entirely from BelridorServiceConnectionUrlProvider. Nothing is
            // cached here, so each call asks again.
            return BelridorServiceConnectionUrlProvider.IsInProductionEnvironment();
        }
    }
}
