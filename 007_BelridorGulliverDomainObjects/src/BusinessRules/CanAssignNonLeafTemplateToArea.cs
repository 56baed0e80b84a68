/*
 * Blocks assigning a non-leaf area to an area template when the two differ in how many leaf areas
 * they hold. ValidateRule reacts only to AssignAreaToTemplateCommand aimed at an Area. It passes
 * leaf areas outright and compares leaf counts for the rest. Only the number of leaves is
 * compared, so two trees with different shapes but equal leaf counts pass.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates if the Area assigned to a non leaf area template has similar structure as template 
    /// 
    /// </summary>
    #region Execution flow

    #endregion

    internal class CanAssignNonLeafTemplateToArea : PreValidationBusinessRuleBase
    {
        #region CONSTRUCTOR

        private CanAssignNonLeafTemplateToArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignNonLeafTemplateToArea;
        }

        #endregion

        #region FACTORY METHODS

        public static CanAssignNonLeafTemplateToArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignNonLeafTemplateToArea(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion

        #region INTERNAL BEHAVIOR

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is AssignAreaToTemplateCommand && target is Area)
            {
                var templateArea = ((AssignAreaToTemplateCommand)command).templateArea;
                var areaToAssign = target as Area;
                // Leaf areas skip the structural comparison entirely. For a non-leaf area, a
                // template with 4 leaves and an area with 3 fails.
                if (!areaToAssign.IsLeaf && !IsAreaHavingSameNumberOfChildAsParentTemplate(templateArea, areaToAssign))
                {                    
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This method validates that areaToAssign is having same number of leaf areas as parent template
        /// Levels in non leaf structures are assumed to be equal
        /// </summary>
        private bool IsAreaHavingSameNumberOfChildAsParentTemplate(Area templateArea, Area areaToAssign)
        {
            // Both sides are counted with the same GetAllLeafAreas(false) call, so the comparison
            // stays consistent whatever that flag selects.
            return templateArea.GetAllLeafAreas(false).Count == areaToAssign.GetAllLeafAreas(false).Count;
        }
        #endregion INTERNAL BEHAVIORA
    }
}
