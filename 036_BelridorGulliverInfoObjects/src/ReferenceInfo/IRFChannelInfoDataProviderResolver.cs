namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// IRFChannelInfoDataProviderResolver.
    /// </summary>
    public interface IRFChannelInfoDataProviderResolver
    {
        /// <summary>
        /// Resolves IRFChannelInfoDataProvider.
        /// </summary>
        IRFChannelInfoDataProvider ResolveRFChannelInfoDataProvider();
    }
}
