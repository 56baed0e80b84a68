/*
 * Written for the build: Enclosure's assignment-group generator adds these to an EnclosureAssignmentGroup, the
 * wiring report sorts them by DevicePosition and 033 reads their controller; the first commit declares the class
 * nowhere. One switch-leg controller at a position of the panel (an RPM's assignment carries the module's number
 * as its position, with the controller's output number).
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>A switch-leg controller's place in an enclosure's assignment group.</summary>
    public class SwitchLegControllerEnclosureGroupAssignment
    {
        public SwitchLegControllerEnclosureGroupAssignment(int devicePosition, SwitchLegController switchLegController)
            : this(devicePosition, devicePosition, switchLegController)
        {
            AssignmentIndex = null;
        }

        public SwitchLegControllerEnclosureGroupAssignment(int rpmNumber, int outputNumber, SwitchLegController switchLegController)
        {
            DevicePosition = rpmNumber;
            OutputNumber = outputNumber;
            SwitchLegController = switchLegController;
            AssignmentIndex = outputNumber;
        }

        // named by 033 (EnclosureModelView names the panel's switch-leg slots): the output of an RPM's assignment, none for a
        // plain position, and the slot's name, "position-output" or the position alone
        public int? AssignmentIndex { get; }

        public string DisplayName => AssignmentIndex.HasValue ? DevicePosition + "-" + AssignmentIndex : DevicePosition.ToString();

        /// <summary>The position in the group, or the RPM module's number.</summary>
        public int DevicePosition { get; }

        public int OutputNumber { get; }

        public SwitchLegController SwitchLegController { get; }
    }
}
