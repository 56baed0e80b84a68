/*
 * Extends the processor model view with activation data, secure WebSocket (WSS) checks, BACnet
 * network settings exchange and communication client lookups. Activation data is built from the
 * processor's key, serial number, MAC address and IP properties. WSS status comes from reading the
 * processor's server definitions, finding the one whose Type matches the Belridor protocol name,
 * and looking for an endpoint whose protocol matches Https. BACnet settings are read from or
 * pushed to the processor on a background task over a LEAP connection opened for that call. The
 * status is set to Updating first and then to the result or Failed. Communication clients are held
 * by a shared provider singleton keyed by this model view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Xml.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Authentication.ExtendedProtection;
using System.Net.Sockets;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.ModelViews
{
    public partial class ProcessorModelView : EnclosureDeviceModelView, IFirmwareUpgradeSupport, IPoEPortConnectableModelView, IClientManager
    {
        #region Declarations
        bool canUpdateBeCancelled = true;
        bool isSelectedForTransfer = true;
        private ObservableCollection<object> ethernetAssignedItems = new ObservableCollection<object>();
        private CountDownTimer countDownTimer = new CountDownTimer();
        #endregion

        #region IClientManager implementation
        /// <summary>
        /// Only processors valid for a master device list update produce key data; any other
        /// processor throws InvalidOperationException, so callers must check
        /// IsValidForMasterDeviceListUpdate first or handle the exception.
        /// </summary>
        public WhiteListPublicKey GetWhiteListPublicKey()
        {
            if (this.IsValidForMasterDeviceListUpdate)
            {
                // The serial number is written as eight uppercase hex digits, zero padded, so a
                // serial number of 1234 becomes "000004D2".
                return new WhiteListPublicKey()
                {
                    LOOBK = JWTUtilities.ExportSubjectPublicKeyInfo(this.Processor.Loobkey),
                    SerialNumber = SerialNumber.ToString("X8")
                };
            }
            else
            {
                throw new InvalidOperationException("Can't generate while list public key data for un-activated processor.");
            }
        }

        /// <summary>
        /// Creates NetworkInterface info for Activation
        /// </summary>
        /// <returns></returns>
        private NetworkInterface GetNetworkInterfaceData()
        {
            // The IPv6 list always holds exactly one entry, this processor's unique local address,
            // while the IPv4 settings come from GetIPProperties.
            return new NetworkInterface()
            {
                MACAddress = this.MacAddress,
                // IPv6 properties will always be taken from Processor
                IPv6Properties = new IPv6Properties()
                {
                    UniqueLocalUnicastAddresses = new List<string>() { this.UniqueLocalIPv6Address }
                },
                IPv4Properties = this.GetIPProperties()
            };
        }

        /// <summary>
        /// Resets IP-V6 properties of the assigned processor system when none of its processors is activated
        /// </summary>
        private void ResetIPv6Properties()
        {
            // Does nothing when the processor is not assigned to a processor system.
            if (this.AssignedProcessorSystemModelView != null)
            {
                // reset system properties only if none of other processors are activated
                // if atleast one process in system is activated then (all the processes will share the same IP information)
                // no need to reset, if reset this might populate unncessary errors against some processor
                if (!this.AssignedProcessorSystemModelView.ProcessorModelViewCollection.Any(proc => proc.IsActivated))
                {
                    // Runs only when no processor in the system's collection reports IsActivated;
                    // if any one is activated, the shared system addresses are kept.
                    this.AssignedProcessorSystemModelView.ResetIPv6Properties();
                }
            }
        }

        /// <summary>
        /// This will return the Belridor server definition from processor 
        /// </summary>
        /// <returns></returns>
        private ServerDefinition GetIplServerDefinition()
        {
            // Stays null when reading fails, when the read returns null, or when no definition's
            // Type matches the Belridor name ignoring case; exceptions are logged and swallowed, so
            // null means both "not found" and "could not read".
            ServerDefinition belridorServer = null;
            try
            {
                var postActivationHandler = new PostActivationSettingsRequestHandler();
                var serverDefinitions = postActivationHandler.ReadMultipleServerDefinitions(this);
                if (serverDefinitions is not null)
                {
                    // If several definitions match, the first one is used.
                    belridorServer = serverDefinitions.FirstOrDefault(server => string.Equals(server.Type, BelridorProtocol.Belridor.ToString(), StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while getting server definitions from processor: {ProcessorId}", this.Id);
            }
            return belridorServer;
        }

        /// <summary>
        /// This Loop through all the endpoints defined for the protocol and 
        /// will return the boolean value for the realted protocol
        /// </summary>
        /// <returns></returns>
        private bool IsProtocolEnabledOnIplServer(CommunicationProtocolType protocol)
        {
            // Stays false on every failure path: no Belridor definition, a null endpoint list, no
            // matching endpoint, or an exception. Protocol names are compared case-insensitively
            // with the enum name, so an endpoint Protocol of "HTTPS" matches Https.
            bool isProtocolEnabled = false;
            try
            {
                var iplServerDefinition = GetIplServerDefinition();
                if (iplServerDefinition is not null && iplServerDefinition.EndPoints != null && iplServerDefinition.EndPoints.Any(ip => string.Equals(ip.Protocol, protocol.ToString(), StringComparison.OrdinalIgnoreCase)))
                {
                    isProtocolEnabled = true;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while reading protocols from processor: {ProcessorId}", this.Id);
            }
            return isProtocolEnabled;
        }

        /// <summary>
        /// Returns if WSS is enabled on the BelridorIpEndPoint of the belridorServerDefinition
        /// </summary>
        /// <returns></returns>
        public bool IsWSSEnabled()
        {
            // WSS is counted as enabled when the Belridor server has an Https endpoint. Each call
            // reads from the processor again, and an unreadable processor reports false.
            return IsProtocolEnabledOnIplServer(CommunicationProtocolType.Https);
        }

        /// <summary>
        /// This will add the WSS end point if not defined. 
        /// Else, for the matched belridorIPEndpoint, the WSS is marked as Enabled.
        /// and will return the success result
        /// </summary>
        /// <returns></returns>
        public bool EnableWSS()
        {
            // Stays false when the processor has no Belridor server definition, so WSS is never
            // added in that case; any exception is logged and also gives false.
            bool IsWSSEnabled = false;
            try
            {
                var iplServerDefinition = GetIplServerDefinition();
                if (iplServerDefinition is not null)
                {
                    // This check reads the server definitions again. If an Https endpoint is
                    // already present, nothing is written and the result is true.
                    if (!IsProtocolEnabledOnIplServer(CommunicationProtocolType.Https))
                    {
                        //If WSS is disabled, Call a method to add the endpoint and enable WSS for that.
                        var postActivationHandler = new PostActivationSettingsRequestHandler();
                        // The result is whatever the handler reports for adding and enabling the
                        // endpoint.
                        IsWSSEnabled = postActivationHandler.EnableWSS(this);
                    }
                    else
                    {
                        IsWSSEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while enabling WSS on processor: {ProcessorId}", this.Id);
            }
            return IsWSSEnabled;
        }

        /// <summary>
        /// This will return the Belridor server definition from processor 
        /// </summary>
        /// <returns></returns>
        public ServerDefinition GetIPLServerDefinition()
        {
            // Unlike GetIplServerDefinition, this opens its own LEAP connection, which the using
            // block disposes, and reads definitions only when the version check yields Good.
            // Otherwise the result stays null, and exceptions are logged and give null.
            ServerDefinition serverDefinition = null;
            try
            {
                using (ProcessorLeapClient leapClient = CreateLeapConnection())
                {
                    if (string.Equals(SetLeapVersion(leapClient), ProcessorStatus.Good))
                    {
                        // Matching lowercases both the Type and the Belridor protocol name and
                        // takes the first definition that matches.
                        serverDefinition = leapClient.ReadMultipleServerDefinitions().FirstOrDefault(server => (server.Type.ToLower() == BelridorProtocol.Belridor.ToString().ToLower()));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while fetching the server definition on processor: {ProcessorId}", this.Id);
            }
            return serverDefinition;
        }
        #endregion

        #region Event Handler

        public delegate void VoidDelegate();
        #endregion

        #region BACnet Settings

        /// <summary>
        /// Copies the BACnet settings read from the processor into BACNetPropertiesModelView and
        /// returns the device instance. It returns 0 when the client is not connected or the read
        /// gives null.
        /// </summary>
        private long GetProcessorBACnetNetworkSettings(ProcessorLeapClient leapClient)
        {
            long deviceInstance = 0;
            if (leapClient.IsConnected)
            {
                BACnetNetworkSettings bACnetNetworkSettings = leapClient.ReadBACnetNetworkSettings();
                if (bACnetNetworkSettings != null)
                {
                    try
                    {
                        // Fields are assigned one at a time. If IPAddress.Parse then throws on an
                        // unparsable or null BBMD address, the network number and port are already
                        // updated, the later fields and the status keep their old values, and the
                        // returned instance stays 0.
                        this.BACNetPropertiesModelView.NetworkNumber = bACnetNetworkSettings.NetworkNumber;
                        this.BACNetPropertiesModelView.Port = bACnetNetworkSettings.Port;
                        this.BACNetPropertiesModelView.BBMDIPAddress = IPAddress.Parse(bACnetNetworkSettings.BBMDIPAddress);
                        this.BACNetPropertiesModelView.BBMDTimeToLive = bACnetNetworkSettings.BBMDTTL;

                        deviceInstance = bACnetNetworkSettings.DeviceInstance;

                        BacNetSettingsStatus enabledState = BacNetSettingsStatus.Unknown;
                        // The textual EnabledState takes priority. Only when it does not parse to
                        // a BacNetSettingsStatus does the boolean Enabled pick Enabled or
                        // Disabled; for example, a null EnabledState with Enabled true gives
                        // Enabled.
                        if (!BacNetSettingsStatus.TryParse(bACnetNetworkSettings.EnabledState, out enabledState))
                        {
                            enabledState = bACnetNetworkSettings.Enabled ? BacNetSettingsStatus.Enabled : BacNetSettingsStatus.Disabled;
                        }

                        this.BACNetPropertiesModelView.ProcessorBacNetStatus = enabledState;
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex);
                    }
                }
            }
            return deviceInstance;
        }

        /// <summary>
        /// Returns BACnet setting data to be configured in processor
        /// </summary>
        /// <returns></returns>
        private BACnetNetworkSettings GetBACnetNetworkSettings()
        {
            // The enabled state comes from the project-wide domain setting, not from this
            // processor. BACNetId.Value throws when the ID is unset, which is why
            // UpdateBACnetNetworkSettingsAsync checks HasValue before calling this.
            var settings = new BACnetNetworkSettings()
            {
                EnabledState = ProjectModelView.GetInstance.DomainModelView.BACnetSettingStatus.ToString(),
                DeviceInstanceType = this.IsSystemObjectInstance ? InstanceType.System.ToString() : InstanceType.Device.ToString(),
                DeviceInstance = (long)this.BACNetId.Value,
                NetworkNumber = this.BACNetPropertiesModelView.NetworkNumber,
                Port = this.BACNetPropertiesModelView.Port,
                BBMDIPAddress = this.BACNetPropertiesModelView.BBMDIPAddress.ToString(),
                BBMDTTL = this.BACNetPropertiesModelView.BBMDTimeToLive
            };

            return settings;
        }
        /// <summary>
        /// Updates the network settings of the processor and reads its BACnet settings
        /// </summary>
        /// <returns>BACnet device instance read from the processor</returns>
        public async Task<long> UpdateProcessorBACnetSettingStatusAsync(CancellationTokenSource cancellationTokenSource)
        {
            // The status is set to Updating on the calling thread before the background work
            // starts, so it changes immediately. Every path inside the task then sets either the
            // final status or Failed.
            this.UpdateProcessorStatus(ProcessorStatus.Updating);
            return await Task.Run(() =>
            {
                long deviceInstance = 0;
                ProcessorLeapClient leapClient = null;
                try
                {
                    leapClient = this.CreateLeapConnection(cancellationTokenSource.Token);

                    // The client is passed by ref, so UpdateNetworkSettings may replace the
                    // connection; the finally block disposes whichever instance the variable holds
                    // at the end.
                    var status = this.UpdateNetworkSettings(ref leapClient, cancellationTokenSource.Token);
                    this.UpdatePostClaimingStatus(leapClient.SSLConnectionStatus);

                    // A cancelled request becomes an OperationCanceledException here and is caught
                    // below as Failed, so no further processor reads happen after cancellation.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    deviceInstance = GetProcessorBACnetNetworkSettings(leapClient);

                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    // The final status combines the network update result with the post-claiming
                    // status taken from the SSL connection status above.
                    this.UpdateProcessorStatus(ProcessorStatusExtensionMethods.GetProcessorStatus(status, this.PostClaimingStatus));
                }
                catch (OperationCanceledException)
                {
                    // Cancellation and all other errors end in Failed. The returned device
                    // instance stays 0 unless the read had already completed.
                    this.UpdateProcessorStatus(ProcessorStatus.Failed);
                }
                catch (Exception ex)
                {
                    this.UpdateProcessorStatus(ProcessorStatus.Failed);
                }
                finally
                {
                    leapClient?.Dispose();
                }
                return deviceInstance;
            }, CancellationToken.None);
        }

        /// <summary>
        /// Configures the BACnet network settings of the project in the processor
        /// </summary>
        /// <returns></returns>
        public Task<ProcessorStatus> UpdateBACnetNetworkSettingsAsync(CancellationTokenSource cancellationTokenSource)
        {
            // Without a BACnet ID there is nothing to push: a completed task with Unknown is
            // returned, no connection is opened and the status is not touched.
            if (!this.BACNetId.HasValue)
            {
                return Task.FromResult(ProcessorStatus.Unknown);
            }

            this.UpdateProcessorStatus(ProcessorStatus.Updating);

            // Only OperationCanceledException is caught inside the body, and it yields Failed; any
            // other exception faults the task and is handled by the second continuation.
            var task = Task.Run<ProcessorStatus>(() =>
                {
                    ProcessorStatus processorStatus = ProcessorStatus.Failed;
                    try
                    {
                        using (var leapClient = this.CreateLeapConnection(cancellationTokenSource.Token))
                        {
                            // The settings are built inside the task, so they reflect the model
                            // values at the time the task runs.
                            processorStatus = UpdateBACnetNetworkSettingsOnLeap(leapClient, GetBACnetNetworkSettings(), cancellationTokenSource.Token);
                        }
                    }
                    catch (OperationCanceledException ex)
                    {
                        Log.LogError(ex);
                    }
                    return processorStatus;
                }, CancellationToken.None);

            // Runs whenever the task completes normally, including when the result is
            // ValidationFailure or Failed. It sets that status and copies the project-wide BACnet
            // status into this processor's properties.
            task.ContinueWith(status =>
            {
                this.UpdateProcessorStatus(status.Result);
                this.BACNetPropertiesModelView.ProcessorBacNetStatus = ProjectModelView.GetInstance.DomainModelView.BACnetSettingStatus;

            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);

            // Runs only for a faulted task: it logs the aggregate exception and sets Failed.
            task.ContinueWith(status =>
            {
                Log.LogError(status.Exception);
                this.UpdateProcessorStatus(ProcessorStatus.Failed);
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);

            // The original task is returned, not the continuations, so a caller awaiting it can
            // resume before the status updates above have run.
            return task;
        }

        /// <summary>
        /// Configures processor BACnet network settings on LEAP connection 
        /// </summary>
        /// <param name="leapClient"></param>
        /// <param name="bacnetNetworkSettings"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private ProcessorStatus UpdateBACnetNetworkSettingsOnLeap(ProcessorLeapClient leapClient, BACnetNetworkSettings bacnetNetworkSettings, CancellationToken cancellationToken)
        {
            // Stays NotResponding when the client is not connected, unless an SSL protocol error
            // coincides with the ECC curve missing from the registry, which gives
            // RegistryKeyMissing.
            var processorStatus = ProcessorStatus.NotResponding;
            if (leapClient.IsConnected)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The LEAP version is negotiated before any write. An invalid version gives
                // ValidationFailure and nothing is pushed.
                var leapVersion = leapClient.SetLeapVersion();
                cancellationToken.ThrowIfCancellationRequested();
                if (leapVersion.IsVersionValid)
                {
                    processorStatus = ProcessorStatus.Good;
                }
                else
                {
                    processorStatus = ProcessorStatus.ValidationFailure;
                }

                // update BACnet settings
                if (processorStatus == ProcessorStatus.Good)
                {
                    processorStatus = PushBACnetNetworkSettings(leapClient, bacnetNetworkSettings, cancellationToken);
                }
            }
            else if (leapClient.SSLConnectionStatus == SSLConnectionStatusTypes.SSLProtocolError && IsEccCurveMissingInRegistry())
            {
                processorStatus = ProcessorStatus.RegistryKeyMissing;
            }

            return processorStatus;
        }

        /// <summary>
        /// Configures processor BACnet network settings on LEAP connection 
        /// </summary>
        /// <param name="leapClient"></param>
        /// <param name="newBACnetNetworkSettings"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private ProcessorStatus PushBACnetNetworkSettings(ProcessorLeapClient leapClient, BACnetNetworkSettings newBACnetNetworkSettings, CancellationToken cancellationToken)
        {
            // A null settings object leaves the status Good without contacting the processor.
            var processorStatus = ProcessorStatus.Good;
            if (newBACnetNetworkSettings != null)
            {
                BACnetNetworkSettings currentBACnetNetworkSettings = leapClient.ReadBACnetNetworkSettings(cancellationToken);

                cancellationToken.ThrowIfCancellationRequested();

                NetworkSettingsUpdateReponse networkUpdateReponse = new NetworkSettingsUpdateReponse();
                // The href of the settings currently on the processor is copied into the new
                // settings before pushing. When the current settings cannot be read or have no
                // href, nothing is pushed and the freshly constructed response decides the result.
                if (currentBACnetNetworkSettings != null && !string.IsNullOrEmpty(currentBACnetNetworkSettings.href))
                {
                    newBACnetNetworkSettings.href = currentBACnetNetworkSettings.href;
                    networkUpdateReponse = leapClient.PushBACnetNetworkSettings(newBACnetNetworkSettings);
                }

                cancellationToken.ThrowIfCancellationRequested();

                // An unsuccessful push response maps to ValidationFailure.
                if (!networkUpdateReponse.IsSuccessful)
                {
                    processorStatus = ProcessorStatus.ValidationFailure;
                }
            }

            return processorStatus;
        }

        /// <summary>
        /// Returns whether BACnet integration is supported by this processor
        /// </summary>
        /// <returns></returns>
        public bool SupportsBACnetIntegration()
        {
            // Support is decided entirely by the domain Processor object.
            return this.Processor.SupportsBACnetIntegration();
        }
        #endregion

        #region Properties
        public string ProcessorLabel
        {
            get
            {
                // The label is computed on every get from the project's auto-link assignment
                // manager, not stored here.
                return Project.Fetch().AutoLinkAssigmentManager.GetProcessorLabel(this.Processor);
            }
        }
        #endregion

        #region Client Communication

        public CommunicationClientType CommunicationClientType
        {
            get
            {
                // When no client exists for this processor, the enum's default value is returned.
                CommunicationClientType clientType = default(CommunicationClientType);
                var communicationClient = GetCommunicationClient();
                if (communicationClient != null)
                {
                    clientType = communicationClient.CommunicationClientType;
                }
                return clientType;
            }
        }

        /// <summary>
        /// Every client member delegates to the CommunicationClientProvider singleton with this
        /// model view as the key, so all callers for the same processor share its client.
        /// </summary>
        public bool DoesCommunicationClientExist => Singleton<CommunicationClientProvider>.Instance.DoesCommunicationClientExist(this);

        public ICommunicationClient GetCommunicationClient() => Singleton<CommunicationClientProvider>.Instance.GetCommunicationClient(this);

        /// <summary>
        /// The optional TCP timeout is passed through unchanged; null leaves the choice to the
        /// provider.
        /// </summary>
        public ICommunicationClient GetCommunicationClient(CommunicationClientType communicationClientType, int? tcpCommunicationTimeout = null) => Singleton<CommunicationClientProvider>.Instance.GetCommunicationClient(this, communicationClientType, tcpCommunicationTimeout);

        /// <summary>
        /// Removes this processor's client from the shared provider, so later lookups no longer see
        /// it.
        /// </summary>
        public void RemoveCommunicationClient() => Singleton<CommunicationClientProvider>.Instance.RemoveCommunicationClient(this);
        #endregion
    }
}
