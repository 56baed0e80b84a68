/*
 * Blocks giving a partition wall the same area on both sides. When one adjacent-area property is
 * being set, the new value is compared with the wall's other side, and a match fails the rule.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionWallAllowedBetweenDifferentSubareas : PreValidationBusinessRuleBase  
    {
        #region Constructors

        private PartitionWallAllowedBetweenDifferentSubareas(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion

        #region Static Factory Methods

        public static PartitionWallAllowedBetweenDifferentSubareas Create(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new PartitionWallAllowedBetweenDifferentSubareas(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region Overridden  Methods

        /// <summary>
        /// The nested conditions pass whenever the other side is still unset, so the first side can
        /// always be set. Example: with AdjacentArea2 set to room X, setting AdjacentArea1 to X
        /// returns false and setting it to Y returns true. For any other property name the method
        /// falls through and passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            PartitionWall model = target as PartitionWall;
            Area area = propertyValue as Area;

            if (model.AdjacentArea1 != null || PropertyName.Equals("AdjacentArea1"))
            {
                if (model.AdjacentArea2 != null || PropertyName.Equals("AdjacentArea2"))
                {
                    if (PropertyName.Equals("AdjacentArea1"))
                    {
                        return !(model.AdjacentArea2 == area);
                    }
                    else if (PropertyName.Equals("AdjacentArea2"))
                    {
                        return !(model.AdjacentArea1 == area);
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
