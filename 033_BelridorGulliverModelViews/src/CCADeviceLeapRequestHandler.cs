/*
 * Sends one-off LEAP requests to a processor for CCA wireless links. It enters and leaves
 * addressing mode, addresses and unaddresses devices, asks for or cancels device-heard traffic,
 * polls link status and reads a link's subnet address. Every public method opens its own
 * LeapCommunicationManager in a using block, sends a single request or a polling series, and
 * disposes the manager before returning, so no connection state is shared between calls. Results
 * come back in one of two forms. Some methods return a bool that is true only for the status they
 * treat as success. Others return the raw response, so the caller can tell several acceptable
 * statuses apart, and null for anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
using Microsoft.Extensions.Logging;
using ExceptionResponse = Belridor.Services.Core.LAPFramework.RequestResponseParameters.ExceptionResponse;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Class for CCA device leap request handler
/// </summary>
[BelridorLogging]
public class CCADeviceLeapRequestHandler: ICCADeviceLeapRequestHandler
{
    /// <summary>
    /// Pause in milliseconds between link status polls. With the total budget below, it allows at
    /// most 12 polls (120000 / 10000).
    /// </summary>
    private const int LinkStatusRequestDelay = 10000;
    /// <summary>
    /// Total polling budget in milliseconds, not a count of retries. GetLinkStatusResponse
    /// subtracts LinkStatusRequestDelay from it after each unsuccessful poll.
    /// </summary>
    private const int TotalRetriesMiliSecond = 120000;

    /// <summary>
    /// Enters the address mode on link.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="linkId">The linkid.</param>
    public LeapCommandResponse EnterAddressingModeOnLink(ProcessorModelView processor, uint linkId)
    {
       return EnterOrExitAddressingModeResponse(processor, linkId, false);
    }

    /// <summary>
    /// Exit the address mode on link.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="linkId">The linkid.</param>
    public LeapCommandResponse ExitAddressingModeOnLink(ProcessorModelView processor, uint linkId)
    {
        return EnterOrExitAddressingModeResponse(processor, linkId, true);
    }
    
    /// <summary>
    /// The isInAddressingMode flag chooses the direction. True sends ExitAddressingModeRequest,
    /// which is what the public exit method passes. False sends EnterAddressingModeRequest.
    /// </summary>
    private LeapCommandResponse EnterOrExitAddressingModeResponse(ProcessorModelView processor, uint linkId, bool isInAddressingMode)
    {
        LeapCommandResponse? response = null;
        using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
        {
            LeapCommandRequest leapRequest;
            if (isInAddressingMode)
            {
                leapRequest = new ExitAddressingModeRequest(linkId);
            }
            else
            {
                leapRequest = new EnterAddressingModeRequest(linkId);
            }
            var responseReceived = communicationManager.SendRequestAndGetBackResponse(leapRequest);
            // A well-formed addressing-mode response is passed back. So are exception responses
            // carrying InternalServerError or MethodNotAllowed, so the caller can read those
            // statuses itself. Any other reply, including null, is logged and null is returned.
            if (responseReceived is EnterOrExitAddressingModeResponse enterOrExitAddressingModeResponse && enterOrExitAddressingModeResponse.IsValid() ||
                responseReceived is ExceptionResponse exceptionResponse && (exceptionResponse.Header?.StatusCode == ProcessorResponseStatusCode.InternalServerError ||
                                                                            exceptionResponse.Header?.StatusCode == ProcessorResponseStatusCode.MethodNotAllowed))
            {
                response = responseReceived;
            }
            else
            {
                Log.LogInformation("Due to invalid response for link: {LinkId}, addressing failed", linkId);
            }
        }
        return response;
    }

    /// <summary>
    /// This method sends the unsubscribe the DeviceHeared leap request to processor
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <returns>True on successful response from processor else false.</returns>
    public bool UnSubscribeDeviceHeard(ProcessorModelView processor)
    {
        return SendRequest(new UnSubscribeDeviceHeardCommandRequest(), processor);
    }

    /// <summary>
    /// Success here means exactly a NoContent status. A null response, a missing header or any
    /// other status gives false.
    /// </summary>
    private bool SendRequest(LeapCommandRequest request, ProcessorModelView processor)
    {
        bool isSuccessfulResponse = false;
        using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
        {
            var response = communicationManager.SendRequestAndGetBackResponse(request);
            if (response?.Header?.StatusCode == ProcessorResponseStatusCode.NoContent)
            {
                isSuccessfulResponse = true;
            }
        }
        return isSuccessfulResponse;
    }

    /// <summary>
    /// Returns the response for any status IsValidResponse accepts, so the caller can distinguish
    /// NoContent, InternalServerError and NotFound; otherwise returns null.
    /// </summary>
    private LeapCommandResponse? SendRequestAndGetResponse(LeapCommandRequest request, ProcessorModelView processor)
    {
        LeapCommandResponse? response = null;
        using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
        {
            LeapCommandResponse responseReceived = communicationManager.SendRequestAndGetBackResponse(request);
            if (IsValidResponse(responseReceived))
            {
                response = responseReceived;
            }
        }
        return response;
    }

    /// <summary>
    /// NoContent, InternalServerError and NotFound all count as acceptable replies for addressing
    /// and unaddressing. A null response or header falls through the null-conditional chain to
    /// false.
    /// </summary>
    private static bool IsValidResponse(LeapCommandResponse? response)
    {
        bool isSuccesResponse = false;
        if (response?.Header?.StatusCode == ProcessorResponseStatusCode.NoContent || 
            response?.Header?.StatusCode == ProcessorResponseStatusCode.InternalServerError || 
            response?.Header?.StatusCode == ProcessorResponseStatusCode.NotFound )
        {
            isSuccesResponse = true;
        }
        return isSuccesResponse;
    }

    /// <summary>
    /// Requests for device heard.
    /// </summary>
    /// <param name="processor">Processor Model View.</param>
    /// <param name="linkId">Link Id.</param>
    /// <param name="serialNumber">Serial Number.</param>
    /// <returns>True on successful response from processor else false</returns>
    public bool RequestDeviceHeard(ProcessorModelView processor, uint linkId, uint serialNumber)
    {
        return SendRequest(new DeviceHeardRequest(linkId, serialNumber), processor);
    }

    /// <summary>
    /// Cancels the unassociated device discovery.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="session">The session.</param>
    /// <returns>True on successful response from processor else false</returns>
    public bool CancelUnassociatedDeviceDiscovery(ProcessorModelView processor, string session)
    {
        // Discovery is cancelled with a generic DeleteRequest whose URL is the session string
        // itself, so session must hold the resource path to delete.
        var request = new LeapCommandRequest()
        {
            CommuniqueType = "DeleteRequest",
            Header = new LeapCommandRequestHeader()
            {
                Url = session
            }
        };
        return SendRequest(request, processor);
    }

    /// <summary>
    /// Adddress a device on link.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="serialNumber">The Serial number.</param>
    /// <param name="deviceId">The device identifier.</param>
    /// <param name="hexadecimalEncoding">The hexadecimal encoding.</param>
    /// <returns>
    /// True on successful response from processor else false
    /// </returns>
    public LeapCommandResponse? AddressDeviceOnLink(ProcessorModelView processor, uint serialNumber, uint deviceId, string hexadecimalEncoding)
    {
        // Returns the raw response filtered by IsValidResponse, or null for any other status.
        var addDeviceRequest = new AddressDeviceRequest(serialNumber, deviceId, hexadecimalEncoding);
        return SendRequestAndGetResponse(addDeviceRequest, processor);
    }

    /// <summary>
    /// Unaddress device from link
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <param name="deviceId">The device identifier.</param>
    /// <returns></returns>
    public LeapCommandResponse? UnaddressDeviceOnLink(ProcessorModelView processor, uint deviceId)
    {
        var addDeviceRequest = new UnaddressDeviceRequest(deviceId);
        return SendRequestAndGetResponse(addDeviceRequest, processor);
    }

    /// <summary>
    /// Gets the Link status response.
    /// </summary>
    /// <param name="link">The link Model view.</param>
    /// <param name="processor">The Processor Model view.</param>
    /// <returns>True on successful response from processor else false</returns>
    public bool GetLinkStatusResponse(LinkNodeModelView link, ProcessorModelView processor)
    {
        var requestSent = false;
        using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
        {
            var totalRetries = TotalRetriesMiliSecond;

            // The status is read for the link this node is assigned to, not for the node itself.
            var request = new ReadLinkStatusRequest(link.LinkAssignedTo.Id);
            // Each pass sends one read. Success needs a 200 OK status and a non-null
            // operating-mode list that does not contain Uninitialized. Worked through: the budget
            // starts at 120000, and each failed pass sleeps 10 s and subtracts 10000. After the
            // 12th failure the budget reaches 0 and the loop ends with false, having blocked for
            // roughly two minutes plus request time.
            do
            {
                var response = communicationManager.SendRequestAndGetBackResponse<ReadLinkStatusCommandResponse>(request);
                if (response?.Header?.StatusCode == "200 OK")
                {
                    if (response?.Body?.LinkStatus?.OperatingModes != null &&
                        !response.Body.LinkStatus.OperatingModes.Contains("Uninitialized"))
                    {
                        requestSent = true;
                        break;
                    }
                }

                // Thread.Sleep blocks the calling thread. If this is called from the WPF UI
                // thread, the window freezes for the whole wait.
                System.Threading.Thread.Sleep(LinkStatusRequestDelay);
                    
                totalRetries -= LinkStatusRequestDelay;
            } while (totalRetries > 0);
        }
        return requestSent;
    }

    /// <summary>
    /// Packet with the exact read RF properties Subnet address.
    /// Points / Header / links / [0] / properties / SubnetAddress
    /// </summary>
    /// <param name="link">Link Model View</param>
    /// <param name="processor">Processor Model View.</param>
    /// <returns>Null or 2 bytes.</returns>
    public ushort? GetLinkSubnetAddress(LinkModelView link, ProcessorModelView processor)
    {
        using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
        {
            var request = new ReadLinkInformationRequest(link.Id);
            // A missing response, body, link, RF properties or address at any level collapses to
            // null.
            uint? subnetAddress = communicationManager.SendRequestAndGetBackResponse<ReadLinkInformationCommandResponse>(request)?.Body?.Link?.RFProperties?.SubnetAddress;
            // The uint is narrowed by an explicit cast, so in an unchecked context values above
            // 65535 keep only their low 16 bits.
            return subnetAddress.HasValue ? (ushort?)subnetAddress.GetValueOrDefault() : null;
        }
    }

    /// <summary>
    /// Resolves the shared logger each time it is read; it is used for the failure message in the
    /// addressing-mode path.
    /// </summary>
    private static ILogger<CCADeviceLeapRequestHandler> Log
    {
        get { return BelridorLogging<CCADeviceLeapRequestHandler>.Log; }
    }
}
