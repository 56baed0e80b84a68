/*
 * Defines the envelope every request here uses, a communique type plus a header and an optional
 * body, along with a static provider of ready-made firmware and status requests. Each provider
 * method builds a fresh request with a new GUID client tag, so every call yields a unique tag. The
 * body and command classes carry an extension dictionary for JSON fields that no property maps. A
 * header subclass copies an existing header and adds correlation and unverified user metadata.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public static class LeapCommandRequestProvider
    {
        /// <summary>
        /// Creates a bodyless read of the shared server-status ping URL.
        /// </summary>
        public static LeapCommandRequest GetPingRequest() => new LeapCommandRequest
        {
            CommuniqueType = "ReadRequest",
            Header = new LeapCommandRequestHeader
            {
                ClientTag = Guid.NewGuid().ToString(), Url = $"{ListOfFirmwareUpgradeProtocolUrls.ServerStatusPingUrl}"
            }
        };

        public static LeapCommandRequest GetSusbscribeOperationStatusCommandRequest() => new LeapCommandRequest
        {
            CommuniqueType = "SubscribeRequest",
            Header = new LeapCommandRequestHeader
            {
                ClientTag = Guid.NewGuid().ToString(), Url = $"{ListOfFirmwareUpgradeProtocolUrls.OperationStatusUrl}"
            }
        };

        /// <summary>
        /// Targets the devices command processor filtered by serial number, so a single request
        /// covers every listed serial number.
        /// </summary>
        public static LeapCommandRequest GetBeginFirmwareUpdateSessionCommandRequest(IEnumerable<string> serialNumbers) =>
            new LeapCommandRequest
            {
                CommuniqueType = "CreateRequest",
                Header = new LeapCommandRequestHeader
                {
                    ClientTag = Guid.NewGuid().ToString(),
                    Url = GetBeginFirmwareUpdateSessionCommandUrl(serialNumbers)
                },
                Body = new LeapCommandRequestBody
                {
                    Command = new LeapCommand
                    {
                        CommandType = "BeginFirmwareUpdateSession"
                    }
                }
            };

        public static LeapCommandRequest GetInstallFirmwareCommandRequest(string firmwareSessionHref) => new LeapCommandRequest
        {
            CommuniqueType = "CreateRequest",
            Header = new LeapCommandRequestHeader
            {
                ClientTag = Guid.NewGuid().ToString(), Url = GetInstallFirmwareCommandUrl(firmwareSessionHref)
            },
            Body = new LeapCommandRequestBody
            {
                Command = new LeapCommand
                {
                    CommandType = "InstallFirmware"
                }
            }
        };

        /// <summary>
        /// Creates a DeleteRequest aimed at the session href itself, with no body.
        /// </summary>
        public static LeapCommandRequest GetCancelUpgradeRequest(string firmwareSessionHref) => new LeapCommandRequest
        {
            CommuniqueType = "DeleteRequest",
            Header = new LeapCommandRequestHeader
            {
                ClientTag = Guid.NewGuid().ToString(), Url = firmwareSessionHref
            }
        };

        public static LeapCommandRequest GetAllFirmwareSessionsRequest() => new LeapCommandRequest
        {
            CommuniqueType = "ReadRequest",
            Header = new LeapCommandRequestHeader
            {
                ClientTag = Guid.NewGuid().ToString(),
                Url = "/firmwareupdatesession"
            }
        };

        public static LeapCommandRequest GetSupportedProtocolsRequest() => new LeapCommandRequest
        {
            CommuniqueType = "ReadRequest",
            Header = new LeapCommandRequestHeader { ClientTag = Guid.NewGuid().ToString(), Url = "/server" }
        };

        /// <summary>
        /// Appends the command-processor suffix directly to the session href, with no separator
        /// added.
        /// </summary>
        public static string GetInstallFirmwareCommandUrl(string firmwareSessionHref) =>
            $"{firmwareSessionHref}{ListOfFirmwareUpgradeProtocolUrls.CommandProcessorUrl}";

        /// <summary>
        /// Serial numbers are joined with a pipe and left unquoted, so 100 and 200 give
        /// ?where=SerialNumber:100|200. An empty sequence leaves the filter value empty.
        /// </summary>
        public static string GetBeginFirmwareUpdateSessionCommandUrl(IEnumerable<string> serialNumbers) =>
            $"{ListOfFirmwareUpgradeProtocolUrls.DevicesUrl}" +
            $"{ListOfFirmwareUpgradeProtocolUrls.CommandProcessorUrl}" +
            $"?where=SerialNumber:{string.Join("|", serialNumbers)}";
    }


    public class LeapCommandRequest
    {
        [JsonProperty("CommuniqueType")]
        public string CommuniqueType { get; set; }

        [JsonProperty("Header")]
        public LeapCommandRequestHeader Header { get; set; }

        [JsonProperty("Body")]
        public LeapCommandRequestBody Body { get; set; }

        /// <summary>
        /// Prints only the communique type and the header, and the header prints only its URL, so
        /// the body never appears in this text.
        /// </summary>
        public override string ToString()
        {
            return $"CommuniqueType : {CommuniqueType} | Header : ({Header})";
        }
    }

    public class LeapCommandRequestHeader
    {
        [JsonProperty("Url")]
        public string Url { get; set; }

        [JsonProperty("ClientTag")]
        public string ClientTag { get; set; }

        /// <summary>
        /// Only requests that carry a continuation token for paged reads set this.
        /// </summary>
        [JsonProperty("Paging")]
        public Paging Paging { get; set; }

        [JsonProperty("Accept")]
        public string Accept { get; set; }

        public override string ToString()
        {
            return $"Url : {Url} ";
        }
    }

    public class LeapCommandRequestHeaderWithMetaData : LeapCommandRequestHeader,
        Common.IHeaderMetaData
    {
        public string CorrelationID { get; init; }
        public Common.UnverifiedMetadata UnverifiedMetadata { get; init; }

        /// <summary>
        /// Copies each base header field one by one, so any field added to LeapCommandRequestHeader
        /// must be copied here as well or it is lost. Both arguments must be non-null, because
        /// their members are read directly. CorrelationID is stored through ToString.
        /// </summary>
        public LeapCommandRequestHeaderWithMetaData(LeapCommandRequestHeader header, Common.ClientActivationMetadataDto clientActivationMetadata)
        {
            this.Url = header.Url;
            this.ClientTag = header.ClientTag;
            this.Paging = header.Paging;
            this.Accept = header.Accept;
            this.CorrelationID = clientActivationMetadata.CorrelationID.ToString();
            UnverifiedMetadata = new Common.UnverifiedMetadata
            {
                UnverifiedUserPrincipal = clientActivationMetadata.UnverifiedUserPrincipal,
                UnverifiedTimestamp = clientActivationMetadata.UnverifiedTimestamp
            };
        }
    }


    public class LeapCommandRequestBody
    {
        [JsonProperty("Command")]
        public LeapCommand Command { get; set; }
        /// <summary>
        /// With JsonExtensionData, JSON fields that match no property are collected here when
        /// reading and written back out when serializing.
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, Newtonsoft.Json.Linq.JToken> AdditionalData { get; set; }
    }

    public class LeapCommand
    {
        [JsonProperty("CommandType")]
        public string CommandType { get; set; }

        /// <summary>
        /// Works the same way as the body's dictionary, keeping command fields that the typed
        /// subclasses do not declare.
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, Newtonsoft.Json.Linq.JToken> AdditionalData { get; set; }
    }

    public class Paging
    {
        [JsonProperty("ContinuationToken")]
        public string ContinuationToken { get; set; }
    }
}
