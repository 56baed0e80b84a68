/*
 * Switches the emergency mode of every non-smart switch leg assigned locally to a device. When a
 * level is given, it also writes that level into each changed leg's emergency preset assignment.
 * Validations are suspended for the whole loop and resumed in a finally block. Graphical items
 * passed to the second constructor narrow which of a leg's graphical objects get the mode. Undo is
 * not implemented.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command changes the emergency mode for the device given.
    /// It also changes the fixture levels and emergency preset assignments present in
    /// the device. This is required when device emergency mode is switched from
    /// normal to hybrid.
    /// </summary>
    internal class ChangeEmergencyForAssignedNonEcoZonesCommand : CommandBase
    {
        private readonly DomainDeviceBase device;
        private readonly EmergencyModeType emergencyModeType;
        /// <summary>
        /// -1, the default, leaves the preset level untouched.
        /// </summary>
        private readonly int emergencyLevel;
        /// <summary>
        /// Null when built with the first constructor; then every graphical object of a changed leg
        /// is updated.
        /// </summary>
        private readonly List<GraphicalObjectBase> assignedLoadGraphicalItems;
        public ChangeEmergencyForAssignedNonEcoZonesCommand(DomainDeviceBase device, EmergencyModeType emergencyModeType, int emergencyLevel = -1)
            : base(device)
        {
            this.device = device;
            this.emergencyModeType = emergencyModeType;
            this.emergencyLevel = emergencyLevel;
        }

        public ChangeEmergencyForAssignedNonEcoZonesCommand(DomainDeviceBase device, EmergencyModeType emergencyModeType, List<GraphicalObjectBase> selectedItems, int emergencyLevel = -1)
            : base(device)
        {
            this.device = device;
            this.emergencyModeType = emergencyModeType;
            this.emergencyLevel = emergencyLevel;
            assignedLoadGraphicalItems = selectedItems;
        }

        /// <summary>
        /// <see cref="CommandBase.ExecuteDo"/>
        /// </summary>
        protected override void ExecuteDo()
        {
            SuspendValidations();
            try
            {
                // Smart loads are excluded.
                foreach (SwitchLeg swl in device.GetLocallyAssignedSwitchLegs().Where(p => !p.IsSmartLoad))
                {
                    // Legs already in the requested mode are skipped entirely, including the level
                    // update.
                    if (swl.EmergencyModeType != emergencyModeType)
                    {
                        List<GraphicalObjectBase> graphicalObjects = new List<GraphicalObjectBase>();
                        // If the selection overlaps the leg's graphical objects, only the overlap
                        // is changed. With no selection or no overlap, all of the leg's objects
                        // are changed.
                        if ((assignedLoadGraphicalItems != null) && swl.GetAssignedGraphicalObjects().Any(gdo => assignedLoadGraphicalItems.Contains(gdo)))
                        {
                            graphicalObjects.AddRange(swl.GetAssignedGraphicalObjects().Intersect(assignedLoadGraphicalItems));
                        }
                        else
                        {
                            graphicalObjects.AddRange(swl.GetAssignedGraphicalObjects());
                        }

                        swl.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, graphicalObjects);
                        if (emergencyLevel > -1)
                        {
                            int level = emergencyLevel;
                            // The parameter to update depends on the preset assignment's command
                            // type.
                            var parameterType = swl.EmergencyModePresetAssignment.GetLevelParameterType(swl.EmergencyModePresetAssignment.AssignmentCommandType);
                            if (swl.ControlType == ControlType.ColorTemp)
                            {
                                // Color temperature legs convert the requested level through
                                // GetColorTempLevelValue before it is stored. The check above
                                // keeps emergencyLevel non-negative before the ushort cast.
                                level = swl.GetColorTempLevelValue((ushort)emergencyLevel);                                
                            }
                            swl.EmergencyModePresetAssignment.UpdateParameter(parameterType, level);
                        }
                    }
                }
            }
            finally
            {
                ResumeValidations();
            }
        }

        /// <summary>
        /// <see cref="CommandBase.UndoDo"/>
        /// </summary>
        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// <see cref="CommandBase.GetName"/>
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "ChangeEmergencyForAssignedZonesCommand";
        }
    }
}
