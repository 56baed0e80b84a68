/*
 * Blocks commands that would leave the devices of a control station that has a slider spread over
 * more than one communication link. The single ValidateRule branches on the command type: link
 * assignment, power supply output assignment, moving a child, ganging and splitting links. Each
 * branch works out which link a device is headed for and compares it with the links the station's
 * devices already use. The gang branch runs again through the MoveChildCommand branch, once for
 * each device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class is used to validate that a link which has one or more QS sliders, should also have at least one more Control Station Device 
    /// for that link to have power provided to the QS slider
    /// </summary>
    internal class AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider : PreValidationBusinessRuleBase
    {
        private AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Sets the error code reported when this rule fails, in addition to the message key.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SliderControlStationDeviceUnsupportedLinkSetting;
        }

        public static AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new AssignmentRuleForAllDeviceAreOnSameLinkWithQSSlider(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            bool valid = true;
            if (command is Belridor.Gulliver.DomainObjects.Commands.AssignToLinkCommand || command is Belridor.Gulliver.DomainObjects.Commands.AssignAndReArrangeDevicesOnLink)
            {
                LinkNode linkNode1 = target as LinkNode;
                if (linkNode1 != null)
                {
                    // The second element of the command's object-array parameters is taken as the
                    // destination link. If it is not a Link, it becomes null, and then any device
                    // that already has a link counts as being on a different one.
                    Link link = ((object[])command.CommandParameters)[1] as Link;
                    if ((linkNode1.BelridorParent as ControlStationDevice)?.BelridorParent is ControlStation parentControlStation)
                    {
                        List<ControlStationDevice> list = parentControlStation.GetControlStationDevices().ToList();
                        // Fails when the station holds a slider and any of its devices already
                        // sits on a link other than the destination. For example, a slider and a
                        // keypad on link A, with a device being assigned to link B, gives invalid.
                        if (list.Any(device => device is Belridor.Gulliver.DomainObjects.SliderControlStationDevice) &&
                            list.Any(x => x.LinkToCommunicationsMasterDevice != null) &&
                            list.Any(x => x.LinkToCommunicationsMasterDevice != null && x.LinkToCommunicationsMasterDevice != link))
                        {
                            valid = false;
                        }
                    }
                }
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                AssignAndReArrangeDevicesOnPowerSupplyOutput assignAndReArrangeDevicesOnPowerSupplyOutput = command as AssignAndReArrangeDevicesOnPowerSupplyOutput;
                // For a power supply output, the destination link is the link of the output's
                // parent device. An output whose device has no link is never rejected.
                Link link = ((PowerSupplyOutput)target).BelridorParent.As<DomainDeviceBase>().LinkToCommunicationsMasterDevice;
                if (link != null && assignAndReArrangeDevicesOnPowerSupplyOutput.DeviceToMove is ControlStationDevice)
                {
                    ControlStation cs = assignAndReArrangeDevicesOnPowerSupplyOutput.DeviceToMove.BelridorParent as ControlStation;
                    // Same test as the link branch, but the station is found through the device
                    // being moved rather than the target.
                    if (cs.GetControlStationDevices().Any(device => device is Belridor.Gulliver.DomainObjects.SliderControlStationDevice) &&
                        cs.GetControlStationDevices().Any(csd => csd.LinkToCommunicationsMasterDevice != null && csd.LinkToCommunicationsMasterDevice != link))
                    {
                        valid = false;
                    }
                }
            }
            else if (command is MoveBeforeOrAfterChildCommand || (command is MoveChildCommand && target is ControlStation))
            {
                ControlStation parentControlStation = target as ControlStation;
                ControlStationDevice controlStationDevice;
                if (command is MoveBeforeOrAfterChildCommand)
                {
                    controlStationDevice = ((command as MoveBeforeOrAfterChildCommand).Child as ControlStationDevice);
                }
                else
                {
                    controlStationDevice = (command as MoveChildCommand).Child as ControlStationDevice;
                }
                SliderControlStationDevice slider = null;
                if (parentControlStation.HasQSSliderDevice)
                {
                    // The slider is assumed to be the first device of the station. If that device
                    // is not a slider, the cast gives null and the move passes.
                    slider = parentControlStation.ObservableControlStationDevices[0] as SliderControlStationDevice;
                }

                // A move fails only when both the slider and the moved device have links and those
                // links differ.
                if (slider != null && slider.LinkToCommunicationsMasterDevice != null && controlStationDevice.LinkToCommunicationsMasterDevice != null
                    && controlStationDevice.LinkToCommunicationsMasterDevice != slider.LinkToCommunicationsMasterDevice)
                {
                    valid = false;
                }
            }
            else
            {
                if (command is Belridor.Gulliver.DomainObjects.Commands.GangGraphicalControlStationCommand)
                {
                    ControlStation controlStation = null;

                    if (target is GraphicalControlStation)
                        controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
                    else
                        controlStation = (ControlStation)target;

                    // Every device of every ganged station is checked as though it were moved into
                    // the target station, through the MoveChildCommand branch above. All() returns
                    // true when there are no devices, and it stops at the first failure.
                    return (((Belridor.Gulliver.DomainObjects.Commands.GangGraphicalControlStationCommand)command).GraphicalControlStations.Select(gcs => gcs.AssociatedDomainObject).SelectMany(cs => cs.ObservableControlStationDevices)).All
                        (csd => {
                            Infrastructure.CommandFramework.ICommand movechild = new Commands.MoveChildCommand(controlStation, csd);
                            return ValidateRule(movechild, controlStation);
                        });
                }
                if (command is SplitLinksCommand)
                {
                    // Devices leaving the source link during a split. Enumerating with OfType is
                    // deferred, so the Contains check below walks the list again for each device.
                    IEnumerable<ControlStationDevice> unassignedDevices = (command as SplitLinksCommand).DevicesToUnassignFromSourceLink.OfType<ControlStationDevice>();
                    foreach (ControlStationDevice csd in unassignedDevices)
                    {
                        ControlStation controlStation = (ControlStation)csd.BelridorParent;
                        // Fails when a station with a slider has a device leaving the link while
                        // its slider stays behind, which would split the station across two links.
                        if (controlStation.HasQSSliderDevice &&
                            !unassignedDevices.Contains(controlStation.ObservableControlStationDevices.OfType<SliderControlStationDevice>().First()))
                        {
                            valid = false;
                        }
                    }
                }
            }
            // Any command type not handled above passes.
            return valid;
        }
    }
}
