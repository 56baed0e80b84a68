using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Interface for providing the RF Channel Data
    /// </summary>
    public interface IRFChannelInfoDataProvider
    {
        /// <summary>
        /// Clears the cached channel data.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets all clear connect type-x channels.
        /// </summary>
        IEnumerable<ChannelInfo> GetAllClearConnectChannels();

        /// <summary>
        /// Gets the preferred clear connect type x channels.
        /// </summary>
        /// <returns></returns>
        IEnumerable<ChannelInfo> GetPreferredClearConnectTypeXChannels();

        /// <summary>
        /// Gets the default rf channel.
        /// </summary>
        /// <param name="frequencyType">Type of the frequency.</param>
        /// <returns></returns>
        byte GetDefaultRFChannelForFrequencyType(RFFrequencyType frequencyType);

        /// <summary>
        /// Gets the clear channel info id.
        /// </summary>
        /// <param name="channel">The channel.</param>
        uint GetClearConnectTypeXChannelColorInfoId(byte channel);

        /// <summary>
        /// Determines whether [is preferred clear connect type x channel] [the specified channel].
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns><c>true</c> if [is preferred clear connect type x channel] [the specified channel]; otherwise, <c>false</c></returns>
        bool IsPreferredClearConnectTypeXChannel(byte channel);

        /// <summary>
        /// Gets the clear connect type x channels.
        /// </summary>
        /// <returns></returns>
        IEnumerable<ChannelInfo> GetClearConnectTypeXChannels();

        /// <summary>
        /// Gets the rf channels.
		/// </summary>
        /// <param name="frequency">Type of the frequency.</param>
        IEnumerable<ChannelInfo> GetRFChannels(RFFrequencyType frequency);

        /// <summary>
        /// Gets the rf channels for frequency emask.
        /// </summary>
        /// <param name="frequencValue">Type of the frequency.</param>
        IEnumerable<ChannelInfo> GetRFChannelsForFrequencyMask(RFFrequencyType frequencValue);

        /// <summary>
        /// Called when the selected location changes.
        /// </summary>
        /// <param name="locationCountryId">The location country id.</param>
        void SelectedLocationChanged(uint locationCountryId);
    }
}
