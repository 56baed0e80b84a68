/*
 * Checks that a zone's number is not already used by another zone in the same Area, with shade
 * zones exempt on both sides of the comparison. There are two entry points. One receives a
 * proposed new number for a zone being created or updated. The other receives a move command that
 * carries a zone into a target Area. Both skip shade zones and then call CheckDuplicate, which
 * scans the area's zones and returns false at the first clash. Both constructors set the same
 * duplicate-zone-number error code.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Zone_Number_Unique_At_Same_Level Validation Rule#25238, #25776
    /// </summary>
    internal class ZoneNumberUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private Constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private ZoneNumberUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            /*
             * Bug #146040
             * Since base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DUPLICATE_ZONE_NUMBER will throw exception
             * because the BusinessRulesErrorCodeEnum.DUPLICATE_ZONE_NUMBER has different range, other exceptions may
             * relay on exception type, explicit by changing to in int
             */
            base.businessRulesErrorCodeEnum = (BusinessRulesErrorCodeEnum)BusinessRulesExceptionLowerLimit.DUPLICATE_ZONE_NUMBER;
        }

        /// <summary>
        /// Private Constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        private ZoneNumberUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            /*
             * Bug #146040
             * Since base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DUPLICATE_ZONE_NUMBER will throw exception
             * because the BusinessRulesErrorCodeEnum.DUPLICATE_ZONE_NUMBER has different range, other exceptions may
             * relay on exception type, explicit by changing to in int
             */
            base.businessRulesErrorCodeEnum = (BusinessRulesErrorCodeEnum)BusinessRulesExceptionLowerLimit.DUPLICATE_ZONE_NUMBER;
        }

        /// <summary>
        /// 25238 - Zone_Number_Unique_At_Same_Level Validation Rule
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static ZoneNumberUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Builds the property-bound form of the rule, which is checked through the overload
            // that receives the proposed property value.
            return new ZoneNumberUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Builds the command-bound form; the private constructor passes commandType first to the
        /// base, so the argument order is swapped relative to this signature.
        /// </summary>
        public static ZoneNumberUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ZoneNumberUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Implementation for use in Create(), Delete() and Update() cases
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Both casts are unchecked, so the rule must be registered only for Zone objects whose
            // parent is an Area; any other type throws InvalidCastException here.
            var zone = (Zone)target;
            var displayPoint = (Area)zone.BelridorParent;

            // Check for Shade ControlType
            if (zone.ControlType.IsShadeControlType())
            {
                // Shade zones may share numbers within an area, so any value passes for them.
                return true; //Proceed if process type is Shade Control
            }
            // propertyValue is the proposed number and is not yet on the zone, so it is passed in
            // explicitly; Convert.ToUInt32 throws for a negative or non-numeric value such as -1.
            return CheckDuplicate(zone, displayPoint, Convert.ToUInt32(propertyValue));
        }

        /// <summary>
        /// Implementation for use in Assign() Cases
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The command is always treated as a MoveChildCommand, and the target is the
            // destination Area the child is moving into.
            var moveCommand = (MoveChildCommand)command;
            var displayPoint = (Area)target;

            // Moving anything other than a zone passes without a check.
            if (moveCommand.Child is Zone)
            {
                var zone = (Zone)moveCommand.Child;
                // Check for Shade ControlType
                if (zone.ControlType.IsShadeControlType())
                {
                    return true; //Proceed if process type is Shade Control
                }
                // A move keeps the zone's number, so its current ZoneNumber is tested against the
                // zones already in the destination area.
                return CheckDuplicate(zone, displayPoint, zone.ZoneNumber);
            }

            return true;
        }

        /// <summary>
        /// Check for Duplicates irrespective of ProcessType (Load / Motor)
        /// </summary>
        /// <param name="child"></param>
        /// <param name="parent"></param>
        /// <param name="zoneNumber"></param>
        /// <returns></returns>
        private static bool CheckDuplicate(Zone child, Area parent, uint zoneNumber)
        {
            // All zones of the area are scanned in order, and the scan stops at the first clash.
            foreach (Zone zone in parent.GetZones())
            {
                // Check for Shade ControlType
                if (zone.ControlType.IsShadeControlType())
                {
                    continue; //Skip if process type is Shade Control
                }

                // Skipping the zone itself lets an update keep its own number; for example,
                // re-saving zone 4 as 4 passes.
                if (child.Equals(zone))
                {
                    continue; //Continue if its self check
                }

                // Convert.ToInt32 throws OverflowException for numbers above Int32.MaxValue; for a
                // proposed number of 3, a non-shade zone numbered 3 gives false, while a shade
                // zone numbered 3 was already skipped.
                if (Convert.ToInt32(zoneNumber) == zone.ZoneNumber)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
