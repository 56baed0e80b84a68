/*
 * Resolves the RF channel provider by always handing back the one instance it created, so every
 * caller of this resolver shares its cached channel data.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class SingletonRFChannelInfoDataProviderResolver : IRFChannelInfoDataProviderResolver
    {
        private readonly IRFChannelInfoDataProvider rFChannelInfoDataProvider = new RFChannelInfoDataProvider();

        #region IRFChannelInfoDataProviderResolver Members

        public IRFChannelInfoDataProvider ResolveRFChannelInfoDataProvider()
        {
            return rFChannelInfoDataProvider;
        }

        #endregion
    }
}
