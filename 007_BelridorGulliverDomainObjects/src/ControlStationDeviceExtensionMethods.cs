/*
 * Answers capability questions about one control station device from its model info, device type,
 * assigned links and button programming. Each method is a stateless extension that only reads the
 * device and returns a flag. The checks are independent, so they can be called in any order and
 * change nothing on the device.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects;

/// <summary> Contains functions related to ControlStationDevice </summary>
[BelridorLogging]
public static partial class ControlStationDeviceExtensionMethods
{
    private class LogT { }
    // Logger for this class
    /// <summary>
    /// Gets the log.
    /// </summary>
    /// <value> The log. </value>
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

    /// <summary> Determines whether this ControlStationDevice can redeem credits. </summary>
    /// <returns>
    /// <c>true</c> if ControlStationDevice can redeem credits; otherwise, <c>false</c>.
    /// </returns>
    public static bool CanRedeemCredits(this ControlStationDevice controlStationDevice)
    {
        // A device can redeem credits only if all three conditions hold: it is not a 4-button Pico
        // model, it is not a custom QS keypad, and its engravings are not ordered as an array of
        // engravings; any one of these makes the result false.
        return !controlStationDevice.ModelInfo.Is4ButtonPico
               && !controlStationDevice.IsCustomQSKeypad
               && controlStationDevice.GetEngravingOrderStyle() != Infrastructure.DomainObjectFramework.EngravingOrderStyle.ArrayOfEngravings;
    }

    /// <summary>
    /// Determines whether this control station device can be shown as standalone in One Line View.
    /// </summary>
    /// <param name="controlStationDevice">Control station device to be validated.</param>
    /// <returns>Value indicating whether the control station device can be shown as standalone.</returns>
    public static bool CanDeviceBeShownAsStandaloneInOneLine(this ControlStationDevice controlStationDevice)
    {
        // Standalone display depends only on assigned links, not on the model. A device with no
        // assigned links gets false, because Any on an empty sequence is false.
        return controlStationDevice.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType == Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.RFRepeaterLink);
    }

    /// <summary>
    /// Determines whether [supports power over ethernet] [the specified control station device].
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    /// <returns></returns>
    public static bool SupportsPowerOverEthernet(this ControlStationDevice controlStationDevice)
    {
        // Power over Ethernet support is decided by the model alone, through the touch-screen
        // keypad check on its model info.
        return controlStationDevice.ModelInfo.IsScarletMacawTouchScreenKeypad();
    }

    /// <summary>
    /// Determines whether [is palladiom keypad with advanced engraving] [the specified control station device].
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    /// <returns></returns>
    public static bool IsPalladiomKeypadWithAdvancedEngraving(this ControlStationDevice controlStationDevice)
    {
        // A null device is treated as not having advanced engraving, so callers can pass a device
        // that may be absent.
        if(controlStationDevice == null)
        {
            return false;
        }

        return controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomKeypadWithAdvancedEngraving();
    }

    /// <summary>
    /// Determines whether [is sunnata load controller with no programming] [the specified control station device].
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    /// <returns></returns>
    public static bool IsSunnataLoadControllerWithNoProgramming(this ControlStationDevice controlStationDevice)
    {
        // A null device returns false, and so does a model whose device type is not a Dart dimmer
        // or switch.
        if(controlStationDevice == null || !(controlStationDevice.ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType.IsDartDimmerOrSwitch() ?? true))
        {
            return false;
        }

        // All returns true for a device with no child buttons, so such a device counts as having
        // no programming.
        return controlStationDevice.ChildButtons.All(button =>
        {
            var programmingModel = button.ProgrammingModel;
            // A button without a programming model makes the whole result false, even if every
            // other button is unprogrammed.
            if(programmingModel == null)
            {
                return false;
            }

            // A button counts as unprogrammed only when none of its preset assignments points at
            // an assignable object.
            return !programmingModel.GetPresetAssignments(a => a.AssignableObject != null).Any();
        });
    }
}
