/*
 * Chooses, once at construction, which identify-command implementation serves addressed devices,
 * then forwards every start and stop call to it unchanged. The protocol flag decides first: with
 * Leap enabled, the load-controller flag picks between the load-controller and the device variant;
 * without Leap, the IPL variant is used and the load-controller flag is ignored. Start and stop
 * both go through the same stored command, so a stop made on an instance uses the same protocol as
 * a start made on that instance.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews.ModelViews;

/// <summary>
/// It will create and return actual command instance on the basis of parameters passed.
/// </summary>
[BelridorLogging]
public class IdentifyAddressedDevicesStrategy
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Assigned exactly once on every constructor branch, so it is never null after construction;
    /// being readonly, the protocol choice cannot change for the life of the instance.
    /// </summary>
    public readonly IIdentifyAddressedDeviceCommand identifyDeviceCommand;

    /// <summary>
    /// It will return instance of one of the command.
    /// </summary>
    /// <param name="useLeapCommands"></param>
    /// <param name="supportsLoadControllerCommand"></param>
    public IdentifyAddressedDevicesStrategy(bool useLeapCommands, bool supportsLoadControllerCommand)
    {
        // Example: (true, true) gives IdentifyAddressedLoadViaLeap, (true, false) gives
        // IdentifyAddressedDeviceViaLeap, and (false, true) or (false, false) both give
        // IdentifyViaIpl.
        if (useLeapCommands)
        {
            if (supportsLoadControllerCommand)
            {
                identifyDeviceCommand = new IdentifyAddressedLoadViaLeap();
                Log.LogInformation("IdentifyLoadViaLeap instance is created ");
            }
            else
            {
                identifyDeviceCommand = new IdentifyAddressedDeviceViaLeap();
                Log.LogInformation("IdentifyDeviceViaLeap instance is created ");
            }
        }
        else
        {
            identifyDeviceCommand = new IdentifyViaIpl();
            Log.LogInformation("IdentifyViaIpl instance is created ");
        }
    }

    /// <summary>
    /// A wrapper method to call the StartIdentfy Command according to the Type of the DeviceModelView.
    /// </summary>
    /// <param name="identifyRequestHandler">Identify Request Handler.</param>
    /// <param name="device">Device object, contains ControlProcessor reference.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Status of the start identify command Operation .</returns>
    public bool StartDeviceIdentify(IdentifyRequestHandler identifyRequestHandler, DeviceModelViewBase device, ICommandReceiver callingDisplay)
    {
        // No argument checks are made here; the result is exactly what the chosen command returns.
        return identifyDeviceCommand.StartDeviceIdentify(identifyRequestHandler, device, callingDisplay);
    }

    /// <summary>
    /// A wrapper method to call the StopIdentfy Command according to the Type of the DeviceModelView.
    /// </summary>
    /// <param name="device">Device object, contains ControlProcessor reference.</param>
    /// <param name="callingDisplay">This is passed from where the IdentfyDevice method is called.</param>
    /// <returns>Status of the Stop Identify command Operation.</returns>
    public bool StopDeviceIdentify(DeviceModelViewBase device, ICommandReceiver callingDisplay)
    {
        // The same stored command handles the stop, so it goes over the protocol chosen at
        // construction.
        return identifyDeviceCommand.StopDeviceIdentify(device, callingDisplay);
    }
}
