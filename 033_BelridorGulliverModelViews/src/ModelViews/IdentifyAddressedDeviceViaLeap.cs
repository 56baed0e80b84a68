/*
 * Sends start and stop identify requests over Leap for an addressed device, targeting that
 * device's command processor on its controlling processor. Start uses the handler supplied by the
 * caller, while stop builds a fresh IdentifyRequestHandler for each call. Both report success only
 * when a response comes back and IsValid returns true on it.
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
public class IdentifyAddressedDeviceViaLeap : IIdentifyAddressedDeviceCommand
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
        // The target path is built from the device Id, e.g. Id 42 gives
        // "/device/42/commandprocessor", and is sent to device.ControllingProcessor.
        Log.LogInformation("Sending StartIdentifyCommand Command for Device id {DeviceId}", device.Id);

        //This sets the Controlprocessor on which identify command has to send.
        IdentifyRequestResponse startIdentifyCommandResponse = identifyRequestHandler.StartIdentifyCommand(device.ControllingProcessor, $"/device/{device.Id}/commandprocessor");
       // A null response counts as failure; the short-circuit keeps IsValid from being called on
       // null.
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
        // No handler is passed in, so the stop request comes from a new IdentifyRequestHandler
        // rather than the instance used to start.
        Log.LogInformation("Sending StopIdentifyCommand Command for Device id {DeviceId}", device.Id);

        //This sets the Controlprocessor on which identify command has to send.
        IdentifyRequestResponse stopIdentifyCommandResponse = new IdentifyRequestHandler().StopIdentifyCommand(device.ControllingProcessor, $"/device/{device.Id}/commandprocessor");
        // Same success rule as start: non-null and valid.
        return (stopIdentifyCommandResponse != null) && stopIdentifyCommandResponse.IsValid();
    }
}
