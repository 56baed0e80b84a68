/*
 * Post-validation rule on OccupancyGroup that reports a cyclic occupancy dependency as an Error. A
 * group is checked only when it has dependent-group associations and
 * OccupancyGroup.CheckCyclicDependency reports a cycle. The message names the first member area of
 * the group and the first member area of its first child dependent group. A static dictionary of
 * already reported groups limits how often the same cycle is reported.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class OccupancyGroupCyclicDependancy : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// The dictionary is static and therefore shared by all instances. Each constructor call
        /// replaces it with an empty one, which clears earlier records for every instance.
        /// </summary>
        static Dictionary<OccupancyGroup, OccupancyGroup> cyclicOccupancyGroup;
        /// <summary>
        /// The boolean passed to the base is true here, as in the other occupancy group rule.
        /// </summary>
        private OccupancyGroupCyclicDependancy() : base(typeof(OccupancyGroup),
                                                       true,
                                                       I18NStringKey.ChangesWillProduceCyclicDependancy,
                                                       BusinessRuleSeverity.Error)
        {
            cyclicOccupancyGroup = new Dictionary<OccupancyGroup, OccupancyGroup>();
        }
        public static OccupancyGroupCyclicDependancy Create()
        {
            return new OccupancyGroupCyclicDependancy();
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (target is OccupancyGroup)
            {
                var occupancyGroup = target as OccupancyGroup;

                //check if there are any childgroups at all 
                if (occupancyGroup.GetOccupancyDependentOccupancyGroupAssociations().Count > 0 && OccupancyGroup.CheckCyclicDependency(occupancyGroup))
                {
                    // save the group on which the dependency will be created
                    OccupancyGroup cyclicOG = occupancyGroup.GetChildOccupancyDependentOccupancyGroups()[0].DependentOccupancyGroup;
                    // Get the member area of the cyclic OG that is causing the dependency
                    Area cyclicArea = cyclicOG.Members.GetContents()[0];
                    // Get the member area of the OG that is causing the dependency
                    Area area = occupancyGroup.Members.GetContents()[0];
                    // The lookup uses the child group, while the entry is stored under the group
                    // being validated. For groups A and B that depend on each other, reporting A
                    // stores A. Validating B afterwards then finds A as its child already present,
                    // so the same cycle is not reported a second time.
                    if (!cyclicOccupancyGroup.ContainsKey(cyclicOG))
                    {
                        //Add to the list of cyclic OG
                        cyclicOccupancyGroup[occupancyGroup] = cyclicOG;
                        // The localized text gets the full paths with area numbers of both member
                        // areas, and the base errorMessage is passed as the second field.
                        return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancyGroup_CyclicDependencyErrorMessage, area.Path.FullPathWithAreaNumber, cyclicArea.Path.FullPathWithAreaNumber),
                                                              errorMessage,
                                                              BusinessRuleSeverity.Error);
                    }
                }
            }
            // Null means no error, both for targets that are not occupancy groups and for cycles
            // already reported.
            return null;
        }
    }
}
