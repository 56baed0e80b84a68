using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers
{
    /// <summary>
    /// Supports BACnetNetworkSettings requests and responses
    /// </summary>
    public interface IBACnetNetworkSettingsRequestHandler
    {
        /// <summary>
        /// Sends a request to device to read BACNetServices href.
        /// </summary>
        /// <param name="processor">Processor to send request to</param>
        /// <returns>BACNetServices href</returns>
        string ReadBACNetServicesHref(ProcessorModelView processor);

        /// <summary>
        /// Sends a request to device to read processor href
        /// </summary>
        /// <param name="processor">Processor to send request to</param>
        /// <returns>processor href</returns>
        string ReadProcessorHref(ProcessorModelView processor);

        /// <summary>
        /// Sends a request to device to read BACnetNetworkSettings.
        /// </summary>
        /// <param name="processor">Processor to send request to</param>
        /// <param name="bacNetSettingsHref">href to read BACnetNetworkSettings</param>
        /// <returns>Current status of BACnetNetworkSettings on Processor</returns>
        BACnetNetworkSettings ReadBACnetNetworkSettings(ProcessorModelView processor, string bacNetSettingsHref);

        /// <summary>
        /// Sends UpdateRequest to PushBACnetNetworkSettings.
        /// </summary>
        /// <param name="processor">Processor to send request to</param>
        /// <param name="bACnetNetworkSettings">BACnetNetworkSettings to push</param>
        /// <returns>Result of the update request</returns>
        bool PushBACnetNetworkSettingsUpdate(ProcessorModelView processor, BACnetNetworkSettings bACnetNetworkSettings);
    }
}
