/*
 * Builds the update request that pushes BACnet network settings to the href they carry. The body
 * gets a fresh settings object with the enabled state, network number, device instance and its
 * type, port, BBMD address and BBMD TTL copied across.
 */

namespace Belridor.Services.Core.LAPFramework.LeapRequests.BACnetNetworkRequest
{
    public class PushNetworkSettingsRequest : LeapCommandRequest
    {
        /// <summary>
        /// A null bacnetNetworkSettings throws NullReferenceException as soon as its href is read.
        /// </summary>
        public PushNetworkSettingsRequest(BACnetNetworkSettings bacnetNetworkSettings)
        {
            CommuniqueType = CommuniqueTypes.UpdateRequest;
            Header = new LeapCommandRequestHeader
            {
                Url = bacnetNetworkSettings.href
            };

            // The href is not copied into the new body object, so it appears only in the header
            // URL.
            Body = new PushNewtorkSettingsRequestBody
            {
                BACnetNetworkSettings = new BACnetNetworkSettings
                {
                    EnabledState = bacnetNetworkSettings.EnabledState,
                    NetworkNumber = bacnetNetworkSettings.NetworkNumber,
                    DeviceInstance = bacnetNetworkSettings.DeviceInstance,
                    DeviceInstanceType = bacnetNetworkSettings.DeviceInstanceType,
                    Port = bacnetNetworkSettings.Port,
                    BBMDIPAddress = bacnetNetworkSettings.BBMDIPAddress,
                    BBMDTTL = bacnetNetworkSettings.BBMDTTL
                }
            };
        }
    }

    public class PushNewtorkSettingsRequestBody : LeapCommandRequestBody
    {
        public BACnetNetworkSettings BACnetNetworkSettings { get; set; }
    }
}
