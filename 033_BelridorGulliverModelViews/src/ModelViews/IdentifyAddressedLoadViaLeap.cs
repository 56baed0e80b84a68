/*
 * Sends start and stop identify requests over Leap to a load controller rather than to the device
 * itself. The target path uses the Id of the SwitchLegController in the first entry of the
 * device's SwitchLegControllerModelViewCollection, and the request goes to the device's
 * controlling processor. Only that first controller is addressed, however many entries the
 * collection holds. As with the device variant, start uses the caller's handler, stop builds a new
 * one, and success needs a non-null, valid response.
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
public class IdentifyAddressedLoadViaLeap : IIdentifyAddressedDeviceCommand
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Method to start the Identify on the Device via Leap.
    /// </summary>
    /// <param name="identifyRequestHandler">Handler to create identify requests for multiple devices at once.</param>
    /// <param name="device">Device object, contains ControlProcessor reference.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Status of the start identify command Operation.</returns>
    public bool StartDeviceIdentify(IdentifyRequestHandler identifyRequestHandler, DeviceModelViewBase device, ICommandReceiver callingDisplay)
    {
        // Element 0 is read here, before any request is made, so the device must have at least one
        // switch-leg controller entry or this call fails.
        Log.LogInformation("Sending StartIdentifyCommand Command for Device id {DeviceId} and Controller Id: {ControllerId}", device.Id, device.SwitchLegControllerModelViewCollection[0].SwitchLegController.Id);

        //This sets the Controlprocessor on which identify command has to send.
        IdentifyRequestResponse startIdentifyCommandResponse =
            identifyRequestHandler.StartIdentifyCommand(device.ControllingProcessor, $"/loadcontroller/{device.SwitchLegControllerModelViewCollection[0].SwitchLegController.Id}/commandprocessor");
        // Example: controller Id 7 gives "/loadcontroller/7/commandprocessor"; the result is true
        // only for a non-null response whose IsValid returns true.
        return (startIdentifyCommandResponse != null) && startIdentifyCommandResponse.IsValid();
    }

    /// <summary>
    /// Method to stop the Identify on the Device via Leap.
    /// </summary>
    /// <param name="device">Device object, contains ControlProcessor reference.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Status of the stop identify command Operation.</returns>
    public bool StopDeviceIdentify(DeviceModelViewBase device, ICommandReceiver callingDisplay)
    {
        // Element 0 is read again, so stop reaches the same controller as start only if the
        // collection's first entry has not changed in between.
        Log.LogInformation("Sending StopIdentifyCommand Command for Device id {DeviceId} and Controller Id: {ControllerId}", device.Id, device.SwitchLegControllerModelViewCollection[0].SwitchLegController.Id);

        //This sets the Controlprocessor on which identify command has to send.
        IdentifyRequestResponse stopIdentifyCommandResponse = new IdentifyRequestHandler().StopIdentifyCommand(device.ControllingProcessor, $"/loadcontroller/{device.SwitchLegControllerModelViewCollection[0].SwitchLegController.Id}/commandprocessor");
        // A null response is reported as false instead of throwing.
        return (stopIdentifyCommandResponse != null) && stopIdentifyCommandResponse.IsValid();
    }
}
