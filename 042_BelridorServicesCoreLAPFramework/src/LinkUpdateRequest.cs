/*
 * Builds an UpdateRequest on /link/{id} that changes only the channel inside the link's
 * type-specific properties. CcxLink and CcxLinkProperties model that payload, and Href and
 * LinkType are left null by this constructor.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class LinkUpdateRequest : LeapCommandRequest
    {
        public LinkUpdateRequest(uint linkId, byte channel)
        {
            CommuniqueType = "UpdateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = $"/link/{linkId}",
            };

            Body = new LinkUpdateRequestBody
            {
                Link = new CcxLink
                {
                    ClearConnectTypeXLinkProperties = new CcxLinkProperties
                    {
                        Channel = channel
                    }
                }
            };
        }
    }

    public class LinkUpdateRequestBody : LeapCommandRequestBody
    {
        [JsonProperty("Link")]
        public CcxLink Link { get; set; }
    }

    public class CcxLink
    {
        /// <summary>
        /// This property has no JsonProperty attribute, so Newtonsoft uses the property name Href
        /// as the JSON key.
        /// </summary>
        public string Href { get; set; }

        [JsonProperty("LinkType")]
        public string LinkType { get; set; }

        [JsonProperty("ClearConnectTypeXLinkProperties")]
        public CcxLinkProperties ClearConnectTypeXLinkProperties { get; set; }
    }

    public class CcxLinkProperties
    {
        /// <summary>
        /// Channel is a byte, so its value ranges only from 0 to 255.
        /// </summary>
        [JsonProperty("Channel")]
        public byte Channel { get; set; }
    }
}
