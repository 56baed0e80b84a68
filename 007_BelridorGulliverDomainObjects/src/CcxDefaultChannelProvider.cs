/*
 * Holds the one process-wide Clear Connect Type X channel provider, which is a
 * CcxLeastUsedChannelProvider unless SetProvider swaps it.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class that holds the default Clear Connect Type X channel provider for PO.
    /// </summary>
    public static class CcxDefaultChannelProvider
    {
        /// <summary>
        /// Gets the Clear Connect Type X channel provider.
        /// </summary>
        /// <returns>Clear Connect Type X channel provider</returns>
        public static ICcxChannelProvider GetProvider()
        {
            return ccxChannelProvider;
        }

        /// <summary>
        /// Sets the Clear Connect Type X channel provider.
        /// </summary>
        /// <param name="provider">Clear Connect Type X channel provider to set</param>
        public static void SetProvider(ICcxChannelProvider provider)
        {
            // Replaces the static field for every later GetProvider caller; a null is stored as
            // given.
            ccxChannelProvider = provider;
        }

        /// <summary>
        /// Clear Connect Type X channel provider.
        /// </summary>
        private static ICcxChannelProvider ccxChannelProvider = new CcxLeastUsedChannelProvider();
    }
}
