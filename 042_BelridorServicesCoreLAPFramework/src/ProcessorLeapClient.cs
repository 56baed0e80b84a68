/*
 * Keeps one authorized, line-framed JSON conversation with a lighting processor over the TLS
 * socket stream it inherits, and wraps each processor resource in a blocking call. Construction
 * attempts authorization by reading the client setting. SetLeapVersion then asks for the supported
 * protocol major version, and the remaining operations read or update settings. Each operation
 * serializes a request object with the shared serializer settings, appends a CRLF delimiter and
 * hands it to one lazily created stream reader that every call shares. Success is judged by the
 * status text in the response header and, for most updates, by comparing the echoed body with what
 * was sent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Services.Core.LAPFramework.Enums;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Belridor.Services.Core.LAPFramework.LeapResponses;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace Belridor.Services.Core.LAPFramework
{
    /// <summary>
    /// Public operations check IsConnected first and report failure as a neutral value (null,
    /// false, an empty list, a default value or an unsuccessful response object) instead of
    /// throwing. The exceptions are the device-definition, firmware-image and server-definition
    /// reads, which rethrow an inner socket exception. The BACnet settings read surfaces
    /// cancellation, and the asynchronous raw read has no catch, so its stream errors reach the
    /// caller.
    /// </summary>
    [BelridorLogging]
    public class ProcessorLeapClient : TlsClient
    {
        #region Constants

        /// <summary>
        /// Matched against the type of each entry in the /service response to pick the BACnet
        /// service whose network-settings href is needed. The comparison is an exact,
        /// case-sensitive string equality.
        /// </summary>
        private const string ServiceType = "BACnet";
        /// <summary>
        /// Frames messages in both directions: several request builders append it, and
        /// ReadResponseAsync splits incoming text at its first occurrence. The literal "\r\n" used
        /// by other builders is the same two characters, so both spellings produce identical
        /// frames.
        /// </summary>
        private const string Delimiter = "\r\n";
        /// <summary>
        /// Size of the byte chunk read per ReadAsync call in the delimiter search loop. A reply
        /// longer than this simply takes several iterations; it is not a message size limit.
        /// </summary>
        private const int BufferSize = 2048;
        private static readonly ConditionalWeakTable<StringBuilder, Decoder> decoders = new ConditionalWeakTable<StringBuilder, Decoder>();
        /// <summary>
        /// Logging level placed in every SetLoggingLevel command. Callers only choose the
        /// automatic-reset duration, never the level itself.
        /// </summary>
        private const string SetLoggingLevelCommandLevel = "Debug";
        /// <summary>
        /// Created on first use by GetLAPStreamReader and then reused for every request on this
        /// connection. CloseConnection closes it before the base connection is torn down.
        /// </summary>
        private ILapStreamReader lapStreamReader = null;
        /// <summary>
        /// The only version value sent by SetLeapVersion, as ClientMajorVersion in the
        /// client-setting update.
        /// </summary>
        public const int CompatibleLeapMajorVersion = 3;
        /// <summary>
        /// Not part of the SetLeapVersion request, which carries only the major value. The minor
        /// version reported in that result comes from the processor's reply.
        /// </summary>
        public const int CompatibleLeapMinorVersion = 201;

        /// <summary>
        /// Sent as the ClientTag header field of the BACnet network-settings update. No other
        /// request in this class carries a client tag.
        /// </summary>
        public const string ClientTagString = "message.5659608113392110546.13";

        #endregion

        #region Instance members

        /// <summary>
        /// One-permit gate held around the typed-request sender, SendRequestAsync and PingAsync, so
        /// a ping and a typed request never write to the stream at the same time. The string-built
        /// operations and SendCommand call the shared reader without taking it. The cloud URL
        /// operations go through the typed sender and so are gated.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        #endregion

        /// <summary>
        /// Static, so all instances and the static DeserializeResponse write through the same
        /// logger.
        /// </summary>
        private static ILogger<ProcessorLeapClient> Log => BelridorLogging<ProcessorLeapClient>.Log;

        /// <summary>
        /// Nothing is thrown when authorization fails. If the base connection is up but
        /// IsAuthorized returns false, the status field is overwritten so that callers see the
        /// refusal through the connection status instead.
        /// </summary>
        public ProcessorLeapClient(IPAddress ipAddress, int portNumber, X509Certificate2 certificate, TlsCertificateValidationCallback verifyLEAPCertificateCallback, CancellationToken cancellationToken = default)
            : base(ipAddress, portNumber, certificate, verifyLEAPCertificateCallback, null, cancellationToken)
        {
            // IsAuthorized is evaluated only when the base reports a connection, so a connection
            // that never opened keeps whatever failure status the base assigned.
            if (IsConnected && !IsAuthorized())
            {
                sslConnectionStatus = SSLConnectionStatusTypes.NotConnectedAuthorizationFailed;
            }
        }
        /// <summary>
        /// Performs one client-setting read and returns true only for a 200 response whose
        /// permissions either are absent or carry a role other than "Unauthorized". For example, a
        /// reply with no Permissions object counts as authorized, while role "Unauthorized" gives
        /// false. Any exception while sending, reading or deserializing also yields false.
        /// </summary>
        private bool IsAuthorized()
        {
            var response = false;
            if (IsConnected)
            {
                try
                {
                    // Plain read of /clientsetting with no body; the same resource is later
                    // updated by SetLeapVersion.
                    var leapAuthorizationRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = "/clientsetting" } };
                    // The CRLF suffix ends the frame. Without it the processor would not see the
                    // end of the JSON message.
                    var LeapAuthorizationRequest = $"{JsonConvert.SerializeObject(leapAuthorizationRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";
                    Log.LogDebug("Sending Leap authorization command to Processor: {ProcessorIPAddress} | {LeapAuthorizationRequest}", RemoteIpAddress, LeapAuthorizationRequest);

                    // This goes straight to the shared reader without the semaphore. It runs from
                    // the constructor, before any other caller can hold the object.
                    var clientSettingCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<ClientSettingCommandResponse>(LeapAuthorizationRequest);

                    // Checking Permissions for null first keeps the second test from dereferencing
                    // a missing object. Both null Permissions and any role other than
                    // "Unauthorized" pass.
                    if (clientSettingCommandResponse.Header.StatusCode == "200 OK" 
                        && (clientSettingCommandResponse.Body.ClientSetting.Permissions == null 
                        || clientSettingCommandResponse.Body.ClientSetting.Permissions.SessionRole != "Unauthorized"))
                    {
                        Log.LogDebug("Leap connection authorized successfully | Processor: {ProcessorIPAddress} | Session Role: {SessionRole}"
                                            , RemoteIpAddress, clientSettingCommandResponse.Body.ClientSetting.Permissions != null ? clientSettingCommandResponse.Body.ClientSetting.Permissions.SessionRole.ToString() : "Not Received");
                        response = true;
                    }
                    else
                    {
                        Log.LogDebug("Error in authorization of Leap connection | Processor: {ProcessorIPAddress} | StatusCode: {StatusCode} | Session Role: {SessionRole}"
                                            , RemoteIpAddress, clientSettingCommandResponse.Header.StatusCode, clientSettingCommandResponse.Body.ClientSetting.Permissions != null ? clientSettingCommandResponse.Body.ClientSetting.Permissions.SessionRole.ToString() : "Not Received");
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so the constructor treats it exactly
                    // like a refusal.
                    Log.LogError(ex, "Exception in authorization of Leap connection for Processor: {ProcessorIPAddress} | Connection Status: {ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            // Stays false unless the success branch ran.
            return response;
        }


        /// <summary>
        /// Tri-state result: null when disconnected, when the read fails or throws, or on a non-200
        /// status; otherwise the outcome of Equals between the caller's values and the processor's.
        /// Nothing is written to the processor, despite the debug text below mentioning updates.
        /// </summary>
        public bool? MatchIplProperties(IplProperties iplProperties)
        {
            // Left null on every failure path so that "could not read" can be told apart from
            // "read and differs".
            bool? result = null;

            if (IsConnected)
            {
                try
                {
                    // Identical to the request in ReadIPLSettings. The reply is deserialized into
                    // the update response type because read and update answers share one body
                    // shape here.
                    var readIplSettingsCommandRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = "/server/ipl" } };
                    var iplSettingsReadCommandRequest = $"{JsonConvert.SerializeObject(readIplSettingsCommandRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending read IPl settings command to Processor: {ProcessorIPAddress} | {IplSettingUpdateRequest}", RemoteIpAddress, iplSettingsReadCommandRequest);

                    var updateIplCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<IplPropertiesUpdateCommandResponse>(iplSettingsReadCommandRequest);
                    // Only a "200 OK" header reaches the comparison; any other status leaves the
                    // result null.
                    if (updateIplCommandResponse.Header.StatusCode == "200 OK")
                    {
                        var processorIplProperties = updateIplCommandResponse.Body.Server.IPLProperties;
                        Log.LogDebug("IPLProperties received from Processor: {ProcessorIPAddress} | SystemNumber: {SystemNumber} | SystemAddress: {SystemAddress} | ProcessorNumber: {ProcessorNumber} | StatusCode: {StatusCode}",
                            RemoteIpAddress, processorIplProperties?.SystemNumber, processorIplProperties?.SystemAddress, processorIplProperties?.ProcessorID, updateIplCommandResponse.Header.StatusCode);
                        // The processor's properties may be null, since the log line above treats
                        // them as optional. The outcome then depends on how IplProperties.Equals
                        // handles a null argument.
                        result = iplProperties.Equals(processorIplProperties);
                    }
                    else
                    {
                        Log.LogDebug("Error in reading IPl settings from Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", RemoteIpAddress, updateIplCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading IPl settings from Processor: {ProcessorIPAddress} | Connection Status:{ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            else
            {
                Log.LogDebug("SSL connection is not active so not updating ipl settings and also not pushing network settings.");
            }
            return result;
        }

        /// <summary>
        /// Asks the processor to use CompatibleLeapMajorVersion for this session and records the
        /// version it reports back. On success the result holds a Version built from the reply's
        /// major and minor numbers; for example, a reply of major 3 and minor 201 gives version
        /// 3.201. When disconnected or on an exception, the default value is returned untouched.
        /// </summary>
        public LeapVersionResult SetLeapVersion()
        {
            // Assigned through its members below, so the default value is what callers receive on
            // the disconnected and exception paths.
            LeapVersionResult result = default;
            if (IsConnected)
            {
                try
                {
                    // Only the major version is offered; the processor decides the minor version
                    // and returns it in the same client-setting body.
                    var versionUpdateRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/clientsetting" }, Body = new { ClientSetting = new { ClientMajorVersion = CompatibleLeapMajorVersion } } };
                    var leapVersionUpdateRequest = $"{JsonConvert.SerializeObject(versionUpdateRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Leap version update command to Processor: {ProcessorIPAddress} | {LeapVersionUpdateRequest}", RemoteIpAddress, leapVersionUpdateRequest);

                    var clientSettingCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<ClientSettingCommandResponse>(leapVersionUpdateRequest);
                    // Any 200 reply counts as valid even if the returned major version differs
                    // from the requested one. IsVersionValid only reflects the status code.
                    if (clientSettingCommandResponse.Header.StatusCode == "200 OK")
                    {
                        // Both numbers are read from the response, not from the constants, so the
                        // Version reflects what the processor actually agreed to.
                        result.ProcLeapVersion = new Version(clientSettingCommandResponse.Body.ClientSetting.ClientMajorVersion, clientSettingCommandResponse.Body.ClientSetting.ClientMinorVersion);
                        result.IsVersionValid = true;
                        Log.LogDebug("Leap Version successfully updated to {LeapMajorVersion} | Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", CompatibleLeapMajorVersion, RemoteIpAddress, clientSettingCommandResponse.Header.StatusCode);
                    }
                    else
                    {
                        Log.LogDebug("Error in updating Leap Version to {LeapMajorVersion} | Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", CompatibleLeapMajorVersion, RemoteIpAddress, clientSettingCommandResponse.Header.StatusCode);
                        // Explicitly clears both members so a non-200 reply is distinguishable
                        // from a success by IsVersionValid alone.
                        result.IsVersionValid = false;
                        result.ProcLeapVersion = null;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in updating Leap Version to {LeapMajorVersion} | Processor: {ProcessorIPAddress} | Connection Status: {ConnectionStatus}", CompatibleLeapMajorVersion, RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Updates network interface 1 with static IPv4 and SOCKS5 proxy values and confirms them
        /// against the echoed interface. Either argument may be null: its verification then counts
        /// as passed because of the ?? true fallback. When disconnected or on failure, the returned
        /// object keeps its default values.
        /// </summary>
        public NetworkSettingsUpdateReponse PushNetworkSettings(Ipv4Properties ipv4Properties, Socks5ProxyProperties socks5ProxyProperties)
        {
            var networkSettingsUpdateReponse = new NetworkSettingsUpdateReponse();

            if (IsConnected)
            {
                try
                {
                    // Both property objects are serialized as given. The shared serializer
                    // settings decide whether null members appear in the body.
                    var networkInterfaceUpdateRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/networkinterface/1" }, Body = new { NetworkInterface = new { IPv4Properties = ipv4Properties, SOCKS5ProxyProperties = socks5ProxyProperties } } };
                    var leapNetworkSettingsUpdateRequest = $"{JsonConvert.SerializeObject(networkInterfaceUpdateRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Static IP network settings command to Processor: {ProcessorIPAddress} | {NetworkSettingsRequest}", RemoteIpAddress, leapNetworkSettingsUpdateRequest);

                    var networkUpdateCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NetworkSettingCommandResponse>(leapNetworkSettingsUpdateRequest);
                    // Success needs all three checks: a 200 status, IPv4 values matching the echo
                    // (or no IPv4 given) and proxy values matching the echo (or no proxy given). A
                    // 200 reply that echoes different values is treated as a failure.
                    if (networkUpdateCommandResponse.Header.StatusCode == "200 OK" && (ipv4Properties?.VerifyIPv4ResponseIsValid(networkUpdateCommandResponse) ?? true) && (socks5ProxyProperties?.VerifySOCKS5ProxyPropertiesResponseIsValid(networkUpdateCommandResponse) ?? true))
                    {
                        networkSettingsUpdateReponse.IsSuccessful = true;
                        // ProgressResources in the header is taken as the signal that the
                        // processor will restart its network stack. Callers can use this flag to
                        // expect a dropped connection.
                        networkSettingsUpdateReponse.IsNetworkRestartExpected = networkUpdateCommandResponse.Header.ProgressResources != null;
                        Log.LogDebug("Network settings successfully pushed to Processor: {ProcessorIPAddress} | IPAddress: {IPAddress} | SubnetMask: {SubnetMask} | Gateway: {Gateway} | Primary DNS: {PrimaryDNS} |  Secondary DNS: {SecondaryDNS} | StatusCode: {StatusCode}",
                            RemoteIpAddress, ipv4Properties?.IP, ipv4Properties?.SubnetMask, ipv4Properties?.Gateway, ipv4Properties?.DNS1, ipv4Properties?.DNS2, networkUpdateCommandResponse.Header.StatusCode);
                    }
                    else
                    {
                        Log.LogDebug("Error in pushing network settings to Processor: {ProcessorIPAddress} | IPAddress: {IPAddress} | SubnetMask: {SubnetMask} | Gateway: {Gateway} | Primary DNS: {PrimaryDNS} | Secondary DNS: {SecondaryDNS} | StatusCode: {StatusCode}",
                            RemoteIpAddress, ipv4Properties?.IP, ipv4Properties?.SubnetMask, ipv4Properties?.Gateway, ipv4Properties?.DNS1, ipv4Properties?.DNS2, networkUpdateCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in pushing network settings to Processor: {ProcessorIPAddress} | IPAddress: {IPAddress} | SubnetMask: {SubnetMask} | Gateway: {Gateway} | Primary DNS: {PrimaryDNS} | Secondary DNS: {SecondaryDNS} |Connection Status: {ConnectionStatus}",
                        RemoteIpAddress, ipv4Properties?.IP, ipv4Properties?.SubnetMask, ipv4Properties?.Gateway, ipv4Properties?.DNS1, ipv4Properties?.DNS2, SSLConnectionStatus.ToString());
                }
            }
            return networkSettingsUpdateReponse;
        }

        /// <summary>
        /// Same flow as PushNetworkSettings but also sends IPv6 properties. It requires that the
        /// processor's echo passes VerifyIPv6ResponseIsValid in addition to the IPv4 and proxy
        /// checks.
        /// </summary>
        public NetworkSettingsUpdateReponse PushNetworkSettingsSupportsIPv6(Ipv4Properties ipv4Properties, IPv6Properties ipv6Properties, Socks5ProxyProperties socks5ProxyProperties)
        {
            var networkSettingsUpdateReponse = new NetworkSettingsUpdateReponse();

            if (IsConnected)
            {
                try
                {
                    // The IPv6 object is added under its own key next to the IPv4 and proxy
                    // objects in the same interface body.
                    var networkInterfaceUpdateRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/networkinterface/1" }, Body = new { NetworkInterface = new { IPv4Properties = ipv4Properties, Ipv6Properties = ipv6Properties, SOCKS5ProxyProperties = socks5ProxyProperties } } };
                    var leapNetworkSettingsUpdateRequest = $"{JsonConvert.SerializeObject(networkInterfaceUpdateRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Static IP network settings command to Processor: {ProcessorIPAddress} | {NetworkSettingsRequest}", RemoteIpAddress, leapNetworkSettingsUpdateRequest);

                    var networkUpdateCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NetworkSettingCommandResponse>(leapNetworkSettingsUpdateRequest);
                    // The IPv6 check is called directly on the argument, unlike the IPv4 and proxy
                    // checks, which use ?. with a true fallback.
                    if (networkUpdateCommandResponse.Header.StatusCode == "200 OK" && (ipv4Properties?.VerifyIPv4ResponseIsValid(networkUpdateCommandResponse) ?? true) && (socks5ProxyProperties?.VerifySOCKS5ProxyPropertiesResponseIsValid(networkUpdateCommandResponse) ?? true) && ipv6Properties.VerifyIPv6ResponseIsValid(networkUpdateCommandResponse))
                    {
                        networkSettingsUpdateReponse.IsSuccessful = true;
                        networkSettingsUpdateReponse.IsNetworkRestartExpected = networkUpdateCommandResponse.Header.ProgressResources != null;
                        var logMessage = "Network settings successfully pushed to Processor:";
                        Log.LogDebug("{LogMessage} {ProcessorIPAddress} | IPAddress: {IPAddress} | SubnetMask: {SubnetMask} | Gateway: {Gateway} | Primary DNS: {PrimaryDNS} |  Secondary DNS: {SecondaryDNS} | IPv6ULAInterfaceId: {IPv6ULA} | SocksProxyEnabledState :{SocksProxyEnabled} | SocksProxyHostName: {SocksProxyHostName}|SocksProxyPortNumber: {SocksProxyPort}|StatusCode: {StatusCode}",
                            logMessage, RemoteIpAddress, ipv4Properties?.IP, ipv4Properties?.SubnetMask, ipv4Properties?.Gateway, ipv4Properties?.DNS1, ipv4Properties?.DNS2, ipv6Properties?.UniqueLocalUnicastAddresses, socks5ProxyProperties?.EnabledState, socks5ProxyProperties?.Hostname, socks5ProxyProperties?.Port, networkUpdateCommandResponse.Header.StatusCode);
                    }
                    else
                    {
                        var logMessage = "Error in pushing network settings to Processor:";
                        Log.LogDebug("{LogMessage} {ProcessorIPAddress} | IPAddress: {IPAddress} | SubnetMask: {SubnetMask} | Gateway: {Gateway} | Primary DNS: {PrimaryDNS} |  Secondary DNS: {SecondaryDNS} | IPv6ULAInterfaceId: {IPv6ULA} | SocksProxyEnabledState :{SocksProxyEnabled} | SocksProxyHostName: {SocksProxyHostName}|SocksProxyPortNumber: {SocksProxyPort}|StatusCode: {StatusCode}",
                            logMessage, RemoteIpAddress, ipv4Properties?.IP, ipv4Properties?.SubnetMask, ipv4Properties?.Gateway, ipv4Properties?.DNS1, ipv4Properties?.DNS2, ipv6Properties?.UniqueLocalUnicastAddresses, socks5ProxyProperties?.EnabledState, socks5ProxyProperties?.Hostname, socks5ProxyProperties?.Port, networkUpdateCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in pushing network settings to Processor: {ProcessorIPAddress} | IPAddress: {IPAddress} | SubnetMask: {SubnetMask} | Gateway: {Gateway} | Primary DNS: {PrimaryDNS} | Secondary DNS: {SecondaryDNS} |Connection Status: {ConnectionStatus}",
                        RemoteIpAddress, ipv4Properties?.IP, ipv4Properties?.SubnetMask, ipv4Properties?.Gateway, ipv4Properties?.DNS1, ipv4Properties?.DNS2, SSLConnectionStatus.ToString());
                }
            }
            return networkSettingsUpdateReponse;
        }

        /// <summary>
        /// Switches interface 1 to DHCP, sending only the addressing type plus optional SOCKS5
        /// proxy values. Success means a 200 status, an echoed IPv4 type of DHCP and, when a proxy
        /// was given, a matching echoed proxy.
        /// </summary>
        public NetworkSettingsUpdateReponse PushDHCPNetworkSetting(Socks5ProxyProperties socks5ProxyProperties)
        {
            var networkSettingsUpdateReponse = new NetworkSettingsUpdateReponse();

            if (IsConnected)
            {
                try
                {
                    // Stands in for the IPv4 properties so the body carries only the type.
                    // NetworkInterfaceTypes.DHCP.ToString() gives the enum member's name, which is
                    // also what the echo is compared against.
                    var interfaceType = new { Type = NetworkInterfaceTypes.DHCP.ToString() };

                    // No static address, mask, gateway or DNS values are sent. The processor is
                    // expected to obtain them itself.
                    var networkInterfaceUpdateRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/networkinterface/1" }, Body = new { NetworkInterface = new { IPv4Properties = interfaceType, SOCKS5ProxyProperties = socks5ProxyProperties } } };
                    var leapNetworkSettingsUpdateRequest = $"{JsonConvert.SerializeObject(networkInterfaceUpdateRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending DHCP network settings command to Processor: {ProcessorIPAddress} | {NetworkSettingsRequest}", RemoteIpAddress, leapNetworkSettingsUpdateRequest);

                    var networkUpdateCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NetworkSettingCommandResponse>(leapNetworkSettingsUpdateRequest);
                    // The echoed IPv4 Type must read exactly as the enum name. A processor that
                    // answers 200 but still reports a static type makes the push fail.
                    if (networkUpdateCommandResponse.Header.StatusCode == "200 OK" && (networkUpdateCommandResponse.Body.NetworkInterface.IPv4Properties.Type == NetworkInterfaceTypes.DHCP.ToString())
                        && (socks5ProxyProperties?.VerifySOCKS5ProxyPropertiesResponseIsValid(networkUpdateCommandResponse) ?? true))
                    {
                        networkSettingsUpdateReponse.IsSuccessful = true;
                        networkSettingsUpdateReponse.IsNetworkRestartExpected = networkUpdateCommandResponse.Header.ProgressResources != null;

                        Log.LogDebug("DHCP setting successfully pushed to Processor: {ProcessorIPAddress} | StatusCode: {StatusCode} | IsNetworkRestartExpected: {IsNetworkRestartExpected}"
                            , RemoteIpAddress, networkUpdateCommandResponse.Header.StatusCode, networkSettingsUpdateReponse.IsNetworkRestartExpected);
                    }
                    else
                    {
                        Log.LogDebug("Error in pushing DHCP setting to Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", RemoteIpAddress, networkUpdateCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in pushing DHCP setting to Processor: {ProcessorIPAddress} | Connection Status: {ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return networkSettingsUpdateReponse;
        }

        /// <summary>
        /// DHCP variant that also sends the IPv6 unique local unicast address list. The reply must
        /// pass the IPv6 check as well as the DHCP type and proxy checks. ipv6Properties is
        /// dereferenced before the request is built, so the method expects a non-null value.
        /// </summary>
        public NetworkSettingsUpdateReponse PushDHCPNetworkSettingWithIPv6(IPv6Properties ipv6Properties, Socks5ProxyProperties socks5ProxyProperties)
        {
            var networkSettingsUpdateReponse = new NetworkSettingsUpdateReponse();

            if (IsConnected)
            {
                try
                {
                    var interfaceType = new { Type = NetworkInterfaceTypes.DHCP.ToString() };
                    // Only the unique local unicast addresses are copied from the IPv6 properties;
                    // all other IPv6 members stay out of the request.
                    var ipv6UlaIdList = new { UniqueLocalUnicastAddresses = ipv6Properties.UniqueLocalUnicastAddresses };

                    // The reduced IPv4 and IPv6 objects replace the full property types in the
                    // interface body.
                    var networkInterfaceUpdateRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/networkinterface/1" }, Body = new { NetworkInterface = new { IPv4Properties = interfaceType, Ipv6Properties = ipv6UlaIdList, SOCKS5ProxyProperties = socks5ProxyProperties } } };
                    var leapNetworkSettingsUpdateRequest = $"{JsonConvert.SerializeObject(networkInterfaceUpdateRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending DHCP network settings command to Processor: {ProcessorIPAddress} | {NetworkSettingsRequest}", RemoteIpAddress, leapNetworkSettingsUpdateRequest);

                    var networkUpdateCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NetworkSettingCommandResponse>(leapNetworkSettingsUpdateRequest);
                    // VerifyIPv6ResponseIsValid receives the full ipv6Properties, while the
                    // request carried only the address list, so the check compares against the
                    // caller's complete object.
                    if (networkUpdateCommandResponse.Header.StatusCode == "200 OK" && (networkUpdateCommandResponse.Body.NetworkInterface.IPv4Properties.Type == NetworkInterfaceTypes.DHCP.ToString()) && ipv6Properties.VerifyIPv6ResponseIsValid(networkUpdateCommandResponse)
                    && (socks5ProxyProperties?.VerifySOCKS5ProxyPropertiesResponseIsValid(networkUpdateCommandResponse) ?? true))
                    {
                        networkSettingsUpdateReponse.IsSuccessful = true;
                        networkSettingsUpdateReponse.IsNetworkRestartExpected = networkUpdateCommandResponse.Header.ProgressResources != null;

                        Log.LogDebug("DHCP setting successfully pushed to Processor: {ProcessorIPAddress} | StatusCode: {StatusCode} | IPv6ULAInterfaceId: {IPv6ULA} | IsNetworkRestartExpected: {IsNetworkRestartExpected}"
                            , RemoteIpAddress, networkUpdateCommandResponse.Header.StatusCode, ipv6Properties.UniqueLocalUnicastAddresses, networkSettingsUpdateReponse.IsNetworkRestartExpected);
                    }
                    else
                    {
                        Log.LogDebug("Error in pushing DHCP setting to Processor: {ProcessorIPAddress} | StatusCode: {StatusCode} | IPv6ULAInterfaceId: {IPv6ULA}",
                            RemoteIpAddress, networkUpdateCommandResponse.Header.StatusCode, ipv6Properties.UniqueLocalUnicastAddresses);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in pushing DHCP setting to Processor: {ProcessorIPAddress} | Connection Status: {ConnectionStatus} | IPv6ULAInterfaceId: {IPv6ULA}",
                        RemoteIpAddress, SSLConnectionStatus.ToString(), ipv6Properties.UniqueLocalUnicastAddresses);
                }
            }
            else
            {
                // This is the only push method that logs the disconnected case; the others return
                // their default response silently.
                Log.LogDebug("sslConnectionStatus is NOT connected, its status is instead >>>> {sslConnectionStatus} and so pushing network settings isn't even attempted. :(", sslConnectionStatus);
            }

            return networkSettingsUpdateReponse;
        }

        /// <summary>
        /// Writes system number, system address and processor ID to /server/ipl. The method returns
        /// true only when the processor's echo contains all three with the same values. A 200
        /// status alone is not enough.
        /// </summary>
        public bool PushIplProperties(IplProperties iplProperties)
        {
            bool isSuccessful = false;

            if (IsConnected)
            {
                try
                {
                    // Builds a fresh anonymous object holding just the three fields, so other
                    // members of IplProperties never reach the processor.
                    var updateIplCommandRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/server/ipl" }, Body = new { Server = new { IPLProperties = new { iplProperties.SystemNumber, iplProperties.SystemAddress, iplProperties.ProcessorID } } } };
                    var iplSettingUpdateRequest = $"{JsonConvert.SerializeObject(updateIplCommandRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending IPl settings command to Processor: {ProcessorIPAddress} | {IplSettingUpdateRequest}", RemoteIpAddress, iplSettingUpdateRequest);

                    var updateIplCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<IplPropertiesUpdateCommandResponse>(iplSettingUpdateRequest);
                    if (updateIplCommandResponse.Header.StatusCode == "200 OK")
                    {
                        var processorIplProperties = updateIplCommandResponse.Body.Server.IPLProperties;
                        // Compares field by field rather than calling Equals, as
                        // MatchIplProperties does. A missing echoed object fails the push.
                        if (processorIplProperties != null && processorIplProperties.SystemAddress == iplProperties.SystemAddress && processorIplProperties.SystemNumber == iplProperties.SystemNumber && processorIplProperties.ProcessorID == iplProperties.ProcessorID)
                        {
                            isSuccessful = true;
                            Log.LogDebug("IPLProperties successfully pushed to Processor: {ProcessorIPAddress} | SystemNumber: {SystemNumber} | SystemAddress: {SystemAddress} | ProcessorNumber: {ProcessorNumber} | StatusCode: {StatusCode}",
                                RemoteIpAddress, iplProperties.SystemNumber, iplProperties.SystemAddress, iplProperties.ProcessorID, updateIplCommandResponse.Header.StatusCode);
                        }
                        else
                        {
                            Log.LogDebug("Error in pushing IPl settings to Processor: {ProcessorIPAddress} | SystemNumber: {SystemNumber} | SystemAddress: {SystemAddress} | ProcessorNumber: {ProcessorNumber} | StatusCode: {StatusCode}",
                                RemoteIpAddress, iplProperties.SystemNumber, iplProperties.SystemAddress, iplProperties.ProcessorID, updateIplCommandResponse.Header.StatusCode);
                        }
                    }
                    else
                    {
                        Log.LogDebug("Error in pushing IPl settings to Processor: {ProcessorIPAddress} | SystemNumber: {SystemNumber} | SystemAddress: {SystemAddress} | ProcessorNumber: {ProcessorNumber} | StatusCode: {StatusCode}",
                            RemoteIpAddress, iplProperties.SystemNumber, iplProperties.SystemAddress, iplProperties.ProcessorID, updateIplCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in pushing IPl settings to Processor: {ProcessorIPAddress} | SystemNumber: {SystemNumber} | SystemAddress: {SystemAddress} | ProcessorNumber: {ProcessorNumber} | Connection Status:{ConnectionStatus}",
                        RemoteIpAddress, iplProperties.SystemNumber, iplProperties.SystemAddress, iplProperties.ProcessorID, SSLConnectionStatus.ToString());
                }
            }
            return isSuccessful;
        }

        /// <summary>
        /// To Configure Cloud URLs
        /// </summary>
        public bool ConfigureCloudUrls(string brokerUrl, string authUrl, string awsS3Url)
        {
            // This public entry checks the connection itself because the helpers it calls do not.
            // Returning early avoids a read that would only log an error.
            if (!IsConnected)
            {
                Log.LogDebug("Cannot configure cloud urls - not connected to processor {IpAddress}", RemoteIpAddress);
                return false;
            }

            Log.LogDebug("Reading current cloud urls from Processor: {IpAddress}", RemoteIpAddress);

            // The read goes through the semaphore-guarded typed sender. A null result means an
            // exception or a disconnected state, and both are folded into the false return below.
            var configureCloudUrlResponse = ReadCloudServiceConfiguration();
            if (configureCloudUrlResponse == null || configureCloudUrlResponse.Header?.StatusCode != "200 OK")
            {
                return false;
            }

            // Check if we have a valid cloud service
            if (configureCloudUrlResponse.Body?.Service?.Type != "Cloud")
            {
                Log.LogWarning("Service Type is not 'Cloud' on Processor: {IpAddress} | Type: {Type}",
                    RemoteIpAddress, configureCloudUrlResponse.Body?.Service?.Type ?? "null");
                return false;
            }

            // Reaching this point means the read succeeded and the service type is exactly
            // "Cloud"; any other type, including a missing one, has already returned false.
            Log.LogDebug("Cloud service found on Processor: {IpAddress}, proceeding with update", RemoteIpAddress);

            // Only the broker URL decides whether an update is needed. If the current broker URL
            // already equals brokerUrl, the method returns true without sending anything, even if
            // authUrl or awsS3Url differ from what the processor holds.
            if (configureCloudUrlResponse.Body?.Service?.CloudProperties?.BrokerProvisionerHost?.Url == brokerUrl)
            {
                return true;
            }
            // The outcome of the update request decides the return value; there is no follow-up
            // read to confirm the change.
            var updateCloudServiceResponse = PushCloudURLtoProc(brokerUrl, authUrl, awsS3Url);

            return updateCloudServiceResponse;
        }

        /// <summary>
        /// Reads the cloud service entry and returns the raw response whatever its status, so the
        /// caller can apply its own checks. It returns null only when the typed sender yields
        /// nothing or something throws.
        /// </summary>
        private CloudServiceResponse ReadCloudServiceConfiguration()
        {
            try
            {
                // The typed request object carries its own URL and request type; this class only
                // hands it to the sender.
                var readCloudServiceUrls = new ReadCloudServiceUrlsRequest();
                Log.LogDebug("Sending cloud urls READ request to Processor: {IpAddress}", RemoteIpAddress);

                // The typed sender catches its own exceptions and returns default, so a failed
                // exchange normally arrives here as null rather than as an exception.
                var response = SendRequestAndGetBackResponse<CloudServiceResponse>(readCloudServiceUrls);

                // The null-conditional chain lets a null response, header or status all fall
                // through to the warning branch.
                if (response?.Header?.StatusCode == "200 OK")
                {
                    Log.LogDebug("Successfully read cloud urls from Processor: {IpAddress} | Type: {Type} | BrokerUrl: {BrokerUrl} | AuthUrl: {AuthUrl} | AwsS3Url: {AwsS3Url}",
                        RemoteIpAddress,
                        response.Body?.Service?.Type,
                        response.Body?.Service?.CloudProperties?.BrokerProvisionerHost?.Url ?? "not set",
                        response.Body?.Service?.CloudProperties?.DeviceAuthHost?.Url ?? "not set",
                        response.Body?.Service?.CloudProperties?.AwsS3Host?.Url ?? "not set");
                }
                else
                {
                    Log.LogWarning("Cloud urls READ failed on Processor: {IpAddress} | StatusCode: {StatusCode}",
                        RemoteIpAddress, response?.Header?.StatusCode);
                }
                // Returned even on a non-200 status; ConfigureCloudUrls checks the status itself.
                return response;
            }
            catch (Exception ex)
            {
                // Reached only if logging or request construction throws, since the sender already
                // swallows exchange errors.
                Log.LogError(ex, "Error reading cloud urls from Processor: {IpAddress}", RemoteIpAddress);
                return null;
            }
        }
        /// <summary>
        /// Sends all three URLs in one update and returns true only on a 200 reply. The echoed URLs
        /// are logged but not compared with the ones sent.
        /// </summary>
        private bool PushCloudURLtoProc(string brokerUrl, string authUrl, string awsS3Url)
        {
            try
            {
                // Null arguments are passed as is; how UpdateCloudServiceRequest serializes them
                // decides what the processor receives.
                var updateCloudServiceUrlRequest = new UpdateCloudServiceRequest(
                    brokerUrl,
                    authUrl,
                    awsS3Url
                );

                // "default" here is only log text shown for a null argument; it is not sent to the
                // processor.
                Log.LogDebug("Sending cloud urls UPDATE request to Processor: {IpAddress} | BrokerUrl: {BrokerUrl} | AuthUrl: {AuthUrl} | AwsS3Url: {AwsS3Url}",
                    RemoteIpAddress, brokerUrl ?? "default", authUrl ?? "default", awsS3Url ?? "default");

                // Same guarded path as the read, so this call waits for any ping or typed request
                // already in progress.
                var response = SendRequestAndGetBackResponse<CloudServiceResponse>(updateCloudServiceUrlRequest);

                // Any other status, or a null response from a failed exchange, returns false.
                if (response?.Header?.StatusCode == "200 OK")
                {
                    Log.LogInformation("Successfully updated cloud urls on Processor: {IpAddress} | BrokerUrl: {BrokerUrl} | AuthUrl: {AuthUrl} | AwsS3Url: {AwsS3Url}",
                        RemoteIpAddress,
                        response.Body?.Service?.CloudProperties?.BrokerProvisionerHost?.Url ?? "default",
                        response.Body?.Service?.CloudProperties?.DeviceAuthHost?.Url ?? "default",
                        response.Body?.Service?.CloudProperties?.AwsS3Host?.Url ?? "default");
                    return true;
                }
                else
                {
                    Log.LogWarning("Failed to update cloud urls on Processor: {IpAddress} | StatusCode: {StatusCode}",
                        RemoteIpAddress, response?.Header?.StatusCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error updating cloud urls on Processor: {IpAddress}", RemoteIpAddress);
                return false;
            }
        }

        /// <summary>
        /// To Configure OnPrem
        /// </summary>
        public bool ConfigureForOnPrem(string OnPremProcUrl, string deviceAuthUrl, string storageUrl)
        {
            // Uses the cloud path unchanged: the on-premises processor URL fills the broker slot,
            // so the existing service must still report type "Cloud", and a matching broker URL
            // skips the update.
            Log.LogInformation("Configuring OnPrem server on Processor: {IpAddress} | OnPremProcUrl: {OnPremProcUrl}",
               RemoteIpAddress, OnPremProcUrl);

            // Argument order matters: the first argument is the URL compared against the current
            // broker URL.
            return ConfigureCloudUrls(OnPremProcUrl, deviceAuthUrl, storageUrl);
        }

        /// <summary>
        /// Reads interface 1 and returns only its IPv4 portion. The result is null when
        /// disconnected, on a non-200 status or on an exception. Proxy and IPv6 data in the same
        /// reply are discarded.
        /// </summary>
        public Ipv4Properties ReadNetworkSettings()
        {
            Ipv4Properties result = null;

            if (IsConnected)
            {
                try
                {
                    // This is the same resource the push methods update; reading it needs no body.
                    var readNetworkCommandRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = "/networkinterface/1" } };
                    var networkSettingsReadCommandRequest = $"{JsonConvert.SerializeObject(readNetworkCommandRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Read Network settings command to Processor: {ProcessorIPAddress} | {NetworkSettingsRequest}", RemoteIpAddress, networkSettingsReadCommandRequest);

                    var networkReadCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NetworkSettingCommandResponse>(networkSettingsReadCommandRequest);
                    if (networkReadCommandResponse.Header.StatusCode == "200 OK")
                    {
                        // Assigned before the log line, so the value is already set if logging its
                        // members then throws.
                        result = networkReadCommandResponse.Body.NetworkInterface.IPv4Properties;
                        Log.LogDebug("Network setting received from Processor: {ProcessorIPAddress} | Type: {NetworkType} | IPAddress: {IPAddress} | SubnetMask: {SubnetMask} | Gateway: {Gateway} | Primary DNS: {PrimaryDNS} |  Secondary DNS: {SecondaryDNS}",
                            RemoteIpAddress, result.Type, result.IP, result.SubnetMask, result.Gateway, result.DNS1, result.DNS2);
                    }
                    else
                    {
                        Log.LogDebug("Error in reading network setting from Processor: {ProcessorIPAddress} | Status Code: {StatusCode}", RemoteIpAddress, networkReadCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading network setting from Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return result;
        }


        /// <summary>
        /// Returns the HTTPS proxy part of /networkproxy, or null when disconnected, on failure or
        /// when the reply has no proxy object.
        /// </summary>
        public HttpsProxyProperties ReadNetworkProxySettings()
        {
            HttpsProxyProperties result = null;
            if (IsConnected)
            {
                try
                {
                    var readNetworkProxyRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = "/networkproxy" } };
                    var networkProxyReadRequest = $"{JsonConvert.SerializeObject(readNetworkProxyRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    var networkProxyCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NetworkProxyCommandResponse>(networkProxyReadRequest);
                    if (networkProxyCommandResponse.Header.StatusCode == "200 OK")
                    {
                        // The ?. tolerates a 200 reply without a NetworkProxy object and yields
                        // null in that case.
                        result = networkProxyCommandResponse.Body.NetworkProxy?.HTTPSProxyProperties;
                        Log.LogDebug("Network proxy setting received from Processor: {ProcessorIPAddress} | EnabledState: {EnabledState} | Host: {Host} | Port: {Port}",
                                            RemoteIpAddress, result?.EnabledState, result?.ServerNetworkAddress?.Host, result?.ServerNetworkAddress?.Port);
                    }
                    else
                    {
                        Log.LogDebug("Error in reading network proxy setting from Processor: {ProcessorIPAddress} | Status Code: {StatusCode}", RemoteIpAddress, networkProxyCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading network proxy setting from Processor: {ProcessorIPAddress} | Connection status: {ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Writes HTTPS proxy settings and returns true only when the reply is 200 and
        /// VerifyHttpsProxyPropertiesResponseIsValid accepts the echoed values. A non-200 status
        /// returns false without a log entry, since there is no else branch.
        /// </summary>
        public bool PushNetworkProxySettings(HttpsProxyProperties httpsProxyProperties)
        {
            var isSuccessful = false;

            if (IsConnected)
            {
                try
                {
                    // The caller's object is sent whole under HTTPSProxyProperties.
                    var networkProxyUpdateRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/networkproxy" }, Body = new { NetworkProxy = new { HTTPSProxyProperties = httpsProxyProperties } } };
                    var leapNetworkProxySettingsUpdateRequest = $"{JsonConvert.SerializeObject(networkProxyUpdateRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    var networkProxyUpdateCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NetworkProxyCommandResponse>(leapNetworkProxySettingsUpdateRequest);
                    if (networkProxyUpdateCommandResponse.Header.StatusCode == "200 OK")
                    {
                        // The method is called on the argument, so httpsProxyProperties has to be
                        // non-null for this step to run.
                        if (httpsProxyProperties.VerifyHttpsProxyPropertiesResponseIsValid(networkProxyUpdateCommandResponse))
                        {
                            isSuccessful = true;
                            Log.LogDebug("Network Proxy settings successfully pushed to Processor: {ProcessorIPAddress} | EnabledState: {EnabledState} | Host: {Host} | Port: {Port} | StatusCode: {StatusCode}",
                                RemoteIpAddress, httpsProxyProperties.EnabledState, httpsProxyProperties.ServerNetworkAddress?.Host, httpsProxyProperties.ServerNetworkAddress?.Port, networkProxyUpdateCommandResponse.Header.StatusCode);
                        }
                        else
                        {
                            Log.LogDebug("Error in pushing Network Proxy settings to Processor: {ProcessorIPAddress} | EnabledState: {EnabledState} | Host: {Host} | Port: {Port} | StatusCode: {StatusCode}",
                                RemoteIpAddress, httpsProxyProperties.EnabledState, httpsProxyProperties.ServerNetworkAddress?.Host, httpsProxyProperties.ServerNetworkAddress?.Port, networkProxyUpdateCommandResponse.Header.StatusCode);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in pushing Network Proxy settings to Processor: {ProcessorIPAddress} | EnabledState: {EnabledState} | Host: {Host} | Port: {Port} |Connection Status: {ConnectionStatus}",
                        RemoteIpAddress, httpsProxyProperties.EnabledState, httpsProxyProperties.ServerNetworkAddress?.Host, httpsProxyProperties.ServerNetworkAddress?.Port, SSLConnectionStatus.ToString());
                }
            }
            return isSuccessful;
        }

        /// <summary>
        /// Reads /ntpserver and returns its settings object, or null when disconnected, on failure,
        /// or when the body lacks NTPServer. Null checks run through the whole response chain, so a
        /// partial reply never throws here.
        /// </summary>
        public NtpServerSettings ReadNTPServerProperties()
        {
            NtpServerSettings result = null;
            if (IsConnected)
            {
                try
                {
                    var readNtpServerRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = "/ntpserver" } };
                    var ntpServerReadRequest = $"{JsonConvert.SerializeObject(readNtpServerRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    var NtpServerCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NtpServerSettingsCommandResponse>(ntpServerReadRequest);
                    // Unlike most reads, a missing header or status is tolerated and routed to the
                    // error branch.
                    if (NtpServerCommandResponse?.Header?.StatusCode == "200 OK")
                    {
                        result = NtpServerCommandResponse.Body?.NTPServer;
                        Log.LogDebug("NTP Server settings received from Processor: {ProcessorIPAddress} | ConfigurationType: {ConfigurationType}", RemoteIpAddress, result?.ConfigurationType);
                        if (result != null)
                        {
                            // The configuration type is compared as the enum member name. Only
                            // static configurations have a host worth logging.
                            if (result.ConfigurationType == NtpServerConfigurationType.Static.ToString())
                            {
                                Log.LogDebug("NTP Server address for Processor: {ProcessorIPAddress} | Hostname: {Hostname}", RemoteIpAddress, result.StaticNTPServers.FirstOrDefault()?.Host);
                            }
                        }
                    }
                    else
                    {
                        Log.LogError("Error in reading NTP server settings for Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", RemoteIpAddress, NtpServerCommandResponse?.Header?.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading NTP server settings for Processor: {ProcessorIPAddress} |Connection Status: {ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return result;
        }
        /// <summary>
        /// Sends the caller's NTP settings whole and returns true only if the reply is 200 and
        /// ValidateNtpServerSettingsResponse accepts the echoed NTPServer. A null echo is passed to
        /// that validator as is.
        /// </summary>
        public bool UpdateNTPServerProperties(NtpServerSettings ntpServerSettings)
        {
            var isSuccessful = false;
            if (IsConnected)
            {
                try
                {
                    // The entire settings object goes under NTPServer with no field filtering.
                    var ntpUpdateRequest = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/ntpserver" }, Body = new { NTPServer = ntpServerSettings } };

                    var ntpUpdateCommandRequest = $"{JsonConvert.SerializeObject(ntpUpdateRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    var ntpUpdateCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<NtpServerSettingsCommandResponse>(ntpUpdateCommandRequest);
                    // Short-circuit order matters: validation runs only after the status check
                    // passes, so a failed reply never reaches the validator.
                    if (ntpUpdateCommandResponse?.Header?.StatusCode == "200 OK" && ntpServerSettings.ValidateNtpServerSettingsResponse(ntpUpdateCommandResponse.Body?.NTPServer))
                    {
                        isSuccessful = true;
                        Log.LogDebug("NTP Server settings successfully pushed to Processor: {ProcessorIPAddress} | ConfigurationType: {ConfigurationType} | StatusCode: {StatusCode}",
                            RemoteIpAddress, ntpUpdateCommandResponse.Body.NTPServer.ConfigurationType, ntpUpdateCommandResponse.Header.StatusCode);
                    }
                    else
                    {
                        Log.LogError("Error in updating NTP server settings for Processor: {ProcessorIPAddress} | ConfigurationType: {ConfigurationType} | StatusCode: {StatusCode}",
                            RemoteIpAddress, ntpServerSettings.ConfigurationType, ntpUpdateCommandResponse?.Header?.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in updating NTP server settings for Processor: {ProcessorIPAddress} |Connection Status: {ConnectionStatus}",
                        RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return isSuccessful;
        }

        /// <summary>
        /// Returns the processor's IPL properties, or null when disconnected, on a non-200 status
        /// or on an exception. The request is the same one MatchIplProperties sends.
        /// </summary>
        public IplProperties ReadIPLSettings()
        {
            IplProperties result = null;
            if (IsConnected)
            {
                try
                {
                    // create leap Request
                    var readIplSettingsCommandRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = "/server/ipl" } };
                    // Read requests carry no body; the URL alone selects the resource.
                    var iplSettingsReadCommandRequest = $"{JsonConvert.SerializeObject(readIplSettingsCommandRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Read IPL Settings command to Processor: {ProcessorIPAddress} | {IplSettingReadRequest}", RemoteIpAddress, iplSettingsReadCommandRequest);

                    // Get response
                    var updateIplCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<IplPropertiesUpdateCommandResponse>(iplSettingsReadCommandRequest);
                    // On a 200 status the IPL object is taken as present; the log line below reads
                    // its members without null checks.
                    if (updateIplCommandResponse.Header.StatusCode == "200 OK")
                    {
                        result = updateIplCommandResponse.Body.Server.IPLProperties;
                        Log.LogDebug("IPLProperties received from Processor: {ProcessorIPAddress} | SystemNumber: {SystemNumber} | SystemAddress: {SystemAddress} | ProcessorNumber: {ProcessorNumber} | StatusCode: {StatusCode}",
                            RemoteIpAddress, result.SystemNumber, result.SystemAddress, result.ProcessorID, updateIplCommandResponse.Header.StatusCode);
                    }
                    else
                    {
                        Log.LogDebug("Error in reading IPl settings from Processor: {ProcessorIPAddress} | StatusCode: {StatusCode}", RemoteIpAddress, updateIplCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading IPl settings from Processor: {ProcessorIPAddress} | Connection Status:{ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Passes caller text to the processor unchanged and returns the reply as a string. The
        /// caller must supply complete framing, including the trailing delimiter. Null is returned
        /// when disconnected or when the exchange throws. This path does not take the semaphore.
        /// </summary>
        public string SendCommand(string leapCommandText)
        {
            string response = null;
            try
            {
                if (IsConnected)
                {
                    // The reply is requested as string, so no response model is applied to it.
                    response = GetLAPStreamReader().SendRequestAndGetBackResponse<string>(leapCommandText);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Terminal - Error in getting response from Processor: {ProcessorIPAddress} | Connection Status:{ConnectionStatus} | Request sent:{RequestSent}", RemoteIpAddress, SSLConnectionStatus.ToString(), leapCommandText);
            }
            return response;
        }
        /// <summary>
        /// Read all device definition for given device serial number.
        /// </summary>
        /// <param name="serialNumber">Serial number of physical device in processor project hierarchy</param>
        /// <returns>Physical devices found in processor project</returns>
        public List<DeviceDefinition> ReadDeviceDefinitions(string serialNumber)
        {
            // Starts as an empty list so that callers can test Count without a null check on the
            // failure paths.
            List<DeviceDefinition> deviceDefinitions = new List<DeviceDefinition>();
            if (IsConnected)
            {
                try
                {
                    // Create a leap Request
                    var deviceDefinitionRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = string.Format("{0}?where=SerialNumber:{1}", "/device", serialNumber) } };
                    // The serial number is inserted into the query as is. For example, "ABC123"
                    // gives the URL "/device?where=SerialNumber:ABC123".
                    var deviceDefinitionCommandRequest = $"{JsonConvert.SerializeObject(deviceDefinitionRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Get firmware version command to Processor: {ProcessorIPAddress} | {DeviceDefinitionRequest}", RemoteIpAddress, deviceDefinitionCommandRequest);

                    // Get Response
                    var readMultipleDeviceDefinition = GetLAPStreamReader().SendRequestAndGetBackResponse<ReadMultipleDeviceDefinitionCommandResponse>(deviceDefinitionCommandRequest);
                    // A 200 reply replaces the empty list with the response's Devices list as
                    // received.
                    if (readMultipleDeviceDefinition.Header.StatusCode == "200 OK")
                    {
                        deviceDefinitions = readMultipleDeviceDefinition.Body.Devices;
                    }
                    else
                    {
                        Log.LogDebug("Error in getting device definition | Serial number: {SerialNumber}  | IP Address: {IpAddress} | Status code: {StatusCode} | Error Details: {ErrorDetails}",
                            serialNumber, RemoteIpAddress, readMultipleDeviceDefinition.Header.StatusCode, readMultipleDeviceDefinition.Body != null ? string.Format("{0} - {1}", readMultipleDeviceDefinition.Body.ErrorCode, readMultipleDeviceDefinition.Body.Message) : "Not Found");
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in getting device definition | Serial number: {SerialNumber}  | IP Address: {IpAddress}", serialNumber, RemoteIpAddress);

                    // When processor gets multiple commands in quick succession, it may send RST request to terminate the connection. 
                    // To handle this case, the socket exception is rethrown so that client can retry the command.
                    if (ex.InnerException is System.Net.Sockets.SocketException)
                    {
                        throw ex.InnerException;
                    }

                }
            }
            return deviceDefinitions;
        }

        /// <summary>
        /// Starts a processor firmware update session on the device at href and returns the session
        /// information, or null on any failure. The flag selects both the command type sent and the
        /// reply field read. Success here is "202 Accepted", not "200 OK".
        /// </summary>
        public FirmwareUpdateSessionInformation BeginFirmwareUpdateSession(string href, bool shouldUpgradeDeviceFirmwarePackage)
        {
            FirmwareUpdateSessionInformation firmwareUpdateSession = null;
            if (IsConnected)
            {
                try
                {
                    // Create a leap Request
                    var beginFirmwareUpdateSessionRequest = new { CommuniqueType = "CreateRequest", Header = new { Url = string.Format("{0}{1}", href, "/commandprocessor") }, Body = new { Command = new { CommandType = shouldUpgradeDeviceFirmwarePackage ? "BeginDeviceFirmwarePackageUpdateSession" : "BeginFirmwareUpdateSession" } } };
                    // The command goes to the device's command processor. For example, href
                    // "/device/5" gives "/device/5/commandprocessor".
                    var firmwareUpdateSessionCommandRequest = $"{JsonConvert.SerializeObject(beginFirmwareUpdateSessionRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Begin firmware upgrade command to Processor: {IpAddress} | {Request}", RemoteIpAddress, firmwareUpdateSessionCommandRequest);

                    // Get Response
                    var beginFirmwareUpdateSessionCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<BeginFirmwareUpdateSessionCommandResponse>(firmwareUpdateSessionCommandRequest);
                    // The processor accepts the command asynchronously, so a 200 status would not
                    // count as success here.
                    if (beginFirmwareUpdateSessionCommandResponse.Header.StatusCode == "202 Accepted")
                    {
                        // Must match the command type chosen above. A package session request is
                        // answered in DeviceFirmwarePackageUpdateSession, a plain one in
                        // FirmwareUpdateSession.
                        firmwareUpdateSession = shouldUpgradeDeviceFirmwarePackage ? beginFirmwareUpdateSessionCommandResponse.Body.DeviceFirmwarePackageUpdateSession : beginFirmwareUpdateSessionCommandResponse.Body.FirmwareUpdateSession;
                    }
                    else
                    {
                        Log.LogDebug("Error in begin firmware update session command | IP Address: {IpAddress} | Status code: {StatusCode} | Error Details: {ErrorDetails}", RemoteIpAddress, beginFirmwareUpdateSessionCommandResponse.Header.StatusCode, beginFirmwareUpdateSessionCommandResponse.Body != null ? string.Format("{0} - {1}", beginFirmwareUpdateSessionCommandResponse.Body.ErrorCode, beginFirmwareUpdateSessionCommandResponse.Body.Message) : "Not Found");
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in begin firmware update session command | IP Address : {IpAddress}", RemoteIpAddress);
                }
            }
            return firmwareUpdateSession;
        }

        /// <summary>
        /// Reads the firmware image at firmwareHref with a caller-chosen read timeout in
        /// milliseconds, and returns the image or null on failure. Socket errors are rethrown so
        /// the caller can retry.
        /// </summary>
        public FirmwareImage ReadFirmwareImageDefinition(string firmwareHref, int firmwareImageRequestTimeout)
        {
            FirmwareImage firmwareImage = null;
            if (IsConnected)
            {
                try
                {
                    // Create a leap Request
                    var readFirmwareImageDefinitionRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = firmwareHref } };
                    // The href is used as the complete request URL, so it must already be a
                    // resource path on the processor.
                    var readFirmwareImageDefinitionCommandRequest = $"{JsonConvert.SerializeObject(readFirmwareImageDefinitionRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Get device firmware version command to Processor: {IpAddress} | {Request}", RemoteIpAddress, readFirmwareImageDefinitionCommandRequest);

                    // Get Response
                    var readFirmwareImageDefinitionCommandResponse = GetLAPStreamReader(firmwareImageRequestTimeout).SendRequestAndGetBackResponse<ReadFirmwareImageDefinitionCommandResponse>(readFirmwareImageDefinitionCommandRequest);
                    // The longer timeout set by GetLAPStreamReader stays on the shared stream only
                    // until the next ordinary call, which resets it to 25000 milliseconds.
                    if (readFirmwareImageDefinitionCommandResponse.Header.StatusCode == "200 OK")
                    {
                        firmwareImage = readFirmwareImageDefinitionCommandResponse.Body.FirmwareImage;
                    }
                    else
                    {
                        Log.LogDebug("Error in getting device firmware package | IP Address: {IpAddress} | Status code: {StatusCode} | Error Details: {ErrorDetails}", RemoteIpAddress, readFirmwareImageDefinitionCommandResponse.Header.StatusCode, readFirmwareImageDefinitionCommandResponse.Body != null ? string.Format("{0} - {1}", readFirmwareImageDefinitionCommandResponse.Body.ErrorCode, readFirmwareImageDefinitionCommandResponse.Body.Message) : "Not Found");
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in getting device firmware package for processor | IP Address: {IpAddress}", RemoteIpAddress);

                    // When processor gets multiple commands in quick succession, it may send RST request to terminate the connection. 
                    // To handle this case, the socket exception is rethrown so that client can retry the command.
                    if (ex.InnerException is System.Net.Sockets.SocketException)
                    {
                        throw ex.InnerException;
                    }
                }
            }
            return firmwareImage;
        }

        /// <summary>
        /// Sets the device with the given serial number to debug logging. The level resets
        /// automatically on reboot and after afterDuration. This takes two round trips: a device
        /// lookup, then the command.
        /// </summary>
        public void SendSetLoggingLevelRequest(string afterDuration, string serialNumber)
        {
            if (IsConnected)
            {
                try
                {
                    // A rethrown socket exception from the lookup is caught by this method's own
                    // handler, so callers never see it from here.
                    var deviceDefinitions = ReadDeviceDefinitions(serialNumber);
                    if (deviceDefinitions.Count > 0)
                    {
                        // When several devices share the serial number, only the first one
                        // returned receives the command.
                        var deviceDefinition = deviceDefinitions[0];
                        // AfterDuration is passed through as the caller's string; this class does
                        // not parse or validate it.
                        var setLoggingLevelCommandRequest = new
                        {
                            CommuniqueType = "CreateRequest",
                            Header = new { Url = string.Format("{0}{1}", deviceDefinition.href, "/logger/commandprocessor") },
                            Body = new
                            {
                                Command = new
                                {
                                    CommandType = "SetLoggingLevel",
                                    SetLoggingLevelParameters = new
                                    {
                                        LoggingLevel = SetLoggingLevelCommandLevel,
                                        AutomaticReset = new { OnReboot = true, AfterDuration = afterDuration }
                                    }
                                }
                            }
                        };
                        var setLogLevelAndDurationCommandRequest = $"{JsonConvert.SerializeObject(setLoggingLevelCommandRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                        Log.LogDebug("Sending set log level and duration command to Processor: {IpAddress} | {Request}", RemoteIpAddress, setLogLevelAndDurationCommandRequest);

                        // The reply is read so the stream stays in step, but its status is not
                        // inspected and the method has no return value.
                        GetLAPStreamReader().SendRequestAndGetBackResponse<SetLoggingLevelCommandResponse>(setLogLevelAndDurationCommandRequest);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in setting log level and duration for Processor: {IpAddress} | Connection Status: {ConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
        }

        /// <summary>
        /// Serializes a typed request and returns the reply deserialized as T. The whole exchange
        /// is held under the semaphore. Default(T) is returned when disconnected or when anything
        /// throws, so callers cannot tell a transport failure from a missing response.
        /// </summary>
        public T SendRequestAndGetBackResponse<T>(LeapCommandRequest leapRequest)
        {
            T ret = default;
            if (IsConnected)
            {
                // Blocks the calling thread until the permit is free. Because the semaphore has
                // one permit, a second concurrent caller waits here until the first reply has been
                // read.
                semaphoreSlim.Wait();
                try
                {
                    // The request object is serialized inside the guarded region, so serialization
                    // errors are also caught and reported as a default result.
                    var leapCommandRequest = $"{JsonConvert.SerializeObject(leapRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending request : ({Request}) to processor | IP Address : {IpAddress}", leapRequest, RemoteIpAddress);
                    // Send and read happen inside one held permit, so another gated caller cannot
                    // consume this reply.
                    ret = GetLAPStreamReader().SendRequestAndGetBackResponse<T>(leapCommandRequest);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in sending request : ({Request}) to processor | IP Address: {IpAddress}", leapRequest, RemoteIpAddress);
                }
                finally
                {
                    // Released in finally so that an exception cannot leave the permit taken and
                    // block every later gated call.
                    semaphoreSlim.Release();
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes a typed request under the semaphore but reads no reply; a caller that expects an
        /// answer must collect it through ReadResponseAsync.
        /// </summary>
        public async Task SendRequestAsync(LeapCommandRequest leapRequest)
        {
            if (IsConnected)
            {
                // The permit is released only after the send completes, so a gated typed request
                // cannot interleave with this write.
                semaphoreSlim.Wait();
                try
                {
                    var leapCommandRequest = $"{JsonConvert.SerializeObject(leapRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending request : ({Request}) to processor | IP Address : {IpAddress}", leapRequest, RemoteIpAddress);
                    // Errors are logged and swallowed, so the returned task completes normally
                    // even when the send failed.
                    await GetLAPStreamReader().SendRequestAsync(leapCommandRequest);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in sending request : ({Request}) to processor | IP Address: {IpAddress}", leapRequest, RemoteIpAddress);
                }
                finally
                {
                    semaphoreSlim.Release();
                }
            }
        }

        /// <summary>
        /// Reads one delimited message with an overall time limit in milliseconds. The source
        /// cancels itself once that time elapses.
        /// </summary>
        public async Task<string> ReadResponseAsync(StringBuilder receivedData, int readTimeoutInMilliseconds)
        {
            // Created per call and disposed when the read ends; when it fires it cancels the
            // pending read and closes the socket stream.
            using (var cancellationToken = new CancellationTokenSource(readTimeoutInMilliseconds))
            {
                return await ReadResponseAsync(receivedData, cancellationToken);
            }
        }
        /// <summary>
        /// Same as the timeout-only overload, but the caller's source can also stop the read.
        /// Whichever fires first wins.
        /// </summary>
        public async Task<string> ReadResponseAsync(StringBuilder receivedData, int readTimeoutInMilliseconds, CancellationTokenSource cancellationTokenSource)
        {
            // Timer-driven source; for example, a value of 5000 cancels after five seconds if the
            // caller has not cancelled already.
            using (var cancelReadTimer = new CancellationTokenSource(readTimeoutInMilliseconds))
            // A linked source is cancelled when either parent is, so one token covers both the
            // timeout and the caller's request. Disposing it when the read ends drops its
            // registration on the caller's token.
            using (var cancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancelReadTimer.Token, cancellationTokenSource.Token))
            {
                return await ReadResponseAsync(receivedData, cancellationToken);
            }
        }

        /// <summary>
        /// Gets the LAP stream reader to read LAP request response
        /// </summary>
        /// <returns>A reusable of LAPStreamReader object</returns>
        private ILapStreamReader GetLAPStreamReader()
        {
            // 25000 milliseconds is the read timeout every ordinary request gets. Calling this
            // overload also undoes any longer timeout set earlier by ReadFirmwareImageDefinition.
            return GetLAPStreamReader(25000);
        }

        /// <summary>
        /// Returns the shared reader, creating it on first call around the current socket stream
        /// and remote address. Each call also sets the underlying stream's read timeout to the
        /// given value.
        /// </summary>
        private ILapStreamReader GetLAPStreamReader(int timeout)
        {
            // Lazy creation means the reader is built only after the base connection has produced
            // clientSocketStream.
            if (lapStreamReader == null)
            {
                lapStreamReader = new LAPStreamReader(clientSocketStream, RemoteIpAddress);
            }

            // The timeout can be set only on the concrete reader type; another ILapStreamReader
            // implementation would keep its own timeout.
            if (lapStreamReader is LAPStreamReader reader)
            {
                // The timeout applies to the shared stream, so it affects every later read until
                // it is changed again.
                reader.BaseStream.ReadTimeout = timeout;
            }

            return lapStreamReader;
        }

        /// <summary>
        /// Returns the next message from receivedData, which the caller owns and passes back on
        /// each call, so text left after one delimiter is returned by the next call without a new
        /// socket read. Bytes arrive in BufferSize chunks and are decoded as UTF-8. On end of
        /// stream without a delimiter, everything buffered is returned and the buffer is cleared.
        /// </summary>
        private async Task<string> ReadResponseAsync(StringBuilder receivedData, CancellationTokenSource cancellationToken)
        {
            // Stays empty when disconnected, and that empty string is still logged and returned.
            var result = string.Empty;
            if (IsConnected)
            {
                var receiveBuffer = new byte[BufferSize];
                var charBuffer = new char[Encoding.UTF8.GetMaxCharCount(BufferSize)];
                var decoder = decoders.GetValue(receivedData, _ => Encoding.UTF8.GetDecoder());
                // Checking before reading lets an already buffered message return immediately.
                var indexOfDelimiter = receivedData.ToString().IndexOf(Delimiter);
               
                // Closing the stream on cancellation unblocks a ReadAsync that would not otherwise
                // wake up. The using block removes that callback once reading ends.
                using (cancellationToken.Token.Register(() => clientSocketStream.Close()))
                {
                    // The loop runs until a delimiter appears in the accumulated text or the
                    // stream reports end of data.
                    while (indexOfDelimiter == -1)
                    {
                        // A cancellation surfaces here as an exception from ReadAsync or from the
                        // closed stream. Nothing in this method catches it.
                        var numberOfBytesRead = await clientSocketStream.ReadAsync(receiveBuffer, 0, BufferSize, cancellationToken.Token);
                        // Zero bytes means the peer closed the stream; leaving the loop hands back
                        // whatever partial text is buffered.
                        if (numberOfBytesRead == 0)
                        {
                            break;
                        }
                        // Each chunk goes through the decoder kept for receivedData, so a character
                        // split between two reads is joined, and the buffer is searched again
                        // from the start.
                        receivedData.Append(charBuffer, 0, decoder.GetChars(receiveBuffer, 0, numberOfBytesRead, charBuffer, 0));
                        indexOfDelimiter = receivedData.ToString().IndexOf(Delimiter);
                    }
                }

                // Example: the buffer holds "A\r\nB". The delimiter is at index 1, so "A" is
                // returned and three characters are removed, leaving "B" for the next call.
                if (indexOfDelimiter >= 0) // delimiter found
                {
                    // The delimiter itself is excluded from the returned message.
                    result = receivedData.ToString(0, indexOfDelimiter);
                    receivedData.Remove(0, result.Length + Delimiter.Length);
                }
                else
                {
                    // End-of-stream path: a trailing fragment without a delimiter is returned as a
                    // complete message.
                    result = receivedData.ToString();
                    receivedData.Clear();
                }
            }
            // Logged at information level on every call, including empty results.
            Log.LogInformation("Response received from server {IpAddress}: {ReceivedMessage}", RemoteIpAddress, result);
            return result;
        }

        /// <summary>
        /// Sends a fire-and-forget ping every interval until the token is cancelled. The wait comes
        /// before each ping, so the first ping goes out one full interval after the start.
        /// Cancellation during the wait ends the loop through the TaskCanceledException handler.
        /// </summary>
        public async Task StartPeriodicPingAsync(TimeSpan interval, CancellationToken cancellationToken)
        {
            try
            {
                // The check runs only between iterations; cancellation during the delay is what
                // normally stops the loop.
                while (!cancellationToken.IsCancellationRequested)
                {
                    Log.LogDebug("ProcessorLeapClient | StartPeriodicPingAsync | GUI will send ping command to processor after 30 seconds");
                    // Passing the token lets cancellation interrupt the wait instead of waiting
                    // out the full interval.
                    await Task.Delay(interval, cancellationToken);
                    Log.LogDebug("ProcessorLeapClient | StartPeriodicPingAsync | GUI is ready to send ping command to processor");

                    // PingAsync logs and swallows its own exceptions, so a failed ping does not
                    // end the loop.
                    var pingTask = PingAsync(cancellationToken);
                    await pingTask;

                    if (pingTask.IsFaulted)
                    {
                        Log.LogError(pingTask.Exception, "Error occured in ProcessorLeapClient.StartPeriodicPingAsync");
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                Log.LogWarning(ex, "Task Cancelled!");
            }
            finally
            {
                Log.LogDebug("Execution completed for ProcessorLeapClient.StartPeriodicPingAsync");
            }
        }

        /// <summary>
        /// Builds the ping request and writes it under the semaphore without reading a reply, so
        /// any answer stays in the stream for whoever reads next. It does nothing when
        /// disconnected, and all errors are logged and swallowed.
        /// </summary>
        public async Task PingAsync(CancellationToken cancellationToken)
        {
            if (IsConnected)
            {
                try
                {
                    // Serialization happens before the permit is taken, which keeps the semaphore
                    // held only for the write itself.
                    var readPingCommand = LeapCommandRequestProvider.GetPingRequest();
                    var pingReadCommandRequest = $"{JsonConvert.SerializeObject(readPingCommand, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending ping request to Processor: {IpAddress} | {Request}", RemoteIpAddress, pingReadCommandRequest);
                    // Blocks synchronously until any typed request in progress finishes, so a ping
                    // never interleaves with a gated request and reply.
                    semaphoreSlim.Wait();
                    try
                    {
                        // The token allows a pending write to be abandoned when the periodic loop
                        // is being stopped.
                        await GetLAPStreamReader().SendRequestAsync(pingReadCommandRequest, cancellationToken);
                    }
                    finally
                    {
                        semaphoreSlim.Release();
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in ping request | IP Address : {IpAddress}", RemoteIpAddress);
                }
            }
        }
        /// <summary>
        /// Pings every pingInterval milliseconds through the typed sender, so each ping waits for
        /// and consumes its reply inside the semaphore. The reply itself is discarded. The loop
        /// stops on cancellation of the delay or on any other exception.
        /// </summary>
        public async Task StartPeriodicPingWithResponse(int pingInterval, CancellationToken cancellationToken)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    // The delay comes first, so the first ping is sent one interval after the
                    // start.
                    await Task.Delay(pingInterval, cancellationToken);
                    Log.LogDebug("ProcessorLeapClient | StartPeriodicPingWithResponse | sending ping command to processor : {IpAddress}", RemoteIpAddress);
                    // The typed sender returns default on failure instead of throwing, so a lost
                    // reply does not stop the loop.
                    SendRequestAndGetBackResponse<LeapCommandResponse>(LeapCommandRequestProvider.GetPingRequest());
                }
            }
            catch (TaskCanceledException ex)
            {
                // Cancellation is logged at error level here, whereas StartPeriodicPingAsync logs
                // it as a warning.
                Log.LogError(ex, "ProcessorLeapClient | StartPeriodicPingWithResponse | Task Cancelled! for processor : {IpAddress}", RemoteIpAddress);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "ProcessorLeapClient | StartPeriodicPingWithResponse | exception while waiting for response from processor : {IpAddress}", RemoteIpAddress);
            }
        }

        /// <summary>
        /// Replaces the project's master device list and reports success, the processor's error
        /// code on failure, and the status text. When disconnected or on an exception, it returns
        /// false, a null code and an empty status.
        /// </summary>
        public LeapCommandResponseStatus UpdateMasterDeviceList(MasterDeviceList masterDeviceList)
        {
            bool isSuccessful = false;
            // Filled only from a non-200 reply that carries a body; otherwise it stays null.
            int? errorCode = null;
            // An empty string, rather than null, marks the cases where no reply was received at
            // all.
            string statusCode = string.Empty;
            if (IsConnected)
            {
                try
                {
                    // The caller's list is sent whole under MasterDeviceList.
                    var updateMasterDeviceListCommand = new { CommuniqueType = "UpdateRequest", Header = new { Url = "/project/masterdevicelist" }, Body = new { MasterDeviceList = masterDeviceList } };
                    var updateMasterDeviceListCommandRequest = $"{JsonConvert.SerializeObject(updateMasterDeviceListCommand, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending update master device list command to Processor: {IpAddress} | {Request}", RemoteIpAddress, updateMasterDeviceListCommandRequest);
                    var updateMasterDeviceListCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<LeapCommandResponseWithBody>(updateMasterDeviceListCommandRequest);

                    // Only "200 OK" counts as success; every other status is kept for the caller
                    // in the returned status.
                    if (updateMasterDeviceListCommandResponse.Header.StatusCode == "200 OK")
                    {
                        isSuccessful = true;
                        statusCode = updateMasterDeviceListCommandResponse.Header.StatusCode;
                        Log.LogDebug("Master device list updated for Processor: {IpAddress}", RemoteIpAddress);
                    }
                    else
                    {
                        statusCode = updateMasterDeviceListCommandResponse.Header.StatusCode;
                        Log.LogDebug("Failed to update master device list for Processor: {IpAddress} | StatusCode: {StatusCode}", RemoteIpAddress, updateMasterDeviceListCommandResponse.Header.StatusCode);

                        // The body is optional on error replies, so its absence leaves errorCode
                        // null while the status text is still reported.
                        if (updateMasterDeviceListCommandResponse.Body != null)
                        {
                            errorCode = updateMasterDeviceListCommandResponse.Body.ErrorCode;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in updating master device list for Processor: {IpAddress}", RemoteIpAddress);
                }
            }
            // Built on every path, so callers always receive an object to inspect.
            return new LeapCommandResponseStatus(isSuccessful, errorCode, statusCode);
        }
        /// <summary>
        /// Reads the multiple server definitions.
        /// This method is used to fetch all supported protocols from device
        /// </summary>
        /// <returns> List of ServerDefinition</returns>
        public IList<ServerDefinition> ReadMultipleServerDefinitions()
        {
            // An empty list is returned on all failure paths so that callers can iterate without a
            // null check.
            IList<ServerDefinition> serverDefinitions = new List<ServerDefinition>();
            if (IsConnected)
            {
                try
                {
                    // The request comes from the shared provider rather than being built inline
                    // here.
                    var supportedProtocolRequest = LeapCommandRequestProvider.GetSupportedProtocolsRequest();
                    var deviceProtocolCommandRequest = $"{JsonConvert.SerializeObject(supportedProtocolRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Get Supported Protocols command to Processor: {IpAddress} | {Request}", RemoteIpAddress, deviceProtocolCommandRequest);

                    // Get Response
                    var multipleServerDefinitionResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<MultipleServerDefinitionResponse>(deviceProtocolCommandRequest);

                    // Both the status and the declared body type must match before the body is
                    // trusted as a server list.
                    if (multipleServerDefinitionResponse.Header.StatusCode == "200 OK" && multipleServerDefinitionResponse.Header.MessageBodyType == "MultipleServerDefinition")
                    {
                        serverDefinitions = multipleServerDefinitionResponse.Body.Servers;
                    }
                    else
                    {
                        Log.LogDebug("Error in getting Supported Protocols | IP Address: {IpAddress} | Status code: {StatusCode} | Error Details: {ErrorDetails}", RemoteIpAddress, multipleServerDefinitionResponse.Header.StatusCode, multipleServerDefinitionResponse.Body != null ? string.Format("{0} - {1}", multipleServerDefinitionResponse.Body.ErrorCode, multipleServerDefinitionResponse.Body.Message) : "Not Found");
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in getting Supported Protocols  | IP Address: {IpAddress}", RemoteIpAddress);

                    // When processor gets multiple commands in quick succession, it may send RST request to terminate the connection. 
                    // To handle this case, the socket exception is rethrown so that client can retry the command.
                    if (ex.InnerException is System.Net.Sockets.SocketException)
                    {
                        throw ex.InnerException;
                    }
                }
            }
            return serverDefinitions;
        }
        /// <summary>
        /// Runs three reads to find this processor's own BACnet network settings: the settings href
        /// from the BACnet service, the processor's device href, and then the settings filtered by
        /// that provider. Null is returned if either href is missing or the final read fails.
        /// Cancellation is checked only between the steps.
        /// </summary>
        public BACnetNetworkSettings ReadBACnetNetworkSettings(CancellationToken cancellationToken = default)
        {
            BACnetNetworkSettings result = null;
            // Despite its name, this variable holds the BACnet network-settings href taken from
            // the /service listing.
            var bacnetNetworkSettingsHref = ReadBACNetServicesHref();
            // Throws OperationCanceledException to the caller; this is the one way this public
            // method reports a problem by throwing.
            cancellationToken.ThrowIfCancellationRequested();

            // Despite its name, this variable holds the processor's own device href.
            var bacnetServiceHref = ReadProcessorHref();
            // The two helpers signal failure differently, one with null and one with an empty
            // string, and IsNullOrEmpty covers both.
            if (!string.IsNullOrEmpty(bacnetNetworkSettingsHref) && !string.IsNullOrEmpty(bacnetServiceHref))
            {
                // With settings href "/a" and device href "/device/1", the query becomes
                // /a?where=Provider.href:"/device/1", with the provider href quoted.
                var uri = $"{bacnetNetworkSettingsHref}?where=Provider.href:\"{bacnetServiceHref}\"";
                cancellationToken.ThrowIfCancellationRequested();

                result = ReadBACnetNetworkSettings(uri);
            }
            return result;
        }
        /// <summary>
        /// Read href for processor bacnet service
        /// </summary>
        /// <returns> Href for bacnet service</returns>
        private string ReadBACNetServicesHref()
        {
            // Null is the failure value here, and it is also returned when no service of type
            // BACnet exists.
            string bacnetServiceHref = null;
            if (IsConnected)
            {
                try
                {
                    // A single read lists every service; the BACnet entry is picked out locally
                    // afterwards.
                    var readBACnetNetworkSettingsCommand = new { CommuniqueType = "ReadRequest", Header = new { Url = "/service" } };
                    var bacNetSettingsReadRequest = $"{JsonConvert.SerializeObject(readBACnetNetworkSettingsCommand, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";

                    Log.LogDebug("Sending Read BACnet network Service command to Processor: {RemoteIpAddress} | {ReadBACNetServiceRequest}", RemoteIpAddress, bacNetSettingsReadRequest);

                    var readBACnetServiceCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<BACnetReadServiceCommandResponse>(bacNetSettingsReadRequest);
                    if (readBACnetServiceCommandResponse.Header.StatusCode == "200 OK")
                    {
                        // When several services share the BACnet type, only the first is used.
                        var bacnetServiceData = readBACnetServiceCommandResponse.Body.Services.FirstOrDefault(p => p.type == ServiceType);
                        if (bacnetServiceData != null)
                        {
                            // Reads the href through three nested objects without null checks; a
                            // missing level throws and lands in the catch, which leaves the result
                            // null.
                            bacnetServiceHref = bacnetServiceData.BACnetProperties.NetworkSettings.href;
                        }
                    }
                    else
                    {
                        Log.LogDebug("Error in reading Services from Processor: {RemoteIpAddress} | Status Code: {StatusCode}", RemoteIpAddress, readBACnetServiceCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading Services from Processor: {RemoteIpAddress} | Connection status: {SSLConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }

            return bacnetServiceHref;
        }

        /// <summary>
        /// Read Href for processor device
        /// </summary>
        /// <returns> Href for processor device </returns>
        private string ReadProcessorHref()
        {
            // An empty string, not null, marks failure; the public caller tests for both.
            string processorBacNetSettingsHref = string.Empty;
            if (IsConnected)
            {
                try
                {
                    // The IsThisDevice filter asks the processor for the device entry that
                    // represents the processor itself.
                    var readProcessorHrefRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = "/device?where=IsThisDevice:true" } };
                    var readProcessorHrefCommand = $"{JsonConvert.SerializeObject(readProcessorHrefRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}{Delimiter}";

                    Log.LogDebug("Sending ReadProcessorHref command to Processor: {RemoteIpAddress} | {ReadProcessorHrefRequest}", RemoteIpAddress, readProcessorHrefCommand);

                    var readDeviceCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<DeviceResourceReadResponse>(readProcessorHrefCommand);
                    // Exactly one device must be returned; zero or several matches are treated as
                    // failure.
                    if (readDeviceCommandResponse.Header.StatusCode == "200 OK" && readDeviceCommandResponse.Body.Devices.Count() == 1)
                    {
                        processorBacNetSettingsHref = readDeviceCommandResponse.Body.Devices.FirstOrDefault().href;
                    }
                    else
                    {
                        Log.LogDebug("Error in reading ProcessorHref from Processor: {RemoteIpAddress} | Status Code: {StatusCode}", RemoteIpAddress, readDeviceCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading ProcessorHref from Processor: {RemoteIpAddress} | Connection status: {SSLConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return processorBacNetSettingsHref;
        }

        /// <summary>
        /// Sends request to get bacnet network settings and returns BACnetNetworkSettings
        /// </summary>
        /// <param name="bacNetSettingsHref"> Href for reading bacnet network setting</param>
        /// <returns> BACnetNetworkSettings </returns>
        private BACnetNetworkSettings ReadBACnetNetworkSettings(string bacNetSettingsHref)
        {
            // Null unless the reply is 200 and contains exactly one settings entry.
            BACnetNetworkSettings result = null;
            if (IsConnected)
            {
                try
                {
                    // The URL is the full filtered query built by the public overload.
                    var readBACnetNetworkSettingsRequest = new { CommuniqueType = "ReadRequest", Header = new { Url = bacNetSettingsHref } };
                    var readBACnetNetworkSettingsCommand = $"{JsonConvert.SerializeObject(readBACnetNetworkSettingsRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}{Delimiter}";

                    Log.LogDebug("Sending Read BACnet network settings command to Processor: {RemoteIpAddress} | {ProcNetworkInstanceRequest}", RemoteIpAddress, readBACnetNetworkSettingsCommand);

                    var readDeviceCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<ProcNetworkSettingAndInstanceReadResponse>(readBACnetNetworkSettingsCommand);
                    if (readDeviceCommandResponse.Header.StatusCode == "200 OK")
                    {
                        // More than one matching entry yields null rather than an arbitrary pick,
                        // so an ambiguous provider filter is never treated as an answer.
                        if (readDeviceCommandResponse.Body.BACnetNetworkSettings.Count() == 1)
                        {
                            result = readDeviceCommandResponse.Body.BACnetNetworkSettings.FirstOrDefault();
                        }
                    }
                    else
                    {
                        Log.LogDebug("Error in reading BACnet network setting from Processor: {RemoteIpAddress} | Status Code: {StatusCode}", RemoteIpAddress, readDeviceCommandResponse.Header.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in reading BACnet network setting from Processor: {RemoteIpAddress} | Connection status: {SSLConnectionStatus}", RemoteIpAddress, SSLConnectionStatus.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// Push BACnet network settings
        /// </summary>
        /// <param name="bacnetNetworkSettings"> Settings to push to the processor</param>
        public NetworkSettingsUpdateReponse PushBACnetNetworkSettings(BACnetNetworkSettings bacnetNetworkSettings)
        {
            // Starts unsuccessful. Only IsSuccessful is ever set here; IsNetworkRestartExpected
            // keeps its default value.
            var networkSettingsUpdateReponse = new NetworkSettingsUpdateReponse();

            // A null settings object skips the request entirely and returns the unsuccessful
            // default.
            if (IsConnected && bacnetNetworkSettings != null)
            {
                try
                {
                    // Serialize the update command and provide the network data
                    var setBACnetNetworkSettingsRequest = new
                    {
                        CommuniqueType = "UpdateRequest",
                        Header = new { Url = bacnetNetworkSettings.href, ClientTag = ClientTagString },
                        Body = new
                        {
                            BACnetNetworkSettings = new
                            {
                                bacnetNetworkSettings.EnabledState,
                                bacnetNetworkSettings.NetworkNumber,
                                bacnetNetworkSettings.DeviceInstance,
                                bacnetNetworkSettings.DeviceInstanceType,
                                bacnetNetworkSettings.Port,
                                bacnetNetworkSettings.BBMDIPAddress,
                                bacnetNetworkSettings.BBMDTTL
                            }
                        }
                    };
                    // Only the seven listed fields are sent; InstanceStrategy and other members of
                    // the settings object are not part of the update.
                    var setBACnetNetworkSettingsCommand = $"{JsonConvert.SerializeObject(setBACnetNetworkSettingsRequest, LocalAssociationProtocolHelper.JsonSerializerSettings)}{Delimiter}";
                    Log.LogDebug("Sending Static IP network settings command to Processor: {RemoteIpAddress} | {PushNetworkSettingsRequest}", RemoteIpAddress, setBACnetNetworkSettingsCommand);

                    // The target resource is the href carried inside the settings object, so that
                    // value decides which BACnet settings entry is updated.
                    var networkUpdateCommandResponse = GetLAPStreamReader().SendRequestAndGetBackResponse<BACnetNetworkSettingCommandResponse>(setBACnetNetworkSettingsCommand);
                    // A non-200 status returns the unsuccessful response without a log entry,
                    // since there is no else branch.
                    if (networkUpdateCommandResponse.Header.StatusCode == "200 OK")
                    {
                        // A 200 status alone is not enough; the echoed settings must also pass the
                        // object's own comparison.
                        if (bacnetNetworkSettings.VerifyResponseIsValid(networkUpdateCommandResponse))
                        {
                            networkSettingsUpdateReponse.IsSuccessful = true;
                            Log.LogDebug("Network settings successfully pushed to Processor: {RemoteIpAddress} | Enabled: {EnabledState} | NetworkNumber: {NetworkNumber} | DeviceInstance: {DeviceInstance} | Port: {Port} | BBMDIPAddress: {BBMDIPAddress} | BBMDTTL: {BBMDTTL} | InstanceStrategy: {InstanceStrategy}",
                                RemoteIpAddress, networkUpdateCommandResponse.Body.BACnetNetworkSettings.EnabledState, networkUpdateCommandResponse.Body.BACnetNetworkSettings.NetworkNumber, networkUpdateCommandResponse.Body.BACnetNetworkSettings.DeviceInstance, networkUpdateCommandResponse.Body.BACnetNetworkSettings.Port, networkUpdateCommandResponse.Body.BACnetNetworkSettings.BBMDIPAddress, networkUpdateCommandResponse.Body.BACnetNetworkSettings.BBMDTTL, networkUpdateCommandResponse.Body.BACnetNetworkSettings.InstanceStrategy);
                        }
                        else
                        {
                            Log.LogDebug("Error in pushing BACnet network settings to Processor: {RemoteIpAddress} | Enabled: {EnabledState} | NetworkNumber: {NetworkNumber} | DeviceInstance: {DeviceInstance} | Port: {Port} | BBMDIPAddress: {BBMDIPAddress} | BBMDTTL: {BBMDTTL} | InstanceStrategy: {InstanceStrategy}",
                                RemoteIpAddress, bacnetNetworkSettings.EnabledState, bacnetNetworkSettings.NetworkNumber, bacnetNetworkSettings.DeviceInstance, bacnetNetworkSettings.Port, bacnetNetworkSettings.BBMDIPAddress, bacnetNetworkSettings.BBMDTTL, bacnetNetworkSettings.InstanceStrategy);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in pushing BACnet network settings to Processor: {RemoteIpAddress} | Enabled: {EnabledState} | NetworkNumber: {NetworkNumber} | DeviceInstance: {DeviceInstance} | Port: {Port} | BBMDIPAddress: {BBMDIPAddress} | BBMDTTL: {BBMDTTL} | InstanceStrategy: {InstanceStrategy}",
                        RemoteIpAddress, bacnetNetworkSettings.EnabledState, bacnetNetworkSettings.NetworkNumber, bacnetNetworkSettings.DeviceInstance, bacnetNetworkSettings.Port, bacnetNetworkSettings.BBMDIPAddress, bacnetNetworkSettings.BBMDTTL, bacnetNetworkSettings.InstanceStrategy);
                }
            }
            return networkSettingsUpdateReponse;
        }

        /// <summary>
        /// Deserializes a reply string into a response type through the stream reader's static
        /// helper. Null, empty or whitespace input returns default(T) without an attempt, and parse
        /// errors are logged and also yield default.
        /// </summary>
        public static T DeserializeResponse<T>(string responseString) where T : LeapCommandResponse
        {
            T result = default;
            // IsNullOrWhiteSpace also rejects input made only of spaces or line breaks, such as a
            // bare delimiter.
            if (!string.IsNullOrWhiteSpace(responseString))
            {
                try
                {
                    // Deserialize the string to get the response
                    result = LAPStreamReader.DeserializeResponse<T>(responseString);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in deserializing response : {ResponseString}", responseString);
                }
            }
            return result;
        }

        /// <summary>
        /// Closes the shared reader before the base connection, so the reader's close runs while
        /// the stream is still open.
        /// </summary>
        protected override void CloseConnection()
        {
            // The ?. skips the close when no request was ever made and the reader was never
            // created.
            lapStreamReader?.Close();
            base.CloseConnection();
        }
    }
}
