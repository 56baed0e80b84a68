namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The interface to resolve the third party hvac data
    /// </summary>
    public interface IThirdPartyHVACDataResolver
    {
        /// <summary>
        /// To reslove the ThirdPartyHVACData
        /// </summary>
        /// <returns>ThirdPartyHVACData</returns>
        IThirdPartyHVACData ResolveThirdPartyHVACData();
    }
}
