/*
 * Pre-validation rule for a RentableSpace that passes only when its associated areas contain both
 * a door and an occupancy sensor that takes part in area occupancy. It walks every leaf area of
 * every associated area and sets one flag for each kind it finds. The two kinds may come from
 * different leaves or different areas. On failure, the base reports the error code set in the
 * constructor.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class OccSensorAndDoorRequiredForPresenceDetectionProgramming : global::Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationBusinessRuleBase
    {
        private OccSensorAndDoorRequiredForPresenceDetectionProgramming(Type commandType, Type domainObjectType, global::Belridor.Gulliver.Infrastructure.I18N.I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // This error code accompanies the failure when the rule returns false.
            businessRulesErrorCodeEnum = global::Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.PresenceDetection_Req_occ_dr;
        }

        #region Static Create Methos

        public static OccSensorAndDoorRequiredForPresenceDetectionProgramming Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new OccSensorAndDoorRequiredForPresenceDetectionProgramming(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isDoorAssociatedWithArea = false;
            bool isOccSensorAssociatedWithArea = false;

            // The direct cast requires the target to be a RentableSpace.
            var rentableSpace = (RentableSpace)target;

            //foreach space associated with rentable space, check if there is any door and occ sensor configured, if not throw pre validation
            var associatedAreas = rentableSpace.ObservableRentableSpaceAreaAssociations.Select(assoc => assoc.AssociatedArea);

            foreach (var area in associatedAreas)
            {
                // The search covers the leaf areas below each associated area. A flag, once set,
                // is never cleared.
                var leafSpaces = area.GetAllLeafAreas(true);
                foreach (var leafSpace in leafSpaces)
                {
                    // The loops do not stop early, so every leaf is visited even after both flags
                    // are true.
                    if (leafSpace.HasOccupancySensorParticipatingInAreaOccupancy())
                    {
                        isOccSensorAssociatedWithArea = true; 
                    }
                    if (leafSpace.ObservableDoors.Any())
                    {
                        isDoorAssociatedWithArea = true;
                    }

                }
            }

            // For example, a sensor in one leaf and a door in another passes. A rentable space
            // with no associated areas leaves both flags false and fails.
            return isDoorAssociatedWithArea && isOccSensorAssociatedWithArea;
        }
    }
}
