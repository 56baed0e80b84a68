/*
 * Starts and stops identify over Leap for a device that has no address yet and is known only by
 * its serial number. The link node's parent model view must be a processor. The request goes to
 * that processor at the generic "/device/commandprocessor" path, carrying the serial number and
 * the Id of the link assigned to the node. When the parent is not a processor, each method logs
 * and returns false without sending anything. Start uses the caller's handler, while stop creates
 * a new IdentifyRequestHandler.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews.ModelViews;

/// <summary>
/// It will send the command through Leap to either start or stop Identify of the device according to the parameter passed.
/// </summary>
[BelridorLogging]
public class IdentifyUnaddressedDeviceViaLeap : IIdentifyUnaddressedDeviceCommand
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Method to start the Identify for unaddress device from the Detected System.
    /// </summary>
    /// <param name="identifyRequestHandler">Handler to create identify requests for multiple devices at once.</param>
    /// <param name="linkNodeModelView">Link node reference.</param>
    /// <param name="serialNumber">The device serial number.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Returns True if start stop operation is successful otherwise false.</returns>
    public bool StartUnaddressedDeviceIdentify(IdentifyRequestHandler identifyRequestHandler, LinkNodeModelView linkNodeModelView, uint serialNumber, ICommandReceiver callingDisplay)
    {
        // Logged before the parent check, so the log line appears even when nothing is sent.
        Log.LogInformation("Sending StartIdentifyCommand Command for Device Serial No. {SerialNumber} via Leap", serialNumber);

        // The as-cast yields null both for a null parent and for a parent of any other type, so
        // both cases take the failure branch.
        ProcessorModelView processorModelView = linkNodeModelView.ParentModelView as ProcessorModelView;
        if (processorModelView != null)
        {
            // The path names no device, so the serial number and the link Id identify it;
            // LinkAssignedTo is dereferenced, so a null link assignment throws here.
            IdentifyRequestResponse startIdentifyCommandResponse = identifyRequestHandler.StartIdentifyCommand(processorModelView, "/device/commandprocessor", serialNumber, linkNodeModelView.LinkAssignedTo.Id);
            // True only for a non-null response whose IsValid returns true.
            return (startIdentifyCommandResponse != null) && startIdentifyCommandResponse.IsValid();
        }
        else
        {
            // This is reported as a plain false, the same value as a rejected request, so callers
            // cannot tell the two apart from the result.
            Log.LogInformation("Sending StartIdentifyCommand Command failed for Device Serial No. {SerialNumber} via Leap as processor is null", serialNumber);
            return false;
        }
    }

    /// <summary>
    /// Method to stop the Identify for unaddress device from the Detected System.
    /// </summary>
    /// <param name="linkNodeModelView">Link node reference.</param>
    /// <param name="serialNumber">The device serial number.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Returns True if start stop operation is successful otherwise false.</returns>
    public bool StopUnaddressedDeviceIdentify(LinkNodeModelView linkNodeModelView, uint serialNumber, ICommandReceiver callingDisplay)
    {
        Log.LogInformation("Sending StopIdentifyCommand Command for Serial No. {SerialNumber} via Leap", serialNumber);

        // The is-test is false for a null parent as well, giving the same failure path as start.
        if (linkNodeModelView.ParentModelView is ProcessorModelView)
        {
            // A new handler builds the stop request; the target, serial number and link Id are the
            // same as for start.
            IdentifyRequestResponse stopIdentifyCommandResponse = new IdentifyRequestHandler().StopIdentifyCommand(linkNodeModelView.ParentModelView as ProcessorModelView, "/device/commandprocessor", serialNumber, linkNodeModelView.LinkAssignedTo.Id);
            return (stopIdentifyCommandResponse != null) && stopIdentifyCommandResponse.IsValid();
        }
        else
        {
            // The failure is logged at information level only and returned as false.
            Log.LogInformation("Sending StopIdentifyCommand Command failed for Device Serial No. {SerialNumber} via Leap as processor is null", serialNumber);
            return false;
        }
    }
}
