/*
 * Pushes network and system addressing settings to one processor, and checks the certificates for
 * its secure connections. UpdateNetworkSettings runs the work on a background task. It opens a
 * LEAP client, then either takes the LEAP path or hands off to UpdateNetworkSettingsOnMulticast,
 * and posts the final ProcessorStatus back on the caller's synchronization context. The LEAP path
 * checks the version, pushes IPv4/IPv6 and proxy settings, polls device status and then pushes IPL
 * properties. ProcessorCertificate is the state shared by the two TLS callbacks:
 * VerifyLAPConnection records the first trusted certificate, and VerifyLeapConnection accepts only
 * a certificate with that same thumbprint. The waits use Thread.Sleep, so they block whichever
 * thread calls them.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.Enums;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.ModelViews {
#nullable enable
    public partial class ProcessorModelView : EnclosureDeviceModelView, IFirmwareUpgradeSupport, IPoEPortConnectableModelView, IParentModelViewType<EnclosureModelView, Belridor.Gulliver.DomainObjects.Enclosure>, IClientManager
    {
        #region Private methods

        /// <summary>
        /// Runs the LEAP half of an update on an already created client. It checks the version,
        /// pushes interface and proxy settings, then pushes IPL properties only when they differ
        /// from the processor's. The client is passed by ref, so any client a callee puts in its
        /// place is the one used for the IPL step and later disposed by UpdateNetworkSettings.
        /// </summary>
        private ProcessorStatus UpdateNetworkSettingsOnLeap(ref ProcessorLeapClient leapClient, IplProperties? iplProperties, NetworkInterfaceSettings networkSettings, NetworkProxySettings proxySettings, CancellationToken cancellationToken)
        {
            // NotResponding is what comes back if cancellation was already requested on entry, or
            // if the client is not connected and the ECC registry case below does not apply.
            var status = ProcessorStatus.NotResponding;
            if (!cancellationToken.IsCancellationRequested)
            {
                if (leapClient.IsConnected)
                {
                    // Any valid version moves on to the push; there is no minimum version here.
                    // Whether IPv6 is supported is decided later from the same result.
                    var versionResult = leapClient.SetLeapVersion();

                    if (versionResult.IsVersionValid)
                    {
                        status = ProcessorStatus.Good;
                    }
                    else
                    {
                        status = ProcessorStatus.ValidationFailure;
                    }

                    if (status == ProcessorStatus.Good)
                    {
                        // The interface status may already be a failure or
                        // FirmwareUpgradeRequired, yet the IPL step below still runs. It replaces
                        // that status only when the IPL push itself fails.
                        status = UpdateNetworkInterfaceSetting(versionResult, ref leapClient, networkSettings, proxySettings, cancellationToken);
                        // MatchIplProperties returning anything other than true (false, or null if
                        // it is nullable) counts as a mismatch and triggers a push.
                        if (iplProperties != null && leapClient.MatchIplProperties(iplProperties) != true)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            // WaitForSecureChannelToReady returns nothing, so the IPL push is
                            // tried whether or not device status ever came back OK within the
                            // wait.
                            WaitForSecureChannelToReady(CommunicationClientType.LeapCommunicationClient);
                            if (leapClient.PushIplProperties(iplProperties) == false)
                            {
                                status = ProcessorStatus.ValidationFailure;
                            }
                        }
                        else if (iplProperties == null)
                        {
                            Log.LogInformation("IPL Properties are null");
                        }
                        else
                        {
                            Log.LogInformation("IPL Properties are same for processor and GUI so not updating again.");
                        }
                    }
                }
                else if (leapClient.SSLConnectionStatus == SSLConnectionStatusTypes.GeneralFailure && IsEccCurveMissingInRegistry())
                {
                    Log.LogInformation("ProcessorModelView: UpdateNetworkSettingsOnLeap(): leapClient not connected hashcode {LeapClientHashCode} and status is {IsConnected} and IPAddress is {IPAddress}", leapClient.GetHashCode(), leapClient.IsConnected, IPAddress);
                    status = ProcessorStatus.RegistryKeyMissing;
                }
            }

            return status;
        }

        /// <summary>
        /// This method will block for the specified time period while the view's CountDownTimer counts down.
        /// </summary>
        public void WaitForNetworkRestart(int timeToWaitInMilliseconds)
        {
            // The countdown takes whole seconds, so the integer division drops the remainder:
            // 90500 ms shows 90 seconds, while the sleep still lasts the full 90500 ms.
            CountDownTimer.Start((uint)(timeToWaitInMilliseconds / 1000));
            System.Threading.Thread.Sleep(timeToWaitInMilliseconds);
            CountDownTimer.Stop();
        }

        /// <summary>
        /// Polls GetMultipleDeviceStatus until the processor answers 200 OK or 204 NoContent,
        /// answers with a 400, or the time budget runs out. A null response or any other status
        /// sleeps ConnectionStatusRequestResendTimeout and retries.
        /// </summary>
        private void WaitForSecureChannelToReady(CommunicationClientType clientType)
        {
            // The counter starts at one interval rather than zero, so the budget allows
            // WaitTimeToPushIPLSettings / ConnectionStatusRequestResendTimeout polls. For example,
            // a budget of six intervals gives polls at T, 2T … 6T, which is six polls. A budget
            // shorter than one interval makes no poll at all.
            var timeWaited = ConnectionStatusRequestResendTimeout;
            bool isSecureChannelToReady = false;
            while (timeWaited <= WaitTimeToPushIPLSettings)
            {
                DeviceExpandedStatusResult? deviceExpandedStatusResult = new DeviceRequestHandler().GetMultipleDeviceStatus(this, clientType);
                if (deviceExpandedStatusResult != null)
                {
                    // Status codes are matched as exact strings, so any other spelling or casing
                    // falls through to the retry branch.
                    if (deviceExpandedStatusResult.StatusCode == "200 OK" || deviceExpandedStatusResult.StatusCode == "204 NoContent") 
                    {
                        isSecureChannelToReady = true;
                        Log.LogInformation("ProcessorModelView: Sending IPL setting passed. No retry needed");
                        break;
                    }
                    else if (deviceExpandedStatusResult.StatusCode == "400 BadRequest" || deviceExpandedStatusResult.StatusCode == "400 Bad Request")
                    {
                        Log.LogInformation("Processor firmware does not support GetMultipleDeviceStatus request, responded with status {StatusCode}", deviceExpandedStatusResult.StatusCode);
                        break;
                    }
                    Log.LogInformation("ProcessorModelView: Sending IPL settings failed because of device status {DeviceStatusCode} and will retry after 20 sec", deviceExpandedStatusResult.StatusCode);
                    System.Threading.Thread.Sleep(ConnectionStatusRequestResendTimeout);
                    timeWaited += ConnectionStatusRequestResendTimeout;
                }
                else
                {
                    Log.LogInformation("When Sending GetMultipleDeviceStatus the response back was null. Will retry again after 20 secs");
                    System.Threading.Thread.Sleep(ConnectionStatusRequestResendTimeout);
                    timeWaited += ConnectionStatusRequestResendTimeout;
                }

            }
            // Reached on timeout and also after a 400 response.
            if (!isSecureChannelToReady)
            {
                Log.LogInformation("ProcessorModelView: Sending IPL setting failed because the device status is not Ok after 2 min");
            }
        }

        /// <summary>
        /// Sets the GUI's projected network settings as processor's settings.
        /// </summary>
        private ProcessorStatus UpdateNetworkInterfaceSetting(LeapVersionResult procLeapVersionResult, ref ProcessorLeapClient leapClient,
            NetworkInterfaceSettings networkSettings, NetworkProxySettings proxySettings, CancellationToken cancellationToken)
        {
            // Good is returned unchanged only if neither branch overwrites it. Both branches do,
            // so the result always comes from the push calls.
            var status = ProcessorStatus.Good;
            var leapMessageBuilder = new LeapMessageBuilder();
            // The boolean from building the network-setting message for the processor's LEAP
            // version decides between the IPv6-capable push and the older IPv4-only push.
            bool canSupportIPv6 = leapMessageBuilder.CreateMessageForNetworkSetting(procLeapVersionResult.ProcLeapVersion);

            cancellationToken.ThrowIfCancellationRequested();
            if (canSupportIPv6)
            {
                // This writes into the caller's NetworkInterfaceSettings object, so the caller
                // sees the IPv6 properties after the call.
                networkSettings.IPv6Properties = GetIPv6Properties();

                ProcessorStatus IPv4PushStatus = PushNetworkInterfaceSettingsSupportsIPv6(ref leapClient, networkSettings, proxySettings.Socks5ProxyProperties, cancellationToken);
                // Proxy settings (SOCKS5 and HTTPS) go through PushNetworkProxySettings, which is
                // given the interface push status. This happens only on the IPv6 path; the older
                // path below sends only the SOCKS5 part along with the interface settings.
                status = PushNetworkProxySettings(procLeapVersionResult, leapClient, proxySettings, cancellationToken, IPv4PushStatus);
            }
            else
            {
                status = PushNetworkInterfaceSettings(ref leapClient, networkSettings, proxySettings?.Socks5ProxyProperties, cancellationToken);
                // On firmware without IPv6 support, a successful push is still reported as
                // FirmwareUpgradeRequired. Failure statuses pass through unchanged.
                if (status == ProcessorStatus.Good)
                {
                    status = ProcessorStatus.FirmwareUpgradeRequired;
                }
            }
            return status;
        }

        /// <summary>
        /// Retries until a connected client is made or the attempts run out. It returns null when
        /// no attempt connects. Cancellation is rethrown, while any other exception is logged and
        /// counts as a failed attempt.
        /// </summary>
        private ProcessorLeapClient? WaitAndGetProcessorLeapClient(int timeToWaitInMilliseconds,
            int retryIntervalWaitTimeInMilliseconds, CancellationToken cancellationToken)
        {
            ProcessorLeapClient? leapClient = null;

            CountDownTimer.Start((uint)(timeToWaitInMilliseconds / 1000));
            // The number of attempts is the whole number of intervals in the wait. For example,
            // 60000 / 5000 gives 12 attempts, each of which sleeps first and then connects. If the
            // interval is longer than the wait, this is 0 and the do-while still makes one
            // attempt.
            var totalAttempts = timeToWaitInMilliseconds / retryIntervalWaitTimeInMilliseconds;
            do
            {
                try
                {
                    totalAttempts--;
                    cancellationToken.ThrowIfCancellationRequested();
                    System.Threading.Thread.Sleep(retryIntervalWaitTimeInMilliseconds);
                    // Communication is reset before every attempt, not just the first.
                    CommunicationHelper.ResetCommunication();
                    cancellationToken.ThrowIfCancellationRequested();
                    leapClient = CreateLeapConnection(cancellationToken);
                    if (leapClient is not null && leapClient.IsConnected)
                    {
                        break;
                    }
                    // A client that was made but is not connected is disposed and dropped here.
                    leapClient?.Dispose();
                    leapClient = null;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    leapClient = null;
                    Log.LogError(ex);
                }
            } while (totalAttempts > 0);

            CountDownTimer.Stop();
            return leapClient;
        }

        private void UpdateHardwareProperties(DiscoveredProcessorModelView discoveredProcessorModelView)
        {
            MacAddress = discoveredProcessorModelView.MacAddress;

            // The serial number string is read as hexadecimal: "1A2B" becomes 6699. A string that
            // is empty, not hex, or longer than eight hex digits fails to parse and leaves
            // SerialNumber as it was. MacAddress is always copied.
            if (uint.TryParse(discoveredProcessorModelView.SerialNumber, System.Globalization.NumberStyles.HexNumber, null, out uint serialNumber))
            {
                SerialNumber = serialNumber;
            }
        }

        #region Connection Specific Methods

        /// <summary>
        /// In order to create the LEAP connection to the processor, this method expects that the IP address has been assigned to it.
        /// </summary>
        /// <returns>ProcessorLeapClient (abstraction over Tls connection)</returns>
        public ProcessorLeapClient? CreateLeapConnection(DiscoveredProcessorModelView discoveredProcessor)
        {
            // Uses the discovered processor's address instead of this view's IPAddress, and passes
            // no cancellation token.
            return CreateLeapConnection(discoveredProcessor.IPAddress);
        }

        /// <summary>
        /// General connection establishment method with the processor over the wire. Makes a TCP connection and initializes a TLS channel
        /// overlooking the same.
        /// </summary>
        /// <returns>ProcessorLeapClient (abstraction over Tls connection)</returns>
        public ProcessorLeapClient CreateLeapConnection(CancellationToken cancellationToken = default)
        {
            return CreateLeapConnection(IPAddress, cancellationToken);
        }

        private ProcessorLeapClient CreateLeapConnection(IPAddress iPAddress, CancellationToken cancellationToken = default)
        {
            Log.LogInformation("Creating LEAP connection with processor ({IPAddress}:{Port})", iPAddress, GulliverConfiguration.Instance.LEAPConnectionPort);

            // Every LEAP client uses the configured LEAP port, presents SubSystemCertificate, and
            // is checked by VerifyLeapConnection during the handshake.
            return new ProcessorLeapClient(iPAddress, GulliverConfiguration.Instance.LEAPConnectionPort, SubSystemCertificate,
                new TlsCertificateValidationCallback(VerifyLeapConnection), cancellationToken);
        }

        /// <summary>
        /// This method will verify the certificate received from the processor against the known processor certificate.
        /// The connection is accepted only if the thumbprints match.
        /// </summary>
        internal bool VerifyLeapConnection(TlsClient sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var verificationStatus = false;

            Log.LogInformation("Verifying processor ({IPAddress})'s certificate for LEAP connection", sender.RemoteIpAddress);
            Log.LogInformation("SSL Policy Errors: {SslPolicyErrors}", sslPolicyErrors.ToString());
            if (certificate != null)
            {
                Log.LogInformation("Certificate received from Processor: {IPAddress} in LEAP handshaking: {Certificate}", sender.RemoteIpAddress, certificate.ToString(true));
                // A null certificate, one that is not an X509Certificate2, or a missing
                // ProcessorCertificate all leave the result false.
                if (ProcessorCertificate != null && certificate is X509Certificate2 && (certificate as X509Certificate2)?.Thumbprint == ProcessorCertificate.Thumbprint)
                {
                    verificationStatus = true;

                    Log.LogInformation("Leap Connection verified successfully for processor: {IPAddress}", sender.RemoteIpAddress);
                }
                else
                {
                    Log.LogInformation("LEAP connection couldn't be verified for processor: {IPAddress}", sender.RemoteIpAddress);
                }
            }

            return verificationStatus;
        }

        /// <summary>
        /// This method will verify whether the certificate chain contains a trusted root certificate.
        /// If it does and no processor certificate is known yet, the received certificate is kept as the processor's certificate.
        /// </summary>
        private bool VerifyLAPConnection(TlsClient sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            var verificationStatus = false;

            Log.LogInformation("Certificate received from processor: {IPAddress} in LAP handshaking: {Certificate}", sender.RemoteIpAddress, certificate.ToString(true));
            Log.LogInformation("Verifying processor ({IPAddress})'s certificate for LAP Connection", sender.RemoteIpAddress);
            Log.LogInformation("SSL Policy Errors: {SslPolicyErrors}", sslPolicyErrors.ToString());
            if (Infrastructure.ConnectBridgeLAPFramework.X509CertificateHelper.HasTrustCertificate(chain, LapConnectionHelper.RootCertificateNameList))
            {
                Log.LogInformation("LAP connection verified successfully for processor: {IPAddress}", sender.RemoteIpAddress);
                verificationStatus = true;

                // Only the first trusted certificate is kept. Later trusted handshakes do not
                // replace it, so LEAP checks stay pinned to that first one.
                if (ProcessorCertificate == null)
                {
                    ProcessorCertificate = new X509Certificate2(certificate);
                }
            }
            else
            {
                Log.LogInformation("LAP connection couldn't be verified for processor: {IPAddress}", sender.RemoteIpAddress);
            }

            return verificationStatus;
        }

        /// <summary>
        /// Returns false only when a certificate is known and a received X509Certificate2 has a
        /// different thumbprint. No known certificate, a null certificate, or one of another type
        /// all count as a match.
        /// </summary>
        private bool IsDeviceCertificateOfThisProcessor(X509Certificate? certificate)
        {
            if (ProcessorCertificate != null)
            {
                if (certificate is X509Certificate2 certificate2)
                {
                    return certificate2.Thumbprint == ProcessorCertificate.Thumbprint;
                }
            }
            return true;
        }
        #endregion

        #region LAP Methods

        /// <summary>
        /// In DHCP mode only Type is set, and the address fields keep their defaults. In static
        /// mode every field comes from this view and its assigned system.
        /// </summary>
        public Ipv4Properties GetIPProperties()
        {
            Ipv4Properties ipProperties;

            if (DHCPEnabled)
            {
                ipProperties = new Ipv4Properties
                {
                    Type = NetworkInterfaceTypes.Dynamic.ToString()
                };
            }
            else
            {
                ipProperties = GetStaticIpv4Properties();
            }
            return ipProperties;
        }

        /// <summary>
        /// The null-forgiving operators mean a missing AssignedProcessorSystemModelView or
        /// Processor throws NullReferenceException here, not a null result. The ProcessorID comes
        /// from Processor, not from this view's own AddressOfProcessorInSystemZeroBased that is
        /// logged.
        /// </summary>
        private IplProperties? GetIplProperties()
        {
            Log.LogInformation("Get Ipl property before updating processor {MacAddress} - ProcessorID: {ProcessorId}, IpAddress: {IPAddress} settings on leap",
                    MacAddress, AddressOfProcessorInSystemZeroBased, IPAddress);
            return new IplProperties
            {
                SystemNumber = AssignedProcessorSystemModelView!.AddressOfSystemInDomainZeroBased,
                SystemAddress = AssignedProcessorSystemModelView!.MulticastAddress.ToString(),
                ProcessorID = Processor!.AddressOfProcessorInSystemZeroBased
            };
        }

        public NetworkProxySettings GetNetworkProxySettings()
        {
            // Both parts are built even when the proxy feature flag is off. In that case the
            // SOCKS5 part is null and only HTTPS settings are carried.
            var socks5ProxyProperties = GetSocks5ProxyProperties();
            var httpsProxyProperties = GetHttpsProxyProperties();
            return new NetworkProxySettings
            {
                Socks5ProxyProperties = socks5ProxyProperties,
                HTTPSProxyProperties = httpsProxyProperties
            };
        }

        /// <summary>
        /// Returning null here matters downstream: with no SOCKS5 properties, the interface push
        /// functions push only when IP properties report a change.
        /// </summary>
        public Socks5ProxyProperties? GetSocks5ProxyProperties()
        {
            if (!FeatureFlagType.Proxy.IsFeatureFlagEnabled())
            {
                return null;
            }
            return new Socks5ProxyProperties
            {
                EnabledState = AssignedProcessorSystemModelView!.IsSocksProxyEnabled ? SettingsState.Enabled.ToString() : SettingsState.Disabled.ToString(),
                Hostname = string.IsNullOrEmpty(AssignedProcessorSystemModelView.SocksProxyHostname) ? null : AssignedProcessorSystemModelView.SocksProxyHostname,
                Port = string.IsNullOrEmpty(AssignedProcessorSystemModelView.SocksProxyPort) ? null : Convert.ToUInt16(AssignedProcessorSystemModelView.SocksProxyPort)
            };
        }

        public HttpsProxyProperties GetHttpsProxyProperties()
        {
            var processorSystem = AssignedProcessorSystemModelView!.ProcessorSystem;
            var httpsProxyProperties = new HttpsProxyProperties
            {
                EnabledState = processorSystem.IsHttpsProxyEnabled ? SettingsState.Enabled.ToString() : SettingsState.Disabled.ToString()
            };
            // The enabled state is always sent, but a server address is attached only when both
            // hostname and port are non-empty; one without the other sends no address.
            if (!string.IsNullOrEmpty(processorSystem.HttpsProxyHostname) && !string.IsNullOrEmpty(processorSystem.HttpsProxyPort))
            {
                httpsProxyProperties.ServerNetworkAddress = new ServerNetworkAddress
                {
                    Host = processorSystem.HttpsProxyHostname,
                    Port = Convert.ToUInt16(processorSystem.HttpsProxyPort)
                };
            }
            return httpsProxyProperties;
        }

        private Ipv4Properties GetStaticIpv4Properties()
        {
            // The null-forgiving operators mean a missing IPAddress, SubnetMask or DefaultGateway
            // throws here. DNS servers come from the assigned processor system, not from this
            // view.
            return new Ipv4Properties
            {
                Type = NetworkInterfaceTypes.Static.ToString(),
                IP = IPAddress!.ToString(),
                SubnetMask = SubnetMask!.ToString(),
                Gateway = DefaultGateway!.ToString(),
                DNS1 = AssignedProcessorSystemModelView!.PreferredDnsAddress.ToString(),
                DNS2 = AssignedProcessorSystemModelView!.AlternateDnsAddress.ToString(),
            };
        }

        private IPv6Properties GetIPv6Properties()
        {
            return new IPv6Properties
            {
                UniqueLocalUnicastAddresses = new List<string> { UniqueLocalIPv6Address }
            };
        }

        #endregion

        #region Public methods

        public Task<ProcessorStatus> UpdateNetworkSettings(IPAddress iPAddress, IplProperties? iplProperties, 
            NetworkInterfaceSettings networkSettings, NetworkProxySettings proxySettings, CancellationTokenSource cancellationTokenSource)
        {

            // Set on the calling thread before the task starts, so the view shows Updating
            // immediately.
            UpdateProcessorStatus(ProcessorStatus.Updating);
            var task = Task.Run(() =>
            {
                ProcessorStatus status = ProcessorStatus.Failed;
                ProcessorLeapClient? leapClient = null;
                try
                {
                    // The client is created for the given address, not this view's IPAddress, so
                    // an address still being assigned can be targeted.
                    leapClient = CreateLeapConnection(iPAddress, cancellationTokenSource.Token);

                    // Connected takes the LEAP path. Failure falls back to the multicast path with
                    // the same inputs. Any other TLS outcome, including GeneralFailure, ends as
                    // Failed without trying either path.
                    switch (leapClient.SSLConnectionStatus)
                    {
                        case SSLConnectionStatusTypes.Connected:
                            status = UpdateNetworkSettingsOnLeap(ref leapClient, iplProperties, networkSettings, proxySettings, cancellationTokenSource.Token);
                            break;
                        case SSLConnectionStatusTypes.Failure:
                            status = UpdateNetworkSettingsOnMulticast(iplProperties, networkSettings, proxySettings, cancellationTokenSource.Token);
                            break;
                        default:
                            status = ProcessorStatus.Failed;
                            break;
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is turned into a normal Failed result, so the task completes
                    // rather than being canceled, and the completion continuation reports Failed.
                    status = ProcessorStatus.Failed;
                }
                finally
                {
                    // Disposes whatever client the ref calls left in the local, including one
                    // swapped in during the push.
                    leapClient?.Dispose();
                }
                return status;
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

            // FromCurrentSynchronizationContext captures the calling thread's context and throws
            // InvalidOperationException if there is none, so this method must be called from a
            // thread with a synchronization context. The status updates then run on that thread.
            task.ContinueWith(status =>
            {
                UpdateProcessorStatus(status.Result);
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource), TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

            // Only a faulted task reaches here. A task canceled through its start token runs
            // neither continuation and leaves the status at Updating.
            task.ContinueWith(status =>
            {
                Log.LogError(status.Exception);
                UpdateProcessorStatus(ProcessorStatus.Failed);
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource), TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            // The returned task is the work itself, not the continuations, so awaiting it can
            // finish before the view's status has been updated.
            return task;
        }

        #region LEAP Methods

        /// <summary>
        /// This method will query the leapClient for SetLeapVersion command and returns processor status if the communication was not successful
        /// or leap version is not supported.
        /// </summary>        
        internal ProcessorStatus SetLeapVersion(ProcessorLeapClient leapClient)
        {
            var leapVersionResult = leapClient.SetLeapVersion();
            // 201 is passed as a minor-version threshold; the major version is not compared in
            // this overload.
            return GetStatusFromLeapVersionResult(leapVersionResult, 201);
        }

        /// <summary>
        /// This method will query the processor for GetLeapVersion and returns processor status if the communication was not successful
        /// or leap version is not supported.
        /// </summary>        
        public ProcessorStatus ReadLeapVersion()
        {
            // Reads the version through a LeapVersionHandler given this view, not through an
            // existing client.
            var leapVersionResult = new LeapVersionHandler().ReadLeapVersion(this);
            return GetStatusFromLeapVersionResult(leapVersionResult, 201);
        }

        /// <summary>
        /// Returns whatever ReadSystemTime yields, including null, without checking it.
        /// </summary>
        public Tuple<DateTime, string>? GetProcessorUTCTime()
        {
            return new SystemDefinitionRequestHandler().ReadSystemTime(this);
        }

        public ProcessorStatus CheckLeapVersionCompatiblity(int compatibleLeapMajorVersion, int compatibleLeapMinorVersion)
        {
            var leapVersionResult = new LeapVersionHandler().ReadLeapVersion(this);
            return GetStatusFromLeapVersionResult(leapVersionResult, compatibleLeapMajorVersion, compatibleLeapMinorVersion);
        }
        public ProcessorStatus CheckLeapVersionCompatiblity(int compatibleLeapMinorVersion)
        {
            var leapVersionResult = new LeapVersionHandler().ReadLeapVersion(this);
            return GetStatusFromLeapVersionResult(leapVersionResult, compatibleLeapMinorVersion);
        }

        /// <summary>
        /// Only the minor version is compared. With a threshold of 201, version 1.200 needs an
        /// upgrade and 1.201 is Good, and 2.100 also needs an upgrade because the major version is
        /// ignored.
        /// </summary>
        private ProcessorStatus GetStatusFromLeapVersionResult(LeapVersionResult leapVersionResult, int compatibleLeapMinorVersion)
        {
            var status = ProcessorStatus.Good;
            if (!leapVersionResult.IsVersionValid)
            {
                status = ProcessorStatus.ValidationFailure;
            }
            else if (leapVersionResult.ProcLeapVersion.Minor < compatibleLeapMinorVersion)
            {
                status = ProcessorStatus.FirmwareUpgradeRequired;
            }

            return status;
        }
        private ProcessorStatus GetStatusFromLeapVersionResult(LeapVersionResult leapVersionResult, int compatibleLeapMajorVersion, int compatibleLeapMinorVersion)
        {
            if (!leapVersionResult.IsVersionValid)
            {
                return ProcessorStatus.ValidationFailure;
            }
            else if (leapVersionResult.ProcLeapVersion.Major < compatibleLeapMajorVersion ||
                     leapVersionResult.ProcLeapVersion.Major == compatibleLeapMajorVersion &&
                     leapVersionResult.ProcLeapVersion.Minor < compatibleLeapMinorVersion)
            {
                return ProcessorStatus.FirmwareUpgradeRequired;
            }
            return ProcessorStatus.Good;
        }

        /// <summary>
        /// This private method will push the network settings to the processor based on DHCP or Static Network property selection.
        /// </summary> 
        private ProcessorStatus PushNetworkInterfaceSettings(ref ProcessorLeapClient leapClient, NetworkInterfaceSettings networkSettings,
            Socks5ProxyProperties? socks5ProxyProperties, CancellationToken cancellationToken)
        {
            var status = ProcessorStatus.Good;
            var ipProperties = networkSettings.Ipv4Properties;

            // When nothing in IPv4 changed and no SOCKS5 properties exist, the processor is not
            // contacted and Good is returned.
            if (ipProperties?.IsAnyPropertyUpdated() == true || socks5ProxyProperties != null)
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    status = ProcessorStatus.ValidationFailure;
                    NetworkSettingsUpdateReponse networkSettingsUpdateResponse;

                    // DHCP sends only the proxy settings. Static rebuilds its payload from this
                    // view's current fields rather than from networkSettings.
                    if (ipProperties?.Type == NetworkInterfaceTypes.Dynamic.ToString())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        networkSettingsUpdateResponse = leapClient.PushDHCPNetworkSetting(socks5ProxyProperties);
                    }
                    else if (ipProperties?.Type == NetworkInterfaceTypes.Static.ToString())
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        networkSettingsUpdateResponse = leapClient.PushNetworkSettings(GetStaticIpv4Properties(), socks5ProxyProperties);
                    }
                    else
                    {
                        // Keep using network's IPv4 properties if the IP Address settings are not changed.
                        cancellationToken.ThrowIfCancellationRequested();
                        // This branch also covers a null IPv4 object when only SOCKS5 properties
                        // caused the push.
                        networkSettingsUpdateResponse = leapClient.PushNetworkSettings(ipProperties, socks5ProxyProperties);
                    }

                    // The final status always comes from GetProcessorStatus, which gets the client
                    // by ref and so can change which client the caller holds afterwards.
                    status = GetProcessorStatus(networkSettingsUpdateResponse, ref leapClient, cancellationToken);
                }
            }
            return status;
        }

        private ProcessorStatus PushNetworkInterfaceSettingsSupportsIPv6(ref ProcessorLeapClient leapClient, NetworkInterfaceSettings networkSettings,
            Socks5ProxyProperties? socks5ProxyProperties, CancellationToken cancellationToken)
        {
            Log.LogInformation("In method ProcessorModelView > PushNetworkInterfaceSettingsSupportsIPv6");
            var status = ProcessorStatus.Good;
            var ipv4Properties = networkSettings.Ipv4Properties;
            var ipv6Properties = networkSettings.IPv6Properties;

            // An outer and an inner check guard this push. IPv6 changes alone are pushed only when
            // an IPv4 properties object or SOCKS5 properties is also present.
            if (ipv4Properties != null || socks5ProxyProperties != null)
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    if (ipv4Properties?.IsAnyPropertyUpdated() == true || ipv6Properties?.IsAnyPropertyUpdated() == true || socks5ProxyProperties != null)
                    {
                        // ValidationFailure is only a placeholder; it is always overwritten by
                        // GetProcessorStatus below.
                        status = ProcessorStatus.ValidationFailure;
                        NetworkSettingsUpdateReponse networkSettingsUpdateResponse;
                        if (ipv4Properties?.Type == NetworkInterfaceTypes.Dynamic.ToString())
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            Log.LogInformation("ProcessorModelView > PushNetworkInterfaceSettingsSupportsIPv6 >> About to push DHCP with IPv6");
                            // DHCP mode sends IPv6 and proxy settings but no IPv4 fields.
                            networkSettingsUpdateResponse = leapClient.PushDHCPNetworkSettingWithIPv6(ipv6Properties, socks5ProxyProperties);
                            Log.LogInformation("NetworkSettingsUpdateResponse success = {IsSuccessful} and is networkRestartExpected = {IsNetworkRestartExpected}", networkSettingsUpdateResponse.IsSuccessful, networkSettingsUpdateResponse.IsNetworkRestartExpected);
                        }
                        else if (ipv4Properties?.Type == NetworkInterfaceTypes.Static.ToString())
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            Log.LogInformation("ProcessorModelView > PushNetworkInterfaceSettingsSupportsIPv6 >> About to push static with IPv6");
                            // Static mode rebuilds IPv4 from this view's current fields, not from
                            // networkSettings.
                            networkSettingsUpdateResponse = leapClient.PushNetworkSettingsSupportsIPv6(GetStaticIpv4Properties(), ipv6Properties, socks5ProxyProperties);
                            Log.LogInformation("NetworkSettingsUpdateResponse success = {IsSuccessful} and is networkRestartExpected = {IsNetworkRestartExpected}", networkSettingsUpdateResponse.IsSuccessful, networkSettingsUpdateResponse.IsNetworkRestartExpected);
                        }
                        else
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            Log.LogInformation("ProcessorModelView > PushNetworkInterfaceSettingsSupportsIPv6 >> About to push ipv4 with IPv6");
                            // Covers IPv4 types other than DHCP and static; the IPv4 properties
                            // are passed on as given, along with IPv6 and proxy.
                            networkSettingsUpdateResponse = leapClient.PushNetworkSettingsSupportsIPv6(ipv4Properties, ipv6Properties, socks5ProxyProperties);
                            Log.LogInformation("NetworkSettingsUpdateResponse success = {IsSuccessful} and is networkRestartExpected = {IsNetworkRestartExpected}", networkSettingsUpdateResponse.IsSuccessful, networkSettingsUpdateResponse.IsNetworkRestartExpected);
                        }
                        status = GetProcessorStatus(networkSettingsUpdateResponse, ref leapClient, cancellationToken);
                    }
                }
            }
            return status;
        }
        #endregion
        #endregion
        #endregion
    }
#nullable disable
}
