/*
 * Implements both addressed and unaddressed identify over IPL. Every path ends in
 * QSAddressingCommunicationsManager's static start or stop call, which takes a processor, a link
 * number, a serial number and the calling display, and its result is returned directly. For
 * addressed devices all three values come from the device model. For unaddressed devices the
 * processor comes from the link node's parent, which must be a ProcessorModelView, the link number
 * comes from the node, and the serial number is supplied by the caller. Both strategies create
 * this one class on their non-Leap branch.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews.ModelViews;

/// <summary>
/// It will send the command through IPL to either start or stop Identify of the device according to the parameter passed.
/// </summary>
[BelridorLogging]
public class IdentifyViaIpl : IIdentifyUnaddressedDeviceCommand, IIdentifyAddressedDeviceCommand
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Method to start the Identify process on the Device via Ipl.
    /// </summary>
    /// <param name="device">Device object, contains ControlProcessor reference.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Status of the start identify command Operation.</returns>
    public bool StartDeviceIdentify(IdentifyRequestHandler identifyRequestHandler, DeviceModelViewBase device, ICommandReceiver callingDisplay)
    {
        // The device is reached by serial number on its link, not by address. ControllingProcessor
        // and LinkNodeOnControllingProcessor are dereferenced, so either being null throws.
        return QSAddressingCommunicationsManager.StartIdentifyingQSDevice(device.ControllingProcessor.Processor, device.LinkNodeOnControllingProcessor.LinkNumber, device.SerialNumber, callingDisplay);
    }

    /// <summary>
    /// Method to stop the Identify process on the Device via Ipl.
    /// </summary>
    /// <param name="device">Device object, contains ControlProcessor reference.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Status of the Stop identify command Operation.</returns>
    public bool StopDeviceIdentify(DeviceModelViewBase device, ICommandReceiver callingDisplay)
    {
        // Uses the same three values as start, so stop reaches the same device as long as these
        // properties have not changed between the two calls.
        return QSAddressingCommunicationsManager.StopIdentifyingQSDevice(device.ControllingProcessor.Processor, device.LinkNodeOnControllingProcessor.LinkNumber, device.SerialNumber, callingDisplay);
    }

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
        // Logged before the parent check, so it appears even when no command is sent.
        Log.LogInformation("Sending StartIdentifyCommand Command for Device Serial No. {SerialNumber} via IPL", serialNumber);

        // A null or non-processor parent gives null here and leads to the false branch.
        ProcessorModelView processorModelView = linkNodeModelView.ParentModelView as ProcessorModelView;
        if (processorModelView != null)
        {
            // Unlike the Leap variant, the link is identified by the node's LinkNumber rather than
            // by the Id of LinkAssignedTo.
            return QSAddressingCommunicationsManager.StartIdentifyingQSDevice(
                processorModelView.Processor,
                linkNodeModelView.LinkNumber,
                serialNumber,
                callingDisplay);
        }
        else
        {
            // Returns false without calling the communications manager.
            Log.LogInformation("Sending StartIdentifyCommand Command failed for Device Serial No. {SerialNumber} via IPL as processor is null", serialNumber);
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
        // Logged before the parent check, as in start.
        Log.LogInformation("Sending StopIdentifyCommand Command for Device Serial No. {SerialNumber} via IPL", serialNumber);

        // Same parent rule as start: the parent must be a ProcessorModelView, otherwise the method
        // fails.
        ProcessorModelView processorModelView = linkNodeModelView.ParentModelView as ProcessorModelView;
        if (processorModelView != null)
        {
            // The arguments mirror the start call, so stop targets the same processor, link and
            // serial number.
            return QSAddressingCommunicationsManager.StopIdentifyingQSDevice(
                processorModelView.Processor,
                linkNodeModelView.LinkNumber,
                serialNumber,
                callingDisplay);
        }
        else
        {
            // This result cannot be told apart from a false returned by the communications
            // manager.
            Log.LogInformation("Sending StopIdentifyCommand Command failed for Device Serial No. {SerialNumber} via IPL as processor is null", serialNumber);
            return false;
        }
    }
}
