/*
 * Keeps each pair of sub-areas joined by at most one partition wall within the same parent area.
 * When one side of a wall is being set, the pair made of the new value and the wall's existing
 * other side is compared with every sibling wall. Pairs are matched in either orientation, and any
 * match fails the rule.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionWallAllowsUniqueCombinationOfSubareas : PreValidationBusinessRuleBase   
    {
        #region Constructors

        private PartitionWallAllowsUniqueCombinationOfSubareas(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion

        #region Static Factory Methods

        public static PartitionWallAllowsUniqueCombinationOfSubareas Create(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new PartitionWallAllowsUniqueCombinationOfSubareas(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region Overridden  Methods

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Clearing a side can never create a duplicate pair, so a null value passes at once.
            if (propertyValue == null) return true;
            PartitionWall model = target as PartitionWall;
            Area area = propertyValue as Area;
            // The comparison runs only once the other side is already set or is the one being set.
            if (model.AdjacentArea1 != null  || PropertyName.Equals("AdjacentArea1"))
            {
                if (model.AdjacentArea2 != null || PropertyName.Equals("AdjacentArea2"))
                {
                    foreach (PartitionWall siblingPartitionWall in (model.BelridorParent as Area).GetPartitionWalls())
                    {
                        // The wall being edited is excluded by Id, so its own current links never
                        // count as a duplicate.
                        if (siblingPartitionWall.Id != model.Id)
                        {
                            if (PropertyName.Equals("AdjacentArea1"))
                            {
                                // Both orientations are tested because a wall between A and B is
                                // the same pairing as one between B and A. Example: a sibling
                                // links (A, B); setting this wall's AdjacentArea1 to B while its
                                // AdjacentArea2 is A matches the second clause and returns false.
                                if ((siblingPartitionWall.AdjacentArea1 == area && siblingPartitionWall.AdjacentArea2 == model.AdjacentArea2) ||
                                    (siblingPartitionWall.AdjacentArea2 == area && siblingPartitionWall.AdjacentArea1 == model.AdjacentArea2)
                                    )
                                {
                                    return false;
                                }
                            }
                            if (PropertyName.Equals("AdjacentArea2"))
                            {
                                // This mirrors the check above with the roles of the two sides
                                // swapped: the new AdjacentArea2 is paired with the wall's
                                // existing AdjacentArea1.
                                if ((siblingPartitionWall.AdjacentArea2 == area && siblingPartitionWall.AdjacentArea1 == model.AdjacentArea1) ||
                                    (siblingPartitionWall.AdjacentArea1 == area && siblingPartitionWall.AdjacentArea2 == model.AdjacentArea1)
                                    )
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
