/*
 * Post-validation rule that raises an Error when an occupancy group's processors belong to more
 * than one processor system. Only groups with more than one member or with dependent-group
 * associations are checked. The processor ids the group transfers to are mapped to system ids
 * through ProcessorToSystemMap.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class OccupancyGroupSpanningMultipleSystems : PostValidationBusinessRuleBase
    {
        private OccupancyGroupSpanningMultipleSystems()
            : base(typeof(OccupancyGroup),
                   true,
                   I18NStringKey.OccupancyGroup_OccupancyGroupMemberSpansMultipleSystems,
                   BusinessRuleSeverity.Error)
        {
        }

        public static OccupancyGroupSpanningMultipleSystems Create()
        {
            return new OccupancyGroupSpanningMultipleSystems();
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is OccupancyGroup)
            {
                var occupancyGroup = target as OccupancyGroup;

                // A group with a single member and no dependent associations is never checked.
                if (occupancyGroup.GetMembers().Count > 1 || occupancyGroup.GetOccupancyDependentOccupancyGroupAssociations().Count > 0)
                {
                    // The ids are counted as the map returns them, and no Distinct is applied
                    // here.
                    var systems = new List<uint>(ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(occupancyGroup.ProcessorsToTransferToIds.ToList()));
                    if (systems.Count > 1)
                    {
                        // The localized message includes the group's name.
                        return new ValidationError(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancyGroup_OccupancyGroupMemberSpansMultipleSystemsErrorMessage, occupancyGroup.Name),
                                     errorMessage,
                                     BusinessRuleSeverity.Error);
                    }
                }
            }
            return null;
        }
    }

}
