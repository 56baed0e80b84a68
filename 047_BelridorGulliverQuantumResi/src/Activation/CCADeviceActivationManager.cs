/*
 * Drives commissioning on a processor link and, for each call, picks between LEAP requests and the
 * IPL handler depending on whether the link supports LEAP. Entering addressing mode first checks
 * CCA links against the LEAP minor version of every activated processor and a readable link
 * status. It may then subscribe to device-heard notifications before asking the processor to start
 * addressing. Exiting unsubscribes, cancels any open discovery session and clears the session
 * table. Discovery sessions started here are tracked by href and status in a static table that the
 * session event handler and cancellation both read. The heard and discovery handlers are created
 * on first use and kept in fields until the Dispose partial releases them; that release also
 * clears the cached processor versions.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    /// <summary>
    /// Implementation of <see cref="ICCADeviceActivationManager"/> interface. Contains methods that handles Activation/Deactivation functionality for Ribbon devices.
    /// </summary>
    [BelridorLogging]
    public partial class CCADeviceActivationManager : ICCADeviceActivationManager, IUnassociatedDeviceDiscoveryManager, IDisposable
    {
        /// <summary>
        /// Created on the first subscription and reused by later calls, even for another processor.
        /// DisposeSubscribeDeviceHeardHandler disposes it and sets it back to null, so the next
        /// subscription builds a new one for the processor given then.
        /// </summary>
        private ISubscribeDeviceHeardStatusRequestHandler subscribeDeviceHeardStatusRequestHandler;
        /// <summary>
        /// Created on the first LEAP discovery request for that call's processor and reused by
        /// later requests until DisposeDeviceDiscoveryHandler disposes it and sets it to null.
        /// </summary>
        private IBeginUnassociatedDeviceDiscoveryRequestHandler beginUnassociatedDeviceDiscoveryRequestHandler;

        /// <summary>
        /// Minimum LEAP minor version required on processors for CCA links
        /// </summary>
        internal const int CCACompatibleLeapMinorVersion = 219;
        /// <summary>
        /// LEAP versions read from the processors
        /// </summary>
        private readonly ConcurrentDictionary<ProcessorModelView, LeapVersionResult> processorsLeapVersion = new();

        /// <summary>
        /// Processor reconnect event
        /// </summary>
        public event Action ProcessorReconnectEvent;

        /// <summary>
        /// LEAP version for leap optimized features
        /// </summary>
        internal const int ProcessorLeapMinorVersion = 220;

        /// <summary>
        /// Maps each discovery session href to the last status seen for it. It is static, so all
        /// instances share it. Entries are added as InProgress, updated when a session event
        /// arrives, and the whole table is cleared when the discovery handler is released or
        /// addressing mode is left.
        /// </summary>
        private static readonly Dictionary<string, string> discoverySessionHrefWithStatus = [];
        /// <summary>
        /// Shared reader for the localized texts used in the thrown exceptions and in the LEAP
        /// version warning dialog.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        private static ILogger<CCADeviceActivationManager> Log => BelridorLogging<CCADeviceActivationManager>.Log;

        /// <summary>
        /// Puts a LEAP/IPL processor so it can start accepting unassociated device ids on the source link provided.
        /// </summary>
        /// <param name="link">Contains source link information</param>
        /// <param name="callingDisplay">Leap command receiver</param>
        /// <param name="addressingModeWaitTimeout">Enter Addressing device timeout</param>
        /// <returns>Returns true if processor accepted the enter addressing mode request, else returns false.</returns>
        public bool EnterAddressingModeOnLink(LinkNodeModelView link, ILeapCommandReceiver callingDisplay, Action addressingModeWaitTimeout)
        {
            // Stays false unless the chosen LEAP or IPL path reports that the processor entered
            // addressing mode.
            var response = false;
            try
            {
                // The wait cursor is set before any processor traffic, and the finally block
                // restores it on every exit, including the early returns and thrown exceptions.
                UtilityFunctions.SetWaitCursor();
                // A link whose parent is not a processor yields null here, and the method then
                // returns false without contacting any processor.
                var processor = link.ParentModelView as ProcessorModelView;

                if (processor is null)
                {
                    Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(EnterAddressingModeOnLink), link.LinkAssignedTo.Id);
                    return response;
                }

                var linkSupportLeap = link.SupportLeap;

                // Check the LEAP version of linked processor is applicable for link level DeviceOrder bit mask
                if (link.IsCcaLink)
                {
                    // Fills processorsLeapVersion for all activated processors that have a
                    // communication client, so the check below covers the whole project and not
                    // only this link's processor.
                    ReadLeapVersionOnProcessors();
                }
                // Every cached processor must reach minor version 219. Cached minors 219 and 220
                // pass, a cached 218 fails, and a processor whose version could not be read does
                // not fail the check.
                if (link.IsCcaLink && !CheckProcessorsLeapVersion(CCACompatibleLeapMinorVersion))
                {
                    // Clearing the cache on failure makes the next attempt read every version
                    // again, so a processor updated in the meantime can pass.
                    processorsLeapVersion.Clear();
                    throw new ProcessorLeapVersionNotMatchException(languageManager.GetString(I18NStringKey.LinkHasUnsupportedProcVersion));
                }

                // Check LinkStatus, for subnetaddress is default or empty then read linkstatus from processor.
                if (link.IsCcaLink && !UnityContainerRegistration.GetCCADeviceLeapRequestHandler().GetLinkStatusResponse(link, processor))
                {
                    // A false link status stops the attempt before any subscription or addressing
                    // request is sent; the exception reaches the caller after the cursor is
                    // restored.
                    throw new UninitializedLinkStatusResponseException(languageManager.GetString(I18NStringKey.DeviceActivationLinkUnavailableError));
                }

                // LEAP links subscribe regardless of this value. It matters only for other links,
                // which need the refresh flag, an RF channel other than 26 and at least one
                // one-way device among the assigned devices.
                var powerCycleWithSubcription = FeatureFlagType.NewRefreshDevicesExperience.IsFeatureFlagEnabled()
                    && link.LinkAssignedTo.SystemRFChannel != 26
                    && link.LinkAssignedTo.AssignedDeviceNodes.Any(device => device.DeviceModelView is DeviceModelViewBase deviceModelView && deviceModelView.IsOneWayDevice);
                // For non-LEAP links the version check runs only when the value above is true; it
                // needs minor 220 and shows the warning dialog on failure. A failed subscription
                // ends the call only for LEAP links; other links go on into addressing mode
                // without heard notifications.
                if ((powerCycleWithSubcription && IsProcessorLeapVersionValid(true)) || linkSupportLeap)
                {
                    // Call Subscribe Device Heard 
                    if (!SubscribeDeviceHeard(processor, callingDisplay) && linkSupportLeap)
                    {
                        //If power cycle ribbon devices is selected and error string is already displayed to user, returning from here to avoid duplicate error strings messages
                        return response;
                    }
                }

                if (addressingModeWaitTimeout != null)
                {
                    // Runs synchronously after any subscription and before the addressing request
                    // is sent.
                    addressingModeWaitTimeout.Invoke();
                }

                // The link support LEAP
                if (linkSupportLeap)
                {
                    // A null response means the processor did not take the request; the method
                    // then returns false without notifying the display.
                    var leapDevResponse = UnityContainerRegistration.GetCCADeviceLeapRequestHandler().EnterAddressingModeOnLink(processor, link.LinkAssignedTo.Id);
                    if (leapDevResponse is not null)
                    {
                        // The subnet address is read back only after addressing mode has started.
                        // It is stored on the link only when the processor returns one; otherwise
                        // the link keeps its previous value.
                        var subnetAddress = UnityContainerRegistration.GetCCADeviceLeapRequestHandler().GetLinkSubnetAddress(link.LinkAssignedTo, processor);
                        if (subnetAddress.HasValue)
                        {
                            link.LinkAssignedTo.SubnetAddress = subnetAddress.Value;
                        }
                        // The display is notified only after the subnet address has been updated,
                        // so it sees the new value.
                        callingDisplay.LeapCommandReceived(leapDevResponse);
                        response = true;
                    }
                }
                else // The link does not support LEAP, proceed to IPL
                {
                    // The IPL handler receives the display and whether the link is RF, and its
                    // boolean becomes the result.
                    response = UnityContainerRegistration.GetCCADeviceIplRequestHandler().EnterAddressingModeOnLink(processor, link, callingDisplay, link.IsRFLink);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                UtilityFunctions.SetDefaultCursor();
            }

            return response;
        }

        /// <summary>
        /// Puts a LEAP/IPL processor out of addressing mode on the source link provided.
        /// </summary>
        /// <param name="link">Contains source link information</param>
        /// <param name="callingDisplay">Leap command receiver</param>
        /// <returns>Returns true if processor accepted the request, else returns false.</returns>
        public bool ExitAddressingModeOnLink(LinkNodeModelView link, ILeapCommandReceiver callingDisplay)
        {
            var response = false;
            // Unlike entering, exiting sets no wait cursor and runs no version or link status
            // checks for CCA links.
            var processor = link.ParentModelView as ProcessorModelView;

            // Checks if the processor is available
            if (processor is null)
            {
                Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(ExitAddressingModeOnLink), link.LinkAssignedTo.Id);
                return response;
            }

            // For non-LEAP links, only this flag and the minor-220 check decide whether to
            // unsubscribe. The check passes false, so leaving addressing mode never shows the
            // warning dialog.
            var powerCycleWithSubcription = FeatureFlagType.NewRefreshDevicesExperience.IsFeatureFlagEnabled();
            if (link.SupportLeap || (powerCycleWithSubcription && IsProcessorLeapVersionValid(false)))
            {
                // Unsubscribing disposes the local heard handler and clears the cached processor
                // versions before the processor-side subscription is ended.
                UnSubscribeDeviceHeard(processor);
            }

            // Proceed if token and href were obtained
            if (link.SupportLeap)
            {
                // The exit request is sent only after any open discovery session has been
                // canceled, or when none is open. If cancellation fails, the method returns false
                // without asking the processor to leave addressing mode.
                if (CancelUnassociatedDeviceDiscovery(link))
                {
                    var leapResponse = UnityContainerRegistration.GetCCADeviceLeapRequestHandler().ExitAddressingModeOnLink(processor, link.LinkAssignedTo.Id);
                    if (leapResponse is not null)
                    {
                        // The processor's reply goes to the display before the result becomes
                        // true.
                        callingDisplay.LeapCommandReceived(leapResponse);
                        response = true;
                        discoverySessionHrefWithStatus?.Clear();
                    }
                }
            }
            else // LEAP not supported, proceed to IPL
            {
                // The IPL path needs no discovery cancellation; its handler's boolean becomes the
                // result.
                response = UnityContainerRegistration.GetCCADeviceIplRequestHandler().ExitAddressingModeOnLink(processor, link, callingDisplay, link.IsRFLink);
            }

            return response;
        }

        #region - Unassociated Discovery -
        /// <summary>
        /// Event triggered once all packets/updates are sent in Unassociated devices discovery session.
        /// </summary>
        public event Action UnassociatedDeviceDiscoveryFinishedEvent;

        /// <summary>
        /// Requests the processor to identify unassociated devices connected on the specified link 
        /// </summary>
        /// <param name="link">Contains source link information</param>
        /// <param name="callingDisplay">Leap command receiver</param>
        /// <param name="onCommandExecuted">Action to perform once device discovery request is initiated in processor</param>
        /// <param name="powerCyclesRequired">Power cycle for devices required or not</param>
        public void BeginUnassociatedDeviceDiscovery(LinkNodeModelView link, ILeapCommandReceiver callingDisplay, Action onCommandExecuted, string powerCyclesRequired)
        {
            var processor = link.ParentModelView as ProcessorModelView;
            // Without a processor there is nothing to start, so onCommandExecuted is not called
            // and the display is not notified.
            if (processor is null)
            {
                Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(BeginUnassociatedDeviceDiscovery), link.LinkAssignedTo.Id);
                return;
            }

            if (link.SupportLeap)
            {
                // begin unassociated device discovery only if this is a leap link, otherwise there cannot be any unassociated devices and nothing needs to be done.
                beginUnassociatedDeviceDiscoveryRequestHandler ??= GetBeginUnassociatedDeviceDiscoveryRequestHandler(processor);
                // Removing before adding keeps exactly one listener on the reused handler, so each
                // session update is handled once however often discovery is started.
                beginUnassociatedDeviceDiscoveryRequestHandler.DeviceDiscoverySessionReceivedEvent -= OnBeginUnassociatedDeviceDiscoveryReceived;
                beginUnassociatedDeviceDiscoveryRequestHandler.DeviceDiscoverySessionReceivedEvent += OnBeginUnassociatedDeviceDiscoveryReceived;
                var response = beginUnassociatedDeviceDiscoveryRequestHandler.RequestBeginUnassociatedDeviceDiscovery(link.LinkAssignedTo.Id, powerCyclesRequired);
                // A session counts as started only when the processor reports it as InProgress.
                // Any other status, or a missing session, leaves the callback uncalled, the
                // display unnotified and the table unchanged.
                if (response?.Body?.UnassociatedDeviceDiscoverySession is not null && response.Body.UnassociatedDeviceDiscoverySession.Status == "InProgress")
                {
                    // The callback runs before the display receives the response.
                    onCommandExecuted?.Invoke();
                    callingDisplay.LeapCommandReceived(response);
                    // Recording the href as InProgress lets the session event handler raise the
                    // finished event for this session and lets cancellation find it. An entry with
                    // the same href is overwritten.
                    discoverySessionHrefWithStatus[response?.Body?.UnassociatedDeviceDiscoverySession?.Href] = response?.Body?.UnassociatedDeviceDiscoverySession?.Status;
                }
            }
            else
            {
                // Links without LEAP support have no discovery session. The refresh helper sends
                // its refresh command instead and is handed onCommandExecuted to call itself.
                RefreshDevicesHelper.Instance.SendRefreshCommand(link, processor, callingDisplay, onCommandExecuted);
            }
        }
        #endregion

        /// <summary>
        /// Sends request heard command from processor to look for an specified device heard on the source link provided.
        /// </summary>
        /// <param name="link">Contains source link information</param>
        /// <param name="serialNumber">Serial number of device that needs to look for</param>
        /// <param name="callingDisplay">Leap command receiver</param>
        /// <returns>Returns true if processor accepted the request, else returns false.</returns>      
        public bool RequestDevicePresentStatus(LinkNodeModelView link, uint serialNumber, ILeapCommandReceiver callingDisplay)
        {
            var response = false;
            var processor = link.ParentModelView as ProcessorModelView;

            if (processor is null)
            {
                Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(RequestDevicePresentStatus), link.LinkAssignedTo.Id);
                return response;
            }

            if (link.SupportLeap)
            {
                // Only the IPL path receives the display; the LEAP path returns the handler's
                // boolean alone.
                response = UnityContainerRegistration.GetCCADeviceLeapRequestHandler().RequestDeviceHeard(processor, link.LinkAssignedTo.Id, serialNumber);
            }
            else // The link does not support LEAP, proceed to IPL
            {
                response = UnityContainerRegistration.GetCCADeviceIplRequestHandler().RequestDevicePresentStatus(processor, link, serialNumber, callingDisplay);
            }

            return response;
        }

        /// <summary>
        /// Cancels unassociated device discovery in processor on the source link provided.
        /// </summary>
        /// <param name="link">Contains source link information</param>
        /// <returns>Returns true if cancel request was sucessful, else returns false.</returns>
        public bool CancelUnassociatedDeviceDiscovery(LinkNodeModelView link)
        {
            // Stays false for a link without LEAP support or without a processor. It becomes true
            // when no open session exists or when the processor accepts the cancel.
            var cancelResponse = false;
            if (link.SupportLeap)
            {
                var processor = link.ParentModelView as ProcessorModelView;

                if (processor is null)
                {
                    Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(CancelUnassociatedDeviceDiscovery), link.LinkAssignedTo.Id);
                    return cancelResponse;
                }

                // A session is open when its status is not Canceled, Failed or Complete. With no
                // open session there is nothing to cancel, and the call succeeds.
                if (discoverySessionHrefWithStatus.Any(status => IsStatusCanceledFailedOrCompleted(status)))
                {
                    // Only the first open session found is canceled. For a table holding hrefA as
                    // Complete and hrefB as InProgress, hrefB is sent.
                    var sessionHrefWithStatus = discoverySessionHrefWithStatus.FirstOrDefault(status => IsStatusCanceledFailedOrCompleted(status));
                    // A blank href or status is logged instead of sent, and the result then stays
                    // false.
                    if (!string.IsNullOrWhiteSpace(sessionHrefWithStatus.Value) && !string.IsNullOrWhiteSpace(sessionHrefWithStatus.Key))
                    {
                        cancelResponse = UnityContainerRegistration.GetCCADeviceLeapRequestHandler().CancelUnassociatedDeviceDiscovery(processor, sessionHrefWithStatus.Key);
                    }
                    else
                    {
                        Log.LogInformation("LinkId {LinkId} device discovery session {SessionKey} is {SessionValue} not sent for cancellation", link.LinkAssignedTo.Id, sessionHrefWithStatus.Key, sessionHrefWithStatus.Value);
                    }
                }
                else
                {
                    cancelResponse = true;
                }
                // The discovery handler, its finished-event listeners and the shared session table
                // are released whether or not the cancel succeeded, so the next discovery starts
                // with a new handler.
                DisposeDeviceDiscoveryHandler();
            }
            else
            {
                Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(CancelUnassociatedDeviceDiscovery), link.LinkAssignedTo.Id);
            }
            return cancelResponse;
        }

        /// <summary>
        /// Activates/Commissions a serial number of Ribbon device on the source link provided.
        /// </summary>
        /// <param name="link">Contains source link information</param>
        /// <param name="deviceModelView">Device address info that needs to get activate</param>
        /// <param name="linkAddress">Device address info that needs to get activate</param>
        /// <param name="interfaceAddress">Device address info that needs to get activate</param>
        /// <param name="callingDisplay">Leap command receiver</param>
        /// <returns>Returns <see cref="DeviceResponseInfo"/> based on the device activation flow.</returns>
        public DeviceResponseInfo ActivateDeviceOnLink(LinkNodeModelView link, DeviceModelViewBase deviceModelView, byte linkAddress, byte interfaceAddress, ILeapCommandReceiver callingDisplay, string hexadecimalEncoding, uint serialNumber)
        {
            // IsDeviceActivated starts false, so the early return for a missing processor reports
            // failure.
            var response = new DeviceResponseInfo
            {
                IsDeviceActivated = false
            };

            var processor = link.ParentModelView as ProcessorModelView;

            // Checks if the processor is available
            if (processor is null)
            {
                Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(ActivateDeviceOnLink), link.LinkAssignedTo.Id);
                return response;
            }

            // The processor LEAP supported link, proceed to LEAP
            if (link.SupportLeap)
            {
                // The LEAP path addresses the device by serial number, device id and
                // hexadecimalEncoding; linkAddress and interfaceAddress are used only by the IPL
                // path.
                var leapActivateResponse = UnityContainerRegistration.GetCCADeviceLeapRequestHandler().AddressDeviceOnLink(processor, serialNumber, deviceModelView.Id, hexadecimalEncoding);

                if (leapActivateResponse?.Header?.StatusCode != null)
                {
                    // The processor's status text is mapped to a DeviceActivationStatusCode.
                    // Without a status code, StatusCode keeps its default value.
                    response.StatusCode = ProcResponseToActivationStatusCodeConverter.GetProcessorResponseStatusCode(leapActivateResponse.Header.StatusCode);
                }

                // Any non-null response that did not map to NotFound marks the device activated
                // and is passed to the display; the caller reads StatusCode for the detail.
                if (leapActivateResponse is not null && response.StatusCode != DeviceActivationStatusCode.NotFound)
                {
                    response.IsDeviceActivated = true;
                    callingDisplay.LeapCommandReceived(leapActivateResponse);
                }
            }
            else // The link does not support LEAP, proceed to IPL
            {
                // The IPL path reports only a boolean, so StatusCode keeps its default here.
                response.IsDeviceActivated = UnityContainerRegistration.GetCCADeviceIplRequestHandler().AddressDevice(processor, link, serialNumber, deviceModelView, linkAddress, interfaceAddress, callingDisplay);
            }

            return response;
        }

        /// <summary>
        /// Deactivates/Decommissions a serial number of Ribbon device on the source link provided.
        /// </summary>
        /// <param name="link">Contains source link information</param>
        /// <param name="deviceModelView">Device address info that needs to get deactivate</param>
        /// <param name="interfaceAddressForWiredDimmer">Unique for the wired dimmers</param>
        /// <param name="callingDisplay">Leap command receiver</param>
        /// <returns>Returns <see cref="DeviceResponseInfo"/> based on the device activation flow.</returns>         
        public DeviceResponseInfo DeactivateDeviceOnLink(LinkNodeModelView link, DeviceModelViewBase deviceModelView, byte interfaceAddressForWiredDimmer, ILeapCommandReceiver callingDisplay)
        {
            var response = new DeviceResponseInfo
            {
                IsDeviceActivated = false
            };

            var processor = link.ParentModelView as ProcessorModelView;

            // Checks if the processor is available
            if (processor is null)
            {
                Log.LogWarning("{MethodName}, Link {LinkId} not associated with processor", nameof(DeactivateDeviceOnLink), link.LinkAssignedTo.Id);
                return response;
            }

            // The processor LEAP supported link, proceed to LEAP
            if (link.SupportLeap)
            {
                // Leap response is at this level because a deactivate request is not broadcasted
                var leapUnaddressResponse = UnityContainerRegistration.GetCCADeviceLeapRequestHandler().UnaddressDeviceOnLink(processor, deviceModelView.Id);

                // IsDeviceActivated is reused here to mean the deactivation succeeded. Only the
                // exact status text 204 NoContent counts as success, and the display then gets an
                // empty LeapCommandResponse instead of the processor's reply.
                if (leapUnaddressResponse?.Header?.StatusCode == "204 NoContent")
                {
                    response.IsDeviceActivated = true;
                    callingDisplay.LeapCommandReceived(new LeapCommandResponse());
                }
                else if (leapUnaddressResponse is ExceptionResponse exceptionResponse)
                {
                    // Exception response has already been handled at a more lower level, so we just need to let upstream consumers know not to handle it again
                    response.LeapExceptionAlreadyHandled = true;
                    // Any other non-exception response leaves the result false and the display
                    // unnotified.
                    callingDisplay.LeapCommandReceived(exceptionResponse);
                }
            }
            else // The link does not support LEAP, proceed to IPL
            {
                // IPL deactivation uses the device's stored serial number and the wired-dimmer
                // interface address.
                response.IsDeviceActivated = UnityContainerRegistration.GetCCADeviceIplRequestHandler().UnaddressQSDevice(link, deviceModelView.SerialNumber, deviceModelView, interfaceAddressForWiredDimmer, callingDisplay, processor);
            }

            return response;
        }

        /// <summary>
        /// UnSubscribe device heard subscription on the source link provided and on the provided link index and subnet address.
        /// </summary>
        /// <param name="processor">Source processor for the  request.</param>
        public void UnSubscribeDeviceHeard(ProcessorModelView processor)
        {
            // Releasing the local handler first detaches the reconnect listener and clears the
            // cached processor versions, so the next entry on a CCA link reads them again.
            DisposeSubscribeDeviceHeardHandler();
            UnityContainerRegistration.GetCCADeviceLeapRequestHandler().UnSubscribeDeviceHeard(processor);
        }

        /// <summary>
        /// Gets the SubscribeDeviceHeardStatus request handler
        /// </summary>
        /// <param name="processor"></param>
        /// <returns>Returns <see cref="ISubscribeDeviceHeardStatusRequestHandler"/></returns>
        public virtual ISubscribeDeviceHeardStatusRequestHandler GetSubscribeDeviceHeardStatusRequestHandler(ProcessorModelView processor)
        {
            // Virtual so a derived class can supply another handler; it is called only while the
            // field is null.
            return new SubscribeDeviceHeardStatusRequestHandler(processor);
        }

        /// <summary>
        /// Gets the BeginUnassociatedDeviceDiscovery request handler
        /// </summary>
        /// <param name="processor"></param>
        /// <returns>Returns <see cref="IBeginUnassociatedDeviceDiscoveryRequestHandler"/></returns>
        public virtual IBeginUnassociatedDeviceDiscoveryRequestHandler GetBeginUnassociatedDeviceDiscoveryRequestHandler(ProcessorModelView processor)
        {
            // Virtual so a derived class can supply another handler; it is called only while the
            // field is null.
            return new BeginUnassociatedDeviceDiscoveryRequestHandler(processor);
        }

        /// <summary>
        /// Event handler triggered when <see cref="BeginUnassociatedDeviceDiscovery"/> operation session is complete.
        /// Sends <see cref="UnassociatedDeviceDiscoveryFinishedEvent"/> to stop progress indicator on UI.
        /// </summary>
        /// <param name="deviceDiscoverySession">Session related information from the event.</param>
        private void OnBeginUnassociatedDeviceDiscoveryReceived(DeviceDiscoverySession deviceDiscoverySession)
        {
            // The finished event fires only for a session this manager recorded as InProgress, and
            // the reported status then replaces the stored one. Once that status is no longer
            // InProgress, later events for the same href are ignored, and events for unknown hrefs
            // always are.
            if (discoverySessionHrefWithStatus is not null && discoverySessionHrefWithStatus.TryGetValue(deviceDiscoverySession.Href, out var status) && status == "InProgress")
            {
                UnassociatedDeviceDiscoveryFinishedEvent?.Invoke();
                discoverySessionHrefWithStatus[deviceDiscoverySession.Href] = deviceDiscoverySession.Status;
            }
        }

        /// <summary>
        /// Sends SubscribeDeviceHeard Request for devices on current link
        /// </summary>
        /// <param name="processor"></param>
        /// <param name="callingDisplay"></param>
        /// <returns></returns>
        private bool SubscribeDeviceHeard(ProcessorModelView processor, ILeapCommandReceiver callingDisplay)
        {
            // The handler is created for the first processor subscribed and reused for later calls
            // until it is released.
            subscribeDeviceHeardStatusRequestHandler ??= GetSubscribeDeviceHeardStatusRequestHandler(processor);
            // Remove-then-add keeps a single reconnect listener however often this runs.
            subscribeDeviceHeardStatusRequestHandler.ProcReconnectEvent -= OnProcessorReconnection;
            subscribeDeviceHeardStatusRequestHandler.ProcReconnectEvent += OnProcessorReconnection;

            // Remove-then-add keeps a display from being attached twice when it subscribes again.
            // Displays attached earlier stay attached until the handler is disposed.
            subscribeDeviceHeardStatusRequestHandler.DeviceHeardReceived -= callingDisplay.LeapCommandReceived;
            subscribeDeviceHeardStatusRequestHandler.DeviceHeardReceived += callingDisplay.LeapCommandReceived;
            // A null subscription response counts as failure and yields false.
            return subscribeDeviceHeardStatusRequestHandler.SubscribeDeviceHeard() is not null;
        }

        /// <summary>
        /// For all power cycle features support, LEAP version must be 1.20 or higher 
        /// Prior to this version features will not work.
        /// </summary>
        /// <param name="showLeapVersionErrorMessage">Show error or not</param>
        /// <returns>Returns True if LEAP version is valid</returns>
        private bool IsProcessorLeapVersionValid(bool showLeapVersionErrorMessage)
        {
            // Starts true, so an empty version cache passes. A processor at minor 219 passes the
            // CCA gate for entering addressing mode but fails this minor-220 check.
            var IsProcessorLeapVersionValid = true;

            //If power cycle ribbon devices is selected then SubscribeDeviceHeard support higher than apollo is only required.
            if (!CheckProcessorsLeapVersion(ProcessorLeapMinorVersion))
            {
                // Only the entry path passes true; the exit path checks without showing the
                // dialog.
                if (showLeapVersionErrorMessage)
                {
                    ServiceLocator.Instance.GetMessageDialogService().ShowInformation(languageManager.GetString(I18NStringKey.RibbonDeviceRefreshWarningLEAPVersion));
                }
                IsProcessorLeapVersionValid = false;
            }

            return IsProcessorLeapVersionValid;
        }

        /// <summary>
        /// Checks whether a discovery session is still open, i.e. not canceled, failed or complete.
        /// </summary>
        /// <param name="keyValue">Key Value Pair, Key-Href, Value-Status</param>
        /// <returns>Returns true if the status is neither canceled, failed nor complete, else returns false</returns>
        private bool IsStatusCanceledFailedOrCompleted(KeyValuePair<string, string> keyValue)
        {
            // True for an open session, such as InProgress, and false for the three end states; a
            // null status counts as open.
            return keyValue.Value != "Canceled" && keyValue.Value != "Failed" && keyValue.Value != "Complete";
        }

        /// <summary>
        /// Verifes that all processors in project have a minimum version number
        /// Returns true if all processors are greater than minimum version.
        /// </summary>
        /// <param name="compatibleLeapMinorVersion">A minimum minor number</param>
        /// <returns>Returns true if all processors are greater than minimum version, otherwise returns false</returns>
        private bool CheckProcessorsLeapVersion(int compatibleLeapMinorVersion)
        {
            // Starts true, so an empty cache passes. Only a readable version below the minimum
            // sets it to false; unreadable versions are ignored.
            var isLeapVersionValid = true;
           // Checks the cached processors in parallel and stops early after the first version that
           // is too old. The flag is only ever set to false, so concurrent writes all agree.
           Parallel.ForEach(processorsLeapVersion, (processorLeapVersion, state) =>
            {
                if (GetStatusFromLeapVersionResult(processorLeapVersion.Value, compatibleLeapMinorVersion) == ProcessorStatus.SoftwareVersionNotSupported)
                {
                    isLeapVersionValid = false;
                    state.Stop();
                }
            });
            return isLeapVersionValid;
        }

        /// <summary>
        /// Determines the processor status - whether it is correct, cannot be deteremined, or incorrect.
        /// </summary>
        /// <param name="leapVersionResult">The leap version result</param>
        /// <param name="compatibleLeapMinorVersion">The compaitble leap minor version as specified in config, so PC Designer can operate as it is expected to.</param>
        /// <returns>Returns the processor status enum value</returns>
        private ProcessorStatus GetStatusFromLeapVersionResult(LeapVersionResult leapVersionResult, int compatibleLeapMinorVersion)
        {
            // Only the minor number is compared. With a minimum of 219, a valid minor 218 is
            // unsupported and minor 219 or 220 is successful; the major number is never looked at.
            var status = ProcessorStatus.ConnectionSuccessful;

            if (!leapVersionResult.IsVersionValid)
            {
                // CouldNotRetrieveVersion is not SoftwareVersionNotSupported, so the version
                // checks here let such a processor pass.
                status = ProcessorStatus.CouldNotRetrieveVersion;
            }
            else if (leapVersionResult.ProcLeapVersion.Minor < compatibleLeapMinorVersion)
            {
                status = ProcessorStatus.SoftwareVersionNotSupported;
            }

            return status;
        }

        /// <summary>
        /// Reading leap version on processors
        /// </summary>
        private void ReadLeapVersionOnProcessors()
        {
            // Covers activated processors with a communication client in every processor system of
            // the project. The query is lazy and is evaluated by the parallel loop.
            var processors = ProjectModelView.GetInstance.ProcessorSystemsCollection
                .SelectMany(system => system.ProcessorModelViewCollection.Where(proc => proc.IsActivated && proc.DoesCommunicationClientExist));
            try
            {
                Parallel.ForEach(processors, processor =>
                {
                    // Each processor's version is read even when it is already cached, and TryAdd
                    // then keeps the earlier entry.
                    processorsLeapVersion.TryAdd(processor, new LeapVersionHandler().ReadLeapVersion(processor));
                });
            }
            catch (AggregateException ex)
            {
                // A failed read is logged once the loop has stopped. Reads that completed stay
                // cached, and the caller goes on to check only what is cached.
                Log.LogError(ex.Flatten());
            }
        }

        /// <summary>
        /// Event handler triggered when processor reconnects on reconnection after network cable unplugged/plugged.
        /// Sends <see cref="ProcessorReconnectEvent"/>
        /// </summary>
        private void OnProcessorReconnection()
        {
            // Forwards the heard handler's reconnect notification to this manager's subscribers.
            // The link is removed when the heard handler is released.
            ProcessorReconnectEvent?.Invoke();
        }
    }
}
