/*
 * Builds requests that start and stop identifying a device. The abstract base sets a CreateRequest
 * envelope for the caller's URL, with or without a client tag, and each constructor then builds a
 * body holding a StartIdentify or StopIdentify command with identify parameters. Each request type
 * has two overloads: one with an optional serial number, and one with a required serial number
 * plus a link id that becomes a /link/{id} reference. The command classes fix their own type in
 * their constructors.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public abstract class IdentifyLeapCommandRequestBase : LeapCommandRequest
    {
        /// <summary>
        /// Returns the runtime class name, so a StartIdentifyRequest reports StartIdentifyRequest
        /// unless a subclass overrides the method.
        /// </summary>
        public virtual string GetName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Builds the envelope without a client tag, so ClientTag stays null. The stop requests use
        /// this constructor.
        /// </summary>
        protected IdentifyLeapCommandRequestBase(string url, string commandTypes)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = url,
            };
        }

        /// <summary>
        /// Builds the same envelope with the caller's client tag added. The start requests use this
        /// constructor.
        /// </summary>
        protected IdentifyLeapCommandRequestBase(string url, string commandTypes, string clientTag)
        {
            CommuniqueType = "CreateRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = url,
                ClientTag = clientTag
            };
        }
    }

    public class StartIdentifyCommand : LeapCommand
    {
        public StartIdentifyCommand()
        {
            CommandType = "StartIdentify";
        }

        [JsonProperty("IdentifyParameters")]
        public DeviceIdentifyParameters IdentifyParameters { get; set; }
    }

    /// <summary>
    /// Both commands share these parameters. A null serial number leaves SerialNumber null, and
    /// Link stays null unless one of the link overloads sets it.
    /// </summary>
    public class DeviceIdentifyParameters
    {
        [JsonProperty("SerialNumber")]
        public uint? SerialNumber { get; set; }

        [JsonProperty("TimeOutDuration")]
        public string TimeOutDuration { get; set; }

        [JsonProperty("Link")]
        public LinkParam Link { get; set; }
    }

    public class LinkParam
    {
        /// <summary>
        /// The key is lower-case href, unlike the capitalised keys used elsewhere in this payload.
        /// </summary>
        [JsonProperty("href")]
        public string Href { get; set; }
    }

    public class StopIdentifyCommand : LeapCommand
    {
        public StopIdentifyCommand()
        {
            CommandType = "StopIdentify";
        }

        [JsonProperty("IdentifyParameters")]
        public DeviceIdentifyParameters IdentifyParameters { get; set; }
    }

    public class StartIdentifyRequest : IdentifyLeapCommandRequestBase
    {
        /// <summary>
        /// Here the serial number may be null, and no link is sent.
        /// </summary>
        public StartIdentifyRequest(string url, uint? serialNumber, string timeoutDuration, string clientTag)
            : base(url, CommandTypes.StartIdentify, clientTag)
        {
            Body = new LeapCommandRequestBody
            {
                Command = new StartIdentifyCommand
                {
                    IdentifyParameters = new DeviceIdentifyParameters
                    {
                        SerialNumber = serialNumber,
                        TimeOutDuration = timeoutDuration
                    }
                }
            };
        }

        /// <summary>
        /// A link id of 7 becomes Link.href /link/7, sent together with the serial number and
        /// timeout.
        /// </summary>
        public StartIdentifyRequest(string url, uint serialNumber, string timeoutDuration, uint linkId, string clientTag)
            : base(url, CommandTypes.StartIdentify, clientTag)
        {
            Body = new LeapCommandRequestBody
            {
                Command = new StartIdentifyCommand
                {
                    IdentifyParameters = new DeviceIdentifyParameters
                    {
                        SerialNumber = serialNumber,
                        TimeOutDuration = timeoutDuration,
                        Link = new LinkParam
                        {
                            Href = $"/link/{linkId}"
                        }
                    }
                }
            };
        }
    }

    public class StopIdentifyRequest : IdentifyLeapCommandRequestBase
    {
        /// <summary>
        /// The timeout text goes into the same TimeOutDuration field that the start command uses.
        /// </summary>
        public StopIdentifyRequest(string url, uint? serialNumber, string timeoutInMilliseconds)
            : base(url, CommandTypes.StopIdentify)
        {
            Body = new LeapCommandRequestBody
            {
                Command = new StopIdentifyCommand
                {
                    IdentifyParameters = new DeviceIdentifyParameters
                    {
                        SerialNumber = serialNumber,
                        TimeOutDuration = timeoutInMilliseconds
                    }
                }
            };
        }


        /// <summary>
        /// Works like the link form of the start request, but carries no client tag.
        /// </summary>
        public StopIdentifyRequest(string url, uint serialNumber, string timeoutInMilliseconds, uint linkId)
            : base(url, CommandTypes.StopIdentify)
        {
            Body = new LeapCommandRequestBody
            {
                Command = new StopIdentifyCommand
                {
                    IdentifyParameters = new DeviceIdentifyParameters
                    {
                        SerialNumber = serialNumber,
                        TimeOutDuration = timeoutInMilliseconds,
                        Link = new LinkParam
                        {
                            Href = $"/link/{linkId}"
                        }
                    }
                }
            };
        }
    }
}
