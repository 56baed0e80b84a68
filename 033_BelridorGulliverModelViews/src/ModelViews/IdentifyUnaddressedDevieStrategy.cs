/*
 * Chooses the Leap or IPL implementation for unaddressed devices once, at construction, and
 * forwards start and stop calls to it. Before forwarding, each call is guarded: a null link node
 * or a serial number of 0 returns false at once, without calling the command or logging anything.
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
public class IdentifyUnaddressedDevieStrategy
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Assigned on both constructor branches; it holds either IdentifyUnaddressedDeviceViaLeap or
    /// IdentifyViaIpl.
    /// </summary>
    public readonly IIdentifyUnaddressedDeviceCommand identifyUnaddressedDeviceCommand;

    /// <summary>
    /// It will return instance of one of the command.
    /// </summary>
    /// <param name="useLeapCommands">Indicates whether command is send via leap or ipl.</param>
    public IdentifyUnaddressedDevieStrategy(bool useLeapCommands)
    {
        // Example: true gives the Leap variant, and false gives IdentifyViaIpl, the same class the
        // addressed strategy uses for IPL.
        if (useLeapCommands)
        {
            identifyUnaddressedDeviceCommand = new IdentifyUnaddressedDeviceViaLeap();
            Log.LogInformation("IdentifyViaLeap instance is created ");
        }
        else
        {
            identifyUnaddressedDeviceCommand = new IdentifyViaIpl();
            Log.LogInformation("IdentifyViaIpl instance is created ");
        }
    }

    /// <summary>
    /// Method to start the Identify Process for unaddress device
    /// </summary>
    /// <param name="identifyRequestHandler">Handler to create identify requests for multiple devices at once.</param>
    /// <param name="linkNodeModelView">Link node reference.</param>
    /// <param name="serialNumber">The device serial number.</param>
    /// <param name="callingDisplay">This is passed from where the IdentifyDevice method is called.</param>
    /// <returns>Status of the start identify command Operation.</returns>
    public bool StartUnaddressedDeviceIdentify(IdentifyRequestHandler identifyRequestHandler, LinkNodeModelView linkNodeModelView, uint serialNumber, ICommandReceiver callingDisplay)
    {
        // serialNumber is a uint, so "> 0" only excludes 0. For example, (node, 0) returns false,
        // while (node, 12345) reaches the command. The handler and the display are passed through
        // unchecked.
        return linkNodeModelView != null && serialNumber > 0 && identifyUnaddressedDeviceCommand.StartUnaddressedDeviceIdentify(identifyRequestHandler, linkNodeModelView, serialNumber, callingDisplay);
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
        // Same guards as start; the short-circuit means the command is never called for a null
        // node or a zero serial number.
        return linkNodeModelView != null && serialNumber > 0 && identifyUnaddressedDeviceCommand.StopUnaddressedDeviceIdentify(linkNodeModelView, serialNumber, callingDisplay);
    }
}
