/*
 * Requires reverse phase control wherever a switch leg's load is driven from a zone whose first
 * assigned zone control UI belongs to an inline dimmer device. The command overload blocks giving
 * such a control UI to a zone whose first switch leg is not reverse phase. The property overload
 * blocks the same pairing from the other side. That covers a new phase control on a switch leg, a
 * new fixture on a fixture assignment, or a new phase control on a fixture. For the fixture case
 * canUpdateSwitchLeg does the work. Only the first switch leg or first zone control UI of a zone
 * is examined.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates if switch leg can be assigned or unassigned based on Phase control
    /// 
    /// </summary>
    #region Execution flow

    #endregion Execution flow

    internal class CanAssignLoadToInlineDimmer:PreValidationBusinessRuleBase
    {
        #region CONSTRUCTOR

        /// <summary>
        /// The parameters take the domain object type first, but the base receives the command type
        /// first.
        /// </summary>
        private CanAssignLoadToInlineDimmer(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignLoadToInlineDimmer;
        }
        /// <summary>
        /// Property-based variant. PropertyName from the base decides which property change the
        /// fixture-assignment branch reacts to.
        /// </summary>
        private CanAssignLoadToInlineDimmer(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignLoadToInlineDimmer;
        }

        #endregion CONSTRUCTOR

        #region FACTORY METHODS

        public static CanAssignLoadToInlineDimmer Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignLoadToInlineDimmer(domainObjectType, commandType, errorMessageStringKey);
        }

        public static CanAssignLoadToInlineDimmer Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignLoadToInlineDimmer(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion FACTORY METHODS

        #region INTERNAL BEHAVIOR

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool blnRetVal = true;

            if (command is AssignItemCommand)
            {
                // For AssignItemCommand the target must be a Zone; the direct cast throws on
                // anything else.
                Zone assignToZone = (Zone)target;

                ZoneControlUI child = ((AssignItemCommand)command).Child as ZoneControlUI;
                // Fails when the child control UI sits on an inline dimmer device and the zone
                // already has switch legs, the first of which is not Reverse. A zone with no
                // switch legs always passes.
                if (child != null && child.ParentControlStationDevice != null && 
                    child.ParentControlStationDevice.DeviceClassType.IsInlineDimmerDevice() && assignToZone.GetAssignedSwitchLegs().Any() 
                    && (assignToZone.GetAssignedSwitchLegs().First().PhaseControl != PhaseControl.Reverse))
                {
                    blnRetVal = false;
                }
            }            
            return blnRetVal;
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool blnRetVal = true;
            if (target is SwitchLeg)
            {
                SwitchLeg switchLeg = (SwitchLeg) target;
                // The incoming value is the new phase control and must be a PhaseControl. The
                // switch leg's current value is ignored.
                PhaseControl phaseControl = (PhaseControl) propertyValue;

                if (switchLeg.AssociatedZone != null && switchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0)
                {
                    ControlStationDevice controlStationDevice = switchLeg.AssociatedZone.GetAssignedZoneControlUIs().First().BelridorParent as ControlStationDevice;
                    if(controlStationDevice!=null && controlStationDevice.DeviceClassType.IsInlineDimmerDevice() && (phaseControl != PhaseControl.Reverse))
                    {
                        blnRetVal = false;
                    }
                }
            }
            else if (target is FixtureAssignment && PropertyName == "AssignedFixture")
            {
                // Here the new value is the fixture being assigned, and its phase control decides
                // the outcome. A null fixture passes.
                Fixture assignedFixture = (Fixture)propertyValue;
                SwitchLeg sl = ((FixtureAssignment) target).BelridorParent as SwitchLeg;
                if (assignedFixture != null && sl!=null && sl.AssociatedZone != null && sl.AssociatedZone.GetAssignedZoneControlUIs().Count > 0)
                {
                    ControlStationDevice controlStationDevice = sl.AssociatedZone.GetAssignedZoneControlUIs().First().BelridorParent as ControlStationDevice;
                    if (controlStationDevice != null && controlStationDevice.DeviceClassType.IsInlineDimmerDevice() && (assignedFixture.PhaseControl != PhaseControl.Reverse))
                    {
                        blnRetVal = false;
                    }
                }
            }
            else if (target is Fixture)
            {
                Fixture fixture = (Fixture) target;
                PhaseControl phaseControl = (PhaseControl)propertyValue;
                // A user-defined fixture can back several assignments, so every owning switch leg
                // is checked and the loop stops at the first failure. Otherwise only the switch
                // leg two levels up, through the FixtureAssignment, is checked.
                if (fixture.IsUserDefined)
                {
                    foreach (FixtureAssignment assignment in fixture.ObservableAssociatedFixtureAssignments)
                    {
                        blnRetVal = canUpdateSwitchLeg(assignment.BelridorParent as SwitchLeg, phaseControl);
                        if (!blnRetVal) break;
                    }
                }
                else if (fixture.BelridorParent is FixtureAssignment) 
                {
                    blnRetVal = canUpdateSwitchLeg(fixture.BelridorParent.BelridorParent as SwitchLeg, phaseControl);
                }
            }
            return blnRetVal;
        }

        /// <summary>
        /// Shared check for the fixture path. It passes when the switch leg is null, has no zone,
        /// or the zone has no control UIs. Otherwise it fails only if the first control UI's parent
        /// is an inline dimmer device and the new phase control is not Reverse.
        /// </summary>
        private bool canUpdateSwitchLeg(SwitchLeg swl, PhaseControl newPhaseControl)
        {
            bool blnRetVal = true;
            if (swl != null && swl.AssociatedZone != null && swl.AssociatedZone.GetAssignedZoneControlUIs().Count > 0)
            {
                ControlStationDevice controlStationDevice = swl.AssociatedZone.GetAssignedZoneControlUIs().First().BelridorParent as ControlStationDevice;
                if (controlStationDevice != null && controlStationDevice.DeviceClassType.IsInlineDimmerDevice() 
                    && (newPhaseControl != PhaseControl.Reverse))
                {
                    blnRetVal = false;
                }
            }
            return blnRetVal;
        }
        #endregion INTERNAL BEHAVIOR

    }
}
