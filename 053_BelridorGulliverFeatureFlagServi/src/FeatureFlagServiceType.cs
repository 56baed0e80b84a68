namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    /// <summary>
    /// List of feature flag service types
    /// </summary>
    public enum FeatureFlagServiceType
    {
        /// <summary>
        /// For cloudbeeds feature flag service
        /// </summary>
        CloudBeesService,
        /// <summary>
        /// For mocking feature flagging service in built unit test
        /// </summary>
        MockService
    }
}
